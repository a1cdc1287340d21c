/*
 * Builds one batched mesh for soft instancing by copying a source mesh `count` times into a single
 * static vertex segment and a single static index segment. Each copy gets a float instance index
 * appended to every vertex. Upload fills the supplied MeshBindingData: primitive counts, a vertex
 * declaration built once per vertex-description ID and cached, vertex stream 0 and the index
 * buffer. Parts already present on the binding (declaration, valid stream 0, valid indices) are
 * kept. Segments come from the device manager's static allocators, and data is written only when
 * the allocator reports the segment as dirty.
 */
using System;
using System.Linq;
using Engine.Base;
using Microsoft.Xna.Framework.Graphics;

namespace Engine.Device
{
    public class ShaderSimpleMeshBatchUploader
    {
        private DeviceManager mDevMgr;
        private int mStrideAlignSize;
        /// <summary>
        /// One-element request and result arrays kept as fields and refilled on every call, because
        /// the allocators take and return arrays.
        /// </summary>
        private VertexBufferManager.StaticRequest[] mVReqBuf = new VertexBufferManager.StaticRequest[1];
        private VertexBufferManager.StaticAllocResult[] mVarrBuf = new VertexBufferManager.StaticAllocResult[1];
        private IndexBufferManager.StaticRequest[] mIReqBuf = new IndexBufferManager.StaticRequest[1];
        private IndexBufferManager.StaticAllocResult[] mIarrBuf = new IndexBufferManager.StaticAllocResult[1];
        /// <summary>
        /// Vertex element arrays keyed by VertexDescs.GetUniqueID(); each cached array already
        /// includes the trailing instance-index element.
        /// </summary>
        private FastIntMap<VertexElementArray> mVertDescElementCache = new FastIntMap<VertexElementArray>();

        public ShaderSimpleMeshBatchUploader(DeviceManager devMgr, int strideAlignSize)
        {
            mDevMgr = devMgr;
            mStrideAlignSize = strideAlignSize;
        }

