using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using WiimoteLib;

namespace telronix.Screens {
    class TutorialPlayScreen : GameScreen {
        ContentManager content;
        private SpriteFont extraFont;
        private Texture2D circle;
        private Texture2D virusSprite;
        private Texture2D overlayTexture;
        private int? lastCounterNumber = null;

        private LocalSound sfxBell;

        public TutorialPlayScreen() {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
        }

        public override void LoadContent() {
            EngineState engine = EngineState.Instance;
            MainGame game = engine.Game;

            engine.DemoMode = true;
            engine.StartHoldup = 8.0f; // 8 seconds before spawning viruses

            game.NewGame();

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            
            extraFont = content.Load<SpriteFont>("fonts\\medium120");
            overlayTexture = content.Load<Texture2D>("sprites\\mainmenu_bg");

            circle = content.Load<Texture2D>("sprites\\circle");
            virusSprite = content.Load<Texture2D>("sprites\\virus");
        }

        #if !SSE
        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent() {
            circle = null;
            virusSprite = null;
            overlayTexture = null;

            MainGame game = EngineState.Instance.Game;
            game.FinishGame();

            content.Unload();
        }
        #endif

        public void SfxBell(float pitch, float vol) {
            if (sfxBell == null)
                sfxBell = new LocalSound("bell");

            var cue = sfxBell.GetCue();
            if (!cue.IsPrepared) {
                sfxBell.Play();
                var playing = sfxBell.GetCue();
                playing.SetVariable("PitchLevel", pitch);
                playing.SetVariable("VolumeLevel", vol);
                return;
            } else {
                cue.SetVariable("PitchLevel", pitch);
                cue.SetVariable("VolumeLevel", vol);
                sfxBell.Play();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            EngineState engine = EngineState.Instance;
            if (!engine.GameOver) {
                int sec = (int)engine.TotalElapsedSeconds;
                if (sec >= 1 && sec <= 10)
                    if (lastCounterNumber != sec) {
                        lastCounterNumber = sec;
                        SfxBell(sec < 10 ? 25 : 75, 80f * Math.Min(sec / 8f, 1f)); // Bell tick effect
                    }
                VirusStream virus = engine.Virus;
                HandActor actor = engine.Actor;

                if (virus.VirusesWent >= 10) // If all the viruses are served, stop them.
                    virus.StopViruses();
                
                if (actor.Catches + actor.Penalties >= 10) // If the player catches and/or suffers penalties on all viruses, end the game
                {
                    engine.GameOver = true;
                    engine.GameOverTime = engine.TotalElapsedSeconds;
                }
            }
            else
                if (!IsExiting && (engine.GameOverTime + 4) <= engine.TotalElapsedSeconds) { // Game over!
                    ScreenManager.SfxSelect();
                    ExitScreen();
                    LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
                }
        }

        #region Controls
        public override void HandleInput(InputState input) {
            if (input == null)
                throw new ArgumentNullException("input");

            if (input.IsPauseGame()) {
                EngineState.Instance.Game.Pause();
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
            }
        }
        #endregion

        #region Drawing
        private void DrawHUD(SpriteBatch spriteBatch, float alpha) {
            byte fades = (byte)(alpha * 255);
            EngineState engine = EngineState.Instance;
            VirusStream virus = engine.Virus;
            HandActor actor = engine.Actor;

            int scoreOriginY = (int)(-160.0 * Math.Pow((1 - alpha), 2));

            SpriteFont font = ScreenManager.FontMedium;
            SpriteFont narrow = ScreenManager.FontNarrow;

            // Statsbar
            Rectangle destination = new Rectangle(730, scoreOriginY, 1190, 160);
            Rectangle source = new Rectangle(0, 234, 1010, 136);

            Color text = new Color(255, 255, 255, fades);
            spriteBatch.Draw(overlayTexture, destination, source, text);

            // Colored viruses skipped
            int penalties = actor.Penalties;

            // Virus "stack"
            for (int i = 0; i < virus.VirusesWent; i++)
                spriteBatch.Draw(virusSprite, new Rectangle(1350 + i * 54, scoreOriginY + 74, 41, 41), new Rectangle(i >= penalties ? 42 : 0, 0, 41, 41), text);

            text = new Color(255, 0, 0, fades);

            spriteBatch.DrawString(narrow, "Vírusy v systéme:", new Vector2(1000, 70 + scoreOriginY), text, 0.0f, Vector2.Zero, 0.75f, SpriteEffects.None, 0);
        }

        public override void Draw(GameTime gameTime) {
            double time = EngineState.Instance.TotalElapsedSeconds;

            EngineState engine = EngineState.Instance;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None, ScreenManager.SpriteScale);

            if (engine.GameOver) // try to end gracefully
            {
                double gameOverElapsed = engine.TotalElapsedSeconds - engine.GameOverTime;

                float alpha = MathHelper.Clamp((float)gameOverElapsed * 2.0f, 0, 1);

                float levelbarScale = MathHelper.Clamp((float)gameOverElapsed * 3.0f, 0.5f, 1) *
                                      MathHelper.Clamp((float)(-2.0 / 30 * gameOverElapsed * gameOverElapsed + 7.0/30 * gameOverElapsed + 1.0), 0, 1.2f);

                byte fades = (byte)(255 * alpha);

                Point baseDimensions = new Point((int)(1104 * levelbarScale), (int)(370 * levelbarScale));

                Rectangle destination = new Rectangle((1920 - baseDimensions.X) / 2, (1080 - baseDimensions.Y) / 2, baseDimensions.X, baseDimensions.Y);

                Color text = new Color(255, 255, 255, fades);
                spriteBatch.Draw(overlayTexture, destination, text);

                // Closing text
                string go = "Tutorial Over";
                Vector2 center = extraFont.MeasureString(go) / 2.0f;
                Vector2 position = new Vector2(1920 / 2, 1080 / 2);

                spriteBatch.DrawString(extraFont, go, position, new Color(255, 0, 0, fades), 0.0f, center, levelbarScale, SpriteEffects.None, 1);
            } else
                // Here goes count-in
                if (time < 11.0) {
                    int countin = (int)time;

                    if (countin >= 1 && countin <= 10) {
                        string number = countin < 10 ? (10 - countin).ToString() : "go";

                        float frac = (float)Math.Abs(time - Math.Round(time));

                        byte fades = countin < 10 ? (byte)MathHelper.Clamp(frac * 1500.0f, 0, 255) : (byte)(MathHelper.Clamp(frac * 1500.0f, 0, 255) * (1 - Math.Pow(time - countin, 3.0f)));

                        float circleScale = countin < 10 ? 1.25f + (float)Math.Pow(1 - frac, 2) * 0.05f : 1.25f * (float)(1 - Math.Pow(time - countin, 2.0f)) + (float)Math.Pow(1 - frac, 3) * 0.05f;
                        int circleSize = (int)(314 * circleScale);
                        spriteBatch.Draw(circle, new Rectangle((1920 - circleSize) / 2, (1080 - circleSize) / 2, circleSize, circleSize), new Color(255, 255, 255, fades));

                        Vector2 center = extraFont.MeasureString(number) / 2.0f;
                        Vector2 position = new Vector2(1920 / 2, 1080 / 2 + 10);

                        spriteBatch.DrawString(extraFont, number, position, new Color(255, 0, 0, fades), 0, center, circleScale, SpriteEffects.None, 1);
                    }

                    string text = string.Empty;
                    string text2 = string.Empty;
                    string text3 = string.Empty;

                    float alpha = 0.0f;

                    SpriteFont font = ScreenManager.FontMedium;

                    if (time <= 7.0) {
                        alpha = time < 6.0 ? (float)Math.Min(1.0, time) : (float)Math.Max((7.0 - time), 0.0);
                        text = "Vyskúšajte si pohyb do strán";
                        text2 = "pomocou šípok alebo kláves K/L.";
                        text3 = "Po 10 sekundách sa začne hra.";
                    } else {
                        alpha = time < 10.0 ? (float)Math.Min(1.0, time - 7.0) : (float)Math.Max((11.0 - time), 0.0);
                        text = "Pripravte sa na hru.";
                        text2 = "V tutoriáli sa na Vás vystrelí 10 vírusov.";
                        text3 = "Veľa štastia!";
                    }

                    Color color = new Color(70, 70, 70, (byte)(255 * alpha));

                    alpha = (float)Math.Pow((1.0 - alpha), 2.0);

                    Vector2 pos = new Vector2(0, 85 - alpha * 128);

                    spriteBatch.Draw(overlayTexture, new Rectangle(408, (int)(15f - alpha * 128), 1104, 340), color);

                    Vector2 size = font.MeasureString(text);
                    pos.X = (1920 - size.X) / 2;

                    spriteBatch.DrawString(font, text, pos, color, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 1);

                    size = font.MeasureString(text2);
                    pos.X = (1920 - size.X) / 2;
                    pos.Y += (font.LineSpacing + 5);

                    spriteBatch.DrawString(font, text2, pos, color, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 1);

                    size = font.MeasureString(text3);
                    pos.X = (1920 - size.X) / 2;
                    pos.Y += (font.LineSpacing + 5);

                    spriteBatch.DrawString(font, text3, pos, color, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 1);
                } else
                    DrawHUD(spriteBatch, MathHelper.Clamp(((float)time - 11.0f) / 2.0f, 0, 1));

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
        #endregion
    }
}
