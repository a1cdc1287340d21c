/*
 * Describes one vertex's memory layout so the graphics device can read arrays of these structs as
 * shape geometry.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GUIEngine
{
    /// <summary>
    /// A vertex of Display's shape batches: clip-space position, colour and texture coordinate.
    /// </summary>
    public struct ShapeVert : IVertexType
    {
        /// <summary>
        /// Offsets follow the field sizes: Position takes 12 bytes (three floats), Color 4 bytes
        /// from 12, TexCoord from 16, so the fields must stay in this order.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(16, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0));

        public Vector3 Position;
        public Color Color;
        public Vector2 TexCoord;

        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return VertexDeclaration; }
        }
    }
}
