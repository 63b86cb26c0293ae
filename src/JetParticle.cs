/*
 * Extends the DPSF base particle with position, velocity, orientation and an offset, where Reset
 * clears the motion fields and CopyFrom copies all four fields.
 */
using DPSF;
using Microsoft.Xna.Framework;

namespace telronix {
    class JetParticle : DPSFParticle {
        // The additional variables needed for your particle
        public Vector3 Position;
        public Vector3 Velocity;
        public Quaternion Orientation;
        public float Offset;


        public override void Reset() {
            base.Reset();

            // Initialize the variables
            Position = Vector3.Zero;
            Velocity = Vector3.Zero;
            // Identity means no rotation, whereas a zero quaternion would not be a valid rotation.
            Orientation = Quaternion.Identity;
        }

        public override void CopyFrom(DPSFParticle ParticleToCopy) {
            // The cast throws InvalidCastException if the source particle is not a JetParticle.
            JetParticle OtherParticle = (JetParticle)ParticleToCopy;

            // Copy the DPSFParticle variables
            base.CopyFrom(OtherParticle);

            // Copy the variables
            this.Position = OtherParticle.Position;
            this.Velocity = OtherParticle.Velocity;
            this.Orientation = OtherParticle.Orientation;
            this.Offset = OtherParticle.Offset;
        }
    }
}
