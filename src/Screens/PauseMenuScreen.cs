#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace telronix.Screens
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Initialization
        public PauseMenuScreen() : base("Pauza")
        {            
            IsPopup = true;
            
            MenuEntry continueGameMenuEntry = new MenuEntry("Pokračovať v hre");
            MenuEntry quitGameMenuEntry = new MenuEntry("Ukončiť túto hru");

            // Continue reuses OnCancel, so choosing it and cancelling both pass through the
            // override that resumes the game.
            continueGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            MenuEntries.Add(continueGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        private void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Chcete naozaj ukončiť hru?");

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        /// <summary>
        /// Once the quit is confirmed, the loading screen replaces the screens with the background
        /// and the main menu.
        /// </summary>
        private void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.SfxSelect();
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
            
        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the pause menu screen. This fades the gameplay screen
        /// that is underneath us to white, and then chains to the base MenuScreen.Draw.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Fade any other screens that were drawn beneath the popup.

            ScreenManager.FadeBackBufferToWhite(TransitionAlpha * 2 / 3);

            // The base menu is drawn after the fade, so the menu entries themselves are not faded.
            base.Draw(gameTime);

        }

        #endregion


        /// <summary>
        /// The base cancel runs first, then the game resumes. Resume only acts when the game is
        /// Paused.
        /// </summary>
        protected override void OnCancel()
        {
            base.OnCancel();
            EngineState.Instance.Game.Resume();
        }
    }
}
