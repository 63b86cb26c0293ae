/*
 * Tests the play rules against a round started directly through the engine state, with no gameplay
 * screen, so nothing ends the round on its own. Each test sets the clock, virus counters, actor
 * position or game-over flags on the shared EngineState, then ticks the game and checks the
 * result. The rules covered are virus difficulty and emission timing, catches and misses, side
 * hops and steering, physics stepping and bounds, sound cues across a pause, and the jet particle
 * systems. Viruses are added straight into VirusStream.ActiveViruses so their position and path
 * are exact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DPSF;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using telronix;
using Xunit;

namespace tests
{
    public class PlayRuleTests
    {
        static EngineState State => EngineState.Instance;

        // A round started as GameplayScreen starts it, without the screen (so nothing ends it).
        static MainGame Round(float holdup = 0)
        {
            MainGame game = GameDriver.Start();
            // DemoMode is cleared and the hold-up set before NewGame, so the round starts with
            // normal difficulty and the requested delay.
            State.DemoMode = false;
            State.StartHoldup = holdup;
            State.Game.NewGame();
            return game;
        }

        static VirusStream.Virus Launch(Vector3 position, Vector3 direction)
        {
            // LastVel is cleared so the virus starts moving with no remembered velocity.
            var virus = new VirusStream.Virus { Position = position, TargetVector = direction, LastVel = null };
            State.Virus.ActiveViruses.Add(virus);
            return virus;
        }

        static List<JetParticleSystem> Jets(MainGame game)
        {
            SceneTunel scene = game.Components.OfType<SceneTunel>().Single();
            // The scene keeps its particle systems in a private field, reached here by reflection.
            // The Cast fails if any of them is not a JetParticleSystem.
            var field = typeof(SceneTunel).GetField("particleSystemManager", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((List<IDPSFParticleSystem>)field.GetValue(scene)).Cast<JetParticleSystem>().ToList();
        }

        [Fact]
        public void DifficultyGrowsWithVirusesWentUpToItsCaps()
        {
            Round();
            VirusStream stream = State.Virus;

            // After ten viruses the difficulty is partway up its scale: 4 active, speed 14.2 and a
            // 1.3 s pause.
            stream.VirusesWent = 10;
            stream.UpdateDifficulty(State.Actor);
            Assert.Equal(4, stream.MaxActive);
            Assert.Equal(14.2f, stream.Velocity, 3);
            Assert.Equal(1.3f, stream.MinPauseBetween, 3);

            // At 1000 viruses every value is at its cap: 10 active, speed 19 and a 0.5 s pause.
            stream.VirusesWent = 1000;
            stream.UpdateDifficulty(State.Actor);
            Assert.Equal(10, stream.MaxActive);
            Assert.Equal(19f, stream.Velocity, 3);
            Assert.Equal(0.5f, stream.MinPauseBetween, 3);

            // Demo mode ignores the count and uses fixed values: one virus at a time, speed 15 and
            // a 3 s pause.
            State.DemoMode = true;
            stream.UpdateDifficulty(State.Actor);
            Assert.Equal(1, stream.MaxActive);
            Assert.Equal(15f, stream.Velocity, 3);
            Assert.Equal(3f, stream.MinPauseBetween, 3);
            State.DemoMode = false;
        }

        [Fact]
        public void FirstVirusWaitsForItsTimePlusHoldup()
        {
            MainGame game = Round(holdup: 2);
            // The first virus is due at FIRST_VIRUS plus the hold-up of 2 s.
            double first = VirusStream.FIRST_VIRUS + 2;

            // One tick from 0.1 s before that time stays short of it, so nothing may be emitted
            // yet.
            State.TotalElapsedSeconds = first - 0.1;
            game.Tick();
            Assert.Equal(0, State.Virus.VirusesWent);
            Assert.Empty(State.Virus.ActiveViruses);

            // 0.2 s of ticks crosses the due time, and exactly one virus must appear.
            game.RunUntil(() => State.Virus.VirusesWent == 1, 0.2);
            Assert.True(State.TotalElapsedSeconds > first);
            Assert.Single(State.Virus.ActiveViruses);
            State.StartHoldup = 0;
        }

        [Fact]
        public void EmissionKeepsToMaxActiveAndMinPauseAndStops()
        {
            MainGame game = Round();
            VirusStream stream = State.Virus;
            // The clock is moved well past the first virus so only the limit on active viruses
            // holds emission back.
            State.TotalElapsedSeconds = 10;
            stream.VirusesWent = 5;
            for (int i = 0; i < 3; i++)
                Launch(new Vector3(0, 10, -40), Vector3.Forward);
            game.Run(0.5);
            // Five viruses gone gives MaxActive 3, so three viruses in flight block any new one.
            Assert.Equal(3, stream.MaxActive);
            Assert.Equal(5, stream.VirusesWent);

            stream.ActiveViruses.RemoveAt(0);
            // Freeing one place lets a new virus out on the very next tick.
            game.Tick();
            Assert.Equal(6, stream.VirusesWent);

            stream.ActiveViruses.Clear();
            // At 60 viruses gone, 200 ticks (1.6 s) are enough for at least three emissions.
            stream.VirusesWent = 60;
            var emitted = new List<double>();
            for (int i = 0; i < 200; i++)
            {
                int before = stream.VirusesWent;
                game.Tick();
                if (stream.VirusesWent > before)
                    emitted.Add(State.TotalElapsedSeconds);
            }
            Assert.True(emitted.Count >= 3);
            foreach (double gap in emitted.Zip(emitted.Skip(1), (a, b) => b - a))
                Assert.InRange(gap, stream.MinPauseBetween, stream.MinPauseBetween + 0.02);

            // After StopViruses a further second of play must emit nothing.
            stream.StopViruses();
            int went = stream.VirusesWent;
            game.Run(1);
            Assert.Equal(went, stream.VirusesWent);
        }

        [Fact]
        public void VirusAtTheHandIsCaughtAndOnePastIsAMiss()
        {
            MainGame game = Round();
            HandActor actor = State.Actor;
            game.Run(0.1);

            // The virus starts 0.15 in front of the hand and moves toward +Z, so it reaches the
            // hand within one tick. The catch scores 100, plays the catch cue and moves the virus
            // to the neutralized list.
            VirusStream.Virus caught = Launch(actor.HandPosition + new Vector3(0, 0, -0.15f), Vector3.Backward);
            game.Tick();
            Assert.Equal(100, actor.Score);
            Assert.Equal(1, actor.Catches);
            Assert.Equal(0, actor.Penalties);
            Assert.True(GameDriver.LastCue("catch4").IsPlaying);
            Assert.DoesNotContain(caught, State.Virus.ActiveViruses);
            Assert.Contains(caught, State.Virus.NeutralizedViruses);

            // This virus reaches the actor's plane far to one side of the hand. That counts as a
            // miss with a penalty and no score change, and the virus is removed.
            VirusStream.Virus missed = Launch(new Vector3(-1.5f, 0.2f, -0.05f), Vector3.Backward);
            game.Tick();
            Assert.Equal(1, actor.Penalties);
            Assert.Equal(100, actor.Score);
            Assert.True(GameDriver.LastCue("penalty2").IsPlaying);
            Assert.DoesNotContain(missed, State.Virus.ActiveViruses);
        }

        [Fact]
        public void AfterGameOverNeitherCatchNorMissCounts()
        {
            MainGame game = Round();
            HandActor actor = State.Actor;
            game.Run(0.1);
            State.GameOver = true;
            // GameOverTime is set with the flag, as the game does when a round ends.
            State.GameOverTime = State.TotalElapsedSeconds;

            Launch(actor.HandPosition + new Vector3(0, 0, -0.15f), Vector3.Backward);
            Launch(new Vector3(-1.5f, 0.2f, -0.05f), Vector3.Backward);
            game.Tick();

            // Both viruses are removed, but neither counts and neither cue plays.
            Assert.Empty(State.Virus.ActiveViruses);
            Assert.Equal(0, actor.Score);
            Assert.Equal(0, actor.Catches);
            Assert.Equal(0, actor.Penalties);
            Assert.False(GameDriver.LastCue("catch4").IsPlaying);
            Assert.False(GameDriver.LastCue("penalty2").IsPlaying);
        }

        [Fact]
        public void SideCatchHopsThatWayOrSteersToAFarOffVirus()
        {
            MainGame game = Round();
            HandActor actor = State.Actor;
            PhysEngine physics = State.Physics;
            game.Run(0.1);

            // With no virus in flight, K hops the actor left and up without a steering target.
            // After a second it is back on the ground, more than 0.5 left of its start.
            game.Tap(Keys.K);
            Assert.False(physics.TargetGoto);
            Assert.True(actor.Position.X < 0 && actor.Position.Y > 0);
            game.Run(1);
            Assert.Equal(0f, actor.Position.Y);
            Assert.True(actor.Position.X < -0.5f);

            actor.Position = Vector3.Zero;
            // With a virus far down the tunnel at x = 1.5, L steers toward that virus instead of
            // hopping. The hand must end near the virus's x when steering stops.
            VirusStream.Virus far = Launch(new Vector3(1.5f, 1.5f, -8f), Vector3.Backward);
            game.Tap(Keys.L);
            Assert.True(physics.TargetGoto);
            Assert.Same(far, physics.Target);
            game.RunUntil(() => !physics.TargetGoto, 1);
            Assert.InRange(actor.HandPosition.X, 1.3f, 1.7f);
        }

        [Fact]
        public void PhysicsStepsOnlyInPlayAndCarriesTheRest()
        {
            MainGame game = Round();
            PhysEngine physics = State.Physics;

            // After the tick the clock is past 16 ms, yet LastFrameTime stops at 16. Physics
            // advances in whole steps and the part left over waits for the next tick.
            State.TotalElapsedSeconds = 0.012;
            physics.LastFrameTime = 0;
            game.Tick();
            Assert.Equal(16, physics.LastFrameTime);

            State.Game.Pause();
            // While paused, even a large jump of the clock must not step the physics.
            State.TotalElapsedSeconds = 1;
            game.Tick();
            Assert.Equal(16, physics.LastFrameTime);
        }

        [Fact]
        public void ActorStaysInItsBoxAndFallsBackToTheGround()
        {
            MainGame game = Round();
            HandActor actor = State.Actor;
            PhysEngine physics = State.Physics;
            game.Run(0.1);

            // A position outside the box is clamped on the next tick, to the minimum X and the
            // maximum Y here. The actor then falls back to actorMin, whose Y is the ground.
            actor.Position = new Vector3(-5f, 5f, 0);
            game.Tick();
            Assert.Equal(physics.actorMin.X, actor.Position.X);
            Assert.Equal(physics.actorMax.Y, actor.Position.Y);
            game.Run(1);
            Assert.Equal(physics.actorMin, actor.Position);

            // A hop right from near the edge stops at the maximum X and lands back on the ground.
            actor.Position = new Vector3(1.7f, 0, 0);
            game.Tap(Keys.L);
            game.Run(1);
            Assert.Equal(physics.actorMax.X, actor.Position.X);
            Assert.Equal(0f, actor.Position.Y);
        }

        [Fact]
        public void CatchKeysCountOnlyOnTheGround()
        {
            MainGame game = Round();
            HandActor actor = State.Actor;
            game.Run(0.1);

            // While the actor is in the air, L must be ignored, so it only falls straight down to
            // the origin.
            actor.Position = new Vector3(0, 0.5f, 0);
            game.Tap(Keys.L);
            game.Run(1);
            Assert.Equal(Vector3.Zero, actor.Position);

            // Once it is on the ground, the same key moves it right.
            game.Tap(Keys.L);
            Assert.True(actor.Position.X > 0);
        }

        [Fact]
        public void PauseHoldsOnlyTheCuesItPausedAndResumesThem()
        {
            MainGame game = Round();
            game.Run(2.5);
            Cue turbine = GameDriver.LastCue("jetfull");
            Assert.True(turbine.IsPlaying);
            // StartExplosion makes the shot and catch cues used below. The shot is paused by hand
            // before the game pauses, and the catch cue stays prepared without ever playing.
            State.Virus.StartExplosion();
            Cue shot = GameDriver.LastCue("shot4");
            shot.Pause();
            Cue caught = GameDriver.LastCue("catch4");

            State.Game.Pause();
            game.Run(0.5);
            Assert.True(turbine.IsPaused);
            Assert.True(shot.IsPaused);
            // Pausing must hold the playing turbine and leave the unplayed catch cue prepared.
            Assert.True(caught.IsPrepared);

            State.Game.Resume();
            game.Tick();
            Assert.True(turbine.IsPlaying);
            // Resuming restarts only the cues the pause held. The shot, paused by hand earlier,
            // stays paused, and the catch cue stays prepared.
            Assert.True(shot.IsPaused);
            Assert.True(caught.IsPrepared);
        }

        [Fact]
        public void JetsStartOnTimeRetireAndDieDownAfterGameOver()
        {
            MainGame game = Round();
            List<JetParticleSystem> jets = Jets(game);
            // Nothing is emitted until START_JET.
            game.Run(SceneTunel.START_JET - 0.1);
            Assert.All(jets, j => Assert.Equal(0, j.NumberOfActiveParticles));

            game.Run(6);
            // Upper bound: the emission rate times the particle lifetime, the most particles alive
            // at once.
            int most = (int)(JetParticleSystem.NumParticles * JetParticleSystem.LifeTime);
            Assert.All(jets, j => Assert.InRange(j.NumberOfActiveParticles, JetParticleSystem.NumParticles * 3 / 2, most));

            State.GameOver = true;
            State.GameOverTime = State.TotalElapsedSeconds;
            // After game over, FINALIZE_TIME plus one particle lifetime, with 0.2 s of margin, is
            // enough for all jets to empty.
            game.Run(SceneTunel.FINALIZE_TIME + JetParticleSystem.LifeTime + 0.2);
            Assert.All(jets, j => Assert.Equal(0, j.NumberOfActiveParticles));
        }

        [Fact]
        public void JetsStopAtTheirMaximumAndEmptyOnFinish()
        {
            MainGame game = Round();
            List<JetParticleSystem> jets = Jets(game);
            int rate = JetParticleSystem.NumParticles;
            // Emits far faster than the systems were sized for at load.
            JetParticleSystem.NumParticles = 50 * rate;
            try
            {
                game.Run(5.5);
            }
            finally
            {
                JetParticleSystem.NumParticles = rate;
            }
            // The expected cap is the lifetime times 1.5 times the original rate, the size each
            // system was given when it loaded.
            int max = (int)(JetParticleSystem.LifeTime * 1.5f * rate);
            Assert.All(jets, j => Assert.Equal(max, j.NumberOfActiveParticles));

            State.Game.FinishGame();
            // A single tick after FinishGame must clear every jet.
            game.Tick();
            Assert.All(jets, j => Assert.Equal(0, j.NumberOfActiveParticles));
        }
    }
}
