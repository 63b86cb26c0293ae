/*
 * Moves the hand actor with a fixed-step simulation and plays footstep sounds. Update turns total
 * elapsed time into 8 ms steps. Each step reads Actor.Position and applies ground friction. It
 * then sets velocity either from the Actions flags or by steering toward a Target, applies gravity
 * and clamps the result into the actorMin–actorMax box before writing it back. Actor must be
 * assigned before play, and virusStream before TargetGoto is set with a Target. Footsteps start on
 * horizontal movement near the floor, and DoSounds plays the opposite foot once StepDelay has
 * passed.
 */
using System;
using DPSF;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using System.Linq;

namespace telronix
{
    class PhysEngine : GameComponent, IGamePart
    {
        /// <summary>
        /// One simulation step given in milliseconds, in seconds and as steps per second; the three
        /// must stay consistent.
        /// </summary>
        private const float FrameLength = 8f;
        private const float FrameLenSec = 0.008f;
        private const float InvFrameLenSec = 125;
        private const float JumpAccel = 4f;
        private const float MoveVel = 2.5f;
        private const float MaxVel = 6f;
        private const float MaxVelSqr = MaxVel * MaxVel;
        public float MaxDifX = 0;

        /// <summary>
        /// Box that CollisionDetection clamps Actor.Position into; Z is never clamped.
        /// </summary>
        public Vector3 actorMin = new Vector3(-1.8f, 0, 0);
        public Vector3 actorMax = new Vector3(1.8f, 1.4f, 0);

        private Vector3 ActorVelocity = Vector3.Zero;

        /// <summary>
        /// Clear puts every ActorAction value in, so the indexer reads in MoveByActions find their
        /// keys. Jump flags are consumed after one step, while move flags stay set until cleared.
        /// </summary>
        public Dictionary<ActorAction, bool> Actions;
        public VirusStream.Virus Target;
        /// <summary>
        /// When true, each step steers toward Target instead of reading Actions. MoveToTarget
        /// clears both when the target is passed, is reached or is nearly due.
        /// </summary>
        public bool TargetGoto;
        /// <summary>
        /// Simulated milliseconds already consumed by steps; NewGame resets it to 0.
        /// </summary>
        public double LastFrameTime;
        private Vector3 ActorPosition;

        public VirusStream virusStream;

        private LocalSound LandSound;
        private LocalSound LeftFootSound;
        private LocalSound RightFootSound;
        /// <summary>
        /// Seconds a foot cue must play before DoSounds starts the other foot.
        /// </summary>
        public static double StepDelay = 0.25;
        public double StepStarted;
        public LocalSound StepMain;

        public HandActor Actor
        {
            get;
            set;
        }

        public PhysEngine(Game game)
            : base(game)
        {
            Actions = new Dictionary<ActorAction, bool>(3);
            Clear();
        }

        public void Clear()
        {
            foreach (ActorAction act in Enum.GetValues(typeof(ActorAction)))
            {
                Actions[act] = false;
            }
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            EngineState state = EngineState.Instance;

            if (state.PlayState != GamePlayState.Playing)
                return;

            DoSounds();
            
            // At 1.020 s total with LastFrameTime 1000, steps run while 20 and 12 ms are left and
            // stop at 4, leaving LastFrameTime at 1016; the remainder carries over to the next
            // call.
            double frametime = state.TotalElapsedSeconds * 1000;

            while (frametime - LastFrameTime > FrameLength)
            {
                UpdateFrame();

                LastFrameTime += FrameLength;
            }
        }

        private void DoLand()
        {
        }

        private void DoStep(bool left)
        {
            // Both foot sounds are created and registered on the first step.
            if (LeftFootSound == null)
            {
                LeftFootSound = new LocalSound("leftfoot");
                EngineState.Instance.Sound.RegisterEmitter(LeftFootSound);
            }

            if (RightFootSound == null)
            {
                RightFootSound = new LocalSound("rightfoot");
                EngineState.Instance.Sound.RegisterEmitter(RightFootSound);
            }

            LocalSound cue = left ? LeftFootSound : RightFootSound;

            // A foot that is already playing is not restarted, and that step is dropped.
            if (!cue.GetCue().IsPlaying)
            {
                StepMain = cue;
                StepStarted = EngineState.Instance.TotalElapsedSeconds;
                cue.Play();
            }
        }

