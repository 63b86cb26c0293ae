/*
 * A variant of hand selection that leads into the tutorial: selecting loads TutorialPlayScreen
 * through LoadingScreen instead of adding GameplayScreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

using WiimoteLib;

namespace telronix.Screens
{
    class TutorialHandSelectScreen : HandSelectScreen
    {
        public override void LoadGamePlay()
        {
            ScreenManager.SfxSelect();
            LoadingScreen.Load(ScreenManager, true, null, new TutorialPlayScreen());
        }

        /// <summary>
        /// Behaves the same as the base method.
        /// </summary>
        public override void LoadPreviousScreen()
        {
            ScreenManager.SfxSelect();
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
        }
    }
}
