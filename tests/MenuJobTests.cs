/*
 * Drives the menus end to end with simulated keys and a virtual remote. It covers menu movement
 * and selection, quitting, the path from Start through loading to the hand choice, the tutorial
 * and its trial round, the idle advert cycle, the full-screen toggle and remote buttons. The tests
 * observe results only through drawn text, the screen stack, playing sound cues, engine state and
 * presentation parameters. Because the main menu keeps its selection, each test counts its taps
 * from the first item after GameDriver.Start.
 */
using System.Linq;
using Microsoft.Xna.Framework.Input;
using telronix;
using telronix.Screens;
using WiimoteLib;
using Xunit;

namespace tests
{
    public class MenuJobTests
    {
        static int Cues(string name)
        {
            // Counts only cues of that name that are still playing, so older, finished menu sounds
            // are not counted.
            return EngineState.Instance.Sound.soundBank.Cues.Count(c => c.Name == name && c.IsPlaying);
        }

        static void RunUntilMenu(MainGame game)
        {
            // The menu is taken as ready only when its screen is present, no loading screen
            // remains and the first item is drawn.
            game.RunUntil(() => GameDriver.HasScreen<MainMenuScreen>() && !GameDriver.HasScreen<LoadingScreen>() && game.Shows("Štart"), 10);
        }

        /// <summary>
        /// The remote's button flag is passed by reference so the test can set it for one frame and
        /// clear it for the next, like a tap.
        /// </summary>
        static void Press(MainGame game, ref bool button)
        {
            button = true;
            game.Tick();
            button = false;
            game.Tick();
        }

        static float Aspect()
        {
            var projection = EngineState.Instance.Camera.ProjectionMatrix;
            // For a perspective matrix M11 = M22 / aspect, so this ratio gives back the aspect the
            // projection was built with.
            return projection.M22 / projection.M11;
        }

        [Fact]
        public void StartShowsMainMenuOverBackground()
        {
            var game = GameDriver.Start();
            game.Run(1.5);

            foreach (var text in new[] { "Štart", "Tutoriál", "Top Skóre", "made by Renvilin" })
                Assert.True(game.Shows(text), game.Screen());
            Assert.True(GameDriver.HasScreen<BackgroundScreen>());
        }

        [Fact]
        public void MenuNavigationMovesWrapsAndSelects()
        {
            var game = GameDriver.Start();
            // Down, Right and Down each move the selection, and Right counts like Down. Over three
            // items this goes Start, Tutorial, Top Skóre, then wraps back to Start, playing one
            // menu cue per step.
            game.Tap(Keys.Down);
            game.Tap(Keys.Right);
            game.Tap(Keys.Down);
            Assert.Equal(3, Cues("menu"));
            // Alt+Enter is taken by the full-screen toggle, so it must not select the item.
            game.Tap(Keys.LeftAlt, Keys.Enter);
            Assert.False(GameDriver.HasScreen<LoadingScreen>());

            game.Tap(Keys.Enter);
            game.RunUntilShown("Vyberte si");
            game.Tap(Keys.Escape);
            RunUntilMenu(game);
            // Left moves up, so from Start the selection wraps to the last item. Space selects it
            // and opens the high scores.
            game.Tap(Keys.Left);
            game.Tap(Keys.Space);
            Assert.True(GameDriver.HasScreen<HighScoresScreen>());
        }

        [Fact]
        public void EscapeAsksAndShiftEscapeQuits()
        {
            var game = GameDriver.Start();
            bool exited = false;
            game.Exiting += (s, e) => exited = true;
            // On the main menu Escape only asks for confirmation. A second Escape closes the
            // question without quitting, and Escape followed by Enter confirms.
            game.Tap(Keys.Escape);
            game.RunUntilShown("Chcete ukončiť WiiRUS KILLERa?");
            game.Tap(Keys.Escape);
            game.RunUntil(() => !game.Shows("Chcete ukončiť WiiRUS KILLERa?"), 1);
            Assert.False(exited);
            game.Tap(Keys.Escape);
            game.Tap(Keys.Enter);
            Assert.True(exited);

            game = GameDriver.Start();
            exited = false;
            game.Exiting += (s, e) => exited = true;
            game.Tap(Keys.Enter);
            game.RunUntilShown("Vyberte si");
            // Shift+Escape quits straight away, even from the hand-choice screen.
            game.Tap(Keys.LeftShift, Keys.Escape);
            Assert.True(exited);
        }

