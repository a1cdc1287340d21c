/*
 * Skins mesh vertices on the CPU, blending each vertex's normal or position through the bone
 * matrices named by its skin links. The two transform methods read 12-byte vectors from one of the
 * owner's input channels and write the blended result into a caller-supplied writer, advancing by
 * the vertex stride. The ApplyInvMatrix overloads build the per-bone skinning matrices by
 * multiplying each bone's inverse bind matrix by its current bone matrix. They write either whole
 * matrices or three Vector4 columns per bone. All methods read link tables, vertex counts and
 * bones from the SkinMesh passed to the constructor, so that mesh must already hold consistent
 * data.
 */
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Engine.Base;
using System.Runtime.CompilerServices;
namespace Skinning
{
    /// <summary>
    /// Each method recomputes everything from the owner mesh and its arguments; the class keeps no
    /// per-call state beyond the owner reference.
    /// </summary>
    class CpuSkinCalculator : ISkinCalculator
    {
        /// <summary>
        /// Source of channels, vertex count, skin links, per-vertex link ranges and bones; never
        /// null-checked, so a null owner fails on first use.
        /// </summary>
        private SkinMesh m_pOwner;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CpuSkinCalculator(SkinMesh pOwner)
        {
            m_pOwner = pOwner;
        }

        /// <summary>
        /// Blends each input normal through its linked matrices with Vector3.TransformNormal, which
        /// ignores translation (M41..M43), so only rotation and scale reach the normal. The
        /// weighted sum is written without renormalising; with uneven scale or weights not summing
        /// to 1 its length changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformNormals(VertexStreamWriter _streamWriter, int stride, int _inputStreamId, Matrix[] _resultMatrices, int[] _map)
        {
            // When this switch is off the method returns without reading or writing anything,
            // leaving the writer's contents and position as they were.
            if (FeatureSwitches.FeatureFlags.IsEnabled(6352))
            {
                // The reader starts at the beginning of the chosen channel and is read once per
                // vertex, so the channel must hold at least VertsNum packed Vector3 values.
                VertexStreamReader streamReader = new VertexStreamReader(m_pOwner.Channels[_inputStreamId].data);

                // Scratch buffer for per-link results; four slots cover the unrolled cases, and
                // the general loops reuse slot 0 only.
                Vector3[] tempVecs = new Vector3[4];

                int vertsNum = m_pOwner.VertsNum;
                SkinLink[] pSkinLinks = m_pOwner.SkinLinks;
                SkinVert[] pVerts = m_pOwner.SkinVerts;
                int linkNum = m_pOwner.LinkNum;

                Vector3 norVec, newVec;
                int vertsI;
                int vertsI2, vertsI2_2, vertsI2_2_2, vertsI4, vertsI4_2, vertsI4_2_2, vertsI4_2_3, vertsI4_3;

                int j, v;

                // LinkNum 1 to 4 select unrolled loops with a fixed number of links per vertex.
                // Any other positive value uses a generic fixed-count loop. Zero or negative
                // switches to per-vertex link ranges from SkinVerts.
                switch (linkNum)
                {
                    // With one link per vertex, link i belongs to vertex i and its weight is
                    // ignored, so the vertex follows that single matrix fully.
                    case 1:
                        for (vertsI = 0; vertsI < vertsNum; vertsI++)
                        {
                            streamReader.Read(out norVec);

                            // The link's index goes through _map to pick the matrix slot, so every
                            // link index must be a valid position in _map, and every mapped value
                            // a valid index into _resultMatrices.
                            newVec = Vector3.TransformNormal(norVec, _resultMatrices[_map[pSkinLinks[vertsI].index]]);

                            _streamWriter.Write(newVec);
                            // Write emits 12 bytes (three floats), so skipping stride - 12 lands
                            // on the same field of the next vertex; with stride 32 the writer
                            // skips 20 bytes. A stride below 12 would step backwards.
                            _streamWriter.Skip(stride - 12);
                        }
                        break;

                    // Two links per vertex are stored back to back, so vertex i uses links 2i and
                    // 2i+1.
                    case 2:
                        for (vertsI2 = 0; vertsI2 < vertsNum; vertsI2++)
                        {
                            streamReader.Read(out norVec);

                            vertsI2_2 = vertsI2 * 2;
                            vertsI2_2_2 = vertsI2 * 2 + 1;

                            tempVecs[0] = Vector3.TransformNormal(norVec, _resultMatrices[_map[pSkinLinks[vertsI2_2].index]]);
                            tempVecs[1] = Vector3.TransformNormal(norVec, _resultMatrices[_map[pSkinLinks[vertsI2_2_2].index]]);

                            // Example: matrix results A and B with weights 0.25 and 0.75 give
                            // 0.25A + 0.75B.
                            newVec = tempVecs[0] * pSkinLinks[vertsI2_2].weight + tempVecs[1] * pSkinLinks[vertsI2_2_2].weight;

                            _streamWriter.Write(newVec);
                            _streamWriter.Skip(stride - 12);
                        }
                        break;

                    // Three links per vertex: vertex j uses links 3j, 3j+1 and 3j+2; for j = 5
                    // that is links 15, 16 and 17.
                    case 3:
                        for (j = 0; j < vertsNum; j++)
                        {
                            streamReader.Read(out norVec);

                            v = j * 3;
                            var v0 = j * 3 + 1;
                            var v1 = j * 3 + 2;

                            tempVecs[0] = Vector3.TransformNormal(norVec, _resultMatrices[_map[pSkinLinks[v].index]]);
                            tempVecs[1] = Vector3.TransformNormal(norVec, _resultMatrices[_map[pSkinLinks[v0].index]]);
                            tempVecs[2] = Vector3.TransformNormal(norVec, _resultMatrices[_map[pSkinLinks[v1].index]]);

                            newVec = tempVecs[0] * pSkinLinks[v].weight + tempVecs[1] * pSkinLinks[v0].weight + tempVecs[2] * pSkinLinks[v1].weight;

                            _streamWriter.Write(newVec);
                            _streamWriter.Skip(stride - 12);
                        }
                        break;

                    // Four links per vertex: vertex i uses links 4i through 4i+3, blended the same
                    // way as the smaller cases.
                    case 4:

                        for (vertsI4 = 0; vertsI4 < vertsNum; vertsI4++)
                        {
                            streamReader.Read(out norVec);

                            vertsI4_2 = vertsI4 * 4;
                            vertsI4_2_2 = vertsI4 * 4 + 1;
                            vertsI4_2_3 = vertsI4 * 4 + 2;
                            vertsI4_3 = vertsI4 * 4 + 3;

                            tempVecs[0] = Vector3.TransformNormal(norVec, _resultMatrices[_map[pSkinLinks[vertsI4_2].index]]);
                            tempVecs[1] = Vector3.TransformNormal(norVec, _resultMatrices[_map[pSkinLinks[vertsI4_2_2].index]]);
                            tempVecs[2] = Vector3.TransformNormal(norVec, _resultMatrices[_map[pSkinLinks[vertsI4_2_3].index]]);
                            tempVecs[3] = Vector3.TransformNormal(norVec, _resultMatrices[_map[pSkinLinks[vertsI4_3].index]]);

                            newVec = tempVecs[0] * pSkinLinks[vertsI4_2].weight + tempVecs[1] * pSkinLinks[vertsI4_2_2].weight +
                                    tempVecs[2] * pSkinLinks[vertsI4_2_3].weight + tempVecs[3] * pSkinLinks[vertsI4_3].weight;

                            _streamWriter.Write(newVec);
                            _streamWriter.Skip(stride - 12);
                        }
                        break;

                    // Covers link counts above four and the zero or negative value meaning each
                    // vertex has its own link count.
                    default:

                        // Fixed count above four: vertex i owns links i*linkNum to
                        // i*linkNum+linkNum-1, e.g. linkNum 6 and vertex 2 use links 12 to 17.
                        if (linkNum > 0)
                        {
                            for (int vertsI1 = 0; vertsI1 < vertsNum; vertsI1++)
                            {
                                streamReader.Read(out norVec);

                                newVec = Vector3.Zero;

                                for (int skinI = 0; skinI < linkNum; skinI++)
                                {
                                    // Same indexing as the unrolled cases, extended to any count;
                                    // the sum starts from zero and accumulates one weighted term
                                    // per link.
                                    int skinValueI = vertsI1 * linkNum + skinI;
                                    tempVecs[0] = Vector3.TransformNormal(norVec, _resultMatrices[_map[pSkinLinks[skinValueI].index]]);
                                    newVec += tempVecs[0] * pSkinLinks[skinValueI].weight;
                                }

                                _streamWriter.Write(newVec);
                                _streamWriter.Skip(stride - 12);
                            }
                        }
                        else 
                        {
                            // Variable layout: SkinVerts gives each vertex a start link and a
                            // count. A vertex with count 0 is written as the zero vector.
                            for (int vertsI1 = 0; vertsI1 < vertsNum; vertsI1++)
                            {
                                streamReader.Read(out norVec);

                                newVec = Vector3.Zero;

                                for (int skinI = 0; skinI < pVerts[vertsI1].linkNum; skinI++)
                                {
                                    // Links for one vertex are contiguous from firstLink, so
                                    // firstLink + linkNum must stay within SkinLinks.
                                    int skinValueI = pVerts[vertsI1].firstLink + skinI;

                                    tempVecs[0] = Vector3.TransformNormal(norVec, _resultMatrices[_map[pSkinLinks[skinValueI].index]]);
                                    newVec += tempVecs[0] * pSkinLinks[skinValueI].weight;
                                }

                                _streamWriter.Write(newVec);
                                _streamWriter.Skip(stride - 12);
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Same blending and stream layout as TransformNormals, but uses Vector3.Transform, so each
        /// matrix's translation row is applied and the input is treated as a position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TransformCoordinates(VertexStreamWriter _streamWriter, int stride, int _inputStreamId, Matrix[] _resultMatrices, int[] _map)
        {
            // Guarded by its own switch, separate from the normal pass; if it is off the positions
            // are left unwritten.
            if (FeatureSwitches.FeatureFlags.IsEnabled(6356))
            {
                // The input channel is chosen independently of the normal pass, so positions and
                // normals can come from different channels of the same owner.
                VertexStreamReader streamReader = new VertexStreamReader(m_pOwner.Channels[_inputStreamId].data);

                Vector3[] tempVecs = new Vector3[4];

                int vertsNum = m_pOwner.VertsNum;
                SkinLink[] pSkinLinks = m_pOwner.SkinLinks;
                SkinVert[] pVerts = m_pOwner.SkinVerts;
                int linkNum = m_pOwner.LinkNum;

                Vector3 norVec, newVec;
                int vertsI;
                int vertsI2, vertsI2_2, vertsI2_2_2, vertsI4, vertsI4_2, vertsI4_2_2, vertsI4_2_3, vertsI4_3;

                int j, v;

                switch (linkNum)
                {
                    case 1:
                        for (vertsI = 0; vertsI < vertsNum; vertsI++)
                        {
                            streamReader.Read(out norVec);

                            // The single link's weight is not applied, so the position takes the
                            // full translation of its matrix.
                            newVec = Vector3.Transform(norVec, _resultMatrices[_map[pSkinLinks[vertsI].index]]);

                            _streamWriter.Write(newVec);
                            _streamWriter.Skip(stride - 12);
                        }
                        break;

                    case 2:
                        for (vertsI2 = 0; vertsI2 < vertsNum; vertsI2++)
                        {
                            streamReader.Read(out norVec);

                            vertsI2_2 = vertsI2 * 2;
                            vertsI2_2_2 = vertsI2 * 2 + 1;

                            tempVecs[0] = Vector3.Transform(norVec, _resultMatrices[_map[pSkinLinks[vertsI2_2].index]]);
                            tempVecs[1] = Vector3.Transform(norVec, _resultMatrices[_map[pSkinLinks[vertsI2_2_2].index]]);

                            // Translations are blended too: with weights 0.5 and 0.5 and
                            // translations 0 and 10 on X, an origin point lands at X = 5.
                            newVec = tempVecs[0] * pSkinLinks[vertsI2_2].weight + tempVecs[1] * pSkinLinks[vertsI2_2_2].weight;

                            _streamWriter.Write(newVec);
                            _streamWriter.Skip(stride - 12);
                        }
                        break;

                    case 3:
                        for (j = 0; j < vertsNum; j++)
                        {
                            streamReader.Read(out norVec);

                            v = j * 3;
                            var v0 = j * 3 + 1;
                            var v1 = j * 3 + 2;

                            tempVecs[0] = Vector3.Transform(norVec, _resultMatrices[_map[pSkinLinks[v].index]]);
                            tempVecs[1] = Vector3.Transform(norVec, _resultMatrices[_map[pSkinLinks[v0].index]]);
                            tempVecs[2] = Vector3.Transform(norVec, _resultMatrices[_map[pSkinLinks[v1].index]]);

                            // Weights multiply whole transformed points, so weights that do not
                            // sum to 1 also scale the position toward or away from the origin.
                            newVec = tempVecs[0] * pSkinLinks[v].weight + tempVecs[1] * pSkinLinks[v0].weight + tempVecs[2] * pSkinLinks[v1].weight;

                            _streamWriter.Write(newVec);
                            _streamWriter.Skip(stride - 12);
                        }
                        break;

                    case 4:

                        for (vertsI4 = 0; vertsI4 < vertsNum; vertsI4++)
                        {
                            streamReader.Read(out norVec);

                            vertsI4_2 = vertsI4 * 4;
                            vertsI4_2_2 = vertsI4 * 4 + 1;
                            vertsI4_2_3 = vertsI4 * 4 + 2;
                            vertsI4_3 = vertsI4 * 4 + 3;

                            tempVecs[0] = Vector3.Transform(norVec, _resultMatrices[_map[pSkinLinks[vertsI4_2].index]]);
                            tempVecs[1] = Vector3.Transform(norVec, _resultMatrices[_map[pSkinLinks[vertsI4_2_2].index]]);
                            tempVecs[2] = Vector3.Transform(norVec, _resultMatrices[_map[pSkinLinks[vertsI4_2_3].index]]);
                            tempVecs[3] = Vector3.Transform(norVec, _resultMatrices[_map[pSkinLinks[vertsI4_3].index]]);

                            // Four-term blend built like the two- and three-link cases, one term
                            // per consecutive link of the vertex.
                            newVec = tempVecs[0] * pSkinLinks[vertsI4_2].weight + tempVecs[1] * pSkinLinks[vertsI4_2_2].weight +
                                    tempVecs[2] * pSkinLinks[vertsI4_2_3].weight + tempVecs[3] * pSkinLinks[vertsI4_3].weight;

                            _streamWriter.Write(newVec);
                            _streamWriter.Skip(stride - 12);
                        }
                        break;

                    default:

                        if (linkNum > 0)
                        {
                            for (int vertsI1 = 0; vertsI1 < vertsNum; vertsI1++)
                            {
                                streamReader.Read(out norVec);

                                newVec = Vector3.Zero;

                                for (int skinI = 0; skinI < linkNum; skinI++)
                                {
                                    // Vertex i owns the linkNum consecutive links starting at
                                    // i*linkNum.
                                    int skinValueI = vertsI1 * linkNum + skinI;
                                    tempVecs[0] = Vector3.Transform(norVec, _resultMatrices[_map[pSkinLinks[skinValueI].index]]);
                                    newVec += tempVecs[0] * pSkinLinks[skinValueI].weight;
                                }

                                _streamWriter.Write(newVec);
                                _streamWriter.Skip(stride - 12);
                            }
                        }
                        else
                        {
                            for (int vertsI1 = 0; vertsI1 < vertsNum; vertsI1++)
                            {
                                streamReader.Read(out norVec);

                                newVec = Vector3.Zero;

                                for (int skinI = 0; skinI < pVerts[vertsI1].linkNum; skinI++)
                                {
                                    // Per-vertex range from SkinVerts, as in the normal pass.
                                    int skinValueI = pVerts[vertsI1].firstLink + skinI;

                                    tempVecs[0] = Vector3.Transform(norVec, _resultMatrices[_map[pSkinLinks[skinValueI].index]]);
                                    newVec += tempVecs[0] * pSkinLinks[skinValueI].weight;
                                }

                                _streamWriter.Write(newVec);
                                _streamWriter.Skip(stride - 12);
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Builds skinning matrices in place: slot j gets the inverse bind matrix of bone map[j]
        /// times matBones[j]. Under the XNA row-vector convention a point is moved by initInvTM
        /// first, then by the bone matrix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyInvMatrix(Matrix[] resultMatarices, Matrix[] matBones, int matI, int[] map)
        {
            // The loop runs over map, so resultMatarices and matBones must each have at least
            // map.Length entries.
            for (int j = 0; j < map.Length; j++)
            {
                int id = map[j];
                // A negative id marks an unused slot; its entry in resultMatarices keeps whatever
                // the caller left there.
                if (id >= 0)
                {
                    // Bone lookup uses the map value while the bone matrix uses the slot j, so
                    // map[j] must index SkinBones for every non-negative entry.
                    resultMatarices[j] = m_pOwner.SkinBones[id].initInvTM * matBones[j];
                }
            }
        }

        /// <summary>
        /// Writes the same product as three Vector4 arrays, placing slot j at start + j, so several
        /// batches can share one set of arrays.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyInvMatrix(Vector4[] a1, Vector4[] a2, Vector4[] a3, int start, Matrix[] matBones, int matI, int[] map)
        {
            // With this switch off nothing is written and the arrays keep their previous contents.
            if (FeatureSwitches.FeatureFlags.IsEnabled(6360))
            {
                for (int j = 0; j < map.Length; j++)
                {
                    int id = map[j];
                    if (id >= 0)
                    {
                        Matrix finlTM = m_pOwner.SkinBones[id].initInvTM * matBones[j];

                        // Output arrays need at least start + map.Length entries; the offset does
                        // not change which bone or bone matrix is used.
                        int outId = start + j;
                        // a1 receives the first column M11, M21, M31, M41. Its dot product with
                        // (x, y, z, 1) gives the transformed X, M41 supplying the translation.
                        a1[outId].X = finlTM.M11;
                        a1[outId].Y = finlTM.M21;
                        a1[outId].Z = finlTM.M31;
                        a1[outId].W = finlTM.M41;
                        
                        // a2 holds the second column, giving the transformed Y the same way.
                        a2[outId].X = finlTM.M12;
                        a2[outId].Y = finlTM.M22;
                        a2[outId].Z = finlTM.M32;
                        a2[outId].W = finlTM.M42;

                        // a3 holds the third column for Z. The fourth column is not stored, which
                        // suits affine matrices whose last column is (0, 0, 0, 1).
                        a3[outId].X = finlTM.M13;
                        a3[outId].Y = finlTM.M23;
                        a3[outId].Z = finlTM.M33;
                        a3[outId].W = finlTM.M43;
                    }
                }
            }
        }

        /// <summary>
        /// Same three-column packing as the offset overload, with output starting at index 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyInvMatrix(Vector4[] a1, Vector4[] a2, Vector4[] a3, Matrix[] matBones, int matI, int[] map)
        {
            if (FeatureSwitches.FeatureFlags.IsEnabled(6364))
            {
                for (int j = 0; j < map.Length; j++)
                {
                    int id = map[j];
                    if (id >= 0)
                    {
                        Matrix finlTM = m_pOwner.SkinBones[id].initInvTM * matBones[j];

                        // Output index equals the map slot, so the arrays need at least map.Length
                        // entries.
                        int outId = j;
                        a1[outId].X = finlTM.M11;
                        a1[outId].Y = finlTM.M21;
                        a1[outId].Z = finlTM.M31;
                        a1[outId].W = finlTM.M41;

                        a2[outId].X = finlTM.M12;
                        a2[outId].Y = finlTM.M22;
                        a2[outId].Z = finlTM.M32;
                        a2[outId].W = finlTM.M42;

                        a3[outId].X = finlTM.M13;
                        a3[outId].Y = finlTM.M23;
                        a3[outId].Z = finlTM.M33;
                        a3[outId].W = finlTM.M43;
                    }
                }
            }
        }
    }
}
