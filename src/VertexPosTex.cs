/*
 * Vertex holding a position and a texture coordinate; twenty bytes equals five four-byte floats.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanroTor
{
    struct VertexPosTex
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;
        public static int SizeInBytes { get { return 20; } }
    }
}
