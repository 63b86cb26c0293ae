/*
 * Animates one explosion as three ExplosionComponent layers (smoke, explode, wave) drawn on a
 * shared unit quad. Explode records the origin and start time and re-randomizes each layer's
 * rotation. Update turns elapsed time into an eased phase only while play is running and ends the
 * effect after ExplosionTime seconds. Draw renders the layers in order with alpha blending and
 * restores render state afterwards; Load must run before the first Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace telronix
{
    class VirusShotEffect : GameComponent, IGamePart
    {
        public static double ExplosionTime = 1.5;

        public Vector3 Origin;
        public double Started;
        public bool Explosion;

        /// <summary>
        /// Unit quad at the origin facing Vector3.Backward; each layer's World matrix scales,
        /// rotates and places it.
        /// </summary>
        private Quad quad;

        ExplosionComponent[] components = { new ExplosionComponent(), new ExplosionComponent(), new ExplosionComponent() };

        public VirusShotEffect(Game game)
            :
            base(game)
        {}

        public void Load()
        {
            quad = new Quad(Vector3.Zero, Vector3.Backward, Vector3.Up, 1.0f, 1.0f);
            quad.PrepareVertexDeclaration(Game.GraphicsDevice);

            components[0].LoadSmoke(Game);
            components[1].LoadExplode(Game);
            components[2].LoadWave(Game);
        }

        public void Explode(Vector3 origin)
	    {
            Origin = origin;
            Explosion = true;
            Started = EngineState.Instance.TotalElapsedSeconds;

            for (int i = 0; i < 3; i++)
            {
                components[i].Randomize();
            }
	    }

        public override void Update(GameTime gameTime)
        {
            if (EngineState.Instance.PlayState != GamePlayState.Playing)
                return;
            if (Explosion)
            {
                var state = EngineState.Instance;

                var passed = state.TotalElapsedSeconds - Started;
                // Past ExplosionTime the effect switches off, and the layers keep their last
                // matrices until the next Explode.
                if (passed > ExplosionTime)
                {
                    Explosion = false;
                    return;
                }

                // Ease-out phase that rises fast and slows toward 1: 0.75 s into 1.5 s gives 1 -
                // 0.5 squared = 0.75.
                var phase = 1.0f - (float)Math.Pow(1.0 - passed / ExplosionTime, 2);

                for (int i = 0; i < 3; i++)
                {
                    components[i].Update(phase, Origin);
                }
            }
        }

        public void Draw(GameTime gameTime)
        {
            if (Explosion)
            {
                var camera = EngineState.Instance.Camera;
                var device = Game.GraphicsDevice;

                var render = device.RenderState;
                SetRenderState(render);

                // The finally block restores the render state even if a draw throws, so later
                // drawing is not left blending.
                try
                {
                    for (int i = 0; i < 3; i++)
                    {
                        ExplosionComponent component = components[i];

                        var effect = component.Effect;
                        effect.View = camera.ViewMatrix;
                        effect.Projection = camera.ProjectionMatrix;
                        effect.World = component.World;

                        // Blend factors are set per layer because the explode layer is additive
                        // while the other two use inverse source alpha.
                        render.SourceBlend = component.SourceBlend;
                        render.DestinationBlend = component.DestBlend;

                        quad.Draw(device, effect);
                    }
                }
                finally
                {
                    ResetRenderState(render);
                }
            }
        }

        protected void SetRenderState(RenderState cRenderState)
        {
            //Nastavovanie stavu vykreslovania
            cRenderState.AlphaBlendEnable = true;
            cRenderState.AlphaBlendOperation = BlendFunction.Add;
            // Depth testing stays on so scenery can hide the explosion, but depth writes are off
            // so the translucent layers do not hide one another.
            cRenderState.DepthBufferEnable = true;
            cRenderState.DepthBufferWriteEnable = false;
        }

        protected void ResetRenderState(RenderState cRenderState)
        {
            //Nastavovanie stavu vykreslovania
            cRenderState.AlphaBlendEnable = false;
            cRenderState.DepthBufferWriteEnable = true;
        }

        public void NewGame()
        {
            Started = 0;
            Explosion = false;
        }

        public void FinishGame()
        {
            Explosion = false;
        }
    }
}
