#region Using Statements
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace telronix {
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent {
        #region Fields

        SpriteBatch spriteBatch;

        SpriteFont fontHeading;
        SpriteFont fontNarrow;
        SpriteFont fontMedium;

        Texture2D blankTexture;

        bool isInitialized;

        Matrix spriteScale;

       
        bool traceEnabled;

        LocalSound sfxMove;
        LocalSound sfxSelect;
        LocalSound sfxEscape;
        #endregion

        #region Properties

        /// <summary>
        /// A default SpriteBatch shared by all the screens. This saves
        /// each screen having to bother creating their own local instance.
        /// </summary>
        public SpriteBatch SpriteBatch {
            get { return spriteBatch; }
        }

        public SpriteFont FontHeading {
            get { return fontHeading; }
        }

        public SpriteFont FontNarrow {
            get { return fontNarrow;}
        }

        public SpriteFont FontMedium {
            get { return fontMedium;}
        
        }


        /// <summary>
        /// If true, the manager prints out a list of all the screens
        /// each time it is updated. This can be useful for making sure
        /// everything is being added and removed at the right times.
        /// </summary>
        public bool TraceEnabled {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        public Matrix SpriteScale {
            get { return spriteScale; }
            set { spriteScale = value; }
        }

        #endregion

        #region Initialization

        private List<GameScreen> screens = new List<GameScreen>();
        private List<GameScreen> screensToUpdate = new List<GameScreen>();

        public InputState input = new InputState();

        public ScreenManager( Game game ) : base(game) {
            
        }

        public override void Initialize() {
            // base.Initialize calls LoadContent, so screens added before this point load there,
            // and later ones load in AddScreen.
            base.Initialize();

            isInitialized = true;
        }

        public void SfxMove() {
            // Each sound is created and registered on first use only, then reused.
            if (sfxMove == null) {
                sfxMove = new LocalSound("menu");
                EngineState.Instance.Sound.RegisterEmitter(sfxMove);
            }
            sfxMove.Play();
        }
        public void SfxEscape() {
            if (sfxEscape == null) {
                sfxEscape = new LocalSound("menu3");
                EngineState.Instance.Sound.RegisterEmitter(sfxEscape);
            }
            sfxEscape.Play();
        }
        public void SfxSelect() {
            if (sfxSelect == null) {
                sfxSelect = new LocalSound("confirm");
                EngineState.Instance.Sound.RegisterEmitter(sfxSelect);
            }
            sfxSelect.Play();
        }
        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent() {
            // Load content belonging to the screen manager.
            ContentManager content = Game.Content;
            spriteBatch = new SpriteBatch(GraphicsDevice);
          
            fontNarrow = content.Load<SpriteFont>("fonts\\narrow48");
            fontHeading = content.Load<SpriteFont>("fonts\\medium60");
            fontMedium = content.Load<SpriteFont>("fonts\\medium48");
            blankTexture = content.Load<Texture2D>("textures\\blank");

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens) {
                screen.LoadContent();
            }
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent() {
            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in screens) {
                screen.UnloadContent();
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime) {
            // Read the keyboard and gamepad.
            input.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            // The copy lets a screen add or remove screens during its own Update without breaking
            // this loop.
            foreach (GameScreen screen in screens) {
                screensToUpdate.Add(screen);
            }

            // When the window is inactive no screen gets input this frame.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0) {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                // Screens are taken from the end of the list, so the last added is updated first
                // and counts as topmost.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Only the first screen that is transitioning on or active gets input; hidden or
                // exiting screens never do.
                if ( screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active ) {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus) {
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // Print debug trace?
            if (traceEnabled)
                TraceScreens();
        }

        /// <summary>
        /// Prints a list of all the screens, for debugging.
        /// </summary>
        private void TraceScreens() {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }


        /// <summary>
        /// Resets the graphics state to a known good.
        /// </summary>
        public void ResetRenderState() {
            RenderState renderState = GraphicsDevice.RenderState;
            renderState.AlphaBlendEnable = false;
            renderState.DepthBufferEnable = true;
            renderState.DepthBufferWriteEnable = true;
            // A null RightHanded is treated as right-handed.
            renderState.CullMode = (EngineState.Instance.RightHanded ?? true) ? CullMode.CullCounterClockwiseFace : CullMode.CullClockwiseFace;
        }
        /// <summary>
        /// Virtual size with a fixed 1920 width; a 1280 x 720 viewport gives s = 0.667 and a height
        /// of 1080.
        /// </summary>
        public Vector2 FullSize {
            get {
                Viewport viewport = GraphicsDevice.Viewport;
                float s = viewport.Width / 1920.0f;
                Vector2 size = new Vector2(1920, viewport.Height / s);
                return size;
            }
        }
        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime) {


            Viewport viewport = GraphicsDevice.Viewport;
            float s = viewport.Width / 1920.0f;
            // Screens lay out in 1920-wide units; this scale maps them to the real viewport width.
            this.spriteScale = Matrix.CreateScale(s, s, 1.0f);

            // Two passes: screens flagged IsOnTop draw after all others whatever their stack
            // order, and each pass draws bottom to top.
            foreach (GameScreen screen in screens) {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;
                if (screen.IsOnTop) continue;
                screen.Draw(gameTime);
            }
            foreach (GameScreen screen in screens) {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;
                if (!screen.IsOnTop) continue;
                screen.Draw(gameTime);
            }
            // Screens may leave SpriteBatch blend and depth states behind, so 3D state is restored
            // for the next frame.
            ResetRenderState();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer) {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            // Cleared so a screen that exited before can be added again.
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized) {
                screen.LoadContent();
            }

            screens.Add(screen);
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen) {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized) {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Also removed from the pending list, so a screen removed during Update is not updated
            // later in the same frame.
            screensToUpdate.Remove(screen);
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens() {
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha) {
            Viewport viewport = GraphicsDevice.Viewport;
            spriteBatch.Begin();
            spriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(0, 0, 0, (byte)alpha));
            spriteBatch.End();
        }
        public void FadeBackBufferToWhite(int alpha) {
            Viewport viewport = GraphicsDevice.Viewport;
            spriteBatch.Begin();
            spriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(255, 255, 255, (byte)alpha));
            spriteBatch.End();
        }

        /// <summary>
        /// Also matches subclasses of type.
        /// </summary>
        public bool HasScreenOfType(Type type) {
            foreach (GameScreen s in screens) {
                if (type.IsInstanceOfType(s)) return true;
            }
            return false;
        }
        #endregion
    }
}
