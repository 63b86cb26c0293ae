using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace telronix.Screens {
    /// <summary>
    /// The results screen.
    /// </summary>
    class HighScoresScreen : GameScreen {
        private HighscoreTable scores;
        private bool videoMode;
        private ContentManager content;
        private Texture2D overlayTexture;
        private bool nextLoaded = false;

        private long solverenScore = (long)(3.537E10 + 9999999.0 * new Random().NextDouble());

        private double? startTime = null;

        public HighScoresScreen() {
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
            TransitionDelayCoefficient = 2;
        }

        public HighScoresScreen(bool videoMode)
            : this() {
            this.videoMode = videoMode;
        }

        public override void LoadContent() {
            scores = new HighscoreTable();

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            
            overlayTexture = content.Load<Texture2D>("sprites\\topscore_bg");
        }

        #if !SSE
        public override void UnloadContent() {
            overlayTexture = null;

            content.Unload();
        }
        #endif

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (startTime == null)
                startTime = gameTime.TotalGameTime.TotalSeconds;
            else {
                if (videoMode && (gameTime.TotalGameTime.TotalSeconds - startTime ?? 0) > 30) // Wake up...
                    LoadVideoScreen();
            }
        }
        public virtual void LoadVideoScreen() {
            if (!nextLoaded) {
                nextLoaded = true;
                if (!IsExiting)
                    LoadingScreen.Load(ScreenManager, true, null, new VideoScreen());
            }
        }

        #region Controls
        public override void HandleInput(InputState input) {
            if (input == null)
                throw new ArgumentNullException("input");

            if (input.IsMenuCancel() || input.IsMenuSelect()) {
                ScreenManager.SfxSelect();
                if (!ScreenManager.HasScreenOfType(typeof(MainMenuScreen)))
                    ScreenManager.AddScreen(new MainMenuScreen(), null);

                ExitScreen();
                return;
            }

            if (input.IsNewKeyPress(Keys.F12) && input.CurrentKeyboardState.IsKeyDown(Keys.LeftShift) && input.CurrentKeyboardState.IsKeyDown(Keys.LeftAlt) && input.CurrentKeyboardState.IsKeyDown(Keys.LeftControl)) {
                scores.ClearSave();
            }
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Draws the high scores screen.
        /// </summary>
        public override void Draw(GameTime gameTime) {
            HandActor actor = EngineState.Instance.Actor;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont narrow = ScreenManager.FontNarrow;
            SpriteFont medium = ScreenManager.FontMedium;
            SpriteFont large = ScreenManager.FontHeading;
            
            Vector2 pos = new Vector2(285f, 330);
            Vector2 size;
            string value;

            float alpha = 1 - NormalizedTransitionPosition;

            float textOpacity = MathHelper.Clamp(255 * (float)Math.Pow(alpha, 2), 0, 255);
            byte fades = (byte)MathHelper.Clamp(255 * alpha, 0, 255);

            Color text = new Color(70, 70, 70, fades);

            float easing = (float)Math.Pow(NormalizedTransitionPosition, 2.0);

            float offset = 0f;

            if (ScreenState == ScreenState.TransitionOn)
                offset -= easing * 256.0f;
            else
                offset += easing * 512.0f;

            pos.X += offset;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None, ScreenManager.SpriteScale);

            Rectangle destination = new Rectangle(132 + (int)offset, 145, 1104, 804);

            spriteBatch.Draw(overlayTexture, destination, new Color(255, 255, 255, (byte)textOpacity));

            value = "Top Skóre";
            Vector2 heading = new Vector2(230f, 220 - easing * 100f);
            spriteBatch.DrawString(large, value, heading, text);

            var list = scores.hiscores.Table;
            int tillCount = list.Count;

            float x = pos.X + 750f;
            float rankX = pos.X - 15f;

            value = "SOLVEREN ";
            spriteBatch.DrawString(medium, value, pos, new Color(0, 107, 110, fades), 0.0f, Vector2.Zero, 0.75f, SpriteEffects.None, 1f);
            size = medium.MeasureString(value);
            size.Y = 0;

            value = "Smart Security 4";
            spriteBatch.DrawString(medium, value, pos + size * 0.75f, new Color(210, 162, 12, fades), 0.0f, Vector2.Zero, 0.75f, SpriteEffects.None, 1f);

            value = solverenScore.ToString();
            size = narrow.MeasureString(value);
            size.Y = 0;
            spriteBatch.DrawString(narrow, value, new Vector2(x, pos.Y), text, 0f, size, 0.75f, SpriteEffects.None, 1f);

            value = "1.";
            size = narrow.MeasureString(value);
            size.Y = 0;
            spriteBatch.DrawString(narrow, value, new Vector2(rankX, pos.Y), text, 0f, size, 0.75f, SpriteEffects.None, 1f);

            for (int i = 1; i <= tillCount; i++) {
                var score = list[i - 1];
                float ny = pos.Y + 50 * i;

                spriteBatch.DrawString(narrow, score.Name, new Vector2(pos.X, ny), text, 0.0f, Vector2.Zero, 0.75f, SpriteEffects.None, 1f);

                value = score.Score.ToString();
                size = narrow.MeasureString(value);
                size.Y = 0;
                spriteBatch.DrawString(narrow, value, new Vector2(x, ny), text, 0f, size, 0.75f, SpriteEffects.None, 1f);

                value = (i + 1) + ".";
                size = narrow.MeasureString(value);
                size.Y = 0;
                spriteBatch.DrawString(narrow, value, new Vector2(rankX, ny), text, 0f, size, 0.75f, SpriteEffects.None, 1f);
            }

            spriteBatch.End();
        }
        #endregion
    }
}
