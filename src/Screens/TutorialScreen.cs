/*
 * Runs a three-step tutorial in which each step (Welcome, HUD, Wiimote) is a separate
 * TutorialScreen instance. Escape or B goes back and Enter, Space or A goes forward; each move
 * exits the current screen and adds a new one for the neighbouring step. Welcome backs out to the
 * main menu, and Wiimote goes forward to the hand-select screen, both through the loading screen.
 * Draw picks one drawing method per stage, and each lays text out on a 1920x1080 grid. The text
 * slides with the squared TransitionPosition through UpdatePosByTransition and fades with
 * TransitionAlpha. Input is read from InputEngine through EngineState rather than from the passed
 * InputState.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
using ButtonState = WiimoteLib.ButtonState;

namespace telronix.Screens
{
    class TutorialScreen : GameScreen
    {
        /// <summary>
        /// Created lazily, and only for the HUD and Wiimote stages; the Welcome stage loads no
        /// content.
        /// </summary>
        ContentManager content;

        public enum Stage
        {
            Welcome, HUD, Wiimote
        }

        readonly Stage stage;
        Texture2D backgroundTexture;
        /// <summary>
        /// Stays null for the Welcome stage, whose drawing method never reads it.
        /// </summary>
        string instructions;

        public TutorialScreen(Stage stage, bool fromTutorial)
        {
            this.stage = stage;

            // When the screen is reached from another tutorial step, it fades in over 0.5 s
            // instead of the 1.5 s used on first entry.
            this.TransitionOnTime = TimeSpan.FromSeconds(fromTutorial ? 0.5 : 1.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);

            if (stage == Stage.HUD)
            {
                // The penalty count is built from HandActor.PenaltiesGameOver, so the text follows
                // that value.
                instructions =
                    "Cieľom hry je dosiahnuť čo možno najvyššie skóre.\n" +
                    "Herné skóre získavate chytením červeného vírusu.\n" +
                    "No, pozor! Ak nechytíte " + HandActor.PenaltiesGameOver.ToString() + " vírusov, hra končí.\n\n" +
                    "Chytenie vírusu je sprevádzané bielym zábleskom.\n" +
                    "Únik vírusu je naopak sprevádzaný červeným zábleskom.";
            }
            else if (stage == Stage.Wiimote)
            {
                instructions =
                    "V hre je Vašou úlohou odchytiť, čo najviac vírusov.\n" +
                    "Pohybom wiimote doľava či doprava prikážete avataru,\n" +
                    "aby chytil vírus, ktorý prilieta v danom smere.\n\n" +
                    "Ovládač môžete držať buď čelom k sebe alebo kolmo.\n" +
                    "Na navigáciu v ponukách slúži smerový kríž.\n" +
                    "Tlačidlom HOME hru pozastavíte.";
            }
        }

        public override void LoadContent()
        {
            if (stage == Stage.HUD)
            {
                // The null check reuses one ContentManager if LoadContent runs more than once on
                // this instance.
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                backgroundTexture = content.Load<Texture2D>("textures\\game");
            }
            else if (stage == Stage.Wiimote)
            {
                if (content == null)
                    content = new ContentManager(ScreenManager.Game.Services, "Content");

                backgroundTexture = content.Load<Texture2D>("textures\\game");
            }
        }

        public override void UnloadContent()
        {
            // Welcome screens never create a ContentManager, so there is nothing to unload for
            // them.
            if (content != null)
                content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Buttons and keys come from the shared InputEngine, whose keyboard snapshots are
            // advanced in its own Update.
            InputEngine inpEngine = EngineState.Instance.Input;
            ButtonState wiiButtons = inpEngine.WiiButtons();

            // The back branch is tested first, so pressing back and forward in the same frame goes
            // back. wiiButtons.B is the button's current held state, while the keyboard keys count
            // only on the frame they go down.
            if (inpEngine.KeyJustPressed(Keys.Escape) || wiiButtons.B)
            {
                switch (stage)
                {
                    case Stage.Welcome:
                        // Backing out of the first step replaces the tutorial with a background
                        // screen and the main menu.
                        LoadingScreen.Load(ScreenManager, false, null,
                                              new BackgroundScreen(),
                                              new MainMenuScreen());
                        break;
                    case Stage.HUD:
                        // The current step exits and the previous step opens with fromTutorial
                        // true, which gives the shorter fade-in.
                        ExitScreen();
                        ScreenManager.AddScreen(new TutorialScreen(Stage.Welcome, true), null);
                        break;
                    case Stage.Wiimote:
                        ExitScreen();
                        ScreenManager.AddScreen(new TutorialScreen(Stage.HUD, true), null);
                        break;
                    default:
                        break;
                }
            }
            else if ((inpEngine.KeyJustPressed(Keys.Enter) && !inpEngine.IsAltDown()) ||
                   wiiButtons.A || inpEngine.KeyJustPressed(Keys.Space))
            {
                switch (stage)
                {
                    case Stage.Welcome:
                        ExitScreen();
                        ScreenManager.AddScreen(new TutorialScreen(Stage.HUD, true), null);
                        break;
                    case Stage.HUD:
                        ExitScreen();
                        ScreenManager.AddScreen(new TutorialScreen(Stage.Wiimote, true), null);
                        break;
                    case Stage.Wiimote:
                        // The last step goes forward to TutorialHandSelectScreen through the
                        // loading screen.
                        LoadingScreen.Load(ScreenManager, true, null,
                            new TutorialHandSelectScreen());
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Shifts pos according to the transition phase. During TransitionOn it uses onX and
        /// onFactor; in every other state it uses offX and offFactor. A horizontal shift is
        /// transitionOffset*960*factor and a vertical one is transitionOffset*256*factor. For
        /// example, offset 0.25 with onX true and onFactor -1 moves X by -240. An offset of 0
        /// leaves pos unchanged.
        /// </summary>
        public void UpdatePosByTransition(ref Vector2 pos, bool onX, bool offX,
            float onFactor, float offFactor, float transitionOffset)
        {
            switch (ScreenState)
            {
                case ScreenState.TransitionOn:
                    if (onX)
                        pos.X += transitionOffset * 960f * onFactor;
                    else
                        pos.Y += transitionOffset * 256f * onFactor;
                    break;
                default:
                    if (offX)
                        pos.X += transitionOffset * 960f * offFactor;
                    else
                        pos.Y += transitionOffset * 256f * offFactor;
                    break;
            }
        }

        public void DrawStageWelcome(SpriteBatch spriteBatch, GameTime gameTime)
        {
            SpriteFont spriteFont = ScreenManager.FontMedium;
            SpriteFont headingFont = ScreenManager.FontHeading;
            TimeSpan time = gameTime.TotalGameTime;

            var pos = Vector2.Zero;
            byte fade = TransitionAlpha;

            // Squaring eases the slide, so that 0.5 becomes 0.25 and 0.1 becomes 0.01, and text
            // settles smoothly as the position nears zero.
            float fromSideInterpo = (float)Math.Pow(TransitionPosition, 2);

            var text = "Vitajte";
            var scale = 1f;
            var color = new Color(255, 255, 240, fade);
            // Centres the heading horizontally: a 400 px wide text at scale 1 starts at
            // x=(1920-400)/2=760.
            pos = new Vector2((1920f - headingFont.MeasureString(text).X * scale) / 2f, 100);
            // The heading moves vertically with factor -1 during fade-in and horizontally with
            // factor 1 at other times.
            UpdatePosByTransition(ref pos, false, true, -1, 1, fromSideInterpo);

            spriteBatch.DrawString(headingFont, text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 1);

            text = "tutoriál Vás uvedie do cieľov a ovládania hry";
            scale = 1f;
            var textSize = spriteFont.MeasureString(text);
            color = new Color(200, 200, 200, fade);
            pos = new Vector2((1920f - textSize.X) / 2f, 300);
            UpdatePosByTransition(ref pos, true, true, -1, 1, fromSideInterpo);
            spriteBatch.DrawString(spriteFont, text, pos, color, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
            
            scale = 0.7f;
            // The line step scales with the text. For example, a LineSpacing of 40 at scale 0.7
            // gives 28+6=34 px between lines.
            int spacing = (int)(scale * spriteFont.LineSpacing + 6);
            int lineY = 500;
            color = new Color(250, 250, 200, fade);

            text = "Na ovládači \"wiimote\", ktorý držíte v rukách, si všimnite dve tlačidlá:";
            pos = new Vector2((1920f - spriteFont.MeasureString(text).X * scale) / 2f, lineY);
            UpdatePosByTransition(ref pos, true, true, -1, 1, fromSideInterpo);
            spriteBatch.DrawString(spriteFont, text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 1);
            lineY += spacing;

            text = "Okrúhlym tlačidlom A na čelnej strane ovládača potvrdzujete svoju voľbu v ponukách.";
            pos = new Vector2((1920f - spriteFont.MeasureString(text).X * scale) / 2f, lineY);
            UpdatePosByTransition(ref pos, true, true, -1, 1, fromSideInterpo);
            spriteBatch.DrawString(spriteFont, text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 1);
            lineY += spacing;

            text = "Prepínacím tlačidlom B v hornej časti zadnej strany ovládača sa vo výberoch vraciate o krok späť.";
            pos = new Vector2((1920f - spriteFont.MeasureString(text).X * scale) / 2f, lineY);
            UpdatePosByTransition(ref pos, true, true, -1, 1, fromSideInterpo);
            spriteBatch.DrawString(spriteFont, text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 1);
            lineY += spacing;


            // The scale pulses between 0.775 and 0.825 with a period of 2π/6, about 1.05 s.
            scale = 0.025f * (float)Math.Sin(time.TotalSeconds * 6) + 0.8f;

            text = "Stlačte tlačidlo A, ak chcete v tutoriáli pokračovať, a tlačidlo B k návratu.";
            textSize = spriteFont.MeasureString(text);
            // Centring uses the pulsing scale, so the prompt stays centred as it grows and
            // shrinks. With an origin of half the line height, y=850 marks the text's vertical
            // middle.
            pos = new Vector2((1920f - textSize.X * scale) / 2f, 850);
            color = new Color(200, 200, 200, fade);
            // Factors 1 and -1 move this prompt vertically during fade-in and horizontally, in the
            // opposite direction to the lines above, at other times.
            UpdatePosByTransition(ref pos, false, true, 1, -1, fromSideInterpo);
            spriteBatch.DrawString(spriteFont, text, pos, color, 0, new Vector2(0, spriteFont.LineSpacing / 2), scale, SpriteEffects.None, 1);
        }

        public void DrawStageHUD(SpriteBatch spriteBatch, GameTime gameTime)
        {
            SpriteFont spriteFont = ScreenManager.FontMedium;
            SpriteFont headingFont = ScreenManager.FontHeading;
            TimeSpan time = gameTime.TotalGameTime;

            // The background is stretched over the same 1920 by 1080 grid that the centring math
            // assumes.
            Rectangle fullscreen = new Rectangle(0, 0, 1920, 1080);
            var pos = Vector2.Zero;
            byte fade = TransitionAlpha;

            float fromSideInterpo = (float)Math.Pow(TransitionPosition, 2);

            // The background is drawn first, with the same fade alpha, so the text drawn after it
            // lands on top in Immediate sort mode.
            spriteBatch.Draw(backgroundTexture, fullscreen,
                new Color(255, 255, 255, fade));

            var text = "Herné prostredie";
            var scale = 1f;
            pos = new Vector2(80, 50);
            var color = new Color(40, 40, 0, fade);
            UpdatePosByTransition(ref pos, false, true, -1, -1, fromSideInterpo);
            spriteBatch.DrawString(headingFont, text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 1);
            
            // The text carries the multi-line HUD instructions built in the constructor, one line
            // per newline.
            text = instructions;
            scale = 1f;
            pos = new Vector2(80, 350);
            color = new Color(0, 0, 0, fade);
            UpdatePosByTransition(ref pos, false, true, -1, -1, fromSideInterpo);
            spriteBatch.DrawString(spriteFont, text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 1);


            text = "Vaše celkové skóre";
            // The score label pulses between 0.885 and 0.915.
            scale = 0.015f * (float)Math.Sin(time.TotalSeconds * 6) + 0.9f;
            pos = new Vector2(1700, 55);
            color = new Color(255, 255, 0, fade);
            UpdatePosByTransition(ref pos, false, true, -1, -1, fromSideInterpo);
            // The origin at the text's right end and mid-height makes pos the right edge of the
            // label, and the -0.17 rad rotation tilts it around that point.
            spriteBatch.DrawString(spriteFont, text, pos, color, -.17f, new Vector2(spriteFont.MeasureString(text).X, spriteFont.LineSpacing * 0.5f), scale, SpriteEffects.None, 1);

            text = "Počet vírusov, ktoré unikli";
            // A 1 rad phase offset makes this label pulse out of step with the score label above
            // it.
            scale = 0.015f * (float)Math.Sin(1 + time.TotalSeconds * 6) + 0.9f;
            pos = new Vector2(1800, 155);
            color = new Color(204, 00, 0, fade);
            UpdatePosByTransition(ref pos, false, true, -1, -1, fromSideInterpo);
            spriteBatch.DrawString(spriteFont, text, pos, color, -.17f, new Vector2(spriteFont.MeasureString(text).X, spriteFont.LineSpacing * 0.5f), scale, SpriteEffects.None, 1);

            // Same 0.775 to 0.825 pulse as the Welcome prompt, shifted by a phase of 1.5 rad.
            scale = 0.025f * (float)Math.Sin(1.5 + time.TotalSeconds * 6) + 0.8f;

            text = "Stlačte tlačidlo A, ak chcete v tutoriáli pokračovať, a tlačidlo B k návratu.";
            var textSize = spriteFont.MeasureString(text);
            pos = new Vector2((1920f - textSize.X * scale) / 2f, 950);
            color = new Color(40, 40, 00, fade);
            UpdatePosByTransition(ref pos, false, true, 1, -1, fromSideInterpo);
            spriteBatch.DrawString(spriteFont, text, pos, color, 0, new Vector2(0, spriteFont.LineSpacing / 2), scale, SpriteEffects.None, 1);
        }

        public void DrawStageWiimote(SpriteBatch spriteBatch, GameTime gameTime)
        {
            SpriteFont spriteFont = ScreenManager.FontMedium;
            SpriteFont headingFont = ScreenManager.FontHeading;
            TimeSpan time = gameTime.TotalGameTime;

            Rectangle fullscreen = new Rectangle(0, 0, 1920, 1080);
            var pos = Vector2.Zero;
            byte fade = TransitionAlpha;

            float fromSideInterpo = (float)Math.Pow(TransitionPosition, 2);

            spriteBatch.Draw(backgroundTexture, fullscreen,
                new Color(255, 255, 255, fade));

            var text = "Wiimote";
            var scale = 1f;
            pos = new Vector2(80, 50);
            var color = new Color(40, 40, 0, fade);
            UpdatePosByTransition(ref pos, false, true, -1, -1, fromSideInterpo);
            spriteBatch.DrawString(headingFont, text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 1);

            text = instructions;
            scale = 1f;
            // The instructions start at y=200 here, higher than the HUD stage's 350, to leave room
            // for the six lines of text.
            pos = new Vector2(80, 200);
            color = new Color(0, 0, 0, fade);
            UpdatePosByTransition(ref pos, false, true, -1, -1, fromSideInterpo);
            spriteBatch.DrawString(spriteFont, text, pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 1);

            // Same pulsing prompt scale as the HUD stage.
            scale = 0.025f * (float)Math.Sin(1.5 + time.TotalSeconds * 6) + 0.8f;

            text = "Po stlačení A sa spustí hra na skúškú. Stlačte B k návratu.";
            var textSize = spriteFont.MeasureString(text);
            pos = new Vector2((1920f - textSize.X * scale) / 2f, 950);
            color = new Color(40, 40, 00, fade);
            UpdatePosByTransition(ref pos, false, true, 1, -1, fromSideInterpo);
            spriteBatch.DrawString(spriteFont, text, pos, color, 0, new Vector2(0, spriteFont.LineSpacing / 2), scale, SpriteEffects.None, 1);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Immediate sort mode draws in call order, AlphaBlend applies each colour's fade
            // alpha, and ScreenManager.SpriteScale is passed so the 1920x1080 coordinates are
            // drawn with the manager's scaling.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate,
                SaveStateMode.None, ScreenManager.SpriteScale);

            // Exactly one stage method runs per frame, chosen by the stage fixed in the
            // constructor.
            switch (stage)
            {
                case Stage.Welcome:
                    DrawStageWelcome(spriteBatch, gameTime);
                    break;
                case Stage.HUD:
                    DrawStageHUD(spriteBatch, gameTime);
                    break;
                case Stage.Wiimote:
                    DrawStageWiimote(spriteBatch, gameTime);
                    break;
            }

            // End closes the batch that Begin opened, after whichever stage method ran.
            spriteBatch.End();
        }
    }
}
