// Stand-in for DPSF's DPSF<Particle, Vertex>: a working particle system (emission, ageing, events,
// retirement, vertex and index filling) drawn through the stand-in device, which shows nothing.
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DPSF
{
    /// <summary>
    /// Runs a pooled particle system. Update and Draw do nothing until
    /// InitializeTexturedQuadParticleSystem has run, and nothing again after Destroy. UpdateForced
    /// ages each active particle, runs its every-time events and moves it to the free stack once
    /// its ElapsedTime reaches its Lifetime. It then emits the whole particles the emitter owes, up
    /// to the particle cap, taking each from the free stack or creating it, resetting it and
    /// passing it to ParticleInitializationFunction. Draw has the vertex delegate fill four
    /// vertices per particle, at offsets 0, 4, 8 and so on, and draws IndexBufferIndex / 3
    /// triangles, so if the delegate writes no indices, nothing is drawn.
    /// </summary>
    public class DPSF<TParticle, TVertex> : IDPSFParticleSystem
        where TParticle : DPSFParticle, new()
        where TVertex : struct
    {
        public delegate void UpdateVertexDelegate(ref TVertex[] sVertexBuffer, int iIndex, DPSFParticle Particle);
        public delegate void InitializeParticleDelegate(TParticle cParticle);
        public delegate void UpdateParticleDelegate(TParticle cParticle, float fElapsedTimeInSeconds);

        public class CParticleEvents
        {
            internal List<UpdateParticleDelegate> EveryTimeEvents = new List<UpdateParticleDelegate>();

            public void AddEveryTimeEvent(UpdateParticleDelegate cFunctionToCall)
            {
                EveryTimeEvents.Add(cFunctionToCall);
            }

            public void RemoveAllEvents()
            {
                EveryTimeEvents.Clear();
            }
        }

        public class CLifetimeData
        {
            public float Lifetime;
            public DEffectLifetime EndOfLifeOption;
        }

        public class CParticleSystemEvents
        {
            public CLifetimeData LifetimeData = new CLifetimeData();

            // The stand-in keeps no particle-system events (the game adds none), so there is
            // nothing to remove.
            public void RemoveAllEvents()
            {
            }
        }

        public DPSF(Game cGame)
        {
            // DPSF took the Game so that a system could serve as a component; this stand-in is
            // driven by its owner's Update and Draw calls only.
        }

        public ParticleEmitter Emitter { get; } = new ParticleEmitter();
        public CParticleEvents ParticleEvents { get; } = new CParticleEvents();
        public CParticleSystemEvents ParticleSystemEvents { get; } = new CParticleSystemEvents();
        public InitializeParticleDelegate ParticleInitializationFunction { get; set; }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public Effect Effect { get; private set; }
        public Texture2D Texture { get; private set; }
        public Matrix World { get; private set; } = Matrix.Identity;
        public Matrix View { get; private set; } = Matrix.Identity;
        public Matrix Projection { get; private set; } = Matrix.Identity;

        public Random RandomNumber
        {
            get { return DPSFHelper.RandomNumber; }
        }

        /// <summary>
        /// Filled by the UpdateVertexDelegate, six indices a particle.
        /// </summary>
        protected int[] IndexBuffer;
        protected int IndexBufferIndex;

        TVertex[] vertexBuffer;
        VertexDeclaration vertexDeclaration;
        UpdateVertexDelegate updateVertex;
        List<TParticle> activeParticles = new List<TParticle>();
        Stack<TParticle> freeParticles = new Stack<TParticle>();
        int maxParticles;
        bool initialized;

        public int NumberOfActiveParticles
        {
            get { return activeParticles.Count; }
        }

        public virtual void AutoInitialize(GraphicsDevice cGraphicsDevice, ContentManager cContentManager)
        {
        }

        protected void InitializeTexturedQuadParticleSystem(GraphicsDevice cGraphicsDevice,
            ContentManager cContentManager, int iNumberOfParticlesToAllocateMemoryFor,
            int iMaxNumberOfParticlesToAllow, UpdateVertexDelegate cVertexUpdateFunction,
            string sTexture)
        {
            GraphicsDevice = cGraphicsDevice;
            maxParticles = iMaxNumberOfParticlesToAllow;
            updateVertex = cVertexUpdateFunction;
            vertexBuffer = new TVertex[maxParticles * 4];
            IndexBuffer = new int[maxParticles * 6];
            vertexDeclaration = new VertexDeclaration(cGraphicsDevice, VertexElementsOfVertexType());

            activeParticles = new List<TParticle>(maxParticles);
            freeParticles = new Stack<TParticle>(maxParticles);
            for (int i = 0; i < Math.Min(iNumberOfParticlesToAllocateMemoryFor, maxParticles); i++)
                freeParticles.Push(new TParticle());

            Texture = cContentManager.Load<Texture2D>(sTexture);
            Effect = cContentManager.Load<Effect>(DefaultEffectAsset);
            initialized = true;
        }

        /// <summary>
        /// DPSF's own effect for textured quads, whose parameters (xWorld, xView, xProjection,
        /// xTexture, xColorBlendAmount) the particle systems set.
        /// </summary>
        internal const string DefaultEffectAsset = "DPSF\\DPSFDefaultEffect";

        /// <summary>
        /// The vertex type describes itself, as XNA's vertex types do, in a public static
        /// VertexElements field.
        /// </summary>
        static VertexElement[] VertexElementsOfVertexType()
        {
            FieldInfo field = typeof(TVertex).GetField("VertexElements", BindingFlags.Public | BindingFlags.Static);
            if (field == null || field.FieldType != typeof(VertexElement[]))
                throw new InvalidOperationException(typeof(TVertex).Name + " has no public static VertexElement[] VertexElements.");
            return (VertexElement[])field.GetValue(null);
        }

        public void SetWorldViewProjectionMatrices(Matrix cWorld, Matrix cView, Matrix cProjection)
        {
            World = cWorld;
            View = cView;
            Projection = cProjection;
        }

        /// <summary>
        /// Updates the system while it is initialized.
        /// </summary>
        public void Update(float fElapsedTimeInSeconds)
        {
            if (initialized)
                UpdateForced(fElapsedTimeInSeconds);
        }

        /// <summary>
        /// Ages every particle, runs its every-time events and retires it once past its lifetime,
        /// then emits the particles the emitter owes.
        /// </summary>
        public void UpdateForced(float fElapsedTimeInSeconds)
        {
            for (int i = activeParticles.Count - 1; i >= 0; i--)
            {
                TParticle particle = activeParticles[i];
                particle.ElapsedTime += fElapsedTimeInSeconds;
                foreach (UpdateParticleDelegate everyTime in ParticleEvents.EveryTimeEvents)
                    everyTime(particle, fElapsedTimeInSeconds);
                if (particle.ElapsedTime >= particle.Lifetime)
                {
                    activeParticles.RemoveAt(i);
                    freeParticles.Push(particle);
                }
            }

            int due = Emitter.ParticlesDue(fElapsedTimeInSeconds);
            for (int i = 0; i < due && activeParticles.Count < maxParticles; i++)
            {
                TParticle particle = freeParticles.Count > 0 ? freeParticles.Pop() : new TParticle();
                particle.Reset();
                if (ParticleInitializationFunction != null)
                    ParticleInitializationFunction(particle);
                activeParticles.Add(particle);
            }
        }

        public void Draw()
        {
            if (!initialized || activeParticles.Count == 0)
                return;

            int vertices = 0;
            IndexBufferIndex = 0;
            foreach (TParticle particle in activeParticles)
            {
                updateVertex(ref vertexBuffer, vertices, particle);
                vertices += 4;
            }

            SetEffectParameters();
            SetRenderState(GraphicsDevice.RenderState);
            GraphicsDevice.VertexDeclaration = vertexDeclaration;
            Effect.Begin();
            foreach (EffectPass pass in Effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertexBuffer, 0,
                    vertices, IndexBuffer, 0, IndexBufferIndex / 3);
                pass.End();
            }
            Effect.End();
            ResetRenderState(GraphicsDevice.RenderState);
        }

        public void RemoveAllParticles()
        {
            foreach (TParticle particle in activeParticles)
                freeParticles.Push(particle);
            activeParticles.Clear();
        }

        /// <summary>
        /// Releases the particles and buffers; the texture and effect belong to the content
        /// manager they came from.
        /// </summary>
        public void Destroy()
        {
            initialized = false;
            activeParticles.Clear();
            freeParticles.Clear();
            vertexBuffer = null;
            IndexBuffer = null;
            if (vertexDeclaration != null)
                vertexDeclaration.Dispose();
            vertexDeclaration = null;
            maxParticles = 0;
            Texture = null;
            Effect = null;
            GraphicsDevice = null;
        }

        protected virtual void SetEffectParameters()
        {
        }

        protected virtual void SetRenderState(RenderState cRenderState)
        {
        }

        protected virtual void ResetRenderState(RenderState cRenderState)
        {
        }
    }
}
