// Stand-in for XNA 3.1's AudioEmitter: where a 3D cue sounds from, held as a value.
namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEmitter
    {
        public Vector3 Position { get; set; }
    }
}
