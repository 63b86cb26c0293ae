/*
 * Animates and draws the player's arm model and keeps its score counters. LoadContent loads the
 * model, caches its absolute bone transforms and builds a base world matrix. Update runs only
 * while playing: it tilts that base by a small sine sway, blended with a raise-and-lower motion
 * that PreCatch starts. Draw offsets the result by Position plus Origin and aims two lights at the
 * hand. Position is written from outside on each physics step, and NewGame must follow LoadContent
 * because it restores the pose from the loaded base.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using telronix;

namespace telronix
{
    class HandActor : DrawableGameComponent, IGamePart
    {
        #region Constants

        private static string ModelPath = @"models\android_arm";

        private const int ScoreForCatch = 100;
        private const int BasicPenalty = 0;
        public const int PenaltiesGameOver = 5;

        private const double CatchTime = 90d / 1000;
        private const double FallTime = 400d / 1000;

        private const float UpAngle = MathHelper.Pi / 15;

        /// <summary>
        /// Absolute transform of each bone, filled once in LoadContent and indexed by
        /// ModelMesh.ParentBone.Index in Draw.
        /// </summary>
        private Matrix[] ModelTransforms;
        /// <summary>
        /// ModelWorld takes the full sway angle each frame and ForeArmWorld takes 15 percent of it;
        /// both are rebuilt from WorldOrig, the unrotated base.
        /// </summary>
        private Matrix ModelWorld;
        private Matrix ForeArmWorld;
        private Matrix WorldOrig;

        #endregion

        /// <summary>
        /// Added to Position to give both HandPosition and the draw offset, so a Position of zero
        /// puts the hand at this point.
        /// </summary>
        private Vector3 Origin = new Vector3(0.13f, 1.68f, -0.5f);
        private Vector3 Translation = new Vector3(30, -137, -32);
        public Vector3 Position = Vector3.Zero;
        float Scale = 0.0125f;

        public Vector3 HandPosition
        {
            get
            {
                return Position + Origin;
            }
        }

        public float HandSize
        {
            get
            {
                return 0.1f;
            }
        }

        public int Score = 0;

        public int Catches = 0;

        public int Penalties = 0;

        private Model HandModel;

        /// <summary>
        /// Seconds left of the raise, and of the whole raise-plus-lower motion; set by PreCatch,
        /// counted down in Update and zeroed by NewGame.
        /// </summary>
        public double caught = 0;
        public double fall = 0;

        /// <summary>
        /// Creates a new actor (player)
        /// </summary>
        public HandActor(Game game)
            : base(game)
        {
        }
        protected override void LoadContent()
        {
            HandModel = Game.Content.Load<Model>(ModelPath);

            ModelTransforms = new Matrix[HandModel.Bones.Count];
            HandModel.CopyAbsoluteBoneTransformsTo(ModelTransforms);

            Quaternion rot = Quaternion.CreateFromAxisAngle(new Vector3(0, 1, 0), - MathHelper.Pi);
            rot *= Quaternion.CreateFromAxisAngle(new Vector3(1, 0, 0), -MathHelper.PiOver4 / 3);
            Quaternion rot2 = Quaternion.CreateFromAxisAngle(new Vector3(1, 0, 0), -MathHelper.PiOver2);

            // Row-vector order applies the translation before the scale, so Translation is in
            // model units: (30, -137, -32) times 0.0125 gives (0.375, -1.7125, -0.4) before the
            // two rotations.
            WorldOrig = ModelWorld = Matrix.CreateTranslation(Translation)
                * Matrix.CreateScale(Scale) * Matrix.CreateFromQuaternion(rot);

            foreach (ModelMesh mesh in HandModel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // Fog is set once here on every BasicEffect; Draw only changes the lights and
                    // matrices.
                    GraphUtility.SetupFog(effect);
                }
            }
        }

        /// <summary>
        /// Perform the actor's functions.
        /// </summary>
        public override void Update(GameTime gameTime)
        {

            EngineState state = EngineState.Instance;

            // Returns before base.Update, so the pose freezes in any state other than Playing;
            // Draw still shows that pose unless the state is NotInGame.
            if (state.PlayState != GamePlayState.Playing)
                return;

            base.Update(gameTime);

            // Idle sway of plus or minus 0.05 radians with a period of pi seconds.
            float val =   (float)Math.Sin(
                                state.TotalElapsedSeconds * 2
                                )*0.05f;

            if (caught > 0.0001)
            {
                caught -= state.ElapsedSeconds;
                fall -= state.ElapsedSeconds;

                // Raise phase: the fraction caught / CatchTime starts at dist and falls to 0,
                // moving the angle from the sway to UpAngle. With dist 1, caught starts at 0.09 s
                // and the arm reaches UpAngle as it runs out.
                val = MathHelper.Lerp(UpAngle, val, (float)(caught / CatchTime));
            }
            else if (fall > 0.0001)
            {
                fall -= state.ElapsedSeconds;
                // Lower phase: fall starts near FallTime because both timers dropped together, so
                // the fraction goes from about 1 (UpAngle) to 0 (back to the sway) over 0.4 s.
                val = MathHelper.Lerp(val, UpAngle, (float)(fall / FallTime));
            }
            Quaternion forearm_rot = Quaternion.CreateFromAxisAngle(new Vector3(1, 0, 0), val);
            Quaternion arm_rot = Quaternion.CreateFromAxisAngle(new Vector3(1, 0, 0), 0.15f *val);

            // Draw picks between these two matrices per mesh.
            ModelWorld= WorldOrig * Matrix.CreateFromQuaternion(forearm_rot);
            ForeArmWorld = WorldOrig * Matrix.CreateFromQuaternion(arm_rot);

        }


        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            if (EngineState.Instance.PlayState == GamePlayState.NotInGame)
                return;

            ICamera cam = EngineState.Instance.Camera;

            Matrix View = cam.ViewMatrix;
            Matrix Projection = cam.ProjectionMatrix;

            // Local copies take the world offset, leaving the stored matrices relative to the
            // base.
            Matrix ModelWorldMiddle = ModelWorld;
            Matrix ForeArmWorldMiddle = ForeArmWorld;

            // Halfway blend between the two poses, used for the wrist muscle meshes so that they
            // sit between the forearm panel and the rest of the arm.
            Matrix ArmWorldMiddle = Matrix.Lerp(ModelWorld,ForeArmWorld,0.5f);


            // The offset is added after the scale and rotation, so Position moves the arm in world
            // units.
            ModelWorldMiddle.Translation += (Position + Origin);
            ForeArmWorldMiddle.Translation += (Position + Origin);
            ArmWorldMiddle.Translation += (Position + Origin);

            // Light position is the hand projected to Z 0. Each light direction points from
            // LightHigh, or from its mirror across X, toward that position, and is recomputed
            // every frame as the hand moves.
            Vector3 light_pos = Position + Origin;
            light_pos.Z = 0f;

            Vector3 light_dir = Vector3.Normalize(light_pos - SceneTunel.LightHigh);

            Vector3 light_dir2 = Vector3.Normalize(light_pos - new Vector3(-SceneTunel.LightHigh.X, SceneTunel.LightHigh.Y, 0));

            

            foreach (ModelMesh mesh in HandModel.Meshes)
            {
                Matrix worldTransform;

                // Chooses one of the three matrices by mesh name; meshes that match no name follow
                // ModelWorld.
                if (mesh.Name == "right_forearm_panel_geo1")
                {
                    worldTransform = ModelTransforms[mesh.ParentBone.Index] * ForeArmWorldMiddle;
                }
                else if (mesh.Name == "right_muscles_outside_wrist1" || mesh.Name.Contains("right_wrist_muscleatt") || mesh.Name.Contains("right_thoumb_muscleatt"))
                {
                    worldTransform = ModelTransforms[mesh.ParentBone.Index] * ArmWorldMiddle;
                }
                else
                {
                    worldTransform = ModelTransforms[mesh.ParentBone.Index] * ModelWorldMiddle;
                }

                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.DirectionalLight0.Direction = light_dir;
                    effect.DirectionalLight1.Direction = light_dir2;
                    effect.View = View;
                    effect.Projection = Projection;
                    effect.World = worldTransform;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Starts the raise, with dist scaling its length. For example, dist 0.5 gives caught 0.045
        /// s and fall 0.445 s, so the lower phase lasts FallTime after the raise ends.
        /// </summary>
        internal void PreCatch(double dist)
        {
            caught = dist * CatchTime;
            fall = caught + FallTime;
        }

        internal void IncreaseScore()
        {
            // Each catch counts once and adds 100 points.
            this.Catches++;
            this.Score += ScoreForCatch;
        }

        internal void Penalty()
        {
            this.Penalties++;
            this.Score = this.Score;
        }

        #region IGamePart Members

        public void NewGame()
        {
            Score = 0;
            Penalties = 0;
            Catches = 0;
            caught = 0;
            fall = 0;
            // Restores the base pose from WorldOrig, which LoadContent sets, and puts the hand
            // back at Origin.
            ModelWorld = WorldOrig;
            ForeArmWorld = WorldOrig;
            Position = Vector3.Zero;
        }

        public void FinishGame()
        {
        }

        #endregion
    }
}
