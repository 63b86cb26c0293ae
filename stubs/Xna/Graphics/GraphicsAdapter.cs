// Stand-in for XNA 3.1's GraphicsAdapter and DisplayMode: one adapter whose desktop display mode
// is 1280x1024.
namespace Microsoft.Xna.Framework.Graphics
{
    internal sealed class GraphicsAdapter
    {
        /// <summary>
        /// Fixed 1280x1024 mode; XNA's DefaultAdapter reports the desktop's actual current display
        /// mode.
        /// </summary>
        internal static readonly GraphicsAdapter DefaultAdapter = new GraphicsAdapter(new DisplayMode(1280, 1024));

        GraphicsAdapter(DisplayMode currentDisplayMode)
        {
            CurrentDisplayMode = currentDisplayMode;
        }

        internal DisplayMode CurrentDisplayMode { get; private set; }
    }

    public struct DisplayMode
    {
        readonly int width;
        readonly int height;

        internal DisplayMode(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int Width
        {
            get { return width; }
        }

        public int Height
        {
            get { return height; }
        }
    }
}
