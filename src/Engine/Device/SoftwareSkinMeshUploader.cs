/*
 * Skins a mesh on the CPU and fills a MeshBindingData with the result. Upload builds a vertex
 * element layout and caches it by vertex description ID, then allocates a dynamic vertex segment.
 * The mesh's skin calculator writes transformed positions and normal-like channels into it, and
 * other channels are copied unchanged. It then obtains a static index segment keyed by the mesh's
 * unique ID. The bone scratch array and the single-slot index request and result arrays are
 * instance state reused by every call.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Engine.Base;

namespace Engine.Device
{
    public class SoftwareSkinMeshUploader
    {
        /// <summary>
        /// Receives the bones combined with their inverse matrices; grown to boneCount when too
        /// small and never shrunk.
        /// </summary>
        private Matrix[] m_bones = new Matrix[128];
        /// <summary>
        /// Single-slot request and result arrays passed to the batch-style AllocStaticSegments,
        /// reused by every Upload call.
        /// </summary>
        private IndexBufferManager.StaticRequest[] m_indexRequest = new
            IndexBufferManager.StaticRequest[1];
        private IndexBufferManager.StaticAllocResult[] m_indexAlloc = new
            IndexBufferManager.StaticAllocResult[1];
        /// <summary>
        /// Vertex element layouts cached by vertex description unique ID, so each layout is built
        /// once per instance.
        /// </summary>
        private Dictionary<int, VertexElementArray> m_vertexElementArrayMap = new
            Dictionary<int, VertexElementArray>();
        private DeviceManager m_deviceManager;
        /// <summary>
        /// When above zero the vertex stride is rounded by VertexDesc.GetAlignedSize; zero or less
        /// keeps the packed size.
        /// </summary>
        private int m_vertexStrideAlignment;

        public SoftwareSkinMeshUploader(DeviceManager devMgr, int strideAlignment)
        {
            m_deviceManager = devMgr;
            m_vertexStrideAlignment = strideAlignment;
        }

        public void Upload(DeviceManager.MeshBindingData mbd, ISkinMesh mesh,
            BindingInfo bindingInfo, Matrix[] bones, int boneCount)
        {
            if (m_bones.Length < boneCount)
                m_bones = new Matrix[boneCount];
            mbd.primitiveType = mesh.PrimitiveType;
            int indicesCount = mesh.Indices.Length;
            int vertsNum = mesh.VertsNum;
            mbd.primitiveNum = mesh.PrimitiveNum;
            mbd.vertsNum = vertsNum;
            int descID = mesh.VertexDescs.GetUniqueID();
            VertexElementArray vertDeclAttr;
            if (m_vertexElementArrayMap.ContainsKey(descID))
            {
                vertDeclAttr = m_vertexElementArrayMap[descID];
            }
            else
            {
                vertDeclAttr = new VertexElementArray();
                vertDeclAttr.data = new VertexElement[mesh.VertexDescs.vertDescs.Length];
                // Elements are packed back to back, each offset advancing by its data type's size;
                // a 12-byte element then an 8-byte one get offsets 0 and 12.
                int offset = 0;
                for (int v = 0; v < vertDeclAttr.data.Length; v++)
                {
                    VertexElementFormat format;
                    VertexElementUsage usage;
                    Byte index;
                    mesh.VertexDescs.vertDescs[v].GetFormat(out format, out usage, out index);
                    vertDeclAttr.data[v] = new VertexElement(offset, format, usage, index);
                    offset += VertexDesc.VertexDataSize[(int)mesh.VertexDescs.vertDescs[v].dataType];
                }
                m_vertexElementArrayMap.Add(descID, vertDeclAttr);
            }
            mbd.decl = m_deviceManager.GetVertexDeclaration(vertDeclAttr);

            //transform vertices
            int sourceStride = 0;
            // All channels are interleaved into one vertex, so the source stride is their sum;
            // channel strides 12, 12 and 8 give 32.
            for (int i = 0; i < mesh.Channels.Length; i++)
                sourceStride += mesh.Channels[i].stride;
            int stride;
            if (m_vertexStrideAlignment > 0)
            {
                stride = VertexDesc.GetAlignedSize(sourceStride, m_vertexStrideAlignment);
            }
            else
            {
                stride = sourceStride;
            }
                        
            int vbSize = stride * vertsNum;
            IVertexSegment vertexData = m_deviceManager.VertexBufferManager.
                AllocDynamicSegment(vbSize, stride);
            // A failed allocation throws after mbd's primitive, vertex count and declaration
            // fields have already been set.
            if (vertexData == null)
                throw new Exception("create dynamic vertex buffer failed");

            // Each channel is written as one column: Seek goes to the channel's byte offset within
            // the first vertex. Channel i is treated as described by vertDescs[i].
            VertexStreamWriter writer = new VertexStreamWriter(vertexData.Lock());
            int offset1 = 0;
            ISkinCalculator cal = mesh.SkinCalculator;
            // Must run before the transform calls below, which read the combined matrices from
            // m_bones.
            cal.ApplyInvMatrix(m_bones, bones, boneCount, bindingInfo.inverseIndices);
            for (int i = 0, s = mesh.Channels.Length; i < s; i++)
            {
                writer.Seek(offset1);
                offset1 += mesh.Channels[i].stride;
                switch (mesh.VertexDescs.vertDescs[i].semantic)
                {
                    case VertexDataSemantic.POSITION:
                        cal.TransformCoordinates(writer, stride, i, m_bones,
                            bindingInfo.bindingData);
                        break;
                    case VertexDataSemantic.NORMAL:
                    case VertexDataSemantic.TANGENT:
                    case VertexDataSemantic.BINORMAL:
                        cal.TransformNormals(writer, stride, i, m_bones,
                            bindingInfo.bindingData);
                        break;
                    default:
                        byte[] sourceData = mesh.Channels[i].data;
                        int s1 = mesh.Channels[i].stride;
                        for (int v = 0; v < vertsNum; v++)
                        {
                            writer.Write(sourceData, v * s1, s1);
                            // Copies s1 bytes for this vertex, then skips the rest of the stride
                            // to reach the same field of the next vertex.
                            writer.Skip(stride - s1);
                        }
                        break;
                }
            }

            // The segment is unlocked before it is bound as stream 0.
            vertexData.Unlock();
            mbd.SetStream(0, vertexData);

            //index buffer
            if (indicesCount > 0)
            {
                m_indexRequest[0].meshID = mesh.GetUniqueID();
                // Requests twice the index count, so 300 indices ask for 600.
                m_indexRequest[0].size = mesh.Indices.Length + mesh.Indices.Length;
                if (!m_deviceManager.IndexBufferManager.AllocStaticSegments
                    (m_indexRequest, ref m_indexAlloc))
                {
                    throw new Exception("alloc index buffer failed");
                }
                // Indices are copied into the segment only when the allocation result is marked
                // dirty.
                if (m_indexAlloc[0].dirty)
                    m_indexAlloc[0].segment.SetData(0, mesh.Indices, 0,
                        mesh.Indices.Length);
                mbd.indices = m_indexAlloc[0].segment;
            }
            else
                mbd.indices = null;
        }
    }
}
