// Stand-in for DPSF's end-of-life options of a particle system's own lifetime.
namespace DPSF
{
    public enum DEffectLifetime
    {
        Nothing,
        RepeatForever
    }
}
