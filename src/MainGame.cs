/*
 * Builds and runs the game. The constructor creates the sound, input, physics, camera, tunnel,
 * actor, virus and utility components, publishes them on EngineState.Instance so they can find
 * each other, and opens the background and main menu screens. Initialize fixes a 960x540 window
 * and an 8 ms frame step, then sets up the camera. Update advances the shared play clock only
 * while a game is playing. Draw hands the whole frame to the screen manager when a video screen is
 * open; otherwise it clears the screen, sets culling and fog, and draws every component. NewGame
 * and FinishGame set the play state and pass the call to each component implementing IGamePart.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using WiimoteLib;
using telronix.Screens;

namespace telronix
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class MainGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Projection settings shared by InitCamera, ToggleFullScreen and ResetCamera, so every
        /// rebuild of the projection uses the same field of view and depth range.
        /// </summary>
        private const float CAMERA_FOV = 100.0f;
        private const float CAMERA_ZNEAR = 0.01f;
        private const float CAMERA_ZFAR = 100.0f;
        /// <summary>
        /// Height added to the actor's position so the fixed camera sits at eye level. It is also
        /// the camera's starting height.
        /// </summary>
        private const float EYE_HEIGHT = 1.82f;


        public GraphicsDeviceManager graphics;
        public SpriteBatch spriteBatch;
        ScreenManager screenManager;
        HandActor actor;
        GraphUtility utility;
        VirusStream virusStream;
        PhysEngine physEngine;
        SoundEngine soundEngine;
        InputEngine inputEngine;
        InternalCameraComponent internalCamera;
                
        CameraComponent camera;

        /// <summary>
        /// Windowed size set in Initialize; it supplies the aspect ratio whenever the game is not
        /// full screen.
        /// </summary>
        int windowWidth;
        int windowHeight;


        /// <summary>
        /// Used by UpdateFrameRate: frames counts draws in the current second, framesPerSecond
        /// keeps the last completed second's count, and the accumulator holds the real seconds
        /// gathered so far.
        /// </summary>
        int frames = 0;
        int framesPerSecond = 0;
        double accumElapsedTimeSec = 0;

        private Vector2 fontPos;

        public MainGame()
        {
            graphics = new GraphicsDeviceManager(this);

            Content.RootDirectory = "Content";

            // Moje nastavenia
            EngineState ge = EngineState.Instance;
            ge.Game = this;

            ge.Sound = this.soundEngine = new SoundEngine(this);
            // Input at order 0 updates before physics at order 1, and sound at 1000 after both,
            // within each frame.
            this.soundEngine.UpdateOrder = 1000;
            Components.Add(soundEngine);

            ge.Input = this.inputEngine = new InputEngine(this);
            this.inputEngine.UpdateOrder = 0;
            Components.Add(inputEngine);

            ge.Physics = this.physEngine = new PhysEngine(this);
            this.physEngine.UpdateOrder = 1;
            Components.Add(physEngine);

            // kamera
            this.internalCamera = new InternalCameraComponent(this);
            Components.Add(internalCamera);
            // The inner camera component receives the same CameraComponent so it can carry it
            // along with the actor on each update.
            camera = this.internalCamera.camera = ge.Camera = new CameraComponent(this);
            Components.Add(ge.Camera);

            // tunel
            Components.Add(new SceneTunel(this));

            // hrac
            this.actor = new HandActor(this);
            Components.Add(actor);

            // virusy
            ge.Virus = this.virusStream = new VirusStream(this);
            Components.Add(virusStream);

            // pomocne veci
            ge.Utility = this.utility = new GraphUtility(this);
            Components.Add(utility);
            
            // fyzikalny engine MUSI poznat actora
            physEngine.Actor = actor;

            // actor MUSI poznat app settings
            ge.Actor = this.actor;


            
            ge.ScreenManager = this.screenManager = new ScreenManager(this);

            Components.Add(screenManager);

            // Activate the first screens.
            screenManager.AddScreen(new BackgroundScreen(), null);
            // The background is added first so the main menu sits above it; null leaves both
            // screens without a controlling player.
            screenManager.AddScreen(new MainMenuScreen(), null);

            // The game opens in the menus, so the play clock in Update stays still until NewGame
            // is called.
            ge.PlayState = GamePlayState.NotInGame;

            

        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Windowed size is 960x540; full-screen mode uses the display's own resolution
            // instead.
            windowWidth = 960;
            windowHeight = 540; 
            
            graphics.SynchronizeWithVerticalRetrace = true;
            graphics.PreferredBackBufferWidth = windowWidth;
            graphics.PreferredBackBufferHeight = windowHeight;
            graphics.PreferMultiSampling = false;
            graphics.GraphicsDevice.PresentationParameters.PresentOptions = PresentOptions.Video;
            graphics.GraphicsDevice.PresentationParameters.SwapEffect = SwapEffect.Copy;

            graphics.ApplyChanges();

            graphics.GraphicsDevice.PresentationParameters.PresentOptions = PresentOptions.Video;
            graphics.GraphicsDevice.PresentationParameters.SwapEffect = SwapEffect.Copy;
            
            // Nastavenie snimkovacej frekvencie 125 fps.
            this.TargetElapsedTime = new TimeSpan(0, 0, 0, 0, 8);

            // Camera setup 
            InitCamera();
            fontPos = new Vector2(1.0f, 1.0f);
            // base.Initialize runs after the camera is configured, so components start with the
            // projection and position already set.
            base.Initialize();


        }


        /// <summary>
        /// Prepares the shared camera for a session. It takes the aspect ratio from the display in
        /// full-screen mode or from the 960x540 window (about 1.78), starts at eye height, and sets
        /// speed and an orbit zoom range of 1.5 to 5, starting at the nearest. Fixed behavior lets
        /// InternalCameraComponent keep it on the actor.
        /// </summary>
        private void InitCamera()
        {
            int windowWidthTemp = 0;
            int windowHeightTemp = 0;
            if (graphics.IsFullScreen)
            {
                DisplayMode displayMode = this.GraphicsDevice.DisplayMode;
                windowWidthTemp = displayMode.Width;
                windowHeightTemp = this.GraphicsDevice.DisplayMode.Height;
            }
            else
            {
                windowWidthTemp = windowWidth;
                windowHeightTemp = windowHeight;
            }

            // The width is cast to float before dividing; integer division would turn 960/540 into
            // 1.
            float aspectRatio = (float)windowWidthTemp / windowHeightTemp;
            CameraComponent ec = EngineState.Instance.Camera;
            ec.Perspective(CAMERA_FOV, aspectRatio, CAMERA_ZNEAR, CAMERA_ZFAR);
            ec.Position = new Vector3(0.0f, EYE_HEIGHT, 0.0f);
            ec.Acceleration = new Vector3(4, 4, 4);
            ec.Velocity = new Vector3(4, 4, 4);
            ec.OrbitMinZoom = 1.5f;
            ec.OrbitMaxZoom = 5.0f;
            ec.OrbitOffsetDistance = ec.OrbitMinZoom;
            ec.CurrentBehavior = Camera.Behavior.Fixed;

        }


        /// <summary>
        /// Assigns only when the behavior differs, so repeating the current behavior changes
        /// nothing.
        /// </summary>
        public void ChangeCameraBehavior(Camera.Behavior behavior)
        {
            if (camera.CurrentBehavior == behavior)
                return;
            camera.CurrentBehavior = behavior;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // sprite batch je spolocny pre vsetky screens (sprite batch je v screen manageri)
            GraphicsDevice.RenderState.MultiSampleAntiAlias = false;
            // Reuses the screen manager's batch instead of creating a second one.
            spriteBatch = screenManager.SpriteBatch;
        }

        /// <summary>
        /// Called on every Draw before the components draw, so they render with linear table fog.
        /// </summary>
        void SetupFog()
        {
            RenderState rs = GraphicsDevice.RenderState;

            rs.MultiSampleAntiAlias = false;
            rs.FogTableMode = FogMode.Linear;

        }



        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {

            EngineState ge = EngineState.Instance;


            // While paused or in the menus, TotalElapsedSeconds stops growing and ElapsedSeconds
            // keeps its last value.
            if (ge.PlayState == GamePlayState.Playing)
            {
                ge.TotalElapsedSeconds += gameTime.ElapsedGameTime.TotalSeconds;
                ge.ElapsedSeconds = gameTime.ElapsedGameTime.TotalSeconds;
            }

                                                  

            // Components still update in UpdateOrder whatever the play state is.
            base.Update(gameTime);


        }

        /// <summary>
        /// Switches full-screen mode, chooses the display's resolution or the 960x540 window,
        /// applies it, and rebuilds the projection so the aspect ratio matches the new back buffer.
        /// </summary>
        public void ToggleFullScreen()
        {
            graphics.IsFullScreen = !graphics.IsFullScreen;
            int windowWidthTemp = 0;
            int windowHeightTemp = 0;
            if (graphics.IsFullScreen)
            {
                DisplayMode displayMode = this.GraphicsDevice.DisplayMode;
                windowWidthTemp = displayMode.Width;
                windowHeightTemp = this.GraphicsDevice.DisplayMode.Height;
            }
            else
            {
                windowWidthTemp = windowWidth;
                windowHeightTemp = windowHeight;
            }

            graphics.PreferredBackBufferWidth = windowWidthTemp;
            graphics.PreferredBackBufferHeight = windowHeightTemp;
            graphics.PreferMultiSampling = false;
            graphics.ApplyChanges();

            float aspectRatio = (float)windowWidthTemp / windowHeightTemp;
            camera.Perspective(CAMERA_FOV, aspectRatio, CAMERA_ZNEAR, CAMERA_ZFAR);
        }

        /// <summary>
        /// Rebuilds only the projection for the current screen mode; unlike InitCamera, it leaves
        /// position, speed and behavior unchanged.
        /// </summary>
        public void ResetCamera()
        {
            int windowWidthTemp = 0;
            int windowHeightTemp = 0;
            if (graphics.IsFullScreen)
            {
                DisplayMode displayMode = this.GraphicsDevice.DisplayMode;
                windowWidthTemp = displayMode.Width;
                windowHeightTemp = this.GraphicsDevice.DisplayMode.Height;
            }
            else
            {
                windowWidthTemp = windowWidth;
                windowHeightTemp = windowHeight;
            }

            float aspectRatio = (float)windowWidthTemp / windowHeightTemp;
            camera.Perspective(CAMERA_FOV, aspectRatio, CAMERA_ZNEAR, CAMERA_ZFAR);
        }

        /// <summary>
        /// Counts frames until more than one real second has built up, then publishes the count and
        /// carries the surplus over. For example, at 1.004 s the count is stored and the
        /// accumulator drops to 0.004. The frame that crosses the second is not itself counted.
        /// </summary>
        private void UpdateFrameRate(GameTime gameTime)
        {
            accumElapsedTimeSec += gameTime.ElapsedRealTime.TotalSeconds;
            if (accumElapsedTimeSec > 1)
            {
                framesPerSecond = frames;
                frames = 0;
                accumElapsedTimeSec -= 1;
            }
            else
            {
                frames++;
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {

            // While a video screen is open, only the screen manager draws; the clear, fog and 3D
            // components are skipped.
            if (screenManager.HasScreenOfType(typeof(VideoScreen)))
            {
                screenManager.Draw(gameTime);
            }
            else
            {
                GraphicsDevice.Clear(Color.Black);

                // In left-handed play NewGame mirrors the camera with FlipX, which reverses
                // triangle winding, so the opposite face is culled. A null handedness counts as
                // right-handed.
                GraphicsDevice.RenderState.CullMode = (EngineState.Instance.RightHanded ?? true) ? CullMode.CullCounterClockwiseFace : CullMode.CullClockwiseFace;

                // Nastavenie fogu
                SetupFog();


                // vykreslenie vseobecnych komponentov (pre kazdy screen rovnake)
                base.Draw(gameTime);

                // Vypocita snimkovaciu frekvenciu
                UpdateFrameRate(gameTime);
            }
                        
        }

        private void DrawText()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("FPS: {0}\n", framesPerSecond);
        }

        /// <summary>
        /// Calls FinishGame on each IGamePart component, returns to NotInGame so the play clock
        /// stops, restores the projection, and resets handedness to right-handed for the next game.
        /// </summary>
        internal void FinishGame()
        {
            // UkonciHru
            foreach (GameComponent component in Components)
            {
                if (component is IGamePart)
                    (component as IGamePart).FinishGame();
            }
            EngineState.Instance.PlayState = GamePlayState.NotInGame;
            ResetCamera();

            // reset mavanie
            EngineState.Instance.RightHanded = true;
            
        }
                
        /// <summary>
        /// Rebuilds the camera, mirrors it for left-handed play, zeroes the clocks and sets Playing
        /// before any IGamePart.NewGame runs. Parts therefore start against a running state and
        /// fresh time.
        /// </summary>
        internal void NewGame()
        {
            InitCamera();
                        
            EngineState eg = EngineState.Instance;
            if (!(eg.RightHanded ?? true))
                camera.FlipX();

            eg.TotalElapsedSeconds = 0;
            eg.ElapsedSeconds = 0;
            eg.GameOver = false;
            eg.PlayState = GamePlayState.Playing;


            // NovaHra
            foreach (GameComponent component in Components)
            {
                if (component is IGamePart)
                    (component as IGamePart).NewGame();
            }
        }

        #region Handle Input
        /// <summary>
        /// Zastavi hru
        /// </summary>
        public void Pause()
        {
            // Only Playing becomes Paused; calling this in the menus or while already paused does
            // nothing.
            if (EngineState.Instance.PlayState == GamePlayState.Playing)
                EngineState.Instance.PlayState = GamePlayState.Paused;
        }

        /// <summary>
        /// Pokracuje v hre
        /// </summary>
        public void Resume()
        {
            // Only Paused returns to Playing, so Resume cannot start a game from the menus.
            if (EngineState.Instance.PlayState == GamePlayState.Paused)
                EngineState.Instance.PlayState = GamePlayState.Playing;
        }
        #endregion

        /// <summary>
        /// Keeps the camera at eye height above the actor while the behavior is Fixed; other
        /// behaviors leave the camera's position alone.
        /// </summary>
        private class InternalCameraComponent : GameComponent
        {
            public CameraComponent camera;

            public InternalCameraComponent(Game game)
                : base(game)
            { }

            public override void Update(GameTime gameTime)
            {
                if (camera.CurrentBehavior == Camera.Behavior.Fixed)
                {
                    // For example, an actor at (2, 0, -5) puts the camera at (2, 1.82, -5).
                    camera.Position = EngineState.Instance.Actor.Position + new Vector3(0, EYE_HEIGHT, 0);
                }
            }
        }
    }
}