        [Fact]
        public void StartLoadsHandChoiceThenRound()
        {
            var game = GameDriver.Start();
            game.Tap(Keys.Enter);
            game.RunUntilShown("Načítavam...");
            game.RunUntilShown("Vyberte si");
            Assert.True(game.Shows("Ľavák") && game.Shows("Pravák"));
            game.Tap(Keys.Escape);
            RunUntilMenu(game);

            game.Tap(Keys.Enter);
            game.RunUntilShown("Vyberte si");
            // On the hand-choice screen Left and Up pick the left-handed option and Down picks the
            // right-handed one. Enter then starts the round in playing state.
            game.Tap(Keys.Left);
            game.Tap(Keys.Enter);
            Assert.True(GameDriver.HasScreen<GameplayScreen>());
            Assert.False(EngineState.Instance.RightHanded);
            Assert.Equal(GamePlayState.Playing, EngineState.Instance.PlayState);

            game = GameDriver.Start();
            game.Tap(Keys.Enter);
            game.RunUntilShown("Vyberte si");
            game.Tap(Keys.Up);
            game.Tap(Keys.Down);
            game.Tap(Keys.Enter);
            Assert.True(EngineState.Instance.RightHanded);
        }

        [Fact]
        public void TutorialStepsThenTrialRoundOfTenViruses()
        {
            var game = GameDriver.Start();
            game.Tap(Keys.Down);
            game.Tap(Keys.Enter);
            game.RunUntilShown("Vitajte");
            game.Tap(Keys.Escape);
            RunUntilMenu(game);

            game.Tap(Keys.Down);
            game.Tap(Keys.Enter);
            game.RunUntilShown("Vitajte");
            // Enter moves forward a tutorial page, Escape moves back one and Space also moves
            // forward. Escape on the first page returns to the menu.
            game.Tap(Keys.Enter);
            game.RunUntilShown("Herné prostredie");
            game.Tap(Keys.Escape);
            game.RunUntil(() => game.Shows("Vitajte") && !game.Shows("Herné prostredie"), 2);
            game.Tap(Keys.Space);
            game.RunUntil(() => game.Shows("Herné prostredie") && !game.Shows("Vitajte"), 2);
            game.Tap(Keys.Enter);
            game.RunUntilShown("Wiimote");
            game.Tap(Keys.Enter);
            game.RunUntilShown("Vyberte si");
            game.Tap(Keys.Enter);
            game.RunUntilShown("Vyskúšajte si pohyb do strán");
            var state = EngineState.Instance;
            // Once the trial countdown shows, the clock jumps near its end so the test need not
            // wait through it.
            game.RunUntilShown("9", 2);
            state.TotalElapsedSeconds = 9.9;
            game.RunUntil(() => game.Shows("go") && game.Shows("Pripravte sa na hru."), 1);
            // The virus count is not drawn until the trial viruses start.
            Assert.False(game.Shows("Vírusy v systéme:"));

            var virus = state.Virus;
            int went = 0;
            bool hud = false;
            game.RunUntil(() =>
            {
                // The trial round must never have more than one virus in flight at once.
                Assert.True(virus.ActiveViruses.Count <= 1);
                hud |= game.Shows("Vírusy v systéme:");
                if (virus.VirusesWent > went)
                    state.TotalElapsedSeconds += 3 * (virus.VirusesWent - went); // skip each pause
                went = virus.VirusesWent;
                return game.Shows("Tutorial Over");
            }, 60);
            Assert.Equal(10, virus.VirusesWent);
            Assert.True(hud);
            RunUntilMenu(game);
        }

