using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace telronix.Screens
{
    /// <summary>
    /// One line of a MenuScreen: its text, drawn in the medium font, and a Selected event raised
    /// when the player chooses it. The selected entry is gold and pulses.
    /// </summary>
    class MenuEntry
    {
        string text;

        /// <summary>
        /// Goes from 0 to 1 while the entry is selected and back while it is not, so the pulse
        /// eases in and out.
        /// </summary>
        float selectionFade;

        public event EventHandler<PlayerIndexEventArgs> Selected;

        public MenuEntry(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Raises Selected; the menu does not know which player chose, so it reports the first.
        /// </summary>
        protected internal virtual void OnSelectEntry()
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(PlayerIndex.One));
        }

        public void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // A quarter of a second to fade fully in or out.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws into the menu's sprite batch, which MenuScreen has already begun.
        /// </summary>
        public void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            byte alpha = screen.TransitionAlpha;
            Color color = isSelected ? new Color(210, 162, 12, alpha) : new Color(255, 255, 255, alpha);

            // Up to 5% larger, pulsing about once a second.
            double time = gameTime.TotalGameTime.TotalSeconds;
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;

            ScreenManager screenManager = screen.ScreenManager;
            SpriteFont font = screenManager.FontMedium;

            // Centred vertically on position, so scaling grows the text about its middle line.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            screenManager.SpriteBatch.DrawString(font, text, position, color, 0,
                origin, scale, SpriteEffects.None, 0);
        }

        public int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.FontMedium.LineSpacing;
        }
    }
}
