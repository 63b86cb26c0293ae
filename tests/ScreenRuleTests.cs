/*
 * Xunit tests that drive the game with GameDriver and check how the screen manager handles
 * transitions, screen stacking, input routing and the engine fade. Each test starts its own game,
 * then advances it with Tick, Run, RunUntil or Tap, and asserts on screen states, the screen list,
 * the text on screen and the count of menu sound cues. Keyboard and the virtual Wiimote button
 * state are set directly, so a test that holds a key or button releases it before going on.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using telronix;
using telronix.Screens;
using WiimoteLib;
using Xunit;

namespace tests
{
    public class ScreenRuleTests
    {
        static ScreenManager Manager
        {
            get { return EngineState.Instance.ScreenManager; }
        }

        /// <summary>
        /// Counts the sound bank's cues named "menu"; the tests read this as the number of menu
        /// moves made so far.
        /// </summary>
        static int MoveSounds()
        {
            return EngineState.Instance.Sound.soundBank.Cues.Count(c => c.Name == "menu");
        }

        /// <summary>
        /// Single throws when there is no instance of T or more than one, so each call also asserts
        /// that exactly one such screen is open.
        /// </summary>
        static T Screen<T>()
        {
            return Manager.GetScreens().OfType<T>().Single();
        }

        [Fact]
        public void MenuFadesInOverItsOnTimeScaledByItsDelayCoefficient()
        {
            MainGame game = GameDriver.Start();
            MainMenuScreen menu = Screen<MainMenuScreen>();
            Assert.Equal(1, menu.NormalizedTransitionPosition);

            // The loop runs 50 ticks, but the expected value counts 51 steps of 0.008: 1 - 0.408 =
            // 0.592, and the normalized position is 1.5 × 0.592 = 0.888.
            for (int i = 1; i < 51; i++)
                game.Tick();
            float position = 1 - 51 * 0.008f;
            Assert.Equal(ScreenState.TransitionOn, menu.ScreenState);
            Assert.Equal(position, menu.TransitionPosition, 4);
            Assert.Equal(1.5f * position, menu.NormalizedTransitionPosition, 4);

            game.Run(0.6);
            Assert.Equal(ScreenState.Active, menu.ScreenState);
            Assert.Equal(0, menu.TransitionPosition);
            Assert.Equal(0, menu.NormalizedTransitionPosition);
            Assert.Equal(255, menu.TransitionAlpha);
        }

        [Fact]
        public void PopupTakesTheInputWithoutCoveringAndLeavesThroughItsFadeOut()
        {
            MainGame game = GameDriver.Start();
            game.Run(1.2);
            MainMenuScreen menu = Screen<MainMenuScreen>();
            game.Tap(Keys.Escape);
            MessageBoxScreen box = Screen<MessageBoxScreen>();

            // While the message box is open, Down must not move the menu under it, so no sound
            // plays, yet the menu itself stays Active.
            game.Tap(Keys.Down);
            Assert.Equal(0, MoveSounds());
            game.Run(0.5);
            Assert.Equal(ScreenState.Active, menu.ScreenState);
            Assert.True(game.Shows("Štart") && game.Shows("Chcete ukončiť WiiRUS KILLERa?"), game.Screen());

            // Once the box starts fading out it is still listed, but input already reaches the
            // menu again, so Down plays the first move sound.
            game.Tap(Keys.Escape);
            Assert.Equal(ScreenState.TransitionOff, box.ScreenState);
            Assert.Contains(box, Manager.GetScreens());
            game.Tap(Keys.Down);
            Assert.Equal(1, MoveSounds());
            game.Run(0.2);
            Assert.DoesNotContain(box, Manager.GetScreens());
            Assert.False(game.Shows("Chcete ukončiť WiiRUS KILLERa?"));
        }

        [Fact]
        public void CoveredScreenFadesOffToHiddenAndReturnsWhenItsCoverLeaves()
        {
            MainGame game = GameDriver.Start();
            game.Run(1.2);
            MainMenuScreen menu = Screen<MainMenuScreen>();
            // Down, Down, Enter opens the high score screen, which covers the menu instead of
            // popping up over it.
            game.Tap(Keys.Down);
            game.Tap(Keys.Down);
            game.Tap(Keys.Enter);
            game.Run(0.5);
            Assert.Equal(ScreenState.TransitionOff, menu.ScreenState);
            // After 0.5 s of its fade-out the menu is about halfway; the normalized position is
            // again 1.5 times the raw one.
            Assert.InRange(menu.TransitionPosition, 0.45f, 0.55f);
            Assert.Equal(1.5f * menu.TransitionPosition, menu.NormalizedTransitionPosition, 4);

            game.Run(0.6);
            Assert.Equal(ScreenState.Hidden, menu.ScreenState);
            Assert.Equal(1, menu.TransitionPosition);
            // A hidden screen stays in the list, so Escape brings back the same instance rather
            // than a new one.
            Assert.Contains(menu, Manager.GetScreens());
            Assert.True(game.Shows("Top Skóre"));
            Assert.False(game.Shows("Štart"));

            game.Tap(Keys.Escape);
            game.Run(1.2);
            Assert.Same(menu, Screen<MainMenuScreen>());
            Assert.Equal(ScreenState.Active, menu.ScreenState);
            Assert.False(GameDriver.HasScreen<HighScoresScreen>());
            Assert.True(game.Shows("Štart"));
        }

        [Fact]
        public void LoadingScreenAddsTheNextScreenOnlyAfterTheOthersHaveGone()
        {
            MainGame game = GameDriver.Start();
            game.Run(1.2);
            game.Tap(Keys.Enter);
            game.Run(0.9);
            Assert.Equal(ScreenState.TransitionOff, Screen<MainMenuScreen>().ScreenState);
            Assert.True(GameDriver.HasScreen<LoadingScreen>());
            Assert.False(GameDriver.HasScreen<HandSelectScreen>());

            // The loading screen waits until every other screen has left; only the tick after it
            // is alone does it swap itself for the hand select screen.
            game.RunUntil(() => Manager.GetScreens().Length == 1, 0.5);
            Assert.IsType<LoadingScreen>(Manager.GetScreens()[0]);
            Assert.True(game.Shows("Načítavam..."));
            game.Tick();
            Assert.IsType<HandSelectScreen>(Manager.GetScreens().Single());
        }

        [Fact]
        public void HeldKeyOrButtonMovesTheMenuOnce()
        {
            MainGame game = GameDriver.Start(new WiimoteState());
            InputState input = Manager.input;
            // Holding Down counts as a menu move only on the first tick, so 0.1 s of holding still
            // yields a single sound.
            Keyboard.Hold(Keys.Down);
            game.Tick();
            Assert.True(input.IsMenuDown());
            game.Run(0.1);
            Assert.False(input.IsMenuDown());
            Keyboard.Release(Keys.Down);
            Assert.Equal(1, MoveSounds());

            // The Wiimote's Up button follows the same rule and adds exactly one more move.
            Wiimote.Virtual.ButtonState.Up = true;
            game.Tick();
            Assert.True(input.IsMenuUp());
            game.Run(0.1);
            Assert.False(input.IsMenuUp());
            Wiimote.Virtual.ButtonState.Up = false;
            Assert.Equal(2, MoveSounds());

            game.Tap(Keys.Down);
            Assert.Equal(3, MoveSounds());
        }

        [Fact]
        public void RightAltEnterIsNoSelectEscapeIsCancelAndPauseBOnlyCancelsHomeOnlyPauses()
        {
            MainGame game = GameDriver.Start(new WiimoteState());
            InputState input = Manager.input;
            // Enter with RightAlt held must not select, so nothing starts loading.
            Keyboard.Hold(Keys.RightAlt, Keys.Enter);
            game.Tick();
            Assert.False(input.IsMenuSelect());
            Keyboard.Release(Keys.RightAlt, Keys.Enter);
            Keyboard.Hold(Keys.Escape);
            game.Tick();
            Assert.True(input.IsMenuCancel() && input.IsPauseGame());
            Keyboard.Release(Keys.Escape);

            // B only cancels and Home only pauses, while Escape counts as both.
            Wiimote.Virtual.ButtonState.B = true;
            game.Tick();
            Assert.True(input.IsMenuCancel() && !input.IsPauseGame());
            Wiimote.Virtual.ButtonState = new ButtonState { Home = true };
            game.Tick();
            Assert.True(!input.IsMenuCancel() && input.IsPauseGame());
            Assert.False(GameDriver.HasScreen<LoadingScreen>());
        }

        [Fact]
        public void FadeRunsOnGameTimeOnlyWhilePlayingAndEndsAfterItsDelay()
        {
            MainGame game = GameDriver.Start();
            GraphUtility utility = EngineState.Instance.Utility;
            // On the menu the fade is still running after 1.2 s, so it does not advance outside
            // play; starting play ends it.
            utility.Fade(Color.White, 200);
            game.Run(1.2);
            Assert.True(utility.Fading);

            game.Tap(Keys.Enter);
            game.RunUntilShown("Vyberte si");
            game.Tap(Keys.Enter);
            Assert.Equal(GamePlayState.Playing, EngineState.Instance.PlayState);
            Assert.False(utility.Fading);

            utility.Fade(Color.Red, 200);
            // The second fade runs 0.1 s, stays frozen through 1 s of pause, is still on 0.05 s
            // after resuming and is done after 0.1 s more, so it lasts roughly 0.15 to 0.25 s of
            // play time.
            game.Run(0.1);
            game.Tap(Keys.P);
            Assert.Equal(GamePlayState.Paused, EngineState.Instance.PlayState);
            game.Run(1);
            Assert.True(utility.Fading);
            game.Tap(Keys.P);
            game.Run(0.05);
            Assert.True(utility.Fading);
            game.Run(0.1);
            Assert.False(utility.Fading);
        }
    }
}
