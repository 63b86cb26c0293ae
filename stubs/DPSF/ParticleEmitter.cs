// Stand-in for DPSF's ParticleEmitter and Position3D: where and how fast a particle system emits.
using Microsoft.Xna.Framework;

namespace DPSF
{
    public class Position3D
    {
        public Vector3 Position;
    }

    public class ParticleEmitter
    {
        public Position3D PositionData = new Position3D();
        public float ParticlesPerSecond;
        public bool EmitParticles;

        // Particles owed but not yet emitted: the fraction carried over between updates.
        float owed;

        /// <summary>
        /// How many whole particles are due after fElapsedTimeInSeconds more of emitting.
        /// </summary>
        internal int ParticlesDue(float fElapsedTimeInSeconds)
        {
            if (!EmitParticles || ParticlesPerSecond <= 0)
            {
                owed = 0;
                return 0;
            }
            owed += ParticlesPerSecond * fElapsedTimeInSeconds;
            int due = (int)owed;
            owed -= due;
            return due;
        }
    }
}
