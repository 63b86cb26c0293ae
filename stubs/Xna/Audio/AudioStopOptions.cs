// Stand-in for XNA 3.1's AudioStopOptions (how a cue stops; the silent stand-in stops at once either way).
namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate,
    }
}
