/*
 * Full-screen menu backdrop that sits behind other screens. It loads one texture into its own
 * content manager and draws it stretched over the viewport, tinted gray by the transition alpha so
 * it fades in and out over half a second.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace telronix.Screens
{
    /*  základné menu - pomocný screen s pozadím menu */
    internal class BackgroundScreen : GameScreen
    {
        ContentManager content;

        Texture2D backgroundTexture;

        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /* načítanie objektov do pamäte */
        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            backgroundTexture = content.Load<Texture2D>(@"sprites\menubackground");
        }

        /* vyhodenie grafiky z pamäte */
        public override void UnloadContent()
        {
            backgroundTexture = null;
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen keeps the backdrop active instead of
            // transitioning off while menus are drawn over it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            byte fade = TransitionAlpha;

            // Blending is off, so fading comes from darkening the tint toward black rather than
            // from alpha.
            spriteBatch.Begin(SpriteBlendMode.None);

            spriteBatch.Draw(backgroundTexture, fullscreen, new Color(fade, fade, fade));

            spriteBatch.End();
        }
    }
}
