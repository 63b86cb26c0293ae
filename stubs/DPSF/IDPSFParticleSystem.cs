// Stand-in for DPSF's IDPSFParticleSystem: what every particle system offers whatever its
// particle and vertex types.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DPSF
{
    public interface IDPSFParticleSystem
    {
        ParticleEmitter Emitter { get; }
        void AutoInitialize(GraphicsDevice cGraphicsDevice, ContentManager cContentManager);
        void Update(float fElapsedTimeInSeconds);
        void UpdateForced(float fElapsedTimeInSeconds);
        void SetWorldViewProjectionMatrices(Matrix cWorld, Matrix cView, Matrix cProjection);
        void Draw();
        void RemoveAllParticles();
        void Destroy();
    }
}
