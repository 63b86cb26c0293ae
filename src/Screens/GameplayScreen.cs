/*
 * Runs one round of play. Loading starts a new game in the shared EngineState and unloading
 * finishes it, while Update and Draw both read the engine clock to stage a countdown, then the
 * HUD, then a game-over animation. Update rings a bell for each countdown second and sets GameOver
 * once the actor's penalties reach the limit; four seconds later it exits and pushes the
 * GameOverScreen. Draw places everything in a 1920x1080 layout passed through
 * ScreenManager.SpriteScale.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace telronix.Screens
{
    /* Herná obrazovka */
    internal class GameplayScreen : GameScreen
    {
        private ContentManager content; //načítavanie obsahu

        private SpriteFont extraFont; //herný font

        // textúry
        private Texture2D circle, virusSprite, overlayTexture;

        // hlásky
        private LocalSound sfxBell;

        /// <summary>
        /// Countdown second that last rang the bell, so each of seconds 1 to 4 rings once rather
        /// than every frame; null before the first ring.
        /// </summary>
        private int? lastCounterNumber = null;

        /* konštruktor */
        public GameplayScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
        }

        /* načítanie objektov do pamäte */
        public override void LoadContent()
        {
            var state = EngineState.Instance;
            var game = state.Game;

            // These shared flags are reset before NewGame runs.
            state.DemoMode = false;
            state.StartHoldup = 0;

            game.NewGame();

            /* Načítanie objektov */
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // načítanie textúr a fontov
            extraFont = content.Load<SpriteFont>(@"fonts\medium120");
            overlayTexture = content.Load<Texture2D>(@"sprites\mainmenu_bg");
            circle = content.Load<Texture2D>(@"sprites\circle");
            virusSprite = content.Load<Texture2D>(@"sprites\virus");
        }

        /// <summary>
        /// Plays the bell at the given pitch. When the cue is no longer prepared, LocalSound.Play
        /// swaps in a fresh cue, so the variables are set after Play on the new cue; a prepared cue
        /// gets its variables before it starts.
        /// </summary>
        public void SfxBell(float pitch)
        {
            if (sfxBell == null)
            {
                sfxBell = new LocalSound("bell");
            }

            var cue = sfxBell.GetCue();
            if (!cue.IsPrepared)
            {
                sfxBell.Play();
                sfxBell.GetCue().SetVariable("PitchLevel", pitch);
                sfxBell.GetCue().SetVariable("VolumeLevel", 100.0f);
            }
            else
            {
                sfxBell.GetCue().SetVariable("PitchLevel", pitch);
                sfxBell.GetCue().SetVariable("VolumeLevel", 100.0f);
                sfxBell.Play();
            }
        }

        /* uvoľňovanie objektov z pamäte */
        public override void UnloadContent()
        {
            circle = null;
            virusSprite = null;
            overlayTexture = null;

            var game = EngineState.Instance.Game;
            // Ends the round in the shared game, pairing the NewGame call in LoadContent.
            game.FinishGame();

            //uvoľnenie načítaných dát
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            var state = EngineState.Instance;
            if (!state.GameOver)
            {
                // handle counter
                var second = (int)state.TotalElapsedSeconds;
                // Example: at 2.3 s second is 2. The bell rings at pitch 25 for seconds 1 to 3 and
                // at 75 on second 4, when the countdown shows go.
                if (second >= 1 && second <= 4)
                {
                    if (!(lastCounterNumber == second))
                    {
                        lastCounterNumber = second;
                        SfxBell(second < 4 ? 25 : 75);
                    }
                }
                
                // handle game over
                var actor = EngineState.Instance.Actor;
                // GameOverTime is stored so Draw can time the animation and the exit below can
                // wait four seconds.
                if (actor.Penalties >= HandActor.PenaltiesGameOver)
                {
                    state.GameOver = true;
                    state.GameOverTime = state.TotalElapsedSeconds;
                }
            }
            else
            {
                // handle end screen
                if (!IsExiting && (state.GameOverTime + 4.0 <= state.TotalElapsedSeconds))
                {
                    // The IsExiting check above keeps the GameOverScreen from being added again on
                    // each frame of the transition off.
                    ScreenManager.SfxSelect();
                    ExitScreen();
                    ScreenManager.AddScreen(new GameOverScreen(GameOverScreen.Stage.Info), ControllingPlayer);
                }
            }
        }

        /* akcia v hre */
        public override void HandleInput(InputState input)
        {
            if (input == null) throw new ArgumentNullException("input");

            // zastavenie hry
            if (input.IsPauseGame())
            {
                EngineState.Instance.Game.Pause();
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
            }
        }

        /* vykreslenie herného HUD-u */
        private void DrawHUD(SpriteBatch spriteBatch, float alpha)
        {
            // alpha runs from 0 to 1 as the HUD fades in, and the panel drops in from above: alpha
            // 0.5 gives pos = -160 * 0.25 = -40.
            var albyte = (byte)(alpha * 255.0f);

            var actor = EngineState.Instance.Actor;
            var pos = (int)(-160 * Math.Pow(1 - alpha, 2));
            var font = ScreenManager.FontMedium;
            var fontNarrow = ScreenManager.FontNarrow;

            var rect = new Rectangle(730, pos, 1190, 160);
            var source = new Rectangle(0, 234, 1010, 136);

            var color = new Color(255, 255, 255, albyte);
            spriteBatch.Draw(overlayTexture, rect, source, color);

            var penalties = actor.Penalties;
            // One icon per allowed penalty, 54 px apart. The first Penalties icons use the source
            // frame at x 0, the rest the frame at x 42.
            for (int j = 0; j < HandActor.PenaltiesGameOver; j++)
            {
                spriteBatch.Draw(virusSprite, new Rectangle(1600 + j * 54, pos + 74, 41, 41), new Rectangle(j < penalties ? 0 : 42, 0, 41, 41), color);
            }

            color = new Color(70, 70, 70, albyte);
            var scoreStr = actor.Score.ToString();
            // Using the measured width as origin with Y zeroed right-aligns the score at x 1150.
            var origin = font.MeasureString(scoreStr);
            origin.Y = 0.0f;

            spriteBatch.DrawString(font, "Skóre:", new Vector2(785, 70 + pos), color, 0, Vector2.Zero, 0.75f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, scoreStr, new Vector2(1150, 70 + pos), color, 0, origin, 0.75f, SpriteEffects.None, 0);

            color = new Color(255, 0, 0, albyte);
            spriteBatch.DrawString(fontNarrow, "Nechytené vírusy:", new Vector2(1265, 70 + pos), color, 0, Vector2.Zero, 0.75f, SpriteEffects.None, 0);
        }

        /* vykreslovanie hernej obrazovky */
        public override void Draw(GameTime gameTime)
        {
            var state = EngineState.Instance;
            var batch = ScreenManager.SpriteBatch;
            batch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, ScreenManager.SpriteScale);

            if (state.GameOver)
            {
                // game over animation
                var passed = state.TotalElapsedSeconds - state.GameOverTime;
                // Frame and text fade in over half a second. The first factor holds 0.5 until a
                // sixth of a second and reaches 1 at a third. The second is a parabola capped at
                // 1.2, so at 1 s scale is 1 * (1 + 5/30), about 1.17, and at 4 s about 0.87.
                var alpha = MathHelper.Clamp((float)passed * 2.0f, 0.0f, 1.0f);
                var scale = MathHelper.Clamp((float)(passed * 3), 0.5f, 1.0f) * MathHelper.Clamp((float)(-2.0/30.0*passed*passed + 7.0/30.0*passed + 1.0), 0.0f, 1.2f);

                var abyte = (byte)(255.0f * alpha);
                // At scale 1 the frame is 1104 by 370, centred in the 1920x1080 layout.
                var dimension = new Point((int)(276 * 4 * scale), (int)(370 * scale));
                var frame = new Rectangle((1920 - dimension.X) / 2, (1080 - dimension.Y) / 2, dimension.X, dimension.Y);

                var color = new Color(255, 255, 255, abyte);
                batch.Draw(overlayTexture, frame, color);

                var fontCenter = new Vector2(extraFont.MeasureString("Game Over").X / 2, extraFont.MeasureString("Game Over").Y / 2);
                var pos = new Vector2(1920 / 2, 1080 / 2);
                batch.DrawString(extraFont, "Game Over", pos, new Color(255, 0, 0, abyte), 0, fontCenter, scale, SpriteEffects.None, 1.0f);
            }
            else
            {
                // countdown animation
                var elapsed = state.TotalElapsedSeconds;
                if (elapsed < 5)
                {
                    var second = (int)elapsed;
                    if (second >= 1 && second <= 4)
                    {
                        // Seconds 1, 2 and 3 show 3, 2 and 1, and second 4 shows go.
                        string text = second < 4 ? (4 - second).ToString() : "go";
                        // frac is the distance to the nearest whole second, so alpha = frac * 1500
                        // clamped to 255 dips to zero at each whole second and is full from about
                        // 0.17 s away. On go, alpha is further scaled by 1 - t cubed and the size
                        // by 1 - t squared, where t is the time into that second.
                        var frac = (float)Math.Abs(elapsed - Math.Round(elapsed));

                        var alpha = second < 4 ? (byte)MathHelper.Clamp(frac * 1.5f * 1000.0f, 0.0f, 255.0f) : (byte)(MathHelper.Clamp(frac * 1.5f * 1000.0f, 0.0f, 255.0f) * (1.0 - Math.Pow(elapsed - second, 3)));
                        var scale = second < 4 ? 1.5f + (float)Math.Pow(1.0f - frac, 2) * 0.1f * 0.5f : 1.5f * (float)(1.0 - Math.Pow(elapsed - second, 2)) + (float)Math.Pow(1.0f - frac, 3) * 0.1f * 0.5f;

                        var dimension = (int)(628 / 2 * scale);
                        var frame = new Rectangle((1920 - dimension) / 2, (1080 - dimension) / 2, dimension, dimension);
                        batch.Draw(circle, frame, new Color(255, 255, 255, alpha));

                        var fontCenter = extraFont.MeasureString(text) / 2;
                        var pos = new Vector2(1920 / 2, 1080 / 2 + 10);
                        batch.DrawString(extraFont, text, pos, new Color(255, 0, 0, alpha), 0, fontCenter, scale, SpriteEffects.None, 1.0f);
                    }
                }
                else
                {
                    // After the countdown the HUD fades in over two seconds (6 s gives (6 - 5) * 2
                    // / 4 = 0.5) and stays full after 7 s.
                    var alpha = elapsed > 7 ? 1.0f : MathHelper.Clamp(((float)elapsed - 5.0f) * 2.0f / 4.0f, 0.0f, 1.0f);
                    DrawHUD(batch, alpha);
                }
            }

            batch.End();

            // During screen transitions the whole back buffer is darkened on top of the frame.
            if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }
    }
}
