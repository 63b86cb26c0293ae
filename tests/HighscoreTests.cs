/*
 * Tests the high-score table and the name entry that feeds it. The table is used directly to check
 * which scores qualify, the ordering and the round trip through highscores.xml. A damaged file is
 * also covered. Name entry is reached by putting a GameOverScreen on the running game. Keys are
 * then tapped through GameDriver and the saved file is read back.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using telronix;
using telronix.Screens;
using Xunit;

namespace tests
{
    public class HighscoreTests
    {
        static readonly string FilePath = Path.Combine(GameDriver.HighscoreFolder, "highscores.xml");

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with no high-score
        /// folder.
        /// </summary>
        public HighscoreTests()
        {
            GameDriver.ClearHighscores();
        }

        [Fact]
        public void AnyScoreFitsUntilTheTableIsFullThenOnlyOneAboveItsLowest()
        {
            HighscoreTable table = new HighscoreTable();
            // A new, empty table accepts any score, including 0.
            Assert.True(table.HighEnough(0));
            int[] scores = { 900, 500, 1400, 700, 600, 2000, 800, 1000, 1100 };
            foreach (int score in scores)
                table.NewHighScore(score, "P" + score);
            // Nine entries still leave one free place, so 0 still qualifies.
            Assert.True(table.HighEnough(0));

            table.NewHighScore(1200, "P1200");
            // The tenth entry fills the table, whose lowest score is now 500, so a score must be
            // strictly greater than 500 to get in.
            Assert.False(table.HighEnough(0));
            Assert.False(table.HighEnough(500));
            Assert.True(table.HighEnough(501));
            Assert.True(table.HighEnough(5000));
        }

        [Fact]
        public void TableKeepsTheTenBestFirstThroughTheFile()
        {
            HighscoreTable table = new HighscoreTable();
            // Twelve scores go in, so the two lowest, 100 and 200, are pushed out. The other ten
            // must be kept in descending order.
            int[] scores = { 300, 1200, 100, 800, 1100, 500, 200, 900, 1000, 600, 400, 700 };
            foreach (int score in scores)
                table.NewHighScore(score, "N" + score);
            Assert.True(File.Exists(FilePath));
            int[] best = { 1200, 1100, 1000, 900, 800, 700, 600, 500, 400, 300 };
            Assert.Equal(best, table.hiscores.Table.Select(s => s.Score));

            // A second table loads the file written by the first, so scores and names are checked
            // after the round trip.
            HighscoreTable reloaded = new HighscoreTable();
            Assert.Equal(best, reloaded.hiscores.Table.Select(s => s.Score));
            Assert.Equal(best.Select(s => "N" + s), reloaded.hiscores.Table.Select(s => s.Name));
        }

        [Fact]
        public void DamagedFileGivesAnEmptyTableThatSavesOverIt()
        {
            Directory.CreateDirectory(GameDriver.HighscoreFolder);
            // The XML stops partway through an element, so it cannot be parsed.
            File.WriteAllText(FilePath, "<highscores><Table><ScoreInstance><Score>12");

            HighscoreTable table = new HighscoreTable();
            Assert.Empty(table.hiscores.Table);
            Assert.True(table.HighEnough(0));

            table.NewHighScore(300, "A");
            // The save writes a complete file over the damaged one, so a fresh load finds exactly
            // that entry.
            Assert.Equal(300, new HighscoreTable().hiscores.Table.Single().Score);
        }

        static MainGame StartNameEntry(int score)
        {
            MainGame game = GameDriver.Start();
            EngineState.Instance.Actor.Score = score;
            // Opens the game-over screen at its info stage without playing a round. One tick lets
            // it draw, then Enter moves it on to the name prompt.
            EngineState.Instance.ScreenManager.AddScreen(new GameOverScreen(GameOverScreen.Stage.Info), null);
            game.Tick();
            game.Tap(Keys.Enter);
            Assert.True(game.Shows("Zadajte svoj nick:"));
            return game;
        }

        [Fact]
        public void NameTakesLettersNumpadDigitsAndSpaceOnly()
        {
            MainGame game = StartNameEntry(700);
            // Enter with an empty name must neither leave the prompt nor write the file.
            game.Tap(Keys.Enter);
            Assert.True(game.Shows("Zadajte svoj nick:"));
            Assert.False(File.Exists(FilePath));

            // F1 and Up are not accepted. Numpad digits type as 0 and 9, and Space types a space,
            // which gives "J09 ".
            foreach (Keys key in new[] { Keys.J, Keys.NumPad0, Keys.F1, Keys.NumPad9, Keys.Up, Keys.Space })
                game.Tap(key);
            // K is held for 0.1 s, about 12 ticks, yet only one K may appear, so a held key does
            // not repeat within that time.
            Keyboard.Hold(Keys.K);
            game.Run(0.1);
            Keyboard.Release(Keys.K);
            Assert.True(game.Shows("J09 K"), game.Screen());
        }

        [Fact]
        public void NameStopsAtFifteenBackspaceDeletesAndEnterSavesIt()
        {
            MainGame game = StartNameEntry(1300);
            // Backspace on an empty name must do nothing harmful.
            game.Tap(Keys.Back);
            // Keys.A to Keys.Q are 17 letters, and the name stops at 15, on O.
            for (Keys key = Keys.A; key <= Keys.Q; key++)
                game.Tap(key);
            Assert.True(game.Shows("ABCDEFGHIJKLMNO"), game.Screen());

            game.Tap(Keys.Back);
            // Backspace removes N, and the X tapped in the same frame is expected not to be added,
            // leaving 13 letters.
            game.Tap(Keys.Back, Keys.X);
            Assert.True(game.Shows("ABCDEFGHIJKLM"), game.Screen());
            game.Tap(Keys.R);
            game.Tap(Keys.S);
            game.Tap(Keys.T);
            // R and S bring the name back to 15 characters, so T is dropped before Enter saves.
            game.Tap(Keys.Enter);

            Highscores.ScoreInstance saved = new HighscoreTable().hiscores.Table.Single();
            Assert.Equal("ABCDEFGHIJKLMRS", saved.Name);
            Assert.Equal(1300, saved.Score);
        }
    }
}
