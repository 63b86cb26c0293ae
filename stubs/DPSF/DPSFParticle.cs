// Stand-in for DPSF's DPSFParticle: the base every particle derives from, holding its age and
// lifetime in seconds.
namespace DPSF
{
    public class DPSFParticle
    {
        public float Lifetime;
        public float ElapsedTime;

        public virtual void Reset()
        {
            Lifetime = 1;
            ElapsedTime = 0;
        }

        public virtual void CopyFrom(DPSFParticle ParticleToCopy)
        {
            Lifetime = ParticleToCopy.Lifetime;
            ElapsedTime = ParticleToCopy.ElapsedTime;
        }
    }
}