        [Fact]
        public void IdleMenuPlaysAdvertThenHighScores()
        {
            var game = GameDriver.Start();
            // 29 idle seconds are not enough for the advert, but it must start within the next 5.
            game.Run(29);
            Assert.False(GameDriver.HasScreen<VideoScreen>());
            game.RunUntil(() => GameDriver.HasScreen<VideoScreen>(), 5);
            game.RunUntil(() => GameDriver.HasScreen<HighScoresScreen>(), 10);
            // The high-score screen shows its heading after the advert.
            game.RunUntilShown("SOLVEREN ");
            // The idle timer starts again after the cycle, so 25 s later there is still no video,
            // but a second one follows within 10 s.
            game.Run(25);
            Assert.False(GameDriver.HasScreen<VideoScreen>());
            game.RunUntil(() => GameDriver.HasScreen<VideoScreen>() && !GameDriver.HasScreen<LoadingScreen>(), 10);

            // Any key, X here, stops the video and returns to the menu.
            game.Tap(Keys.X);
            RunUntilMenu(game);
            Assert.False(GameDriver.HasScreen<VideoScreen>());
        }

        [Fact]
        public void AltEnterTogglesFullScreen()
        {
            var game = GameDriver.Start();
            var parameters = game.GraphicsDevice.PresentationParameters;
            Assert.Equal((960, 540), (parameters.BackBufferWidth, parameters.BackBufferHeight));

            game.Tap(Keys.RightAlt, Keys.Enter);
            parameters = game.GraphicsDevice.PresentationParameters;
            Assert.True(parameters.IsFullScreen);
            // Full screen uses 1280 by 1024, and the projection is rebuilt for that back buffer,
            // giving 1280 / 1024 = 1.25.
            Assert.Equal((1280, 1024), (parameters.BackBufferWidth, parameters.BackBufferHeight));
            Assert.Equal(1.25f, Aspect(), 3);

            game.Tap(Keys.LeftAlt, Keys.Enter);
            parameters = game.GraphicsDevice.PresentationParameters;
            Assert.False(parameters.IsFullScreen);
            Assert.Equal((960, 540), (parameters.BackBufferWidth, parameters.BackBufferHeight));
            Assert.Equal(960f / 540f, Aspect(), 3);
        }

        [Fact]
        public void RemoteButtonsWorkAsKeys()
        {
            var remote = new WiimoteState();
            var game = GameDriver.Start(remote);
            // Idle time long enough to reach the advert, so Plus can be shown to dismiss it.
            game.Run(30.5);
            game.RunUntil(() => GameDriver.HasScreen<VideoScreen>() && !GameDriver.HasScreen<LoadingScreen>(), 5);
            Press(game, ref remote.ButtonState.Plus);
            RunUntilMenu(game);

            // Up on the remote wraps from Start to Top Skóre, playing one menu cue. A selects it
            // and B leaves it.
            Press(game, ref remote.ButtonState.Up);
            Assert.Equal(1, Cues("menu"));
            Press(game, ref remote.ButtonState.A);
            Assert.True(GameDriver.HasScreen<HighScoresScreen>());
            Press(game, ref remote.ButtonState.B);
            game.RunUntil(() => !GameDriver.HasScreen<HighScoresScreen>(), 3);

            // Right moves down from Top Skóre, wrapping to Start. A opens the hand choice and A
            // again starts the round, where Home pauses it.
            Press(game, ref remote.ButtonState.Right);
            Press(game, ref remote.ButtonState.A);
            game.RunUntilShown("Vyberte si");
            Press(game, ref remote.ButtonState.A);
            Press(game, ref remote.ButtonState.Home);
            Assert.Equal(GamePlayState.Paused, EngineState.Instance.PlayState);
            Assert.True(GameDriver.HasScreen<PauseMenuScreen>());
        }
    }
}
