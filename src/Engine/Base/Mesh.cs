/*
 * Keeps a static mesh's primitive type, counts, vertex layout, channels and indices in settable
 * properties, plus an id that Utility.NewUniqueID assigns to each instance.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Engine.Base
{
    /// <summary>
    /// The static mesh: vertex layout, channels and indices as loaded.
    /// </summary>
    public class Mesh : IMesh
    {
        /// <summary>
        /// Set once when the mesh is built and never changed, so GetUniqueID returns the same value
        /// for the mesh's whole life.
        /// </summary>
        private readonly int uniqueID = Utility.NewUniqueID();

        public PrimitiveType PrimitiveType { get; set; }
        public int PrimitiveNum { get; set; }
        public int VertsNum { get; set; }
        public VertexDescSet VertexDescs { get; set; }
        public VertexChannel[] Channels { get; set; }
        public ushort[] Indices { get; set; }

        public int GetUniqueID()
        {
            return this.uniqueID;
        }
    }
}