        private void DoSounds()
        {
            if (StepMain != null)
            {
                // While the current foot still plays, this waits until StepDelay has passed and
                // then starts the opposite foot once; if the cue stopped earlier, nothing follows
                // it.
                if (StepMain.GetCue().IsPlaying)
                {
                    if (EngineState.Instance.TotalElapsedSeconds - StepStarted < StepDelay)
                        return;

                    if (StepMain == LeftFootSound)
                        RightFootSound.Play();
                    else
                        LeftFootSound.Play();
                }
                // Cleared after one follow-up, so each DoStep yields at most two cues.
                StepMain = null;
            }
        }

        private void CollisionDetection()
        {
            // True when the actor begins this step above the floor, so the landing branch runs
            // only on the step that reaches actorMin.Y.
            bool isOnGround = ActorPosition.Y > 0.0001f;

            // apply gravity
            ActorVelocity.Y -= PhysUtility.Gravity * FrameLenSec;

            // Gravity is applied before integrating, so a velocity set this step already loses one
            // step of gravity.
            Vector3 newActorPos = ActorPosition + FrameLenSec * ActorVelocity;
            // Each axis is clamped, and only the velocity pushing outward is zeroed, so the actor
            // can still move back inside or slide along an edge.
            if (newActorPos.X > actorMax.X)
            {
                newActorPos.X = actorMax.X;
                if (ActorVelocity.X > 0)
                    ActorVelocity.X = 0;
            }

            if (newActorPos.X < actorMin.X)
            {
                newActorPos.X = actorMin.X;
                if (ActorVelocity.X < 0)
                    ActorVelocity.X = 0;
            }

            if (newActorPos.Y > actorMax.Y)
            {
                newActorPos.Y = actorMax.Y;
                if (ActorVelocity.Y > 0)
                    ActorVelocity.Y = 0;
            }

            if (newActorPos.Y < actorMin.Y)
            {
                if (isOnGround)
                    DoLand();

                newActorPos.Y = actorMin.Y;
                if (ActorVelocity.Y < 0)
                    ActorVelocity.Y = 0;
            }

            // Writes to the actor, not to ActorPosition; the next step reads it back.
            Actor.Position = newActorPos;
        }

        private void UpdateFrame()
        {
            // ActorPosition keeps the start-of-step position, so the height test below uses the
            // height before this step's move.
            ActorPosition = Actor.Position;
            float lastX = ActorPosition.X;
            Friction();
            if (TargetGoto)
            {
                MoveToTarget();
            }
            else
            {
                Target = null;
                MoveByActions();
            }
            CollisionDetection();

            float diffX = Actor.Position.X - lastX;

            // A step plays when the actor moves more than 0.01 per 8 ms step (over 1.25 units per
            // second) near the floor; MoveVel gives 0.02 per step. Moving toward negative X picks
            // the left foot.
            if (ActorPosition.Y < 0.1f && Math.Abs(diffX) > 0.01f)
                DoStep(diffX < 0);
        }

        private void MoveByActions()
        {
            // Later flags overwrite X, so MoveRight beats MoveLeft, and a diagonal jump beats both
            // in the step it fires.
            if (Actions[ActorAction.Jump])
            {
                ActorVelocity.Y = PhysEngine.JumpAccel;
                Actions[ActorAction.Jump] = false;
            }
            if (Actions[ActorAction.MoveLeft])
            {
                ActorVelocity.X = -MoveVel;
            }
            if (Actions[ActorAction.MoveRight])
            {
                ActorVelocity.X = MoveVel;
            }
            if (Actions[ActorAction.JumpLeft])
            {
                ActorVelocity.X = -1.5f * MoveVel;
                ActorVelocity.Y = 1.4f;
                // Sets the matching move flag, so the following steps keep -MoveVel after the
                // one-step boost of -3.75.
                Actions[ActorAction.MoveLeft] = true;
                Actions[ActorAction.JumpLeft] = false;
            }
            if (Actions[ActorAction.JumpRight])
            {
                ActorVelocity.X = 1.5f * MoveVel;
                ActorVelocity.Y = 1.4f;
                Actions[ActorAction.MoveRight] = true;
                Actions[ActorAction.JumpRight] = false;
            }

        }

