using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanroTor
{
    /// <summary>
    /// The sky sphere: a sphere of textured triangles seen from inside. Build it, tile its texture
    /// with TileUVs, put it on the device with LoadContent, then call Render inside an effect pass.
    /// </summary>
    class SphereBox
    {
        #region Fields

        internal VertexPosTex[] vertices;
        internal short[] indices;

        int hFaces;
        int vFaces;

        VertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;
        VertexDeclaration vertexDeclaration;

        #endregion

        #region Initialization

        /// <summary>
        /// A sphere of the given radius, hFaces faces around and vFaces from pole to pole. The
        /// texture coordinates run from 0 to 1 each way; the seam and the poles repeat their
        /// vertices so each face has its own corners.
        /// </summary>
        public SphereBox(float radius, int hFaces, int vFaces)
        {
            this.hFaces = hFaces;
            this.vFaces = vFaces;

            vertices = new VertexPosTex[(hFaces + 1) * (vFaces + 1)];
            for (int v = 0; v <= vFaces; v++)
            {
                // From the top pole (0) down to the bottom one (pi).
                double polar = Math.PI * v / vFaces;
                for (int h = 0; h <= hFaces; h++)
                {
                    double around = 2 * Math.PI * h / hFaces;
                    int i = v * (hFaces + 1) + h;
                    vertices[i].Position = new Vector3(
                        (float)(radius * Math.Sin(polar) * Math.Cos(around)),
                        (float)(radius * Math.Cos(polar)),
                        (float)(radius * Math.Sin(polar) * Math.Sin(around)));
                    vertices[i].TextureCoordinate = new Vector2((float)h / hFaces, (float)v / vFaces);
                }
            }

            // Two triangles a face.
            indices = new short[hFaces * vFaces * 6];
            int n = 0;
            for (int v = 0; v < vFaces; v++)
            {
                for (int h = 0; h < hFaces; h++)
                {
                    short topLeft = (short)(v * (hFaces + 1) + h);
                    short bottomLeft = (short)(topLeft + hFaces + 1);

                    indices[n++] = topLeft;
                    indices[n++] = bottomLeft;
                    indices[n++] = (short)(topLeft + 1);

                    indices[n++] = (short)(topLeft + 1);
                    indices[n++] = bottomLeft;
                    indices[n++] = (short)(bottomLeft + 1);
                }
            }
        }

        /// <summary>
        /// Scales the texture coordinates so the texture repeats u times around and v times from
        /// pole to pole.
        /// </summary>
        public void TileUVs(int u, int v)
        {
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i].TextureCoordinate.X *= u;
                vertices[i].TextureCoordinate.Y *= v;
            }
        }

        /// <summary>
        /// Puts the vertices and indices into the device's buffers.
        /// </summary>
        public void LoadContent(GraphicsDevice device)
        {
            vertexDeclaration = new VertexDeclaration(device, new VertexElement[]
            {
                new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
                new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
            });

            vertexBuffer = new VertexBuffer(device, typeof(VertexPosTex), vertices.Length, BufferUsage.WriteOnly);
            vertexBuffer.SetData(vertices);

            indexBuffer = new IndexBuffer(device, typeof(short), indices.Length, BufferUsage.WriteOnly);
            indexBuffer.SetData(indices);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Sets the buffers on the device and draws the triangles; call it inside an effect pass.
        /// </summary>
        public void Render(GraphicsDevice device)
        {
            device.VertexDeclaration = vertexDeclaration;
            device.Vertices[0].SetSource(vertexBuffer, 0, VertexPosTex.SizeInBytes);
            device.Indices = indexBuffer;
            device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertices.Length, 0, hFaces * vFaces * 2);
        }

        #endregion
    }
}
