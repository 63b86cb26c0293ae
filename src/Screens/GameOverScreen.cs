/*
 * Shows the final score at the end of a game and, when that score qualifies, collects a player
 * name for the high score table. The screen works in two stages. In Info it draws the score, catch
 * statistics and a tagline, and Enter checks the actor's score against the HighscoreTable to
 * choose the next step. In EnterName, HandleInput builds the name from key presses, and Enter
 * saves it and opens the high scores. LoadContent must run before HandleInput or Draw, because it
 * creates the fonts, background and score table they use.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace telronix.Screens
{
    /// <summary>
    /// This screen shows the final score and lets the player
    /// enter a name when the score makes the high score table.
    /// </summary>
    internal class GameOverScreen : GameScreen
    {
        /// <summary>
        /// Info shows the results, EnterName collects the name; the constructor picks the starting
        /// stage and HandleInput only moves from Info to EnterName.
        /// </summary>
        public enum Stage
        {
            Info, EnterName
        }

        #region Fields

        /// <summary>
        /// Created lazily in LoadContent and unloaded in UnloadContent, so the font and background
        /// belong to this screen alone.
        /// </summary>
        ContentManager content;

        /// <summary>
        /// Large font used only for the score number in the Info stage.
        /// </summary>
        SpriteFont extraFont;

        Texture2D backgroundTexture;

        Stage stage;

        /// <summary>
        /// Created in LoadContent; HandleInput uses it both to test HighEnough and to store the new
        /// entry.
        /// </summary>
        private HighscoreTable scores;
        /// <summary>
        /// Created on first use by SfxType, so no sound is loaded unless a character is typed.
        /// </summary>
        LocalSound sfxType;

        /// <summary>
        /// Typing stops adding characters once the name reaches this length, but Backspace and
        /// Enter still work.
        /// </summary>
        const int NameMaxLength = 15;
        string enteredName = "";

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameOverScreen(Stage stage)
        {
            // The slow fade-in makes TransitionAlpha, and so the tint in Draw, rise over one and a
            // half seconds.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            this.stage = stage;
        }


        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            // A repeated LoadContent call keeps the existing manager instead of creating a second
            // one.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            extraFont = content.Load<SpriteFont>("fonts\\medium120");

            backgroundTexture = content.Load<Texture2D>("sprites\\darkbg");

            // A fresh table object is created on every load.
            scores = new HighscoreTable();
        }


        /// <summary>
        /// Unload graphics content used by the screen.
        /// </summary>
        public override void UnloadContent()
        {
            extraFont = null;

            backgroundTexture = null;

            content.Unload();
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of the screen.
        /// </summary>
        public override void Update(GameTime gameTime,
                                    bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Plays the typing click; HandleInput calls it once for each accepted character.
        /// </summary>
        public void SfxType()
        {
            if (sfxType == null)
                sfxType = new LocalSound("type");

            sfxType.Play();
        }

        /// <summary>
        /// Lets the game respond to player input.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Cancel is checked before the stage logic, so it leaves for the main menu from either
            // stage, dropping any typed name unsaved.
            if (input.IsMenuCancel())
            {
                ScreenManager.SfxEscape();
                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
                return;
            } 
        
            if( stage == Stage.Info)  { // wait for enter key in info stage
                if (input.IsMenuSelect())
                {
                    HandActor actor = EngineState.Instance.Actor;
                    ScreenManager.SfxSelect();
                    // The score comes from the shared engine state; a score that does not qualify
                    // skips name entry and goes straight to the high scores.
                    if (scores.HighEnough(actor.Score))
                    {
                        stage = Stage.EnterName;
                    }
                    else {
                        LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new HighScoresScreen());
                    }
                }
            } else if( stage == Stage.EnterName )  { // was in score stage, try to enter name
                if (input.IsNewKeyPress(Keys.Back))
                {
                    int len = enteredName.Length;
                    if (len > 0)
                    {
                        // Drops only the last character; Backspace on an empty name does nothing.
                        enteredName = enteredName.Remove(len - 1);
                    }
                }
                else {
                    // Held keys are listed here, but each one is filtered through IsNewKeyPress
                    // below so that holding a key adds it only once.
                    Keys[] pressed = input.CurrentKeyboardState.GetPressedKeys();
                    if (pressed.Length > 0)
                    {
                        int len = enteredName.Length;
                        // len is taken before typing, so the Enter check below also sees the
                        // length from before this frame's character.
                        if( len < NameMaxLength ) // enter new name
                        {
                            foreach (Microsoft.Xna.Framework.Input.Keys key in pressed)
                            {
                                // Only letters, number-pad digits and space are accepted; the
                                // top-row digit keys and punctuation are ignored.
                                if ((key >= Keys.A && key <= Keys.Z) || (key >= Keys.NumPad0 && key <= Keys.NumPad9) || key == Keys.Space) 
                                {
                                    if (input.IsNewKeyPress(key))
                                    {
                                        SfxType();

                                        // XNA key values for letters, D0 to D9 and Space match
                                        // their character codes, so Convert.ToChar gives uppercase
                                        // letters; a number-pad key is shifted onto D0 to D9
                                        // first, e.g. NumPad7 (103) minus NumPad0 (96) plus D0
                                        // (48) gives 55, the character '7'.
                                        if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
                                        {
                                            // Convert numpad to normal keyboard number (easier)
                                            enteredName += Convert.ToChar((int)key - (int)Keys.NumPad0 + (int)Keys.D0);
                                        }
                                        else {
                                            enteredName += Convert.ToChar(key);
                                        }
                                        // Stops after the first new key, so at most one character
                                        // is added per frame.
                                        break;
                                    }
                                }
                            }
                        } 

                        // Save new highscore
                        if (len > 0 && input.IsNewKeyPress(Keys.Enter))
                        {
                            // Enter held with either Alt key is ignored, so an Alt+Enter
                            // combination does not submit the name.
                            if (!input.CurrentKeyboardState.IsKeyDown(Keys.LeftAlt) && !input.CurrentKeyboardState.IsKeyDown(Keys.RightAlt))
                            {
                                HandActor actor = EngineState.Instance.Actor;
                                scores.NewHighScore(actor.Score, enteredName);

                                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new HighScoresScreen());
                            }
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Draws the game over screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // And white
            byte alpha = TransitionAlpha;
            // TransitionAlpha fades every element in and out together with the screen transition.
            Color tint = new Color(255, 255, 255, alpha);
            

            // Layout uses a 1920x1080 virtual canvas; the SpriteScale passed to Begin maps it to
            // the real back buffer.
            Vector2 fullSize = new Vector2(1920, 1080); 
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, ScreenManager.SpriteScale);
            spriteBatch.Draw(backgroundTexture, new Rectangle(0, 0, 1920, (int)ScreenManager.FullSize.Y), tint);

            HandActor actor = EngineState.Instance.Actor;
            SpriteFont regularFont = ScreenManager.FontNarrow;
            SpriteFont mediumFont = ScreenManager.FontMedium;

            // Each line is centered horizontally: x = (1920 - width) / 2, so text 600 wide starts
            // at 660.
            if (stage == Stage.Info)  { // wait for enter key in info stage

                string msg = "dosiahli ste skóre";
                Vector2 size = regularFont.MeasureString(msg);
                Vector2 pos = new Vector2((fullSize.X - size.X) / 2, 300);
                spriteBatch.DrawString(regularFont, msg, pos, tint);

                msg = actor.Score.ToString();
                size = extraFont.MeasureString(msg);
                pos = new Vector2((fullSize.X - size.X) / 2, 470);
                spriteBatch.DrawString(extraFont, msg, pos, tint);

                // The rate is catches over all viruses, e.g. 30 catches and 10 penalties give 30 /
                // 40 * 100 = 75.00%.
                int total = actor.Catches + actor.Penalties;
                msg = string.Format("Eliminovali ste {0} vírusov, Vaša úspešnosť je {2:0.00}%", actor.Catches, total, actor.Catches / (float)total * 100);
                size = regularFont.MeasureString(msg);
                pos = new Vector2((fullSize.X - size.X) / 2, 725);
                spriteBatch.DrawString(regularFont, msg, pos, tint);
                
                msg = "eliminuje až 99,999975% vírusov.";
                // The line is built from three separately colored pieces; their Y sizes are zeroed
                // so that adding them only shifts each piece right along one baseline.
                Vector2 p1size = mediumFont.MeasureString( "Norvex " );
                p1size.Y = 0;
                Vector2 p2size = mediumFont.MeasureString( "Smart Security 4 " );
                p2size.Y = 0;
                Vector2 p3size = regularFont.MeasureString( msg );
                p3size.Y = 0;

                // The summed width centers the whole three-part line as a single unit.
                size = p1size + p2size + p3size;
                pos = new Vector2((fullSize.X - size.X) / 2, 790);

                spriteBatch.DrawString(mediumFont, "Norvex ", pos, new Color(0, 107, 110, alpha));
                spriteBatch.DrawString(mediumFont, "Smart Security 4 ", pos + p1size, new Color(210, 162, 12, alpha));
                spriteBatch.DrawString(regularFont, msg, pos + p1size + p2size, tint);

            } else if( stage == Stage.EnterName ) { // enter name for new highscore
                
                string msg = "Zadajte svoj nick:";
                Vector2 size = regularFont.MeasureString(msg);
                Vector2 pos = new Vector2((fullSize.X - size.X) / 2, 300);
                spriteBatch.DrawString(regularFont, msg, pos, tint);

                // The height is zeroed so that pos + nameSize places the cursor directly after the
                // name on the same line.
                Vector2 nameSize = mediumFont.MeasureString(enteredName);
                nameSize.Y = 0;
                Vector2 underSize = regularFont.MeasureString("_");
                pos = new Vector2((fullSize.X - nameSize.X) / 2, 470);
                spriteBatch.DrawString(mediumFont, enteredName, pos, tint);

                // The doubled time is truncated, so the cursor shows during odd half-seconds, e.g.
                // 3.7 s gives 7, which is odd, so it is drawn.
                if ((int)(gameTime.TotalGameTime.TotalSeconds * 2) % 2 == 1)
                    spriteBatch.DrawString(regularFont, "_", pos + nameSize, tint);
            }
            spriteBatch.End();
        }


        #endregion
    }
}
