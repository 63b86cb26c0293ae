using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SeeSharp.Xna.Video;

namespace telronix.Screens
{
    /// <summary>
    /// The video screen.
    /// </summary>
    public class VideoScreen : GameScreen
    {
        /// <summary>
        /// The in-game video player for the screen.
        /// </summary>
        VideoPlayer videoPlayer;

        /// <summary>
        /// True if we've already chosen to return to the main menu.
        /// </summary>
        bool previousLoaded = false;

        /// <summary>
        /// True if we've already chosen to go to the high scores.
        /// </summary>
        bool nextLoaded = false;

        /// <summary>
        /// Counts Draw calls; once it passes 4 while the screen is active, the black clear is
        /// skipped and the video frame is drawn over what is already there.
        /// </summary>
        int frame = 0;

        /// <summary>
        /// Constructor.
        /// </summary>
        public VideoScreen()
        {
            // Half-second fades in and out, handled by the GameScreen transition logic.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Loads the intro screen's content.
        /// </summary>
        public override void LoadContent()
        {
            // Load the video
            this.videoPlayer = new VideoPlayer(@"Content\" + "video\\" + "solveren kinoreklama.wmv", this.ScreenManager.GraphicsDevice);
            // The completion handler is attached after Play, so it only fires for a video that
            // plays through to its end.
            this.videoPlayer.Play();
            this.videoPlayer.OnVideoComplete += new EventHandler(videoPlayer_OnVideoComplete);
        }

        /// <summary>
        /// Called when the content's finished playing from end to end.
        /// Kicks off the loading of the next screen.
        /// </summary>
        void videoPlayer_OnVideoComplete(object sender, EventArgs e)
        {
            // Playing to the end goes to the high scores; a key press goes to the main menu
            // instead.
            LoadNextScreen();
        }

        /// <summary>
        /// Unloads the intro screen's content.
        /// </summary>
        public override void UnloadContent()
        {
            // The player is set to null so that Update's null check stops it being advanced after
            // unload.
            this.videoPlayer.Stop();
            this.videoPlayer.Dispose();
            this.videoPlayer = null;
        }

        #region Update and Draw

        /// <summary>
        /// Updates the state of this screen and the video player while it plays.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Update is only forwarded while playing, so a stopped or finished player is left
            // alone.
            if (videoPlayer != null && videoPlayer.CurrentState == VideoState.Playing)
            {
                videoPlayer.Update();
            }
        }

        /// <summary>
        /// The previous screen loaded after this intro.
        /// </summary>
        public virtual void LoadPreviousScreen()
        {
            // Input is polled every frame while a key is held, so the flag makes sure the menu is
            // loaded only once.
            if (!previousLoaded)
            {
                previousLoaded = true;
                // Move to the main menu
                LoadingScreen.Load(ScreenManager, false, null,
                                   new BackgroundScreen(),
                                   new MainMenuScreen());                
            }
        }

        /// <summary>
        /// The next screen loaded after this intro.
        /// </summary>
        public virtual void LoadNextScreen()
        {
            // The completion event and a late frame could both call this; the flag lets only the
            // first one start loading.
            if (!nextLoaded)
            {
                nextLoaded = true;
                // Move to the high scores
                LoadingScreen.Load(ScreenManager, false, null,
                                   new BackgroundScreen(),
                                   new HighScoresScreen(true));
            }
        }

        /// <summary>
        /// Responds to user input, accepting the first key/button press
        /// to leave the intro screen and move to the next screen.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // A null input throws here instead of failing deeper inside the press checks.
            if (input == null)
                throw new ArgumentNullException("input");

            // Any keyboard key or a controller press skips the advert.
            if (input.WiiIsPressed() || input.CurrentKeyboardState.GetPressedKeys().Length > 0)
            {
                // The video is stopped before the next screen loads so playback ends at once and
                // no longer updates.
                videoPlayer.Stop();
                LoadPreviousScreen();
            }
        }
        /// <summary>
        /// Draws the intro screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            //влдеоплеер расзнаёт формат только кратный 4. приходится дорисовывать поля
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Letterbox fit: the video keeps its aspect ratio and is centred inside the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;            

            int width = viewport.Width;
            int height = viewport.Height;
            int vidWidth = this.videoPlayer.VideoWidth;
            int vidHeight = this.videoPlayer.VideoHeight;

            float vpRatio = (float)width / height;
            float vidRatio = (float)vidWidth / vidHeight;
            // If the viewport is narrower than the video, full width is used and the height is
            // reduced. For example, an 800x600 viewport (1.33) with a 1280x720 video (1.78) gives
            // a height of 800/1280*720 = 450, placed at y=75.
            if (vpRatio < vidRatio)
                height = (int)(((float)width / vidWidth) * vidHeight);
            else
                width = (int)(((float)height / vidHeight) * vidWidth);

            Rectangle r = new Rectangle((viewport.Width - width) / 2,
                              (viewport.Height - height) / 2,
                              width, height);

            // The frame++ only runs while the screen is Active, because && stops evaluation early.
            // During the transition and the first frames, the whole screen is cleared to black so
            // the bars around the letterboxed video stay clean.
            if (ScreenState == telronix.ScreenState.Active && frame++ >= 4)
            {}
            else
            {
                ScreenManager.GraphicsDevice.Clear(Color.Black);
            }
            // Opaque, immediate drawing with no blending, because the video frame fully covers its
            // rectangle.
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None, Matrix.Identity);
            spriteBatch.Draw(this.videoPlayer.OutputFrame, r, Color.White);
            spriteBatch.End();
        }
        #endregion
    }
}
