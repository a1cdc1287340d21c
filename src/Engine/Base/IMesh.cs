using Microsoft.Xna.Framework.Graphics;

namespace Engine.Base
{
    /// <summary>
    /// A mesh in memory: one channel per vertex desc, in the same order, and 16-bit indices.
    /// </summary>
    public interface IMesh
    {
        PrimitiveType PrimitiveType { get; }
        int PrimitiveNum { get; }
        int VertsNum { get; }
        VertexDescSet VertexDescs { get; }
        VertexChannel[] Channels { get; }
        ushort[] Indices { get; }
    }

    /// <summary>
    /// A mesh skinned by its calculator; its unique id keys its index segment.
    /// </summary>
    public interface ISkinMesh : IMesh
    {
        int GetUniqueID();
        VertexDescSet SkinVertexDescs { get; }
        ISkinCalculator SkinCalculator { get; }
    }
}
