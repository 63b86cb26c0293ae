// Stand-in for XNA 3.1's RenderState: the device's fixed-function states held as values, with
// Direct3D's defaults. Nothing is rendered with them.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class RenderState
    {
        internal RenderState()
        {
            AlphaBlendOperation = BlendFunction.Add;
            SourceBlend = Blend.One;
            DestinationBlend = Blend.Zero;
            CullMode = CullMode.CullCounterClockwiseFace;
            DepthBufferEnable = true;
            DepthBufferWriteEnable = true;
            FogTableMode = FogMode.None;
            MultiSampleAntiAlias = true;
        }

        public bool AlphaBlendEnable { get; set; }
        public BlendFunction AlphaBlendOperation { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public CullMode CullMode { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
        public FogMode FogTableMode { get; set; }
        public bool MultiSampleAntiAlias { get; set; }

        /// <summary>
        /// Copies every state from source (used by SpriteBatch's SaveStateMode.SaveState).
        /// </summary>
        internal void CopyFrom(RenderState source)
        {
            foreach (System.Reflection.PropertyInfo property in typeof(RenderState).GetProperties())
                property.SetValue(this, property.GetValue(source));
        }
    }
}
