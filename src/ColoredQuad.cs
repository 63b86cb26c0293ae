using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace telronix
{
    /// <summary>
    /// A Quad in one colour, drawn from position and colour vertices, so an effect with
    /// VertexColorEnabled shades it in that colour.
    /// </summary>
    public class ColoredQuad : Quad
    {
        // The Quad's corners, with the colour instead of normal and texture.
        VertexPositionColor[] coloredVertices = new VertexPositionColor[4];

        public ColoredQuad(Vector3 origin, Vector3 normal, Vector3 up,
            float width, float height, Color color)
            : base(origin, normal, up, width, height)
        {
            for (int i = 0; i < 4; i++)
            {
                coloredVertices[i] = new VertexPositionColor(Vertices[i].Position, color);
            }
        }

        public new void PrepareVertexDeclaration(GraphicsDevice device)
        {
            // Must be called before Draw; the base Dispose releases it.
            this.quadVertexDecl = new VertexDeclaration(device, VertexPositionColor.VertexElements);
        }

        /// <summary>
        /// Draws the coloured quad with the given effect.
        /// </summary>
        public new void Draw(GraphicsDevice device, Effect effect)
        {
            device.VertexDeclaration = quadVertexDecl;

            effect.Begin();
            foreach (var pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.DrawUserIndexedPrimitives(
                PrimitiveType.TriangleList, coloredVertices, 0, 4, Indexes, 0, 2);
                pass.End();
            }
            effect.End();
        }
    }
}
