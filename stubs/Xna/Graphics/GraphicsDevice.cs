// Stand-in for XNA 3.1's GraphicsDevice: holds presentation parameters, viewport, render state and
// the vertex declaration set as values; draw calls draw nothing. The strings SpriteBatch draws
// during a frame are kept with their colours, and after the frame are readable as DrawnStrings.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    internal interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public class GraphicsDevice : IDisposable
    {
        readonly GraphicsAdapter adapter;
        List<string> frameStrings = new List<string>();
        IList<string> drawnStrings = new List<string>().AsReadOnly();
        List<Color> frameColors = new List<Color>();
        IList<Color> drawnColors = new List<Color>().AsReadOnly();

        internal GraphicsDevice(GraphicsAdapter adapter, PresentationParameters presentationParameters)
        {
            this.adapter = adapter;
            RenderState = new RenderState();
            Reset(presentationParameters);
        }

        public PresentationParameters PresentationParameters { get; private set; }

        public Viewport Viewport { get; private set; }

        public DisplayMode DisplayMode
        {
            get { return adapter.CurrentDisplayMode; }
        }

        public RenderState RenderState { get; private set; }

        public VertexDeclaration VertexDeclaration { get; set; }

        /// <summary>
        /// The game time of the step being run, set by Game.Tick (the stand-in VideoPlayer's clock).
        /// </summary>
        internal TimeSpan TotalGameTime { get; set; }

        /// <summary>
        /// Test hook: the strings SpriteBatch drew during the last completed frame, in draw order.
        /// </summary>
        public IList<string> DrawnStrings
        {
            get { return drawnStrings; }
        }

        /// <summary>
        /// The colour each of DrawnStrings was drawn with.
        /// </summary>
        internal IList<Color> DrawnColors
        {
            get { return drawnColors; }
        }

        public void Clear(Color color)
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, short[] indexData, int indexOffset, int primitiveCount) where T : struct
        {
        }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, int[] indexData, int indexOffset, int primitiveCount) where T : struct
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Takes new presentation parameters; the viewport follows the new back buffer.
        /// </summary>
        internal void Reset(PresentationParameters presentationParameters)
        {
            PresentationParameters = presentationParameters;
            Viewport viewport = new Viewport();
            viewport.Width = presentationParameters.BackBufferWidth;
            viewport.Height = presentationParameters.BackBufferHeight;
            Viewport = viewport;
        }

        internal void BeginFrame()
        {
            frameStrings = new List<string>();
            frameColors = new List<Color>();
        }

        internal void EndFrame()
        {
            drawnStrings = frameStrings.AsReadOnly();
            drawnColors = frameColors.AsReadOnly();
        }

        internal void AddDrawnString(string text, Color color)
        {
            frameStrings.Add(text);
            frameColors.Add(color);
        }
    }
}
