/*
 * Spawns virus balls at a cannon and flies them toward the player's plane at z = 0, where the hand
 * either catches them for points or they cause a penalty. Update runs only while the game state is
 * Playing. It shrinks caught viruses away, rotates and moves active ones, ray-tests each against
 * spheres around the hand, and then may emit a new virus. Virus objects are recycled through a
 * pool stack, and a shared ToDelete buffer holds removals, because the lists cannot change while
 * they are being iterated. Draw renders active viruses in a solid pass and a translucent pass,
 * then draws caught ones in the hand and finally the shot explosion. Catch is called from outside
 * to pick a virus for the physics engine to go after.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace telronix
{
    class VirusStream : DrawableGameComponent, IGamePart
    {
        private StaticSoundEmitter ShotSound;
        private StaticSoundEmitter CatchSound;
        private LocalSound PenaltySound;


        /// <summary>
        /// Game-time seconds before the first emission; Update also adds the engine's StartHoldup.
        /// </summary>
        public static double FIRST_VIRUS = SceneTunel.FULL_SPEED_TURBINE + 0.5;

        #region Object model and changable properties
        /// <summary>
        /// Every virus starts here; the explosion and the shot sound also use this point.
        /// </summary>
        private Vector3 Origin = SceneTunel.CannonCenter;
        /// <summary>
        /// A new virus aims at a random point at z = 0 inside TargetCenter plus a Radius-sized box:
        /// x from -1.3 to 1.3 and y from 1.5 to 2.25.
        /// </summary>
        private Vector3 TargetCenter = new Vector3(0, 1.5f, 0);
        private Vector2 Radius = new Vector2(1.3f, 0.75f);

        #region Model and its control
        private static string ModelPath = "models\\virus_ball";

        /// <summary>
        /// Absolute bone transforms, indexed in DrawVirus by each mesh's ParentBone.Index.
        /// </summary>
        private Matrix[] ModelTransforms;
        /// <summary>
        /// A pure scale matrix, so DrawVirus can write the translation straight into it.
        /// </summary>
        private Matrix ModelWorld;
        private Model VirusBall;
        /// <summary>
        /// The model's own first effect, shared by its meshes; NeutralizeEffect is a clone that
        /// ChangeEffect swaps in for caught viruses.
        /// </summary>
        private BasicEffect VirusEffect;
        private BasicEffect NeutralizeEffect;
        #endregion // Model and its control

        /// <summary>
        /// Distance per second; UpdateDifficulty overwrites it on every Update.
        /// </summary>
        public float Velocity = 15f;
        private const float sidewaysVelocityRange = 0.1f;
        private const float verticalVelocityRange = 0.1f;
        /// <summary>
        /// Where a caught virus is held, relative to the hand position.
        /// </summary>
        private Vector3 InHandOffset = new Vector3(-0.025f, 0.02f, -0.11f);
        private float Scale = 0.018f;
        // One generator for the whole stream, so frames within one clock tick differ.
        private Random rand = new Random();

        /// <summary>
        /// Count of emitted viruses in this game; difficulty grows with it.
        /// </summary>
        public int VirusesWent = 0;

        #endregion // Object model and changable properties

        #region Virus pooling

        /// <summary>
        /// Mutable and pooled, so the emit code in Update resets its fields on each reuse.
        /// </summary>
        public class Virus
        {
            public Vector3 Position = Vector3.Zero;
            public Quaternion Rotation = Quaternion.Identity;
            /// <summary>
            /// Null when emitted, then set to the homing direction while the virus is pulled toward
            /// the hand; readers fall back to TargetVector while it is null.
            /// </summary>
            public Vector3? LastVel = Vector3.Zero;
            public Vector3 TargetVector = Vector3.Zero;

            // Special
            public float Neutralizing = 0f;
            /// <summary>
            /// Makes sure PreCatch is reported only once for each virus.
            /// </summary>
            public bool Catching = false;
            
        }

        #endregion

        #region Gameplay

        #region Stream parameters
        public int MaxActive { get; set; }
        public float MinPauseBetween { get; set; }
        /// <summary>
        /// LastEmit starts at -1000 * 1.5 = -1500, so the pause test passes at once.
        /// </summary>
        public void NewSetup()
        {
            MaxActive = 3;
            MinPauseBetween = 1.5f;
            LastEmit = -1000 * MinPauseBetween;
        }
        /// <summary>
        /// With LastEmit at MaxValue, MinPauseBetween + LastEmit is never below the game time, so
        /// no new viruses appear while existing ones keep flying.
        /// </summary>
        public void StopViruses()
        {
            LastEmit = double.MaxValue;
        }
        #endregion

        // Dynamic stack
        public List<Virus> ActiveViruses;
        public List<Virus> NeutralizedViruses;
        public Stack<Virus> PooledViruses;

        private List<Virus> ToDelete;

        double LastEmit = 0;
        /// <summary>
        /// Seconds a caught virus takes to vanish; at 60 fps each frame removes about 0.0167 /
        /// 0.15, about 0.11.
        /// </summary>
        private float NeutralizeTime = 0.15f;
        #endregion // Gameplay

        #region Constructor

        private VirusShotEffect Explo;
        public VirusStream(Game game)
            : base(game)
        {
            ActiveViruses = new List<Virus>(8);
            PooledViruses = new Stack<Virus>(12);
            NeutralizedViruses = new List<Virus>(2);
            ToDelete = new List<Virus>(20);
            NewSetup();

            Explo = new VirusShotEffect(game);

        }

        #endregion

        #region Difficulty control
        /// <summary>
        /// Demo mode uses a fixed easy setting. Otherwise, after 10 emitted viruses the values are
        /// MaxActive (int)4, Velocity 14.2 and a pause of 1.3 s. The caps are reached at 40 viruses
        /// (10 active), about 32 (speed 19) and 50 (0.5 s).
        /// </summary>
        public void UpdateDifficulty( HandActor actor )
        {
            if (EngineState.Instance.DemoMode)
            {
                MaxActive = 1;
                Velocity = 15f;
                MinPauseBetween = 3;
            }
            else
            {


                MaxActive = (int)Math.Min(2 + VirusesWent * 0.2f, 10);
                Velocity = 12 + Math.Min(VirusesWent * 0.22f, 7);
                MinPauseBetween = Math.Max(1.5f - VirusesWent * 0.02f, 0.5f);
            }
        }
        #endregion

        #region Pooling
        /// <summary>
        /// Reuses a pooled instance when one exists; its old state stays until the caller resets
        /// it.
        /// </summary>
        public Virus PopVirus()
        {
            if (PooledViruses.Count > 0) return PooledViruses.Pop();
            return new Virus();
        }
        #endregion

        #region Rendering

        /// <summary>
        /// Assigns the effect to every mesh part; Draw calls this before each group because both
        /// effects render the same model.
        /// </summary>
        public void ChangeEffect( Effect target )
        {
            foreach (ModelMesh mesh in VirusBall.Meshes)
            {
                // Modify it
                for (int i = 0; i < mesh.MeshParts.Count; i++)
                {
                    mesh.MeshParts[i].Effect = target;
                }
            }
        }

        /// <summary>
        /// Applies the rotation after the given scale, then overwrites the translation row with the
        /// virus position.
        /// </summary>
        public void DrawVirus( Virus virus, Matrix worldMatrix )
        {
            worldMatrix *= Matrix.CreateFromQuaternion(virus.Rotation);
            worldMatrix.M41 = virus.Position.X;
            worldMatrix.M42 = virus.Position.Y;
            worldMatrix.M43 = virus.Position.Z;
            foreach (ModelMesh mesh in VirusBall.Meshes)
            {
                // Only BasicEffect receives the world matrix; View and Projection are set by the
                // caller beforehand.
                if (mesh.Effects[0] is BasicEffect)
                    (mesh.Effects[0] as BasicEffect).World = ModelTransforms[mesh.ParentBone.Index] * worldMatrix;
                
                mesh.Draw();
            }
        }
        #endregion

        #region XNA Control
        protected override void LoadContent()
        {
            VirusBall = Game.Content.Load<Model>(ModelPath);
            ModelTransforms = new Matrix[VirusBall.Bones.Count];
            // Must follow the Load, since the array is sized by the model's bone count.
            VirusBall.CopyAbsoluteBoneTransformsTo(ModelTransforms);

            ModelWorld = Matrix.CreateScale(Scale);

            // Setup shared viru effect
            VirusEffect = VirusBall.Meshes[0].Effects[0] as BasicEffect;
            VirusEffect.EmissiveColor = new Vector3(0.5f, 0, 0);

            // The clone is taken after the red emissive is set, but before the lighting edits
            // below, so those edits apply only to VirusEffect.
            NeutralizeEffect = VirusEffect.Clone( Game.GraphicsDevice ) as BasicEffect;
            NeutralizeEffect.EmissiveColor = Vector3.Zero;

            VirusEffect.AmbientLightColor = new Vector3(0.1f, 0f, 0f);
            VirusEffect.DirectionalLight2.Enabled = false;
            VirusEffect.DirectionalLight1.Enabled = false;
            VirusEffect.DirectionalLight1.DiffuseColor = new Vector3(0.1f);
            VirusEffect.DirectionalLight1.SpecularColor = new Vector3(0.2f);
            VirusEffect.DirectionalLight1.Direction = new Vector3(-0.4f, -0.4f, -0.5f);

            // Only light 0 stays on for active viruses.
            VirusEffect.DirectionalLight0.Enabled = true;
            VirusEffect.DirectionalLight0.DiffuseColor = new Vector3(0.1f);
            VirusEffect.DirectionalLight0.SpecularColor = new Vector3(0.2f);
            VirusEffect.DirectionalLight0.Direction = new Vector3(1f, -0.5f, -0.3f);
            






            VirusEffect.LightingEnabled = true;
     
            Explo.Load();

            // The catch sound's position is moved to the hand at each catch; all three sounds are
            // registered with the shared sound system.
            ShotSound = new StaticSoundEmitter("shot4", Origin);
            CatchSound = new StaticSoundEmitter("catch4", Vector3.Zero);
            PenaltySound = new LocalSound("penalty2");

            EngineState.Instance.Sound.RegisterEmitter(ShotSound);
            EngineState.Instance.Sound.RegisterEmitter(CatchSound);
            EngineState.Instance.Sound.RegisterEmitter(PenaltySound);
        }

        /// <summary>
        /// Called on each emission, so a shot effect and sound come from the cannon.
        /// </summary>
        public void StartExplosion()
        {
            Explo.Explode( Origin );
            ShotSound.Play();
        }

        public override void Draw(GameTime gameTime)
        {
            // Update runs only while Playing, so in any other in-game state the viruses are still
            // drawn, frozen in place.
            if (EngineState.Instance.PlayState == GamePlayState.NotInGame) // Not in game, dont display!
                return;

            ICamera camera = EngineState.Instance.Camera;
			
            Matrix View = camera.ViewMatrix;
            Matrix Projection = camera.ProjectionMatrix;

            // Draw viruses, with normal shader

            if (ActiveViruses.Count > 0)
            {
                ChangeEffect(VirusEffect);
                VirusEffect.Alpha = 1f;
				VirusEffect.View = View;
                VirusEffect.Projection = Projection;
                // Set by name on the effect's parameter collection.
                VirusEffect.Parameters["EyePosition"].SetValue( camera.Position );

                foreach (Virus virus in ActiveViruses)
                {




                    DrawVirus(virus, ModelWorld);
                }
                // The second pass draws each active virus again, enlarged by about 1.5x at alpha
                // 0.45, as a translucent shell; blending is switched off afterwards so later
                // drawing is not affected.
                Matrix ActiveModelWorld = ModelWorld * Matrix.CreateScale(1.6f, 1.4f, 1.5f);
                VirusEffect.Alpha = 0.45f;

                Game.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                Game.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                Game.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                foreach (Virus virus in ActiveViruses)
                {
                    DrawVirus(virus, ActiveModelWorld);
                }
                Game.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            }

            // Now draw (neutralized) viruses in our hand, with our shader
            if (NeutralizedViruses.Count > 0)
            {

                HandActor actor = EngineState.Instance.Actor;
                Vector3 hand = actor.HandPosition;
                Vector3 itemInHand = hand + InHandOffset;

                NeutralizeEffect.View = View;
                NeutralizeEffect.Projection = Projection;

                ChangeEffect( NeutralizeEffect );


                foreach (Virus virus in NeutralizedViruses)
                {
                    // Caught viruses follow the hand's position at draw time.
                    virus.Position = itemInHand;
                    if (NeutralizeEffect != null)
                    {
                        // Color scales with Neutralizing squared, e.g. 0.5 gives 25% of the normal
                        // color, so the virus darkens faster near the end.
                        NeutralizeEffect.DiffuseColor = Vector3.Lerp(new Vector3(0, 0, 0), VirusEffect.DiffuseColor, virus.Neutralizing * virus.Neutralizing);
                        NeutralizeEffect.EmissiveColor = Vector3.Lerp(new Vector3(0, 0, 0), VirusEffect.EmissiveColor, virus.Neutralizing * virus.Neutralizing);
                    }
                    float scaling = Math.Max(virus.Neutralizing, 0f);
                    // The factor -4s² + 5s is 1 at s = 1, peaks at 1.5625 at s = 0.625, and falls
                    // to 0 at s = 0, so the virus swells and then shrinks away.
                    DrawVirus(virus, Matrix.CreateScale(Scale * (-4 * scaling * scaling + 5 * scaling)));
                }

            }

            // Draw virus explosion
            Explo.Draw(gameTime);

        }


        #endregion // XNA Control

        #region Update

        public override void Update(GameTime gameTime)
        {
            // Dont update when not in game
            EngineState engine = EngineState.Instance;
            // Nothing moves, spawns or scores outside the Playing state.
            if (engine.PlayState != GamePlayState.Playing) return;

                    
            float perfragment = (float)engine.ElapsedSeconds;
            // Each axis turns by a random amount of up to 15 radians per second.
            float rotationalPerFragment = perfragment * 15;

            bool gameOver = engine.GameOver;

            HandActor actor = engine.Actor;

            // Difficulty update
            UpdateDifficulty(actor);

            Vector3 hand = actor.HandPosition;
            Vector3 itemInHand = hand + InHandOffset;
            // The hand sphere decides catches; the smaller sphere around the holding point decides
            // when a virus starts homing in.
            BoundingSphere boundsHand = new BoundingSphere( hand, actor.HandSize );
            BoundingSphere boundsCatching = new BoundingSphere(itemInHand, 0.2f );

            // Reusable objects
            Ray ray = new Ray();

            // Compute velocities!
            float velocity = Velocity * perfragment;
            // A fixed distance rather than one per frame, e.g. 15 * 0.025 = 0.375 units.
            float velocityCatch = Velocity * 0.025f;

            // Count
            int activeNow = ActiveViruses.Count;

            // Do action!
            float? intersect;


            // One buffer is shared by both removal passes, so it is cleared before each.
            ToDelete.Clear();
            // ================= Update neutralized viruses
            foreach (Virus virus in NeutralizedViruses)
            {
                virus.Neutralizing -= perfragment / NeutralizeTime;
                virus.Position = itemInHand;
                if (virus.Neutralizing <= 0)
                {
                    // Finished viruses go back to the pool and leave the list after the loop.
                    PooledViruses.Push(virus);
                    ToDelete.Add(virus);
                }
            }
            foreach (Virus virus in ToDelete)
                NeutralizedViruses.Remove(virus);

            ToDelete.Clear();

            // ================= Update viruses, catch them or lose
            foreach (Virus virus in ActiveViruses)
            {

                // Rotate it
                virus.Rotation *= Quaternion.CreateFromYawPitchRoll((float)rand.NextDouble() * rotationalPerFragment,
                                                                    (float)rand.NextDouble() * rotationalPerFragment,
                                                                    (float)rand.NextDouble() * rotationalPerFragment);

                ray.Position = virus.Position;
                ray.Direction = virus.TargetVector;

                intersect = ray.Intersects(boundsHand);
                // A virus is caught when its path along TargetVector meets the hand sphere within
                // this frame's step, e.g. 15 / 60 = 0.25 units; the small negative tolerance
                // covers a virus already at the sphere.
                if (intersect != null && intersect >= -0.001 && intersect <= velocity)
                {
                    // Will catch if fast enough, or when past boundary!
                    if (gameOver == false)
                    {
                        CatchSound.Position = itemInHand;
                        CatchSound.Play();
                        EngineState.Instance.Utility.Fade(new Color(0.2f, 0.2f, 0.2f), 100);
                        actor.IncreaseScore();
                    }
                    

                    virus.Position = itemInHand;
                    virus.Neutralizing = 1f;
                    NeutralizedViruses.Add( virus );

                    ToDelete.Add(virus);
                    // Skips the movement and loss checks for a virus that was just caught.
                    continue;
                }

                // Move to our hand close!
                intersect = ray.Intersects(boundsCatching);
                // Within velocityCatch of the holding point, the virus stops flying straight and
                // steers toward the hand.
                if (gameOver == false && intersect != null && intersect <= velocityCatch)
                {
                    if (virus.Catching == false)
                    {
                        // Passes how far away the virus is as a fraction of the threshold, from 0
                        // to 1.
                        actor.PreCatch(intersect.Value / velocityCatch);
                        virus.Catching = true;
                    }
                    Vector3 vect = itemInHand - ray.Position;
                    float length = vect.Length();
                    // When it is almost at the hand, the virus keeps its last direction and flies
                    // past, instead of normalizing a near-zero vector.
                    if (length < 0.01)
                    {
                        virus.Position = virus.Position + velocity * (virus.LastVel ?? virus.TargetVector); // fly past us
                    }
                    else
                    {
                        vect = vect / length;

                        virus.Position += vect * velocity;
                        virus.LastVel = vect;
                    }
                }
                else
                {
                    // Normal movement
                    virus.Position += velocity * virus.TargetVector;
                }

                // Detect loss
                if (virus.Position.Z > 0.001f)
                {
                    if (gameOver == false)
                    {
                        actor.Penalty();
                        EngineState.Instance.Utility.Fade(new Color(0.6f, 0f, 0f), 200);
                        PenaltySound.Play();
                    }

                    PooledViruses.Push(virus);
                    ToDelete.Add(virus);
                }

            }

            // Remove viruses that flew by us, reclaim them
            foreach(Virus virus in ToDelete)
                ActiveViruses.Remove(virus);

            ToDelete.Clear();

            // Emit viruses. Only in turbine!
            double totalSeconds = engine.TotalElapsedSeconds;
            // activeNow was counted before this frame's removals, so with MaxActive 3 and three
            // active viruses at frame start, none is emitted even if one was lost this frame.
            if (gameOver == false && totalSeconds > FIRST_VIRUS + engine.StartHoldup // Start hold-up
                && activeNow < MaxActive // limit
                && MinPauseBetween + LastEmit < totalSeconds) // hold-up to avoid spam
            {
                LastEmit = totalSeconds;
                VirusesWent++;
                Virus virus = PopVirus();
                virus.Rotation = Quaternion.Identity;
				virus.Position = Origin;

                // The direction is the normalized vector from Origin to the random target point
                // described at TargetCenter.
                virus.TargetVector = Vector3.Normalize(new Vector3((float)(Radius.X * (-1 + 2 * rand.NextDouble())), (float)(Radius.Y * rand.NextDouble()), 0f) - Origin + TargetCenter);

                virus.Catching = false;
                virus.LastVel = null;

                ActiveViruses.Add(virus);

                StartExplosion();
            }

            // Update explosion
            Explo.Update(gameTime);
        }
        #endregion

        /// <summary>
        /// Picks the closest virus whose path reaches the plane z = 0 within 1.2 * Velocity, but
        /// not under 0.2 away, on the chosen side of the hand. If it is far enough off-axis, the
        /// physics engine is told to go for it; otherwise the actor just jumps.
        /// </summary>
        public void Catch(HandActor actor, PhysEngine engine, bool Left)
        {
            // Ray collision test
            Vector3 hand = actor.HandPosition;
            Vector3 itemInHand = hand + InHandOffset;
			// A normal of (0, 0, -1) with distance 0 gives the plane z = 0.
			Plane plane = new Plane (Vector3.Forward, 0);
			Ray ray = new Ray ();

			// Starts the search limit at 1.2 * Velocity, e.g. 18 when Velocity is 15.
			float velocity = Velocity * 1.2f;
			float? intersect;
			float closest = velocity;
			Virus closestVirus = null;

			foreach (Virus virus in ActiveViruses) {
				ray.Position = virus.Position;
				ray.Direction = virus.LastVel ?? virus.TargetVector;

				// For Left, viruses with X more than 0.05 right of the holding point are skipped;
				// for Right, those more than 0.05 to its left.
				if ((Left ? 1 : -1) * (itemInHand.X - ray.Position.X) + 0.05f < 0)
					continue;

			    intersect = ray.Intersects(plane);
				if (intersect != null && intersect >= 0.2f && intersect <= closest)
			    {
					closest = intersect.Value;
					closestVirus = virus;
                    
			    }
			}

            if (closestVirus != null)
            {
                
                Vector3 dst = closestVirus.Position;
                dst.Z = 0;
                // dst is the virus's distance from the z axis; it must be over 0.2 times its path
                // distance, e.g. 1.58 / 5 = 0.32 passes.
                if (dst.Length() / closest > 0.2)
                {
				    engine.TargetGoto = true;
				    engine.Target = closestVirus;
                    // The physics engine gets both the target virus and this stream.
                    engine.virusStream = this;
                    return;
			    }
            }

			// With no suitable virus, the actor does a plain jump to the chosen side and any
			// previous target is dropped.
			engine.Actions [Left ? ActorAction.JumpLeft : ActorAction.JumpRight] = true;
			engine.TargetGoto = false;
        }

        public void NewGame()
        {
            // Cleared viruses are not returned to the pool; the pool keeps what it already holds.
            ActiveViruses.Clear();
            NeutralizedViruses.Clear();
            ToDelete.Clear();
            NewSetup();
            VirusesWent = 0;
            // Replaces NewSetup's value, so the pause test first passes once game time exceeds
            // MinPauseBetween.
            LastEmit = 0;

            Explo.NewGame();
            
        }

        public void FinishGame()
        {
            // Stops the explosion and drops all viruses in flight or in the hand.
            Explo.FinishGame();
            ActiveViruses.Clear();
            NeutralizedViruses.Clear();
            ToDelete.Clear();
        }
    }
}
