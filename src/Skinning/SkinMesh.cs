using Engine.Base;
using Microsoft.Xna.Framework;

namespace Skinning
{
    /// <summary>
    /// A mesh skinned on the CPU: links packed LinkNum per vertex, or per-vertex ranges in SkinVerts
    /// when LinkNum is 0 or less, and the inverse bind matrix of each skin bone.
    /// </summary>
    public class SkinMesh : Mesh, ISkinMesh
    {
        private ISkinCalculator skinCalculator;

        public SkinLink[] SkinLinks;
        public SkinVert[] SkinVerts;
        public int LinkNum;
        public SkinBone[] SkinBones;

        /// <summary>
        /// The element layout is built from VertexDescs, so the skin layout is the same set.
        /// </summary>
        public VertexDescSet SkinVertexDescs
        {
            get { return this.VertexDescs; }
        }

        public ISkinCalculator SkinCalculator
        {
            get
            {
                if (this.skinCalculator == null)
                    this.skinCalculator = new CpuSkinCalculator(this);
                return this.skinCalculator;
            }
        }
    }

    /// <summary>
    /// One bone influence on a vertex: the skin bone index and its weight.
    /// </summary>
    public struct SkinLink
    {
        public int index;
        public float weight;
    }

    /// <summary>
    /// A vertex's range of links, used when the link count varies per vertex.
    /// </summary>
    public struct SkinVert
    {
        public int firstLink;
        public int linkNum;
    }

    /// <summary>
    /// A skin bone: the inverse of its bind-pose matrix.
    /// </summary>
    public struct SkinBone
    {
        public Matrix initInvTM;
    }
}
