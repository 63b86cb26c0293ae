/*
 * Builds a flat rectangle of four vertices and six indices, centred on an origin and oriented by a
 * normal and an up vector. The constructor derives the four corners and fills both arrays at once.
 * Draw renders them straight from those arrays as two triangles. PrepareVertexDeclaration must run
 * before Draw, because Draw installs that declaration on the device. Dispose releases the
 * declaration.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace telronix
{
    public class Quad : IDisposable
    {
        public Vector3 Origin;
        public Vector3 UpperLeft;
        public Vector3 LowerLeft;
        public Vector3 UpperRight;
        public Vector3 LowerRight;
        public Vector3 Normal;
        public Vector3 Up;
        public Vector3 Left;

        // Члены вершин и данные индексов
        public VertexPositionNormalTexture[] Vertices = new VertexPositionNormalTexture[4];
        public int[] Indexes = new int[6];

        // Объявление вершин
        public VertexDeclaration quadVertexDecl;

        public Quad(Vector3 origin, Vector3 normal, Vector3 up, 
            float width, float height)
        {
            this.Origin = origin;
            this.Normal = normal;
            this.Up = up;

            // Настроить четырехстороннюю относительно нормальной и UP заданной
            Left = Vector3.Cross(normal, Up);
            // The corners come from the centre of the top edge. For example, origin (0,0,0), up
            // (0,1,0), normal Backward (0,0,1) and height 20 give Left = (-1,0,0) and uppercenter
            // = (0,10,0). Corner offsets scale with the lengths of Up and Left, so the width and
            // height come out exact only when normal and up are unit length and perpendicular.
            Vector3 uppercenter = (Up * height / 2) + origin;
            UpperLeft = uppercenter + (Left * width / 2);            
            UpperRight = uppercenter - (Left * width / 2);            
            // The lower corners are the upper ones moved down by the full height, so the origin
            // ends up in the middle of the rectangle.
            LowerLeft = UpperLeft - (Up * height);
            LowerRight = UpperRight - (Up * height);

            FillVertices();
        }

        private void FillVertices()
        {
            // Динамическое освещение требует ставить 
            // вершины и индексы на место для обеспечения того, чтобы отраженное освещение 
            // работало как следует.
           VertexPositionNormalTexture[] verts = Vertices;

            // All four vertices share one normal, so the quad lights as a single flat surface.
            verts[0].Normal = Normal;
            verts[1].Normal = Normal;
            verts[2].Normal = Normal;
            verts[3].Normal = Normal;

            // Texture V grows downward: the upper corners get v = 0 and the lower corners v = 1.
            Vector2 leftTop = new Vector2(0, 0);
            Vector2 rightTop = new Vector2(1f, 0);
            Vector2 leftBottom = new Vector2(0f, 1f);
            Vector2 rightBottom = new Vector2(1f, 1f);
            verts[0].Position = LowerLeft;
            verts[0].TextureCoordinate = leftBottom;
            verts[1].Position = UpperLeft;
            verts[1].TextureCoordinate = leftTop;
            verts[2].Position = LowerRight;
            verts[2].TextureCoordinate = rightBottom;
            verts[3].Position = UpperRight;
            verts[3].TextureCoordinate = rightTop;

            // Заполнить индексный буфер
            int[] indexes = Indexes;

            // The two triangles (0,1,2) and (2,1,3) share the diagonal between UpperLeft and
            // LowerRight. Together they cover the four vertices in the order set above.
            indexes[0] = 0;
            indexes[1] = 1;
            indexes[2] = 2;
            indexes[3] = 2;
            indexes[4] = 1;
            indexes[5] = 3;
        }

        public void PrepareVertexDeclaration(GraphicsDevice device)
        {
            // The declaration needs a graphics device, so it is created here rather than in the
            // constructor.
            this.quadVertexDecl = new VertexDeclaration(device, VertexPositionNormalTexture.VertexElements);

        }

        /// <summary>
        /// Draws the quad with the given effect.
        /// </summary>
        public void Draw(GraphicsDevice device, Effect effect)
        {
            device.VertexDeclaration = quadVertexDecl;

            effect.Begin();
            foreach (var pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // Each effect pass draws the 4 user-memory vertices as 2 indexed triangles. No
                // vertex or index buffer is involved.
                device.DrawUserIndexedPrimitives(
                PrimitiveType.TriangleList, Vertices, 0, 4, Indexes, 0, 2);
                pass.End();
            }
            effect.End();
        }

        public void Dispose()
        {
            // The null check and the reset let Dispose be called again, or before any declaration
            // was made.
            if (quadVertexDecl != null)
            {
                quadVertexDecl.Dispose();
                quadVertexDecl = null;
            }
        }

    }
}
