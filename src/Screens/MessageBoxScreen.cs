using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace telronix.Screens
{
    /// <summary>
    /// A popup question over the dimmed screens beneath it. Menu select raises Accepted and
    /// closes it; menu cancel only closes it.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        string message;

        public event EventHandler<PlayerIndexEventArgs> Accepted;

        public MessageBoxScreen(string message)
        {
            this.message = message;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void HandleInput(InputState input)
        {
            // Select wins over cancel in the same frame, as in MenuScreen.
            if (input.IsMenuSelect())
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(ControllingPlayer ?? PlayerIndex.One));

                ExitScreen();
            }
            else if (input.IsMenuCancel())
            {
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.FontMedium;

            // Darken the screens drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Centred in the 1920-wide virtual space that SpriteScale maps to the viewport.
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (ScreenManager.FullSize - textSize) / 2;

            Color color = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, ScreenManager.SpriteScale);
            spriteBatch.DrawString(font, message, textPosition, color);
            spriteBatch.End();
        }
    }
}