        public void Upload(DeviceManager.MeshBindingData mbd, IMesh mesh, int count, int meshGroupID)
        {
            Upload(mbd, mesh, count, meshGroupID, true);
        }
        /// <summary>
        /// With clear false, an existing declaration, stream or index segment on mbd is reused
        /// instead of rebuilt.
        /// </summary>
        public void Upload(DeviceManager.MeshBindingData mbd, IMesh mesh, int count, int meshGroupID, bool clear)
        {
            if (clear)
                mbd.Clear();

            mbd.primitiveType = mesh.PrimitiveType;
            mbd.primitiveNum = mesh.PrimitiveNum;

            int srcVertsNum = mesh.VertsNum;
            // Totals cover every copy: a 100-vertex mesh with count 10 gives 1000 vertices, and
            // primitiveNum is scaled the same way.
            mbd.vertsNum = srcVertsNum * count;
            mbd.primitiveNum *= count;

            int newStride;
            if (mbd.decl == null)
            {
                // up vert type
                VertexElementArray el = null;
                int uniqueID = mesh.VertexDescs.GetUniqueID();
                if (mVertDescElementCache.Find(uniqueID, ref el))
                {
                    // A cache hit gives the elements but not the stride, so the stride is
                    // recomputed from the descriptor sizes. This is the same sum as the build
                    // path, without the 4-byte instance index.
                    newStride = 0;
                    for (int i = 0; i < mesh.VertexDescs.vertDescs.Length; ++i)
                    {
                        newStride += VertexDesc.VertexDataSize[(int)mesh.VertexDescs.vertDescs[i].dataType];
                    }
                }
                else
                {
                    el = new VertexElementArray();
                    // One slot more than the descriptors, for the instance-index element placed
                    // after all attributes.
                    el.data = new VertexElement[mesh.VertexDescs.vertDescs.Length + 1];
                    int offset = 0;
                    VertexElementFormat fmt;
                    VertexElementUsage usage;
                    byte usageIdex;
                    for (int i = 0; i < mesh.VertexDescs.vertDescs.Length; ++i)
                    {
                        mesh.VertexDescs.vertDescs[i].GetFormat(out fmt, out usage, out usageIdex);
                        el.data[i] = new VertexElement(offset, fmt, usage, usageIdex);
                        offset += VertexDesc.VertexDataSize[(int)mesh.VertexDescs.vertDescs[i].dataType];
                    }
                    // inst id
                    el.data[mesh.VertexDescs.vertDescs.Length] = new VertexElement(offset, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 7);
                    // Note about   Inst id, how should it be used
                    // currently static request a 4 bytes IndexveDesc
                    // thats not a responsibility of meshDesc

                    mVertDescElementCache.Add(uniqueID, el);
                    newStride = offset;
                }
                // The cached or new element array is turned into a device declaration; only this
                // branch sets mbd.decl.
                mbd.decl = mDevMgr.GetVertexDeclaration(el);
            }
            else
            {
                // up vert type
                newStride = 0;
                for (int i = 0; i < mesh.VertexDescs.vertDescs.Length; ++i)
                {
                    newStride += VertexDesc.VertexDataSize[(int)mesh.VertexDescs.vertDescs[i].dataType];
                }
            }
            // Adds room for the float instance index. A 12-byte position plus 8-byte texcoord
            // gives 20 + 4 = 24 bytes before alignment.
            newStride += 4;

            if (mStrideAlignSize > 0)
                newStride = VertexDesc.GetAlignedSize(newStride, mStrideAlignSize);

            // A stream is allocated only when the binding has none or stream 0 is no longer valid.
            if (mbd.vertStreamCount == 0 || !mbd.vertStreams[0].IsValid())
            {
                mVReqBuf[0].meshID = meshGroupID;
                // Bytes for all copies: stride 24 times 1000 vertices requests 24000.
                mVReqBuf[0].size = newStride * mbd.vertsNum;
                mVReqBuf[0].stride = newStride;
                if (!mDevMgr.VertexBufferManager.AllocStaticSegments(mVReqBuf, ref mVarrBuf))
                {
                    throw new Exception("memory exceed soft instancing ,mesh is too large");
                    // soft instancing require ram space proportional to the number of instance
                    // if your mesh is too large or your soft instancing count is too much
                    // you may run out of video ram. Change the code here to allow soft instancing
                    // run in seraral batches.
                }

                // Data is written only into a dirty segment; otherwise the segment's current
                // contents are bound as they are.
                if (mVarrBuf[0].dirty)
                {
                    VertexStreamWriter vw = new VertexStreamWriter(mVarrBuf[0].segment.Lock());
                    for (int w = 0; w < count; ++w)
                    {
                        int offset = 0;
                        // Byte start of copy w; every copy occupies VertsNum full strides.
                        int off = w * newStride * mesh.VertsNum;
                        for (int v = 0; v < mesh.Channels.Length; ++v)
                        {
                            // Channels are interleaved: each channel writes its slice of every
                            // vertex at the running offset, then skips the rest of the stride.
                            vw.Seek(off + offset);
                            for (int i = 0; i < srcVertsNum; ++i)
                            {
                                vw.Write(mesh.Channels[v].data, i * mesh.Channels[v].stride, mesh.Channels[v].stride);
                                vw.Skip(newStride - mesh.Channels[v].stride);
                            }
                            offset += mesh.Channels[v].stride;
                        }
                        // After the channels, the offset points at the instance-index slot of each
                        // vertex.
                        vw.Seek(off + offset);
                        float idx = w;
                        for (int i = 0; i < srcVertsNum; ++i)
                        {
                            vw.Write(idx);
                            vw.Skip(newStride - 4);
                        }
                    }
                    mVarrBuf[0].segment.Unlock();
                }

                mbd.SetStream(0, mVarrBuf[0].segment);
            }

            if (mesh.Indices.Length > 0)
            {
                if (mbd.indices == null || !mbd.indices.IsValid())
                {
                    mIReqBuf[0].meshID = meshGroupID;
                    // Index data is 16-bit: 6 indices times 10 copies requests 120 bytes.
                    mIReqBuf[0].size = mesh.Indices.Length * count * sizeof(ushort);

                    if (!mDevMgr.IndexBufferManager.AllocStaticSegments(mIReqBuf, ref mIarrBuf))
                    {
                        throw new Exception("no enough space");
                    }

                    if (mIarrBuf[0].dirty)
                    {
                        ushort[] indices = mIarrBuf[0].segment.Lock();
                        ushort baseVert = 0;
                        int offset = 0;
                        for (int w = 0; w < count; ++w)
                        {
                            for (int i = 0; i < mesh.Indices.Length; ++i)
                            {
                                // Each copy's indices are shifted by the vertices of earlier
                                // copies. With 4 vertices, indices 0,1,2 become 4,5,6 in copy 1.
                                indices[offset + i] = (ushort)(baseVert + mesh.Indices[i]);
                            }
                            baseVert += (ushort)mesh.VertsNum;
                            offset += mesh.Indices.Length;
                        }
                        mIarrBuf[0].segment.Unlock();
                    }
                    mbd.indices = mIarrBuf[0].segment;
                }
            }
            else
            {
                // Non-indexed meshes clear any index segment left on the binding.
                mbd.indices = null;
            }
        }
    }
}
