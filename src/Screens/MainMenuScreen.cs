/*
 * Main menu whose entries start a game, the tutorial or the high-score list, with an idle timer
 * that switches to a video screen after 30 seconds without activity. The timer is a nullable start
 * time: any reset sets it to null, and the next Update stores the current game time as the new
 * start. Keys, pointer presses, entry selection, a change of active state and an open message box
 * all reset it. A tagline texture is drawn, sliding and fading with the transition position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace telronix.Screens
{
    /* Hlavná stránka */
    internal class MainMenuScreen : MenuScreen
    {
        private const double IDLE_TIME = 30;

        /// <summary>
        /// Content manager for the tagline alone; it is created on the first LoadContent and reused
        /// after that.
        /// </summary>
        ContentManager content2;

        Texture2D tagline;

        private double? lastActionTime = null;

        /* konštruktor */
        public MainMenuScreen()
            : base("solveren game")
        {
            MenuEntry startGame = new MenuEntry("Štart");
            MenuEntry tutorial = new MenuEntry("Tutoriál");
            MenuEntry highscores = new MenuEntry("Top Skóre");

            startGame.Selected += PlayGameMenuEntrySelected;
            tutorial.Selected += TutorialMenuEntrySelected;
            highscores.Selected += HighscoresMenuEntrySelected;

            MenuEntries.Add(startGame);
            MenuEntries.Add(tutorial);
            MenuEntries.Add(highscores);

            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
            TransitionDelayCoefficient = 1.5f;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            if (content2 == null)
            {
                content2 = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            tagline = content2.Load<Texture2D>(@"sprites\esettag");
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!lastActionTime.HasValue)
            {
                lastActionTime = gameTime.TotalGameTime.TotalSeconds;
                return;
            }

            // While a message box such as the exit confirmation is open, the timer is held at
            // null, so no idle switch can happen behind it.
            if (ScreenManager.HasScreenOfType(typeof(MessageBoxScreen)))
            {
                lastActionTime = null;
                return;
            }

            // Example: with the start stored at 100 s, the switch fires on the first update after
            // 130 s. Resetting to null first makes the timer restart if the menu comes back.
            if (gameTime.TotalGameTime.TotalSeconds - (lastActionTime ?? 0.0) > IDLE_TIME)
            {
                lastActionTime = null;
                Idle();
            }
        }

        public void Idle()
        {
            LoadingScreen.Load(ScreenManager, true, null, new VideoScreen());
        }

        /* vyhodenie grafiky z pamäte */
        public override void UnloadContent()
        {
            tagline = null;
            content2.Unload();
            base.UnloadContent();
        }

        /* výber v menu */
        private void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.SfxSelect();
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new HandSelectScreen());
        }

        /* tutoriál */
        private void TutorialMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.SfxSelect();
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new TutorialScreen(TutorialScreen.Stage.Welcome, false));
        }

        private void KlipMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.SfxSelect();
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new VideoScreen());
        }

        private void HighscoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.SfxSelect();
            ScreenManager.AddScreen(new HighScoresScreen(), e.PlayerIndex);
        }

        /* koniec hry */
        protected override void OnCancel()
        {
            // Cancel asks for confirmation instead of quitting; only Accepted on the message box
            // exits the game.
            lastActionTime = null;
            var confirmExitMessageBox = new MessageBoxScreen("Chcete ukončiť WiiRUS KILLERa?");
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmExitMessageBox, null);
        }

        private void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            lastActionTime = null;
            ScreenManager.Game.Exit();
        }

        public override void DoAdditionalDrawing(SpriteBatch spriteBatch)
        {
            // At pos 0 the tagline sits at (145, 120) fully opaque. Toward 1 it moves up 256 px
            // while active and right 512 px otherwise, and alpha falls as (1 - pos) squared, so
            // pos 0.5 gives 64 px and alpha 63.
            var pos = NormalizedTransitionPosition;

            var biasedPos = (float)Math.Pow(pos, 2);
            var position = new Vector2(145, 120);
            if (ScreenState == ScreenState.Active)
            {
                position.Y -= biasedPos * 256;
            }
            else
            {
                position.X += biasedPos * 512;
            }

            var albyte = MathHelper.Clamp(255.0f * (float)Math.Pow(1.0 - pos, 2), 0.0f, 255.0f);
            spriteBatch.Draw(tagline, position, new Color(255, 255, 255, (byte)albyte));
        }

        protected override void DoChangeActive()
        {
            base.DoChangeActive();
            lastActionTime = null;
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // Any key held down counts as activity and resets the idle timer.
            if (input.CurrentKeyboardState.GetPressedKeys().Length > 0)
            {
                lastActionTime = null;
                return;
            }

            // klik na wii
            if (input.WiiIsPressed())
            {
                lastActionTime = null;
            }
        }

        protected override void OnSelectEntry(int entryIndex)
        {
            base.OnSelectEntry(entryIndex);
            lastActionTime = null;
        }
    }
}
