// Stand-in for XNA 3.1's graphics enums (render state, presentation, primitives, buffers, vertex
// elements), with XNA's names and values (only the values the game uses from the larger ones).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum CullMode
    {
        None = 1,
        CullClockwiseFace = 2,
        CullCounterClockwiseFace = 3
    }

    public enum FogMode
    {
        None = 0,
        Exponent = 1,
        ExponentSquared = 2,
        Linear = 3
    }

    public enum Blend
    {
        Zero = 1,
        One = 2,
        SourceAlpha = 16,
        InverseSourceAlpha = 32
    }

    public enum BlendFunction
    {
        Add = 1,
        Subtract = 2,
        ReverseSubtract = 3,
        Min = 4,
        Max = 5
    }

    [Flags]
    public enum PresentOptions
    {
        None = 0,
        Video = 16
    }

    public enum SwapEffect
    {
        Discard = 1,
        Flip = 2,
        Copy = 3
    }

    public enum PrimitiveType
    {
        PointList = 1,
        LineList = 2,
        LineStrip = 3,
        TriangleList = 4,
        TriangleStrip = 5,
        TriangleFan = 6
    }

    [Flags]
    public enum BufferUsage
    {
        None = 0
    }

    public enum VertexElementFormat
    {
        Vector2 = 1,
        Vector3 = 2,
        Color = 4
    }

    public enum VertexElementMethod
    {
        Default = 0
    }

    public enum VertexElementUsage
    {
        Position = 0,
        Normal = 3,
        TextureCoordinate = 5,
        Color = 10
    }
}
