// Stand-in for SeeSharp.Xna.Video's VideoState: whether a VideoPlayer is playing.
namespace SeeSharp.Xna.Video
{
    public enum VideoState
    {
        Playing,
        Stopped
    }
}
