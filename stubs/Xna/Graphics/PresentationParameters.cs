// Stand-in for XNA 3.1's PresentationParameters: back-buffer size, full screen and present options
// held as values.
namespace Microsoft.Xna.Framework.Graphics
{
    public class PresentationParameters
    {
        internal PresentationParameters()
        {
            SwapEffect = SwapEffect.Discard;
            PresentOptions = PresentOptions.None;
        }

        public int BackBufferWidth { get; set; }

        public int BackBufferHeight { get; set; }

        public bool IsFullScreen { get; set; }

        public PresentOptions PresentOptions { get; set; }

        public SwapEffect SwapEffect { get; set; }
    }
}
