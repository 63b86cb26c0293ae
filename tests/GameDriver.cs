using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using telronix;
using Xunit;

// The game keeps one EngineState, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    /// <summary>
    /// Drives MainGame as Program does, one fixed step (8 ms) a Tick, with keys held through the
    /// stand-in keyboard, and reads the text the last frame drew.
    /// </summary>
    static class GameDriver
    {
        public const double Step = 0.008;

        static readonly string AppData = Path.Combine(Path.GetTempPath(), "telronix-tests-" + Environment.ProcessId);

        /// <summary>
        /// Points the application-data folder at a temporary one, not made yet as on a new account,
        /// before any test runs, so no real high-score file is touched.
        /// </summary>
        [ModuleInitializer]
        internal static void UseTemporaryAppData()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
        }

        /// <summary>
        /// A new game with no keys held, and the given virtual remote or none, after its first frame.
        /// </summary>
        public static MainGame Start(WiimoteLib.WiimoteState remote = null)
        {
            Keyboard.Release(Enum.GetValues<Keys>());
            WiimoteLib.Wiimote.Virtual = remote;
            MainGame game = new MainGame();
            game.Tick();
            return game;
        }

        public static void Run(this MainGame game, double seconds)
        {
            for (int i = 0; i < (int)Math.Round(seconds / Step); i++)
                game.Tick();
        }

        /// <summary>
        /// Presses the keys together for one frame, then releases them for one.
        /// </summary>
        public static void Tap(this MainGame game, params Keys[] keys)
        {
            Keyboard.Hold(keys);
            game.Tick();
            Keyboard.Release(keys);
            game.Tick();
        }

        /// <summary>
        /// Ticks until the condition holds; fails the test after the given game time.
        /// </summary>
        public static void RunUntil(this MainGame game, Func<bool> condition, double maxSeconds)
        {
            for (int i = 0; i < (int)(maxSeconds / Step); i++)
            {
                if (condition())
                    return;
                game.Tick();
            }
            Assert.Fail("not reached in " + maxSeconds + " s; screen: " + game.Screen());
        }

        public static void RunUntilShown(this MainGame game, string text, double maxSeconds = 10)
        {
            game.RunUntil(() => game.Shows(text), maxSeconds);
        }

        /// <summary>
        /// The strings the last frame drew, joined as the terminal prints them.
        /// </summary>
        public static string Screen(this MainGame game)
        {
            return string.Join(" | ", game.GraphicsDevice.DrawnStrings);
        }

        public static bool Shows(this MainGame game, string text)
        {
            return game.GraphicsDevice.DrawnStrings.Any(s => s == text);
        }

        /// <summary>
        /// The folder of highscores.xml under the temporary application data.
        /// </summary>
        public static string HighscoreFolder
        {
            get { return Path.Combine(AppData, "esetgame"); }
        }

        public static void ClearHighscores()
        {
            if (Directory.Exists(AppData))
                Directory.Delete(AppData, true);
        }

        /// <summary>
        /// The newest cue of that name the game's sound bank made.
        /// </summary>
        public static Cue LastCue(string name)
        {
            return EngineState.Instance.Sound.soundBank.Cues.Last(c => c.Name == name);
        }

        public static bool HasScreen<T>()
        {
            return EngineState.Instance.ScreenManager.GetScreens().Any(s => s is T);
        }
    }
}
