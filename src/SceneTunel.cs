/*
 * Renders a tunnel and animates its turbine, sound and jet particles. The tunnel is built from
 * repeated segment meshes, an end group of the remaining meshes drawn at the last segment, an
 * alpha-blended overlay, a blue end quad and six jet particle systems. LoadContent loads the model
 * and replaces each mesh part's effect with its own clone of TunnelEffect. It has to finish before
 * Update or Draw run. While play is active, Update turns the turbine about a pivot and ramps sound
 * pitch and particle emission up after start delays, then ramps them down after game over. Draw
 * reuses one world matrix and one light array, rewriting the translation and light depth for each
 * piece it draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DPSF;
using Microsoft.Xna.Framework.Content;

namespace telronix
{
    class SceneTunel : DrawableGameComponent, IGamePart
    {
        /// <summary>
        /// Filled with six jet systems by LoadParticleSystems and emptied by UnloadContent.
        /// </summary>
        private List<IDPSFParticleSystem> particleSystemManager = new List<IDPSFParticleSystem>(6);

        /// <summary>
        /// Timing values in seconds, compared against engine elapsed time. FINALIZE_TIME is the
        /// length of the wind-down after game over.
        /// </summary>
        public static float FINALIZE_TIME = 3.5f;
        public static float START_TURBINE = 2f;
        /// <summary>
        /// FULL_SPEED_TURBINE is 6.5, so the turbine ramps over STARTING_TURBINE = 4.5 seconds.
        /// Jets start at 3 and reach full rate over 3.5 seconds.
        /// </summary>
        public static float FULL_SPEED_TURBINE = START_TURBINE + 4.5f;
        public static float STARTING_TURBINE = FULL_SPEED_TURBINE - START_TURBINE;
        public static float START_JET = START_TURBINE + 1f;
        public static float START_LIGHTS = 0.1f;
        public static float PER_LIGHTS = 0.4f;

        /// <summary>
        /// Radians per second at full ramp, which is two full turns per second.
        /// </summary>
        private static float TurbineSpeed = 4 * MathHelper.Pi;
        private static string ModelPath = "models\\turbine_and_tunnel_segment";
        public static int NumSegments = 7;
        public static Vector3 LightHigh = new Vector3(1.9f, 5.8f, 0f) / 1.25f;
        public static Vector3 LightLow = new Vector3(1.65f, 0.32f, 0f) / 1.25f;
        // last coords of segment -4.42632, but segments are little bit overlapped
        public static float SegmentSize = 4.42632f;   //SYNC with PersonDriverComponent.cs line 343!!
        /// <summary>
        /// The z value here is -7 * 4.42632 + 1 = -29.98424. The sound emitter and all jet origins
        /// are placed relative to this point.
        /// </summary>
        public static Vector3 CannonCenter = new Vector3(0.000143f, 2.890496f, -NumSegments * SegmentSize + 1f); // from 3dsmax
        private static float UpperLightHalfSize = 1.68f;
        private static float LowerLightHalfSize = 0.8f;
        private static float UpperLightHalfSizeShort = .8f;
        private static float LowerLightHalfSizeShort = .65f;
        /// <summary>
        /// Applied to the whole model through ModelWorld, so model units are a hundredth of scene
        /// units.
        /// </summary>
        private static float Scale = 0.01f;
        /// <summary>
        /// Two-element flag arrays passed to the shader's LightsEnabled parameter. They are
        /// assigned by reference, so every segment that holds one shares the same array.
        /// </summary>
        private static bool[] LightsDisabledAll = new bool[2];
        private static bool[] LightsDisabledHigh = new bool[] { false, true };
        private static bool[] LightsDisabledNone = new bool[] { true, true };


        private Model TunelModel;
        private ModelMesh segment;
        private ModelMesh turbine;
        private ModelMesh overlay;
        private ModelMesh tubes;
        private ColoredQuad EndQuad;

        private StaticSoundEmitter turbineSound;

        /// <summary>
        /// The pair moves the turbine to its pivot and back, so the rotation in Update turns it
        /// about that point rather than the model origin.
        /// </summary>
        private Matrix turbineToPivot;
        private Matrix turbineBack;

        /// <summary>
        /// The tunnel starts at z = 12.905 + 2.21316 = 15.11816 and runs toward negative Z.
        /// </summary>
        Vector3 Origin = new Vector3(0f, 0.64f, 12.905f + SegmentSize * 0.5f);
        /// <summary>
        /// Absolute bone transforms, copied once at load. Update multiplies into the turbine entry
        /// every frame, so its rotation accumulates.
        /// </summary>
        Matrix[] TunelTransforms;
        Matrix ModelWorld;
        /// <summary>
        /// XYZ is a light position and W is a half-size. The pairs mirror each other in X, and Draw
        /// rewrites Z and W for each piece it draws.
        /// </summary>
        public Vector4[] lights = new Vector4[]{
            new Vector4(LightHigh.X, LightHigh.Y, 0, UpperLightHalfSize),
            new Vector4(-LightHigh.X, LightHigh.Y, 0, UpperLightHalfSize),
            new Vector4(LightLow.X, LightLow.Y, 0, LowerLightHalfSize),
            new Vector4(-LightLow.X, LightLow.Y, 0, LowerLightHalfSize),
            };
        /// <summary>
        /// One entry per segment plus a last entry, at index NumSegments, used for the end group of
        /// meshes.
        /// </summary>
        bool[][] SegmentLightsEnabled;

        /// <summary>
        /// Shader parameter names matched by index to the lights array.
        /// </summary>
        private string[] LightPosNames = new string[] { "Light0Position", "Light1Position", "Light2Position", "Light3Position" };

        Effect TunnelEffect;
        BasicEffect quadEffect;
        TextureCube cubeMap;

        public SceneTunel(Game game)
            : base(game)
        {
            // Starts every segment and the end group on the same shared flag array.
            SegmentLightsEnabled = new bool[NumSegments+1][];
            for (int i = 0; i <= NumSegments; i++)
                SegmentLightsEnabled[i] = LightsDisabledNone;
        }

        #region Загрузка контента

        /// <summary>
        /// Creates six jets around CannonCenter: four at the corners pushing sideways and slightly
        /// up or down, one pushing straight up and one straight down. Emission stays at zero until
        /// Update raises ParticlesPerSecond.
        /// </summary>
        protected void LoadParticleSystems()
        {
            JetParticleSystem particleSystem;

            particleSystem = new JetParticleSystem(this.Game);
            particleSystem.Origin = CannonCenter + new Vector3(-0.65f, 0.35f, -0.2f); // to face
            particleSystem.StartVector = new Vector3(-3f, 1f, 0);
            particleSystemManager.Add(particleSystem);

            particleSystem = new JetParticleSystem(this.Game);
            particleSystem.Origin = CannonCenter + new Vector3(0.7f, 0.35f, -0.2f); // to face
            particleSystem.StartVector = new Vector3(3f, 1f, 0);
            particleSystemManager.Add(particleSystem);

            particleSystem = new JetParticleSystem(this.Game);
            particleSystem.Origin = CannonCenter + new Vector3(-0.7f, -0.4f, -0.2f); // to face
            particleSystem.StartVector = new Vector3(-3f, -1f, 0);
            particleSystemManager.Add(particleSystem);

            particleSystem = new JetParticleSystem(this.Game);
            particleSystem.Origin = CannonCenter + new Vector3(0.65f, -0.4f, -0.2f); // to face
            particleSystem.StartVector = new Vector3(3f, -1f, 0);
            particleSystemManager.Add(particleSystem);


            particleSystem = new JetParticleSystem(this.Game);
            particleSystem.Origin = CannonCenter + new Vector3(0, 0.75f, -0.2f); // to face
            particleSystem.StartVector = new Vector3(0f, 2f, 0);
            particleSystemManager.Add(particleSystem);

            particleSystem = new JetParticleSystem(this.Game);
            particleSystem.Origin = CannonCenter + new Vector3(0, -0.8f, -0.2f); // to face
            particleSystem.StartVector = new Vector3(0, -2f, 0);
            particleSystemManager.Add(particleSystem);

            // AutoInitialize needs the graphics device and content manager. That is why this runs
            // from LoadContent and not from the constructor.
            foreach (IDPSFParticleSystem ps in particleSystemManager)
            {
                // Set the device and content manager needed by the particle system
                ps.AutoInitialize(this.Game.GraphicsDevice, this.Game.Content);
            }
        }

        /// <summary>
        /// Загружает модели
        /// </summary>
        protected void LoadModels()
        {
            // The meshes looked up below must exist under these exact names in the loaded model.
            TunelModel = Game.Content.Load<Model>(ModelPath);
            TunnelEffect = Game.Content.Load<Effect>("fx\\TunnelEffect");
            cubeMap = Game.Content.Load<TextureCube>("textures\\chrome");
            TunnelEffect.Parameters["cubeMap"].SetValue(cubeMap);

            segment = TunelModel.Meshes["tunnel_element_10"];
            overlay = TunelModel.Meshes["tunnel_element_8"];
            tubes = TunelModel.Meshes["tunnel_element_7"];
            turbine = TunelModel.Meshes["turbine"];

            TunelTransforms = new Matrix[TunelModel.Bones.Count];
            // The copy is taken once here, so later changes made by Update are never overwritten
            // by the model's own bone transforms.
            TunelModel.CopyAbsoluteBoneTransformsTo(TunelTransforms);
            // The pivot is in model units. After the 0.01 scale plus Origin.Y of 0.64, its y of
            // 225.0496 lands at 2.890496, the same height as CannonCenter.
            Vector3 turbinePivot = new Vector3(0.0143f, 225.0496f, 0);

            turbineToPivot = Matrix.CreateTranslation(-turbinePivot);
            turbineBack = Matrix.CreateTranslation(turbinePivot);

            ModelWorld = Matrix.CreateScale(Scale);
            
            // Registered here because Update, NewGame and FinishGame all use turbineSound, so
            // LoadModels has to run before them.
            turbineSound = new StaticSoundEmitter("jetfull", CannonCenter);
            EngineState.Instance.Sound.RegisterEmitter(turbineSound);
        }
        /// <summary>
        /// Загружает торцевой квадрат, настраивая BasicEffect
        /// </summary>
        protected void LoadQuad()
        {
            // The end quad sits at z = -7 * 4.42632 - 5 = -35.98424, beyond the last segment. It
            // faces +Z back up the tunnel and is 20 by 20 units.
            quadEffect = new BasicEffect(Game.GraphicsDevice, null);
            quadEffect.VertexColorEnabled = true;

            EndQuad = new ColoredQuad(new Vector3(0f, 1.5f, -NumSegments * SegmentSize - 5f), Vector3.Backward, Vector3.Up, 20f, 20f, Color.Blue);
            EndQuad.PrepareVertexDeclaration(Game.GraphicsDevice);            

            GraphUtility.SetupFog(quadEffect);
        }

        /// <summary>
        /// Шаблонный LoadContent, отличие в LoadModels()
        /// </summary>
        protected override void LoadContent()
        {
            // LoadModels has to come first: the loop below reads TunelModel, tubes, overlay and
            // TunnelEffect.
            LoadModels();
            LoadParticleSystems();
            LoadQuad();

            Effect effect;
            // q counts mesh parts across all meshes in model order, so the 13th part overall gets
            // twice its emissive colour.
            int q = 0;     //нужен для детектирования черточек на стенках
            foreach (ModelMesh mesh in TunelModel.Meshes)
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // The cast needs the part to still carry the model's original BasicEffect. The
                    // loop therefore depends on no part having been replaced yet.
                    BasicEffect be = (BasicEffect)meshPart.Effect;
                    if (mesh == tubes)
                    {
                        // These colours go on the BasicEffect before CopyEffect runs, so they are
                        // in place when its values are read.
                        be.EmissiveColor = new Vector3(0.2f, 0.2f, 1f);
                        be.AmbientLightColor = new Vector3(0f, 0f, 1f);
                    }

                    // Each part gets its own clone, so the per-part parameters set here and in
                    // Draw do not leak between parts.
                    meshPart.Effect = effect = TunnelEffect.Clone(Game.GraphicsDevice);
                    GraphUtility.CopyEffect(effect, be);
                    ++q;
                    if (q == 13)
                        effect.Parameters["EmissiveColor"].SetValue(be.EmissiveColor * 2);
                    GraphUtility.SetupFogEffect(effect);          // устраняет конфликт с BasicEffect.FogEnabled = false;

                    // The overlay's LightsEnabled flags and emissive colour are set only here.
                    // Draw never changes those two parameters for it.
                    if (mesh == overlay)
                    {
                        effect.Parameters["LightsEnabled"].SetValue(LightsDisabledAll);
                        effect.Parameters["EmissiveColor"].SetValue(new Vector3(0.5f, 0.5f, 1f));
                    }
                }
        }
        #endregion

        public void AssignParams()
        {
 
        }
        /// <summary>
        /// Уничтожает системы частиц
        /// </summary>
        protected override void UnloadContent()
        {
            // Destroying and clearing leaves the list empty, so a later LoadContent adds a fresh
            // six.
            foreach (IDPSFParticleSystem ps in particleSystemManager)
                ps.Destroy();
            particleSystemManager.Clear();
            base.UnloadContent();
        }

        #region Update and Draw
        /// <summary>
        /// Update
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            EngineState engineState = EngineState.Instance;
            // Nothing animates unless play is active, and base.Update is skipped too in that case.
            if (engineState.PlayState != GamePlayState.Playing)
                return;
            bool finalize = engineState.GameOver;

            base.Update(gameTime);

            // Total time drives the start schedule and the wind-down. The frame delta drives
            // per-frame rotation and particle updates.
            double elapsedTime = engineState.TotalElapsedSeconds;
            float elapsedTimeF = (float)engineState.ElapsedSeconds;
            // меняем pitch звука в зависимости от состояния
            Cue cue = turbineSound.GetCue();            
            if (finalize)
            {
                // decA falls from 1 to 0 over FINALIZE_TIME. For example, 1.75 s after game over
                // it is 0.5, giving pitch 50, a rotation factor of 0.125 and 12.5% of the full
                // particle rate. The sound stops once decA drops to 0.0001 or below.
                double diff = elapsedTime - engineState.GameOverTime;
                float decA = 1f-MathHelper.Clamp((float)(diff / FINALIZE_TIME), 0, 1);

                // меняем pitch звука в зависимости от состояния
                if (cue.IsPlaying)
                    if (decA > 0.0001)
                        cue.SetVariable("PitchLevel", MathHelper.Clamp(decA * 100, 0, 100));
                    else
                        turbineSound.Stop();

                // A small per-frame angle is multiplied onto the accumulated turbine transform,
                // and cubing decA makes the spin slow quickly at first.
                Quaternion q = Quaternion.CreateFromAxisAngle(Vector3.Backward, elapsedTimeF * TurbineSpeed * (float)Math.Pow(decA, 3));
                TunelTransforms[turbine.ParentBone.Index] *= turbineToPivot * Matrix.CreateFromQuaternion(q) * turbineBack;


                // Particles are repelled from a point 1.7 units above the actor's position.
                foreach (IDPSFParticleSystem ps in particleSystemManager)
                {
                    ((JetParticleSystem)ps).RepulsiveCenter = EngineState.Instance.Actor.Position + new Vector3(0, 1.7f, 0);
                    ps.Emitter.ParticlesPerSecond = MathHelper.Lerp(0f, JetParticleSystem.NumParticles, (float)Math.Pow(decA, 3));
                    ps.Update(elapsedTimeF);
                }
            }
            else
            {
                // For example, with StartHoldup 0 and 4.25 s elapsed, turbineStateMult is (4.25 -
                // 2) / 4.5 = 0.5. That gives pitch 50 and a speed factor of 0.5 cubed = 0.125.
                float turbineStart = START_TURBINE + engineState.StartHoldup;
                if (elapsedTime >= turbineStart) // 2 секунды ждем, всё в сн.
                {
                    // Pitch is reset before Play and then overwritten below. Play is called only
                    // when the cue is prepared or stopped, so a running cue is not restarted each
                    // frame.
                    cue.SetVariable("PitchLevel", 0);
                    if (cue.IsPrepared || cue.IsStopped || cue.IsStopping)
                        turbineSound.Play();

                    float turbineStateMult = MathHelper.Clamp((float)((elapsedTime - turbineStart) / STARTING_TURBINE), 0, 1);
                    // меняем pitch звука в зависимости от состояния
                    cue.SetVariable("PitchLevel", MathHelper.Clamp(turbineStateMult * 100, 0, 100));

                    // turbine
                    Quaternion q = Quaternion.CreateFromAxisAngle(Vector3.Backward, elapsedTimeF * TurbineSpeed * (float)Math.Pow(turbineStateMult, 3));
                    TunelTransforms[turbine.ParentBone.Index] *= turbineToPivot * Matrix.CreateFromQuaternion(q) * turbineBack;
                }
                // For example, with StartHoldup 0 and 4.75 s elapsed, jetStateMult is (4.75 - 3) /
                // 3.5 = 0.5, so emission is 0.125 of NumParticles. Particles are not updated at
                // all before jetStart.
                float jetStart = START_JET + engineState.StartHoldup;
                if (elapsedTime >= jetStart)
                {
                    float jetStateMult = MathHelper.Clamp((float)((elapsedTime - jetStart) / (FULL_SPEED_TURBINE - START_JET)), 0, 1);

                    foreach (IDPSFParticleSystem ps in particleSystemManager)
                    {
                        ((JetParticleSystem)ps).RepulsiveCenter = EngineState.Instance.Actor.Position + new Vector3(0, 1.7f, 0);
                        ps.Emitter.ParticlesPerSecond = MathHelper.Lerp(0f, JetParticleSystem.NumParticles, (float)Math.Pow(jetStateMult, 3));
                        ps.Update(elapsedTimeF);
                    }
                }
            }
        }

        /// <summary>
        /// Draw
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // Draws in every state other than NotInGame, including states where Update returns
            // early, so the scene stays on screen frozen.
            if (EngineState.Instance.PlayState == GamePlayState.NotInGame)
                return;
            ICamera cam = EngineState.Instance.Camera;
            RenderState rs = GraphicsDevice.RenderState;            
            Matrix V = cam.ViewMatrix;
            Matrix P = cam.ProjectionMatrix;
            quadEffect.View = V;
            quadEffect.Projection = P;
            EndQuad.Draw(Game.GraphicsDevice, quadEffect);

            // The half-sizes are restored each frame because the end group below switches them to
            // the short values.
            lights[0].W = UpperLightHalfSize;
            lights[1].W = UpperLightHalfSize;
            lights[2].W = LowerLightHalfSize;
            lights[3].W = LowerLightHalfSize;

            
            // The segment mesh is drawn NumSegments times. Only the translation row of the shared
            // ModelWorld and the light Z change between passes. For example, segment 2 gets light
            // Z = -8.85264.
            for (int i = 0; i < NumSegments; i++)
            {
                ModelWorld.M41 = Origin.X;
                ModelWorld.M42 = Origin.Y;
                ModelWorld.M43 = Origin.Z - SegmentSize * i;
                Matrix M = TunelTransforms[segment.ParentBone.Index] * ModelWorld;

                for (int j = 0; j < 4; j++)
                    lights[j].Z = -SegmentSize * i;

                // сегменты туннеля
                foreach (Effect be in segment.Effects)
                {
                    for (int j = 0; j < 4; j++)
                        be.Parameters[LightPosNames[j]].SetValue(lights[j]);

                    be.Parameters["View"].SetValue(V);
                    be.Parameters["Projection"].SetValue(P);
                    be.Parameters["World"].SetValue(M);
                    be.Parameters["ViewProjection"].SetValue(V * P);
                    be.Parameters["EyePosition"].SetValue(cam.Position);
                    // Segment i reads its own entry, which may be a shared array.
                    be.Parameters["LightsEnabled"].SetValue(SegmentLightsEnabled[i]);
                }
                segment.Draw();
            }
            {
                // The value is -4.42632 * 6.5 - 1.210625 = -29.981705.
                for (int j = 0; j < 4; j++)
                    lights[j].Z = -SegmentSize * (NumSegments - 0.5f) - 1.210625f;   // нуль ничего не подсвечивает
                lights[0].W = UpperLightHalfSizeShort;
                lights[1].W = UpperLightHalfSizeShort;
                lights[2].W = LowerLightHalfSizeShort;
                lights[3].W = LowerLightHalfSizeShort;

                ModelWorld.M41 = Origin.X;
                ModelWorld.M42 = Origin.Y;
                // The end group shares the last segment's placement: z = 15.11816 - 6 * 4.42632 =
                // -11.43976.
                ModelWorld.M43 = Origin.Z - SegmentSize * (NumSegments - 1);
                foreach (ModelMesh mesh in TunelModel.Meshes)
                    if (mesh != segment && mesh != overlay)
                    {
                        // The tubes draw with face culling flipped, with a null RightHanded
                        // treated as true. The opposite mode is set once they are done.
                        if (mesh == tubes)
                            rs.CullMode = EngineState.Instance.RightHanded ?? true ? CullMode.CullClockwiseFace : CullMode.CullCounterClockwiseFace;
                        Matrix M = TunelTransforms[mesh.ParentBone.Index] * ModelWorld;
                        foreach (Effect be in mesh.Effects)
                        {
                            be.Parameters["View"].SetValue(V);
                            be.Parameters["Projection"].SetValue(P);
                            be.Parameters["World"].SetValue(M);
                            be.Parameters["ViewProjection"].SetValue(V * P);
                            be.Parameters["EyePosition"].SetValue(cam.Position);
                            // The end group uses the extra last entry of the flag table.
                            be.Parameters["LightsEnabled"].SetValue(SegmentLightsEnabled[NumSegments]);
                            for (int j = 0; j < 4; j++)
                                be.Parameters[LightPosNames[j]].SetValue(lights[j]);
                        }
                        mesh.Draw();
                        if (mesh == tubes)
                            rs.CullMode = EngineState.Instance.RightHanded ?? true ? CullMode.CullCounterClockwiseFace : CullMode.CullClockwiseFace;
                    }

                // alpha blended overlay
                Game.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                // Standard alpha blending. It is switched on after the opaque meshes, so the
                // overlay and particles blend over them.
                Game.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                Game.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

                // The overlay uses the same world placement as the end group.
                Matrix M1 = TunelTransforms[overlay.ParentBone.Index] * ModelWorld;
                foreach (Effect be in overlay.Effects)
                {
                    be.Parameters["View"].SetValue(V);
                    be.Parameters["Projection"].SetValue(P);
                    be.Parameters["World"].SetValue(M1);
                    be.Parameters["ViewProjection"].SetValue(V * P);
                    be.Parameters["EyePosition"].SetValue(cam.Position);
                }
                overlay.Draw();

                foreach (IDPSFParticleSystem ps in particleSystemManager)
                {
                    // Particles get an identity world because their origins are already given in
                    // scene coordinates.
                    ps.SetWorldViewProjectionMatrices(Matrix.Identity, V, P);
                    ps.Draw();
                }

                // return back
                Game.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            }
        }
        #endregion
        /// <summary>
        /// Resets every light-flag entry to the shared starting array, silences the turbine and
        /// clears particles. UpdateForced(0) applies the cleared state without advancing time.
        /// </summary>
        public void NewGame()
        {
            turbineSound.Stop();
            SegmentLightsEnabled = new bool[NumSegments + 1][];
            for (int i = 0; i <= NumSegments; i++)
                SegmentLightsEnabled[i] = LightsDisabledNone;

            foreach (IDPSFParticleSystem ps in particleSystemManager)
            {
                ps.RemoveAllParticles();
                ps.Emitter.ParticlesPerSecond = 0f;
                ps.UpdateForced(0f);
            }
        }
        /// <summary>
        /// Same sound and particle reset as NewGame, but the light flags are left unchanged.
        /// </summary>
        public void FinishGame()
        {
            turbineSound.Stop();
            foreach (IDPSFParticleSystem ps in particleSystemManager)
            {
                ps.RemoveAllParticles();
                ps.Emitter.ParticlesPerSecond = 0f;
                ps.UpdateForced(0f);
            }
        }
    }
}
