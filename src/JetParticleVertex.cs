using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace telronix
{
    /// <summary>
    /// One corner of a jet particle's quad: position, texture coordinate and colour, laid out
    /// in that order as VertexElements describes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct JetParticleVertex
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;
        public Color Color;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3,
                VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, sizeof(float) * 3, VertexElementFormat.Vector2,
                VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(0, sizeof(float) * 5, VertexElementFormat.Color,
                VertexElementMethod.Default, VertexElementUsage.Color, 0),
        };
    }
}
