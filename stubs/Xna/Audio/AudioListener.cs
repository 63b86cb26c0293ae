// Stand-in for XNA 3.1's AudioListener: where 3D cues are heard from, held as values.
namespace Microsoft.Xna.Framework.Audio
{
    public class AudioListener
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; } = new Vector3(0, 0, -1);
    }
}
