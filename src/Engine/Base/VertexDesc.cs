using Microsoft.Xna.Framework.Graphics;

namespace Engine.Base
{
    /// <summary>
    /// The data type of one vertex element; VertexDesc.VertexDataSize gives its size in bytes.
    /// </summary>
    public enum VertexDataType
    {
        FLOAT1,
        FLOAT2,
        FLOAT3,
        FLOAT4,
        COLOR,
        UBYTE4,
        SHORT2,
        SHORT4,
        SHORT2N,
        SHORT4N,
        FLOAT16_2,
        FLOAT16_4
    }

    /// <summary>
    /// What a vertex element means; each value is the matching VertexElementUsage.
    /// </summary>
    public enum VertexDataSemantic
    {
        POSITION = (int)VertexElementUsage.Position,
        COLOR = (int)VertexElementUsage.Color,
        TEXCOORD = (int)VertexElementUsage.TextureCoordinate,
        NORMAL = (int)VertexElementUsage.Normal,
        BINORMAL = (int)VertexElementUsage.Binormal,
        TANGENT = (int)VertexElementUsage.Tangent,
        BLENDINDICES = (int)VertexElementUsage.BlendIndices,
        BLENDWEIGHT = (int)VertexElementUsage.BlendWeight
    }

    /// <summary>
    /// One element of a mesh's vertex layout: its data type, semantic and semantic index.
    /// </summary>
    public struct VertexDesc
    {
        /// <summary>
        /// Size in bytes of each VertexDataType, indexed by its value.
        /// </summary>
        public static readonly int[] VertexDataSize = { 4, 8, 12, 16, 4, 4, 4, 8, 4, 8, 4, 8 };

        private static readonly VertexElementFormat[] Formats =
        {
            VertexElementFormat.Single, VertexElementFormat.Vector2, VertexElementFormat.Vector3,
            VertexElementFormat.Vector4, VertexElementFormat.Color, VertexElementFormat.Byte4,
            VertexElementFormat.Short2, VertexElementFormat.Short4, VertexElementFormat.NormalizedShort2,
            VertexElementFormat.NormalizedShort4, VertexElementFormat.HalfVector2, VertexElementFormat.HalfVector4
        };

        public VertexDataType dataType;
        public VertexDataSemantic semantic;
        public byte usageIndex;

        public VertexDesc(VertexDataType dataType, VertexDataSemantic semantic, byte usageIndex)
        {
            this.dataType = dataType;
            this.semantic = semantic;
            this.usageIndex = usageIndex;
        }

        /// <summary>
        /// Rounds size up to a multiple of align.
        /// </summary>
        public static int GetAlignedSize(int size, int align)
        {
            return (size + align - 1) / align * align;
        }

        public void GetFormat(out VertexElementFormat format, out VertexElementUsage usage, out byte usageIndex)
        {
            format = Formats[(int)this.dataType];
            usage = (VertexElementUsage)this.semantic;
            usageIndex = this.usageIndex;
        }
    }

    /// <summary>
    /// A mesh's vertex layout; its unique id keys the uploaders' element caches.
    /// </summary>
    public class VertexDescSet
    {
        private readonly int uniqueID = Utility.NewUniqueID();
        public VertexDesc[] vertDescs;

        public VertexDescSet(VertexDesc[] vertDescs)
        {
            this.vertDescs = vertDescs;
        }

        public int GetUniqueID()
        {
            return this.uniqueID;
        }
    }

    /// <summary>
    /// The data of one vertex element for every vertex, stride bytes apart.
    /// </summary>
    public class VertexChannel
    {
        public byte[] data;
        public int stride;

        public VertexChannel(byte[] data, int stride)
        {
            this.data = data;
            this.stride = stride;
        }
    }
}
