/*
 * Runs a continuous stream of textured quad particles on the DPSF library. AutoInitialize
 * allocates the system, wires UpdateVertexProperties as the vertex writer, registers the per-frame
 * update, sets up the emitter and builds the quad corners. New particles start near the emitter
 * with a fast +Z velocity and show one of two texture halves. Each frame they drift, wobble and
 * spin, get a short sideways kick early in life, are pushed away from RepulsiveCenter, and are
 * retired once they cross Z = 0. Render state depends on EngineState.Instance.RightHanded, which
 * the hand selection screen writes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using DPSF;

namespace telronix
{
    class JetParticleSystem : DPSF.DPSF<JetParticle, JetParticleVertex>
    {
        public static string TextureName = "textures\\zeroone";
        public static float Velocity = 15;
        /// <summary>
        /// Static fields initialize in text order, so Velocity must stay above LifeTime. Here 35 /
        /// 15 gives about 2.33 seconds; with Velocity still 0 the division would give infinity.
        /// </summary>
        public static float LifeTime = 35 / Velocity;
        public static float ParticleSize = 0.055f;
        public static Color ParticleColor = Color.White;
        public static int NumParticles = 200;
        /// <summary>
        /// With OffsetShiftMul also 0.5, each quad spans either u 0 to 0.5 or u 0.5 to 1, so a
        /// particle shows one of two halves of the texture.
        /// </summary>
        public static float OffsetShift = 0.5f;
        public static float OffsetShiftMul = 0.5f;
        public static float ColorShift = 0.9f;
        /// <summary>
        /// Half-widths of the random spread around the base velocity (0, -0.3, Velocity); see
        /// InitializeParticleProperties.
        /// </summary>
        public static Vector3 Disp = new Vector3(0.01f, 0.02f, 5);

        Vector3 origin;
        Vector3 repulsiveCenter;
        /// <summary>
        /// LoadCorners fills these; until then they are zero vectors and every quad collapses to a
        /// point.
        /// </summary>
        public Vector3[] corners = new Vector3[4];
        public Vector3 StartVector = new Vector3(4, 0, 0);

        public JetParticleSystem(Game cGame)
            : base(cGame)
        {
        }

        /// <summary>
        /// LoadParticleSystem copies this into the emitter, so setting it afterwards does not move
        /// the emitter until LoadParticleSystem runs again.
        /// </summary>
        public Vector3 Origin
        {
            set { origin = value; }
            get { return origin; }
        }

        public Vector3 RepulsiveCenter
        {
            get { return repulsiveCenter; }
            set { repulsiveCenter = value; }
        }
        
        /// <summary>
        /// Builds a square of side ParticleSize centered on the particle in its local XY plane.
        /// With 0.055, each corner sits 0.0275 out on X and Y. Run it again after changing
        /// ParticleSize.
        /// </summary>
        public void LoadCorners()
        {
            float halfSize = ParticleSize * 0.5f;
            corners[0] = new Vector3(-halfSize, -halfSize, 0);
            corners[1] = new Vector3(-halfSize, halfSize, 0);               
            corners[2] = new Vector3(halfSize, -halfSize, 0);
            corners[3] = new Vector3(halfSize, halfSize, 0);
        }

        /// <summary>
        /// Writes one particle as four vertices at iIndex to iIndex+3 and appends six indices for
        /// two triangles, advancing the shared IndexBufferIndex. The buffers therefore need room
        /// for four vertices and six indices per particle.
        /// </summary>
        public virtual void UpdateVertexProperties(ref JetParticleVertex[] sVertexBuffer, int iIndex, DPSFParticle Particle)
        {
 	        JetParticle jetParticle = (JetParticle)Particle;

            float offset = jetParticle.Offset;

            // Rotation from the particle's orientation, with its position placed in the
            // translation row, so each corner is spun and then moved.
            Matrix transform = Matrix.CreateFromQuaternion(jetParticle.Orientation);
            transform.M41 = jetParticle.Position.X;
            transform.M42 = jetParticle.Position.Y;
            transform.M43 = jetParticle.Position.Z;

            sVertexBuffer[iIndex].Position = Vector3.Transform(corners[0], transform);
            // The left edge uses u = offset and the right edge u = offset + OffsetShift; bottom
            // corners take v = 1 and top corners v = 0.
            sVertexBuffer[iIndex].TextureCoordinate = new Vector2(offset, 1);
            sVertexBuffer[iIndex].Color = ParticleColor;

            sVertexBuffer[iIndex + 1].Position = Vector3.Transform(corners[1], transform);
            sVertexBuffer[iIndex + 1].TextureCoordinate = new Vector2(offset, 0);
            sVertexBuffer[iIndex + 1].Color = ParticleColor;

            sVertexBuffer[iIndex + 2].Position = Vector3.Transform(corners[2], transform);
            sVertexBuffer[iIndex + 2].TextureCoordinate = new Vector2(offset + OffsetShift, 1);
            sVertexBuffer[iIndex + 2].Color = ParticleColor;

            sVertexBuffer[iIndex + 3].Position = Vector3.Transform(corners[3], transform);
            sVertexBuffer[iIndex + 3].TextureCoordinate = new Vector2(offset + OffsetShift, 0);
            sVertexBuffer[iIndex + 3].Color = ParticleColor;

            // Triangles (0, 2, 1) and (2, 3, 1) share the diagonal from corner 2 to corner 1 and
            // are wound the same way, so one cull mode treats both alike.
            IndexBuffer[IndexBufferIndex++] = iIndex;
            IndexBuffer[IndexBufferIndex++] = iIndex+2;
            IndexBuffer[IndexBufferIndex++] = iIndex + 1;

            IndexBuffer[IndexBufferIndex++] = iIndex + 2;
            IndexBuffer[IndexBufferIndex++] = iIndex + 3;
            IndexBuffer[IndexBufferIndex++] = iIndex + 1;
        }

        /// <summary>
        /// Parameter names must match those in the loaded effect; ColorShift is passed as the color
        /// blend amount.
        /// </summary>
        protected override void SetEffectParameters()
        {
 	        Effect.Parameters["xWorld"].SetValue(this.World);
            Effect.Parameters["xView"].SetValue(this.View);
            Effect.Parameters["xProjection"].SetValue(this.Projection);
            Effect.Parameters["xTexture"].SetValue(this.Texture);
            Effect.Parameters["xColorBlendAmount"].SetValue(ColorShift);
        }

        /// <summary>
        /// Uses standard alpha blending. Depth testing stays on so particles hide behind solid
        /// geometry, but depth writes are off so overlapping translucent quads don't cut each other
        /// out.
        /// </summary>
        protected override void SetRenderState(RenderState cRenderState)
        {
            cRenderState.AlphaBlendEnable = true;
            cRenderState.AlphaBlendOperation = BlendFunction.Add;
            cRenderState.SourceBlend = Blend.SourceAlpha;
            cRenderState.DestinationBlend = Blend.InverseSourceAlpha;

            cRenderState.DepthBufferEnable = true;
            cRenderState.DepthBufferWriteEnable = false;

            // An unset or right-handed setting culls clockwise faces; only an explicit false culls
            // counterclockwise.
            cRenderState.CullMode = !EngineState.Instance.RightHanded.HasValue ||
                EngineState.Instance.RightHanded.Value ?
                CullMode.CullClockwiseFace : CullMode.CullCounterClockwiseFace;
        }
        /// <summary>
        /// Undoes SetRenderState: it re-enables depth writes and sets the opposite cull mode, which
        /// for the unset or right-handed case is counterclockwise, XNA's default.
        /// </summary>
        protected override void ResetRenderState(RenderState cRenderState)
        {
            GraphicsDevice.RenderState.DepthBufferWriteEnable = true;

            cRenderState.CullMode = !EngineState.Instance.RightHanded.HasValue ||
                EngineState.Instance.RightHanded.Value ? CullMode.CullCounterClockwiseFace :
                 CullMode.CullClockwiseFace;

        }

        public override void AutoInitialize(GraphicsDevice cGraphicsDevice, ContentManager cContentManager)
        {
            // Capacity follows emission rate times lifetime: 200 × 2.33 truncates to 466, and the
            // larger figure, with a 1.5 margin, is 700.
            InitializeTexturedQuadParticleSystem(cGraphicsDevice, cContentManager,
                (int)(NumParticles * LifeTime), (int)(LifeTime * 1.5f * NumParticles),
                new UpdateVertexDelegate(UpdateVertexProperties), TextureName);

            LoadParticleSystem();
            // LoadCorners reads only ParticleSize, so it does not depend on LoadParticleSystem.
            LoadCorners();
        }

        public void LoadParticleSystem()
        {
            ParticleInitializationFunction = InitializeParticleProperties;

            // Clearing first keeps repeated calls from registering the update twice.
            ParticleEvents.RemoveAllEvents();
            ParticleSystemEvents.RemoveAllEvents();

            ParticleEvents.AddEveryTimeEvent(UpdateParticlePositionUsingVelocity);

            // The system itself never ends; individual particles still expire after LifeTime.
            ParticleSystemEvents.LifetimeData.EndOfLifeOption = DEffectLifetime.RepeatForever;
            ParticleSystemEvents.LifetimeData.Lifetime = LifeTime;

            Emitter.ParticlesPerSecond = NumParticles;
            Emitter.PositionData.Position = Origin;
            Emitter.EmitParticles = true;
        }

        public void InitializeParticleProperties(JetParticle cParticle)
        {
            cParticle.Lifetime = LifeTime;

            // Each particle starts at a random point on a small circle around the emitter
            // position, so the stream has some width.
            cParticle.Position = Emitter.PositionData.Position + 
                DPSFHelper.RandomPointOnVerticalCircle(0.02f,0,0);
            
            // X stays within ±0.01 and Y within -0.32 to -0.28, while Z falls between 10 and 20,
            // so particles mostly travel along +Z.
            Vector3 min = new Vector3(-Disp.X, -0.3f - Disp.Y, Velocity - Disp.Z);
            Vector3 max = new Vector3(Disp.X, -0.3f + Disp.Y, Velocity + Disp.Z);

            cParticle.Velocity = DPSFHelper.RandomVectorBetweenTwoVectors(min, max);
            // Next() is non-negative, so the remainder is 0 or 1 and Offset is 0 or 0.5, which
            // picks a texture half.
            cParticle.Offset = OffsetShiftMul * (RandomNumber.Next() % 2);
        }

        /// <summary>
        /// Particle update method that moves the particle by its velocity
        ///  (based on the elapsed time).
        /// </summary>
        public void UpdateParticlePositionUsingVelocity(JetParticle cParticle, float fElapsedTimeInSeconds)
        {
            Vector3 vel = cParticle.Velocity;

            // Age is scaled to radians and negated, so time falls as the particle ages, giving one
            // full wobble turn per second.
            double time = -cParticle.ElapsedTime * MathHelper.TwoPi;

            // This is true while age is under 1.2 / 2π ≈ 0.19 s, so StartVector adds a brief +X
            // push of about 4 × 0.19 ≈ 0.76 units. vel is a copy, so the stored Velocity is
            // unchanged.
            if (time > -1.2f)
            {
                vel += StartVector;
            }

            float wobbleRadius = 0.007f;

            // A small circular jitter of radius 0.007 in XY, added on each update on top of the
            // velocity step.
            Vector3 wobble = new Vector3((float)Math.Sin(time) *wobbleRadius, (float)Math.Cos(time)* wobbleRadius,0);

            cParticle.Position += wobble+(vel * fElapsedTimeInSeconds);

            // Crossing Z = 0 sets the age to twice LifeTime, past the lifetime given at creation,
            // so the particle is retired rather than drawn further.
            if (cParticle.Position.Z > 0)
            {
                cParticle.ElapsedTime = 2 * LifeTime;
            }
            else
            {
                Vector3 disp = repulsiveCenter - cParticle.Position;

                float lengthSquared = disp.LengthSquared();

                // Only particles within √15 ≈ 3.9 units are pushed. The push grows as 0.1 /
                // distance², and dividing by lengthSquared avoids nothing at zero distance.
                if (lengthSquared < 15)
                {
                    // The X component is scaled to 0.4 so the push acts mostly in Y and Z. For
                    // example, a center 2 units straight above gives d² = 4 and moves the particle
                    // 0.1 / 4 × 2 = 0.05 units away from it.
                    disp.X *=0.4f;

                    cParticle.Position -= disp * (0.1f / lengthSquared);

                }
            }

            // Spins the quad about Vector3.Forward at 2.28 radians per second.
            cParticle.Orientation *= Quaternion.CreateFromAxisAngle(Vector3.Forward,
                fElapsedTimeInSeconds*2.28f);

            
        }
    }
}
