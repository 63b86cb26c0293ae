/*
 * Plays whole rounds through the real menus and gameplay screens and checks what the player sees
 * and hears. This covers the countdown and its bells, a catch and a miss with their fades, the
 * fifth miss ending the round, mirroring for left-handed play, pause and quitting, the result
 * screen with name entry, the top-score list, and sound cues. StartRound reaches the round from
 * the main menu, and each test then waits on drawn text or engine state instead of fixed times.
 * High scores are cleared by the tests that read them.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using telronix;
using telronix.Screens;
using Xunit;

namespace tests
{
    public class RoundJobTests
    {
        static EngineState S
        {
            get { return EngineState.Instance; }
        }

        static MainGame StartRound(bool leftHanded = false)
        {
            var game = GameDriver.Start();
            game.Tap(Keys.Enter);
            game.RunUntilShown("Vyberte si");
            if (leftHanded)
                game.Tap(Keys.Up);
            game.Tap(Keys.Enter);
            return game;
        }

        // Drawn first, it records the cull mode MainGame sets before the components draw.
        class CullProbe : DrawableGameComponent
        {
            public CullMode Seen;

            public CullProbe(Game game) : base(game)
            {
            }

            public override void Draw(GameTime gameTime)
            {
                // Inserted at the front of the component list, it draws first and records the cull
                // mode MainGame has set before other components change it.
                Seen = GraphicsDevice.RenderState.CullMode;
            }
        }

        [Fact]
        public void RoundCountsDownCatchesAndEndsOnTheFifthMiss()
        {
            var game = StartRound();
            foreach (var text in new[] { "3", "2", "1", "go" })
                game.RunUntilShown(text);
            var bells = S.Sound.soundBank.Cues.Where(c => c.Name == "bell").ToList();
            // Each countdown bell stays as a separate cue. The three number bells use pitch 25 and
            // "go" uses 75.
            Assert.Equal(new float[] { 25, 25, 25, 75 }, bells.Select(c => c.GetVariable("PitchLevel")));
            Assert.All(bells, c => Assert.True(c.IsPlaying));

            game.RunUntil(() => S.Virus.ActiveViruses.Count > 0, 5);
            // The first virus is not expected before 7 s of game time.
            Assert.True(S.TotalElapsedSeconds >= 7);
            Assert.True(game.Shows("Skóre:") && GameDriver.LastCue("jetfull").IsPlaying && GameDriver.LastCue("shot4").IsPlaying);
            var virus = S.Virus.ActiveViruses[0];
            // The virus is aimed at the point where a left hop puts the hand. K is pressed once it
            // is within 5 units, so the hop meets it.
            virus.TargetVector = Vector3.Normalize(new Vector3(-0.8f, 1.8f, 0) - virus.Position);
            game.RunUntil(() => virus.Position.Z > -5, 3);
            game.Tap(Keys.K);
            game.RunUntil(() => !S.Virus.ActiveViruses.Contains(virus), 2);
            Assert.Equal((100, 1, 0), (S.Actor.Score, S.Actor.Catches, S.Actor.Penalties));
            Assert.True(GameDriver.LastCue("catch4").IsPlaying && S.Utility.Fading);
            // A catch fades the screen to dark grey, and a miss, checked below, fades it to dark
            // red.
            Assert.Equal(new Color(0.2f, 0.2f, 0.2f), S.Utility.FadeTo);
            game.Run(0.1);
            Assert.True(game.Shows("100"));

            game.RunUntil(() => S.Actor.Penalties == 1, 20);
            Assert.True(GameDriver.LastCue("penalty2").IsPlaying && S.Utility.Fading);
            Assert.Equal(new Color(0.6f, 0f, 0f), S.Utility.FadeTo);
            // With four penalties already counted, the next miss is the fifth, which ends the
            // round.
            S.Actor.Penalties = 4;
            game.RunUntil(() => S.Actor.Penalties == 5, 20);
            game.Tick();
            // Game over also shows the viruses speeding up, above 12.
            Assert.True(game.Shows("Game Over") && S.Virus.Velocity > 12);
            game.RunUntilShown("dosiahli ste skóre", 5);
            // The result screen waits at least 4 s after game over.
            Assert.True(S.TotalElapsedSeconds - S.GameOverTime >= 4);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HandChoiceMirrorsTheSceneAndSwapsKAndL(bool leftHanded)
        {
            var game = StartRound(leftHanded);
            var probe = new CullProbe(game);
            // Insert instead of Add puts the probe first in the draw order.
            game.Components.Insert(0, probe);
            game.RunUntilShown("go");
            // Left-handed play mirrors the projection, which makes M11 negative. Mirroring
            // reverses triangle winding, so the cull mode flips to match.
            Assert.Equal(leftHanded, S.Camera.ProjectionMatrix.M11 < 0);
            Assert.Equal(leftHanded ? CullMode.CullClockwiseFace : CullMode.CullCounterClockwiseFace, probe.Seen);
            game.Tap(Keys.K);
            game.Run(0.3);
            // Mirroring also swaps the keys, so K moves the actor right for a left-handed player
            // and left for a right-handed one.
            Assert.Equal(leftHanded, S.Actor.Position.X > 0.5f);
            Assert.Equal(!leftHanded, S.Actor.Position.X < -0.5f);
        }

        [Fact]
        public void PauseStopsTimeVirusesAndSoundsUntilResumedOrQuit()
        {
            var game = StartRound();
            game.RunUntil(() => S.Virus.ActiveViruses.Count > 0, 10);
            var virus = S.Virus.ActiveViruses[0];
            game.Tap(Keys.Escape);
            game.RunUntilShown("Pokračovať v hre");
            Assert.True(game.Shows("Ukončiť túto hru"));
            var time = S.TotalElapsedSeconds;
            // The virus position and the clock are recorded so the test can show the pause freezes
            // both.
            var position = virus.Position;
            game.Run(1);
            Assert.Equal(GamePlayState.Paused, S.PlayState);
            Assert.Equal(time, S.TotalElapsedSeconds);
            Assert.Equal(position, virus.Position);
            Assert.True(GameDriver.LastCue("jetfull").IsPaused);

            game.Tap(Keys.Enter);
            game.Run(1);
            Assert.Equal(GamePlayState.Playing, S.PlayState);
            Assert.True(S.TotalElapsedSeconds > time && GameDriver.LastCue("jetfull").IsPlaying);
            Assert.False(game.Shows("Pokračovať v hre"));

            // P pauses and resumes without opening the pause menu.
            game.Tap(Keys.P);
            Assert.Equal(GamePlayState.Paused, S.PlayState);
            Assert.False(game.Shows("Pokračovať v hre"));
            game.Tap(Keys.P);
            Assert.Equal(GamePlayState.Playing, S.PlayState);

            game.Tap(Keys.Escape);
            game.RunUntilShown("Ukončiť túto hru");
            // Down moves to the quit item, and Enter asks for confirmation before returning to the
            // main menu.
            game.Tap(Keys.Down);
            game.Tap(Keys.Enter);
            game.RunUntilShown("Chcete naozaj ukončiť hru?");
            game.Tap(Keys.Enter);
            game.RunUntilShown("Štart");
            Assert.Equal(GamePlayState.NotInGame, S.PlayState);
        }

        [Fact]
        public void ResultShowsScoreAndRateThenSavesTheEnteredName()
        {
            GameDriver.ClearHighscores();
            var game = StartRound();
            game.RunUntilShown("go");
            (S.Actor.Score, S.Actor.Catches, S.Actor.Penalties) = (1500, 15, 5);
            game.RunUntilShown("Game Over");
            game.RunUntilShown("dosiahli ste skóre", 5);
            Assert.True(game.Shows("1500"));
            // 15 catches and 5 penalties give 15 / 20 = 75%, formatted with two decimals in the
            // current culture, as the screen formats it.
            Assert.True(game.Shows("Eliminovali ste 15 vírusov, Vaša úspešnosť je " + (75f).ToString("0.00") + "%"), game.Screen());

            game.Tap(Keys.Enter);
            game.RunUntilShown("Zadajte svoj nick:");
            // A, D and 7 give "AD7", Backspace removes the 7, then A and 2 give "ADA2".
            foreach (var key in new[] { Keys.A, Keys.D, Keys.NumPad7, Keys.Back, Keys.A, Keys.NumPad2 })
                game.Tap(key);
            game.Tap(Keys.Enter);
            game.RunUntil(() => GameDriver.HasScreen<HighScoresScreen>() && game.Shows("ADA2"), 5);
            Assert.True(game.Shows("1500"));
            var saved = new HighscoreTable().hiscores.Table.Single();
            Assert.Equal(("ADA2", 1500), (saved.Name, saved.Score));
        }

        [Fact]
        public void TopScoresListTheFileBestFirstUnderSolverenAndClear()
        {
            GameDriver.ClearHighscores();
            var table = new HighscoreTable();
            table.NewHighScore(300, "LOW");
            table.NewHighScore(900, "HIGH");
            var game = GameDriver.Start();
            game.Tap(Keys.Down);
            // Two Downs from Start reach Top Skóre.
            game.Tap(Keys.Down);
            game.Tap(Keys.Enter);
            game.RunUntilShown("HIGH");
            var drawn = game.GraphicsDevice.DrawnStrings.ToList();
            // The heading must come before the entries, and the entries must be listed from the
            // highest score down.
            Assert.True(drawn.IndexOf("SOLVEREN ") < drawn.IndexOf("HIGH") && drawn.IndexOf("HIGH") < drawn.IndexOf("LOW"), game.Screen());
            Assert.True(drawn.IndexOf("900") < drawn.IndexOf("300"));

            // Ctrl+Alt+Shift held together with F12 clears both the shown list and the saved file.
            Keyboard.Hold(Keys.LeftControl, Keys.LeftAlt, Keys.LeftShift);
            game.Tap(Keys.F12);
            Keyboard.Release(Keys.LeftControl, Keys.LeftAlt, Keys.LeftShift);
            Assert.False(game.Shows("HIGH"));
            Assert.Empty(new HighscoreTable().hiscores.Table);
            game.Tap(Keys.Escape);
            game.RunUntil(() => !GameDriver.HasScreen<HighScoresScreen>(), 3);
            Assert.True(game.Shows("Štart"));
        }

        [Fact]
        public void CuesFollowMenusTurbineStepsAndPause()
        {
            var game = GameDriver.Start();
            game.Tap(Keys.Down);
            Assert.True(GameDriver.LastCue("menu").IsPlaying);
            game.Tap(Keys.Up);
            game.Tap(Keys.Enter);
            Assert.True(GameDriver.LastCue("confirm").IsPlaying);
            game.RunUntilShown("Vyberte si");
            game.Tap(Keys.Enter);

            game.RunUntil(() => S.TotalElapsedSeconds >= 4, 6);
            var turbine = GameDriver.LastCue("jetfull");
            Assert.True(turbine.IsPlaying);
            // At 4 s the turbine is still spinning up, with its pitch between 1 and 99. By 6.6 s
            // it reaches full pitch, 100.
            Assert.InRange(turbine.GetVariable("PitchLevel"), 1, 99);
            game.RunUntil(() => S.TotalElapsedSeconds >= 6.6, 3);
            Assert.Equal(100, turbine.GetVariable("PitchLevel"));

            game.Tap(Keys.K);
            game.Run(0.3);
            Assert.True(GameDriver.LastCue("leftfoot").IsPlaying && GameDriver.LastCue("rightfoot").IsPlaying);
            Assert.True(S.Camera.Position.X < 0);
            // The sound listener follows the camera, which moves left with the hop.
            Assert.Equal(S.Camera.Position, S.Sound.listener.Position);

            var pausedBefore = GameDriver.LastCue("rightfoot");
            // A footstep cue paused by hand must stay paused after the P toggle resumes the
            // others.
            pausedBefore.Pause();
            game.Tap(Keys.P);
            Assert.True(turbine.IsPaused && GameDriver.LastCue("leftfoot").IsPaused);
            game.Tap(Keys.P);
            Assert.True(turbine.IsPlaying && GameDriver.LastCue("leftfoot").IsPlaying && pausedBefore.IsPaused);

            S.Actor.Penalties = 5;
            game.Run(1.8);
            // After game over the turbine winds down, below 60 within 1.8 s, and it has stopped by
            // the time the result screen shows.
            Assert.InRange(turbine.GetVariable("PitchLevel"), 1, 60);
            game.RunUntilShown("dosiahli ste skóre", 5);
            Assert.True(turbine.IsStopped);
            game.Tap(Keys.Escape);
            // Escape from the result screen plays its own menu cue and returns to the main menu.
            Assert.True(GameDriver.LastCue("menu3").IsPlaying);
            game.RunUntilShown("Štart");
        }
    }
}
