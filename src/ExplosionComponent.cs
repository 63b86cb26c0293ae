/*
 * Holds the settings and per-frame transform of one textured layer of an explosion. A Load method
 * fixes the layer's texture, size, fade and blending, and Randomize picks a spin. Update turns an
 * eased progress value from 0 to 1 into an alpha and a world matrix. VirusShotEffect owns three of
 * these and reads Effect, World and the blend fields when drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace telronix
{
    class ExplosionComponent
    {
        public string TextureNameExplode = @"textures\explosion";
        public string TextureNameSmoke = @"textures\explosions";
        public string TextureNameWave = @"textures\explosionc";

        /// <summary>
        /// NaturalScale is the size reached at progress 1, and Scaling is the share of it that
        /// grows over the explosion, so the layer starts at NaturalScale * (1 - Scaling).
        /// </summary>
        public float NaturalScale;
        public float Scaling;
        public float NaturalAlpha;
        /// <summary>
        /// Progress at which fading starts: alpha holds at NaturalAlpha until then and reaches zero
        /// at progress 1.
        /// </summary>
        public float AlphaBarrier;

        public float Rotation; //randomize
 
        public Blend SourceBlend = Blend.SourceAlpha;
        /// <summary>
        /// Additive blending by default; LoadSmoke and LoadWave switch to inverse source alpha.
        /// </summary>
        public Blend DestBlend = Blend.One;

        public Matrix World;
        public BasicEffect Effect;

        // One generator for all layers, so layers randomized in the same clock tick differ.
        static Random rand = new Random();

        public void Randomize()
        {
            Rotation = ((float)rand.NextDouble()) * MathHelper.TwoPi;
        }

        public void LoadExplode(Game game)
        {
            NaturalScale = 0.75f;
            NaturalAlpha = 1.0f;
            Scaling = 0.2f;
            AlphaBarrier = 0.6f;

            Effect = new BasicEffect(game.GraphicsDevice, null);
            Effect.Texture = game.Content.Load<Texture2D>(TextureNameExplode);
            Effect.TextureEnabled = true;
            Effect.VertexColorEnabled = false;
            Effect.LightingEnabled = false;
        }

        public void LoadSmoke(Game game)
        {
            NaturalScale = 2.5f;
            NaturalAlpha = 0.4f;
            Scaling = 0.9f;
            AlphaBarrier = 0.5f;
            DestBlend = Blend.InverseSourceAlpha;

            Effect = new BasicEffect(game.GraphicsDevice, null);
            Effect.Texture = game.Content.Load<Texture2D>(TextureNameSmoke);
            Effect.TextureEnabled = true;
            Effect.VertexColorEnabled = false;
            Effect.LightingEnabled = false;
        }

        public void LoadWave(Game game)
        {
            NaturalScale = 3.0f;
            NaturalAlpha = 0.2f;
            AlphaBarrier = 0.9f;
            DestBlend = Blend.InverseSourceAlpha;

            Scaling = 0.05f;

            Effect = new BasicEffect(game.GraphicsDevice, null);
            Effect.Texture = game.Content.Load<Texture2D>(TextureNameWave);
            Effect.TextureEnabled = true;
            Effect.VertexColorEnabled = false;
            Effect.LightingEnabled = false;
        }

        /// <summary>
        /// Example for the explode layer (barrier 0.6, scale 0.75, scaling 0.2): at state 0.8 alpha
        /// is 1 * (1 - 0.2 / 0.4) = 0.5 and the scale is 0.75 * (0.8 + 0.16) = 0.72. Scale comes
        /// before rotation and translation so the quad turns about its own origin before it is
        /// moved to origin.
        /// </summary>
        public void Update(float state, Vector3 origin)
        {
            if (state > AlphaBarrier)
            {
                Effect.Alpha = NaturalAlpha * (1.0f - (state - AlphaBarrier) / (1.0f - AlphaBarrier));
            }
            else
            {
                Effect.Alpha = NaturalAlpha;
            }

            World = Matrix.CreateScale(NaturalScale * (1 - Scaling + Scaling * state)) * Matrix.CreateRotationZ(Rotation) * Matrix.CreateTranslation(origin);
        }
    }
}
