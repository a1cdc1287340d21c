/*
 * Checks engine building blocks one fact at a time, each building its own inputs and checking
 * results either by exact numbers or against an XNA reference such as BoundingFrustum,
 * Quaternion.Slerp or Matrix.CreateLookAt. The shadow and reflection facts start from the Camera
 * helper, which fills view, projection, their inverses and the frustum in a fixed order, so every
 * derived field agrees with eye, dir and up. The other facts cover boxes, interpolation, blur
 * weights, pooled visible sets, the data table, flag words, the profiler and model serialization,
 * each using plain values whose expected results are worked out in the assertions.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;
using Engine.Animation;
using Engine.Base;
using Engine.Scene;
using Engine.Scene.Light;
using com.talrerex.HurricaneXOL.Base;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Profile;
using Game.Rendering.Models;

namespace Hurricane.Tests
{
    public class EngineBaseTests
    {
        // A camera as the scene host fills it: world Z up, view and projection, then the fill of ViewState.cs.
        private static ViewState Camera(Vector3 eye, Vector3 dir, float near, float far)
        {
            // dir is normalized first so the up vector built from it is unit length and the camera
            // matrix gets a unit forward vector.
            dir = Vector3.Normalize(dir);
            // (dir × Z) × dir is the part of world Z perpendicular to dir, so up stays as close to
            // Z as the view allows; dir must not be parallel to Z, or the first cross product is
            // zero.
            Vector3 up = Vector3.Normalize(Vector3.Cross(Vector3.Cross(dir, Vector3.UnitZ), dir));
            ViewState vs = new ViewState { eye = eye, dir = dir, up = up, fovy = MathHelper.PiOver4, aspect = 16f / 9f, clipRange = new Vector2(near, far) };
            vs.view = Math3D.MatrixFromCameraRH(vs.eye, vs.dir, vs.up, true);
            vs.proj = Math3D.MatrixPerspectiveFovRH(vs.fovy, vs.aspect, near, far);
            // XNA multiplies row vectors, so view * proj applies the view first; the inverses and
            // the frustum below all derive from this product and must be computed after it.
            vs.viewProj = vs.view * vs.proj;
            vs.invView = Matrix.Invert(vs.view);
            vs.invViewProj = Matrix.Invert(vs.viewProj);
            // The frustum planes are extracted from viewProj, so it must already hold the final
            // product.
            Math3D.FrustumFromViewProjMatrix(vs.frustum, ref vs.viewProj);
            return vs;
        }

        private static AABB Box(Vector3 min, Vector3 max)
        {
            return new AABB { min = min, max = max };
        }

        [Fact]
        public void ShadowMatrixMapsVisibleSceneIntoClipRange()
        {
            // The camera sits 30 units behind the origin, 10 up, looking along +Y and tilted down,
            // with a near plane at 1 and a far plane at 60.
            ViewState vs = Camera(new Vector3(0, -30, 10), new Vector3(0, 1, -0.3f), 1f, 60f);
            AABB scene = Box(new Vector3(-50, -50, 0), new Vector3(50, 50, 20));
            Vector3 light = Vector3.Normalize(new Vector3(0.3f, 0.2f, -1f));
            LisPSM lisPSM = new LisPSM();
            Matrix shadow = Matrix.Identity;

            // The scene box is given to LisPSM before the matrix is computed, and the test then
            // requires the computation to succeed.
            lisPSM.UpdateSceneBound(ref scene, vs, light);
            Assert.True(lisPSM.CalculateShadowMatrix(vs, ref light, ref shadow));

            // An independent XNA frustum from the same viewProj decides which grid points the
            // camera sees.
            BoundingFrustum frustum = new BoundingFrustum(vs.viewProj);
            int inside = 0;
            // low starts above and high below any coordinate in the clip range, so the first
            // visible point replaces both.
            Vector3 low = new Vector3(9), high = new Vector3(-9);
            for (float x = -50; x <= 50; x += 5)
                for (float y = -50; y <= 50; y += 5)
                    for (float z = 0; z <= 20; z += 5)
                    {
                        Vector3 p = new Vector3(x, y, z);
                        // Only visible points are constrained; points outside the view frustum may
                        // map outside the shadow clip range.
                        if (frustum.Contains(p) == ContainmentType.Disjoint)
                            continue;
                        inside++;
                        // Coordinates after the perspective divide must land in X and Y of [-1, 1]
                        // and Z of [0, 1], each with a 0.001 tolerance.
                        Vector3 c = Math3D.Vector3TransformCoord(p, shadow);
                        Assert.InRange(c.X, -1.001f, 1.001f);
                        Assert.InRange(c.Y, -1.001f, 1.001f);
                        Assert.InRange(c.Z, -0.001f, 1.001f);
                        low = Vector3.Min(low, c);
                        high = Vector3.Max(high, c);
                    }
            // The 5-unit grid has 21 × 21 × 5 = 2205 points; requiring more than 20 visible keeps
            // the range checks from passing vacuously.
            Assert.True(inside > 20);
            // Spans over 1.5 in X and over 1 in Y, out of 2, show the visible scene fills most of
            // the shadow map rather than a small corner.
            Assert.True(high.X - low.X > 1.5f && high.Y - low.Y > 1f);
        }

        [Fact]
        public void CascadesSplitIncreasinglyAndGiveOneMatrixPerSplit()
        {
            ViewState vs = Camera(new Vector3(0, -30, 10), new Vector3(0, 1, -0.3f), 1f, 100f);
            AABB scene = Box(new Vector3(-80, -80, 0), new Vector3(80, 80, 20));
            CascadedShadowMap csm = new CascadedShadowMap { SplitPadding = 1f };
            // Three splits produce four boundaries, SplitPoints[0] through [3], which must rise
            // strictly from the near to the far distance.
            csm.calculateSplitPoints(3, 1f, 100f, 0.5f);
            for (int i = 0; i < 3; i++)
                Assert.True(csm.SplitPoints[i] < csm.SplitPoints[i + 1]);
            Assert.Equal(new[] { 1f, 100f }, new[] { csm.SplitPoints[0], csm.SplitPoints[3] });

            DirectionalLight light = new DirectionalLight();
            // CreateWorld takes the forward vector as its second argument, so the light points
            // along the same downward slant as in the LisPSM fact.
            light.SetTransform(Matrix.CreateWorld(Vector3.Zero, Vector3.Normalize(new Vector3(0.3f, 0.2f, -1f)), Vector3.UnitY));
            // getShadowMatrix takes the light through the interface by ref and leaves its result
            // in ShadowMatrix, which is read back after each split.
            IDirectionalLight dirLight = light;
            Matrix[] matrices = new Matrix[3];
            for (int i = 0; i < 3; i++)
            {
                csm.getShadowMatrix(vs, scene, ref dirLight, i);
                matrices[i] = dirLight.ShadowMatrix;
            }
            // Each of the three cascades must get a matrix of its own.
            Assert.NotEqual(matrices[0], matrices[1]);
            Assert.NotEqual(matrices[1], matrices[2]);
            Assert.NotEqual(matrices[0], matrices[2]);
        }

        [Fact]
        public void ReflectedCameraIsBelowGroundLookingMirrored()
        {
            ViewState original = Camera(new Vector3(3, -10, 5), new Vector3(0, 1, -0.5f), 1f, 100f);
            ViewState reflected = new ViewState();
            // The plane has normal Z and distance 0, the ground z = 0, so eye (3, -10, 5) must
            // reflect to (3, -10, -5) and dir must keep X and Y but negate Z.
            ViewState.ViewStateFromReflect(reflected, original, new Plane(Vector3.UnitZ, 0f), true);
            Assert.Equal(new Vector3(3, -10, -5), reflected.eye);
            Vector3 mirrored = new Vector3(original.dir.X, original.dir.Y, -original.dir.Z);
            Assert.True(Vector3.Distance(mirrored, reflected.dir) < 1e-5f);
            // The reflected view matrix must equal XNA's look-at built from the reflected eye, dir
            // and up, to four decimal places in all 16 entries.
            Matrix lookAt = Matrix.CreateLookAt(reflected.eye, reflected.eye + reflected.dir, reflected.up);
            for (int i = 0; i < 16; i++)
                Assert.Equal(lookAt[i], reflected.view[i], 4);
        }

        [Fact]
        public void BoxesMergeBuildFromStreamAndClipPlanes()
        {
            AABB a = Box(new Vector3(0, 0, 0), new Vector3(1, 1, 1));
            AABB b = Box(new Vector3(-1, 2, 0), new Vector3(0, 3, 4));
            // Merge grows a in place to cover b: min becomes (-1, 0, 0) and max (1, 3, 4).
            AABBHelper.Merge(ref a, ref b);
            Assert.Equal(Box(new Vector3(-1, 0, 0), new Vector3(1, 3, 4)), a);

            MemoryStream data = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(data);
            // Nine floats make three xyz points: (1, 2, 3), (-4, 5, 0) and (2, -1, 7).
            foreach (float f in new float[] { 1, 2, 3, -4, 5, 0, 2, -1, 7 })
                writer.Write(f);
            AABB fromStream = new AABB();
            Matrix shift = Matrix.CreateTranslation(10, 0, 0);
            // The shift adds 10 to each X, giving 11, 6 and 12, so the box runs from (6, -1, 0) to
            // (12, 5, 7).
            AABBHelper.AABBFromPointArray(ref fromStream, new VertexStreamReader(data.ToArray()), 3, false, ref shift);
            Assert.Equal(Box(new Vector3(6, -1, 0), new Vector3(12, 5, 7)), fromStream);

            // An XNA plane holds n·p + d = 0, so these are z = -1 below box a, z = 5 above it, and
            // z = 2 cutting through its 0 to 4 height.
            Plane below = new Plane(Vector3.UnitZ, 1f), above = new Plane(Vector3.UnitZ, -5f), through = new Plane(Vector3.UnitZ, -2f);
            Assert.Equal(PlaneClipCode.Positive, AABB.AABBClipPlane(ref a, ref below));
            Assert.Equal(PlaneClipCode.Negative, AABB.AABBClipPlane(ref a, ref above));
            Assert.Equal(PlaneClipCode.Intersect, AABB.AABBClipPlane(ref a, ref through));
        }

        [Fact]
        public void RotationKeysMatchSlerp()
        {
            // The last key is negated, which is the same rotation; Slerp takes the shorter arc
            // when the dot product is negative, and the interpolation must match that result
            // component for component.
            Quaternion[] keys =
            {
                Quaternion.Identity,
                Quaternion.CreateFromYawPitchRoll(1.2f, 0.3f, -0.4f),
                Quaternion.CreateFromYawPitchRoll(-0.5f, 2.0f, 0.1f),
                -Quaternion.CreateFromYawPitchRoll(-0.4f, 2.2f, 0.3f),
            };
            InterpolationQuaternionMatrix interpolation = new InterpolationQuaternionMatrix(keys);
            // Coefficients are computed once from all keys before any Interpolate call.
            interpolation.CalcCoefficients();
            // Four keys give three segments, 0 to 2, each sampled at nine t values from 0 to 1;
            // 0.125 is exact in binary, so t reaches exactly 1.
            for (int key = 0; key < 3; key++)
                for (float t = 0; t <= 1f; t += 0.125f)
                {
                    Quaternion q = new Quaternion();
                    interpolation.Interpolate(ref q, t, key);
                    Quaternion expected = Quaternion.Slerp(keys[key], keys[key + 1], t);
                    Assert.True((q - expected).Length() < 1e-3f);
                }
        }

        [Fact]
        public void GaussianWeightsSumToMultiplierWithSymmetricOffsets()
        {
            Vector4[] weights = new Vector4[7];
            float[] offsets = new float[7];
            // The X components of the seven weights must add up to 0.8.
            GaussianBlur.CalGaussianWeights(weights, 2f, 0.8f, 7);
            GaussianBlur.CalGaussianOffsets(512, offsets, 7);
            float sum = 0;
            foreach (Vector4 w in weights)
                sum += w.X;
            Assert.Equal(0.8f, sum, 5);
            // Index 0 is the center tap; taps 1 to 3 mirror taps 4 to 6, with negated offsets and
            // equal weights.
            for (int i = 1; i < 4; i++)
            {
                Assert.Equal(offsets[i], -offsets[i + 3]);
                Assert.Equal(weights[i], weights[i + 3]);
            }
        }

        /// <summary>
        /// An empty implementation is enough, since the visible set only stores the instances.
        /// </summary>
        private class Primitive : IPrimitiveHandle
        {
        }

        private class LightHandle : ILightHandle
        {
        }

        [Fact]
        public void VisibleSetGrowsAndResetEmptiesIt()
        {
            // Five appends to each list below go beyond these starting sizes, so growth is
            // exercised before Reset.
            VisibleSet2 set = new VisibleSet2(1, 2, 2);
            for (int i = 0; i < 5; i++)
            {
                set.AppendShadowCaster(new Primitive());
                int slot = set.viewSet.AppendOpaquePrimitive();
                // Lights are filled in so the checks after Reset can show reused slots come back
                // cleared.
                set.viewSet.opaquePrimitives[slot].standardLights[0] = new LightHandle();
                set.viewSet.opaquePrimitives[slot].lightCount = 1;
                slot = set.reflectSet.AppendTranslucent();
                set.reflectSet.translucentPrimitives[slot].standardLightCount = 1;
                slot = set.underwaterSet.AppendExtendLight();
                set.underwaterSet.extendLights[slot].AddPrimitive(new Primitive());
            }
            Assert.Equal(5, set.shadowCasterCount);
            Assert.Equal(5, set.viewSet.opaquePrimitiveCount);
            Assert.Equal(5, set.reflectSet.translucentPrimitiveCount);
            Assert.Equal(5, set.underwaterSet.extendLightCount);

            set.Reset();
            // The counts are never negative, so a zero sum means all four lists are empty.
            Assert.Equal(0, set.shadowCasterCount + set.viewSet.opaquePrimitiveCount + set.reflectSet.translucentPrimitiveCount + set.underwaterSet.extendLightCount);
            // A slot reused after Reset starts with no lights.
            Assert.Equal(0, set.viewSet.opaquePrimitives[set.viewSet.AppendOpaquePrimitive()].lightCount);
            Assert.Equal(0, set.reflectSet.translucentPrimitives[set.reflectSet.AppendTranslucent()].standardLightCount);
        }

        [Fact]
        public void DataTableRegistersFindsSetsAndGets()
        {
            SFXDataTable table = new SFXDataTable();
            Vector3 v = new Vector3(1, 2, 3);
            for (int i = 0; i < 10; i++)
                table.RegisterData(100 + i, ref v);
            table.RegisterData("target", ref v);
            // A string registration is found by the hash of that string.
            int handle = table.GetDataHandleByID(Utility.GetStringHash("target"));
            Assert.Equal(10, handle);
            Assert.Equal(-1, table.GetDataHandleByID(7));
            Vector3 set = new Vector3(4, 5, 6), got = Vector3.Zero;
            table.SetData(handle, ref set);
            Assert.True(table.GetData(handle, ref got));
            Assert.Equal(set, got);
            // An invalid handle returns false and leaves got holding the value from the earlier
            // read.
            Assert.False(table.GetData(-1, ref got));
            Assert.Equal(set, got);
        }

        [Fact]
        public void FlagsSetTestAndClearEveryBit()
        {
            Flag32 f32 = new Flag32();
            Flag64 f64 = new Flag64();
            // One loop covers all 64 bits of Flag64 and the first 32 of them for Flag32.
            for (int i = 0; i < 64; i++)
            {
                if (i < 32)
                {
                    f32.SetFlag(i, true);
                    Assert.True(f32.IsFlagEnabled(i));
                    // Setting bit i alone must leave Data equal to exactly 1 << i, and clearing it
                    // must bring Data back to zero.
                    Assert.Equal(1u << i, f32.Data);
                    f32.SetFlag(i, false);
                    Assert.Equal(0u, f32.Data);
                }
                f64.SetFlag(i, true);
                Assert.True(f64.IsFlagEnabled(i));
                // High holds bits 32 to 63 and Low bits 0 to 31.
                Assert.Equal(1ul << i, ((ulong)f64.High << 32) | f64.Low);
                f64.SetFlag(i, false);
                Assert.False(f64.IsFlagEnabled(i));
            }
            f64.SetAllFlag(true);
            Assert.Equal(uint.MaxValue, f64.High & f64.Low);
        }

        [Fact]
        public void ProfilerTotalsGroupsAtFrameEnd()
        {
            PerformanceProfiler profiler = new PerformanceProfiler();
            profiler.Reset();
            profiler.BeginProfileElement(0, 1, "1");
            // The 20 ms sleep makes element 1 last at least that long; the 19 ms lower bound
            // allows for timer rounding.
            System.Threading.Thread.Sleep(20);
            profiler.EndProfileElement(0, 1);
            profiler.BeginProfileElement(0, 2, "2");
            // Element 2 is opened and closed at once, adding close to nothing.
            profiler.EndProfileElement(0, 2);
            // The group totals are read only after FrameEnd.
            profiler.FrameEnd();
            ProfilerGroup group = profiler.Groups[0];
            Assert.InRange(group.TotalMs, 19f, 1000f);
            // The two element totals must add up to the group's TotalMs to three decimals, so they
            // are in the same unit.
            Assert.Equal(group.group[1].TotalTicks + group.group[2].TotalTicks, group.TotalMs, 3);
        }

        [Fact]
        public void ModelDataRoundTrips()
        {
            ModelData model = new ModelData { Scale = 2f, Vertices = new System.Collections.Generic.List<ModelData.VertexRecord>() };
            for (int i = 0; i < 3; i++)
                model.Vertices.Add(new ModelData.VertexRecord { Index = i, Position = new Vector3(i, -i, 0.5f), Size = 1.5f, PackedBits = 0x30005 + i, Weight = 0.25f, Flags = (byte)i, Color = new Vector4(0.1f, 0.2f, 0.3f, 1) });
            MemoryStream stream = new MemoryStream();
            model.Serialize(new BinaryWriter(stream));
            // An 8-byte header plus 45 bytes per vertex; 45 is 4 + 12 + 4 + 4 + 4 + 1 + 16 for the
            // record's int, Vector3, float, int, float, byte and Vector4 fields.
            Assert.Equal(8 + 3 * 45, stream.Length);
            // The stream is rewound so Deserialize reads from the first byte.
            stream.Position = 0;
            ModelData read = new ModelData();
            read.Deserialize(new BinaryReader(stream), ModelData.Version);
            Assert.Equal(2f, read.Scale);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(model.Vertices[i].Position, read.Vertices[i].Position);
                Assert.Equal(model.Vertices[i].PackedBits, read.Vertices[i].PackedBits);
                Assert.Equal(model.Vertices[i].Color, read.Vertices[i].Color);
                Assert.Equal(model.Vertices[i].Flags, read.Vertices[i].Flags);
            }
        }
    }
}
