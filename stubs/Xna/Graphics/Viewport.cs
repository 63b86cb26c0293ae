// Stand-in for XNA 3.1's Viewport: the size of the rectangle drawn into.
namespace Microsoft.Xna.Framework.Graphics
{
    public struct Viewport
    {
        public int Width { get; internal set; }

        public int Height { get; internal set; }
    }
}