        private void MoveToTarget()
        {
            if (Target == null)
                return;


            Vector3 pos = Actor.HandPosition;
            Vector3 targetPosition = Target.Position;
            Vector3 dist = targetPosition - pos;
            // Stops steering when the target's Z exceeds the hand's or the target is within about
            // 0.03 of the hand.
            if (dist.Z > 0 || dist.LengthSquared() < 0.001)
            {
                TargetGoto = false;
                Target = null;
                return;
            }

            // Uses the last velocity when there is one, otherwise the initial direction; the cast
            // unwraps the nullable.
            Vector3 vel = (Vector3)(Target.LastVel == null ? Target.TargetVector : Target.LastVel);
            
            float final_speed = virusStream.Velocity;

            // Seconds until the target reaches the hand's Z. For example, dist.Z -1, Velocity 5
            // and vel.Z -1 give 0.2 s.
            float timeLeft = Math.Abs(dist.Z / (final_speed * vel.Z));

            // Steering stops when less than 0.05 s is left.
            if (timeLeft < 0.05f)
            {
                TargetGoto = false;
                Target = null;
                return;
            }

            // The hand moves only in X and Y. X becomes the speed needed to close the gap in
            // timeLeft.
            dist.Z = 0;
            // With timeLeft 0.2, a gap of 0.4 in X becomes 2 units per second.
            dist.X = dist.X / (timeLeft);
            float difX = dist.Length();

            // MaxDifX keeps the largest length seen of this X–Y vector, with Y still the raw gap.
            if (Math.Abs(difX) > MaxDifX)
                MaxDifX = difX;

            if (dist.Y > 0.05f)
            {
                // Adds one step of gravity because CollisionDetection subtracts it right after, so
                // the net upward speed equals the gap divided by the time left.
                dist.Y = dist.Y / timeLeft + PhysUtility.Gravity * FrameLenSec;
            }
            else
            {
                if (Math.Abs(dist.X) > 0.01f)
                {
                    // At or below the target height, Y speed is zeroed and X gets one step of
                    // XFriction added in its direction of travel.
                    dist.X = dist.X + Math.Sign(dist.X) * PhysUtility.XFriction * FrameLenSec;
                }
                dist.Y = 0;
            }

            ActorVelocity = dist;
        }

        private void Friction()
        {
            // Only on the ground, X speed moves toward zero by one step of XFriction and stops at
            // zero instead of reversing.
            if (PhysUtility.IsGround(ActorPosition.Y))
            {
                if (ActorVelocity.X < 0)
                {
                    ActorVelocity.X = Math.Min(ActorVelocity.X + PhysUtility.XFriction * FrameLenSec, 0f);
                }
                else if (ActorVelocity.X > 0)
                {
                    ActorVelocity.X = Math.Max(ActorVelocity.X - PhysUtility.XFriction * FrameLenSec, 0f);
                }
            }
        }

        public void NewGame()
        {
            // Resets controls, the step clock and motion; Actor.Position itself is reset by
            // HandActor.NewGame.
            Clear();
            LastFrameTime = 0;
            StepStarted = 0;
            StepMain = null;
            ActorVelocity = Vector3.Zero;
            Target = null;
            TargetGoto = false;
        }

        public void FinishGame()
        {
            Clear();
            StepMain = null;
            Target = null;

            // Each sound exists only after its first use, so each one is checked for null.
            if (LandSound != null)
                LandSound.Stop();

            if (LeftFootSound != null)
                LeftFootSound.Stop();

            if (RightFootSound != null)
                RightFootSound.Stop();
        }

    }
}
