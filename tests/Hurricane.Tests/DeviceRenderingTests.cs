/*
 * Covers the rendering layer: batch upload of a static mesh into device buffers and drawing it,
 * software and CPU skinning of a two-vertex test mesh, render-task sort order, lightmap reference
 * bookkeeping and scene-graph parenting. Placed in the GraphicsDevice collection, it does not run
 * in parallel with other tests of that collection. Only the batch test creates a real device; the
 * skinning test builds its DeviceManager with null.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using Engine.Base;
using Engine.Device;
using Engine.Scene;
using Skinning;

namespace Hurricane.Tests
{
    [Collection("GraphicsDevice")]
    public class DeviceRenderingTests
    {
        /// <summary>
        /// A RenderTask with a name, so the sorted order can be checked by name.
        /// </summary>
        private class KeyedTask : RenderTask
        {
            public readonly string Name;

            public KeyedTask(string name, Material2 mtl, float dist, int layer, int pass, RenderType type)
            {
                this.Name = name;
                this.Init(mtl, dist, layer, pass, type, 0, Material2.ContextType.Default, null);
            }
        }

        /// <summary>
        /// Copies the floats' raw bytes, four per value, in the machine's byte order.
        /// </summary>
        private static byte[] Floats(params float[] values)
        {
            byte[] bytes = new byte[values.Length * 4];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        private static Vector3 ReadVector(byte[] data, int offset)
        {
            return new Vector3(BitConverter.ToSingle(data, offset), BitConverter.ToSingle(data, offset + 4), BitConverter.ToSingle(data, offset + 8));
        }

        /// <summary>
        /// Passes within a distance of 1e-4, and the failure message shows both vectors.
        /// </summary>
        private static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " != " + actual);
        }

        // Two vertices at (2,0,0) with normal (1,0,0); skin bone 0 stays, skin bone 1 turns 90 degrees about Z
        // after its inverse bind (-1,0,0): (2,0,0) goes to (0,1,0), and then 10 along X.
        private static SkinMesh TwoBoneMesh(int linkNum, SkinLink[] links, SkinVert[] verts)
        {
            VertexDescSet descs = new VertexDescSet(new[]
            {
                new VertexDesc(VertexDataType.FLOAT3, VertexDataSemantic.POSITION, 0),
                new VertexDesc(VertexDataType.FLOAT3, VertexDataSemantic.NORMAL, 0)
            });
            // One line between two vertices, both at (2,0,0), each with 24 bytes of position and
            // normal.
            return new SkinMesh
            {
                PrimitiveType = PrimitiveType.LineList, PrimitiveNum = 1, VertsNum = 2, VertexDescs = descs,
                Channels = new[] { new VertexChannel(Floats(2, 0, 0, 2, 0, 0), 12), new VertexChannel(Floats(1, 0, 0, 1, 0, 0), 12) },
                Indices = new ushort[] { 0, 1 },
                LinkNum = linkNum, SkinLinks = links, SkinVerts = verts,
                SkinBones = new[] { new SkinBone { initInvTM = Matrix.Identity }, new SkinBone { initInvTM = Matrix.CreateTranslation(-1, 0, 0) } }
            };
        }

        /// <summary>
        /// (1,0,0) turns to (0,1,0), then moves to (10,1,0); the normal (1,0,0) only turns,
        /// becoming (0,1,0).
        /// </summary>
        private static readonly Matrix MovedBone = Matrix.CreateRotationZ(MathHelper.PiOver2) * Matrix.CreateTranslation(10, 0, 0);

        [Fact]
        public void StaticBatchCopiesMeshAndDraws()
        {
            Microsoft.Xna.Framework.Game game = new Microsoft.Xna.Framework.Game();
            GraphicsDeviceManager gdm = new GraphicsDeviceManager(game);
            ((IGraphicsDeviceManager)gdm).CreateDevice();
            try
            {
                GraphicsDevice gd = game.GraphicsDevice;
                DeviceManager devMgr = new DeviceManager(gd);
                Mesh quad = new Mesh
                {
                    PrimitiveType = PrimitiveType.TriangleList, PrimitiveNum = 2, VertsNum = 4,
                    VertexDescs = new VertexDescSet(new[]
                    {
                        new VertexDesc(VertexDataType.FLOAT3, VertexDataSemantic.POSITION, 0),
                        new VertexDesc(VertexDataType.COLOR, VertexDataSemantic.COLOR, 0)
                    }),
                    Channels = new[]
                    {
                        new VertexChannel(Floats(-1, -1, 0, 1, -1, 0, 1, 1, 0, -1, 1, 0), 12),
                        new VertexChannel(new byte[] { 255, 0, 0, 255, 255, 0, 0, 255, 255, 0, 0, 255, 255, 0, 0, 255 }, 4)
                    },
                    Indices = new ushort[] { 0, 1, 2, 0, 2, 3 }
                };
                ShaderSimpleMeshBatchUploader uploader = new ShaderSimpleMeshBatchUploader(devMgr, 16);
                DeviceManager.MeshBindingData mbd = new DeviceManager.MeshBindingData();
                // Three copies of the 4-vertex, 2-triangle quad give 12 vertices and 6 triangles.
                uploader.Upload(mbd, quad, 3, 7);

                Assert.Equal(12, mbd.vertsNum);
                Assert.Equal(6, mbd.primitiveNum);
                byte[] vertices = mbd.vertStreams[0].Lock();
                Assert.Equal(32, mbd.vertStreams[0].Stride);
                Assert.Equal(12 * 32, vertices.Length);
                for (int copy = 0; copy < 3; copy++)
                {
                    // 12 position bytes, 4 color bytes, then the instance id.
                    Assert.Equal((float)copy, BitConverter.ToSingle(vertices, (copy * 4 + 3) * 32 + 16));
                    // Vertex 3 of every copy stays at (-1,1,0), so the copies share positions and
                    // differ only by instance id.
                    AssertNear(new Vector3(-1, 1, 0), ReadVector(vertices, (copy * 4 + 3) * 32));
                }
                // Copy k's indices are the quad's indices plus 4k.
                Assert.Equal(new ushort[] { 0, 1, 2, 0, 2, 3, 4, 5, 6, 4, 6, 7, 8, 9, 10, 8, 10, 11 }, mbd.indices.Lock());

                // Same group: the kept segment is reused as it is; after invalidation it is written anew.
                vertices[0] = 99;
                DeviceManager.MeshBindingData again = new DeviceManager.MeshBindingData();
                uploader.Upload(again, quad, 3, 7);
                // A second upload with the same arguments gets the same stream, and the 99 written
                // into it is still there, so nothing was rewritten.
                Assert.Same(mbd.vertStreams[0], again.vertStreams[0]);
                Assert.Equal(99, vertices[0]);
                devMgr.VertexBufferManager.InvalidateAllSegments();
                devMgr.IndexBufferManager.InvalidateAllSegments();
                Assert.False(mbd.vertStreams[0].IsValid());
                Assert.False(mbd.indices.IsValid());
                // After both managers invalidate their segments, a new stream is written. Its
                // first byte is again 0, the first little-endian byte of -1f.
                uploader.Upload(mbd, quad, 3, 7);
                Assert.NotSame(again.vertStreams[0], mbd.vertStreams[0]);
                Assert.Equal(0, mbd.vertStreams[0].Lock()[0]);

                // BasicEffect's default matrices leave the quad spanning the whole clip space, and
                // culling is off, so all 16 pixels must turn red.
                RenderTarget2D target = new RenderTarget2D(gd, 4, 4);
                gd.SetRenderTarget(target);
                gd.Clear(Color.Black);
                gd.RasterizerState = RasterizerState.CullNone;
                BasicEffect effect = new BasicEffect(gd) { VertexColorEnabled = true };
                effect.CurrentTechnique.Passes[0].Apply();
                devMgr.DrawMeshBinding(mbd);
                gd.SetRenderTarget(null);
                Color[] pixels = new Color[16];
                target.GetData(pixels);
                Assert.All(pixels, pixel => Assert.Equal(Color.Red, pixel));
            }
            finally
            {
                game.Dispose();
            }
        }

        [Fact]
        public void SkinUploadFollowsMovedBoneByWeights()
        {
            // The skin's bone 0 is skeleton bone 2, its bone 1 (the moved one) is skeleton bone 0.
            SkinLink[] links =
            {
                new SkinLink { index = 0, weight = 0.5f }, new SkinLink { index = 1, weight = 0.5f },
                new SkinLink { index = 0, weight = 0f }, new SkinLink { index = 1, weight = 1f }
            };
            SkinMesh mesh = TwoBoneMesh(2, links, null);
            // inverseIndices maps skeleton bones back to skin bones: 0 to 1, 1 to none, 2 to 0.
            // The (50,50,50) bone must leave no mark.
            BindingInfo binding = new BindingInfo { inverseIndices = new[] { 1, -1, 0 }, bindingData = new[] { 2, 0 } };
            Matrix[] skeleton = { MovedBone, Matrix.CreateTranslation(50, 50, 50), Matrix.Identity };
            DeviceManager devMgr = new DeviceManager(null);
            DeviceManager.MeshBindingData mbd = new DeviceManager.MeshBindingData();
            new SoftwareSkinMeshUploader(devMgr, 16).Upload(mbd, mesh, binding, skeleton, 3);

            byte[] vertices = mbd.vertStreams[0].Lock();
            Assert.Equal(32, mbd.vertStreams[0].Stride);
            // Vertex 0 is half still and half moved: (2,0,0)/2 + (10,1,0)/2 = (6,0.5,0), and its
            // normal is (1,0,0)/2 + (0,1,0)/2 = (0.5,0.5,0).
            AssertNear(new Vector3(6, 0.5f, 0), ReadVector(vertices, 0));
            AssertNear(new Vector3(0.5f, 0.5f, 0), ReadVector(vertices, 12));
            // Vertex 1 is fully moved and starts at byte 32, the stream's stride.
            AssertNear(new Vector3(10, 1, 0), ReadVector(vertices, 32));
            AssertNear(new Vector3(0, 1, 0), ReadVector(vertices, 44));
            Assert.Equal(new ushort[] { 0, 1 }, mbd.indices.Lock());
        }

        [Fact]
        public void CpuSkinWeightsPositionsForEachLinkLayout()
        {
            // Fills per-bone matrices from the two poses using an identity bone map, then writes
            // only positions (12-byte stride from offset 0) into a 24-byte buffer.
            Func<SkinMesh, Vector3[]> skin = mesh =>
            {
                int[] map = { 0, 1 };
                Matrix[] result = new Matrix[2];
                byte[] output = new byte[24];
                ISkinCalculator calculator = mesh.SkinCalculator;
                calculator.ApplyInvMatrix(result, new[] { Matrix.Identity, MovedBone }, 2, map);
                calculator.TransformCoordinates(new VertexStreamWriter(output), 12, 0, result, map);
                return new[] { ReadVector(output, 0), ReadVector(output, 12) };
            };
            SkinLink still = new SkinLink { index = 0, weight = 1f };
            SkinLink moved = new SkinLink { index = 1, weight = 1f };
            SkinLink half = new SkinLink { index = 1, weight = 0.5f };
            SkinLink halfStill = new SkinLink { index = 0, weight = 0.5f };

            // With one link per vertex, vertex 0 follows the still bone and vertex 1 the moved
            // one.
            Vector3[] one = skin(TwoBoneMesh(1, new[] { still, moved }, null));
            AssertNear(new Vector3(2, 0, 0), one[0]);
            AssertNear(new Vector3(10, 1, 0), one[1]);

            // With two links per vertex, vertex 0 gets (6,0.5,0), and vertex 1's weight-0 moved
            // link adds nothing, leaving (2,0,0).
            Vector3[] two = skin(TwoBoneMesh(2, new[] { halfStill, half, still, new SkinLink { index = 1, weight = 0f } }, null));
            AssertNear(new Vector3(6, 0.5f, 0), two[0]);
            AssertNear(new Vector3(2, 0, 0), two[1]);

            // Per-vertex ranges: vertex 0 has three links, vertex 1 the one moved link before them.
            SkinVert[] ranges = { new SkinVert { firstLink = 1, linkNum = 3 }, new SkinVert { firstLink = 0, linkNum = 1 } };
            // Vertex 0 sums 0.5×(2,0,0) + 0.25×(10,1,0) + 0.25×(2,0,0) = (4,0.25,0).
            Vector3[] variable = skin(TwoBoneMesh(0, new[] { moved, halfStill, new SkinLink { index = 1, weight = 0.25f }, new SkinLink { index = 0, weight = 0.25f } }, ranges));
            AssertNear(new Vector3(4, 0.25f, 0), variable[0]);
            AssertNear(new Vector3(10, 1, 0), variable[1]);
        }

        [Fact]
        public void RenderKeysSortOpaqueByKeyAndTranslucentFarToNear()
        {
            Material2 first = new Material2();
            Material2 second = new Material2();
            Material2 glass = new Material2 { IsTranslucent = true };
            List<RenderTask> tasks = new List<RenderTask>
            {
                new KeyedTask("near glass", glass, 1f, 0, 0, RenderTask.RenderType.StaticMesh),
                new KeyedTask("layer 1", first, 0f, 1, 0, RenderTask.RenderType.StaticMesh),
                new KeyedTask("skin", first, 0f, 0, 0, RenderTask.RenderType.SkinMesh),
                new KeyedTask("second material", second, 0f, 0, 0, RenderTask.RenderType.StaticMesh),
                new KeyedTask("pass 1", first, 0f, 0, 1, RenderTask.RenderType.StaticMesh),
                new KeyedTask("far glass", glass, 5f, 0, 0, RenderTask.RenderType.StaticMesh),
                new KeyedTask("pass 0", first, 0f, 0, 0, RenderTask.RenderType.StaticMesh)
            };
            // Opaque tasks come first, ordered by pass, then material, then mesh type, then layer;
            // the glass tasks come last, farthest first.
            tasks.Sort();
            Assert.Equal(new[] { "pass 0", "pass 1", "second material", "skin", "layer 1", "far glass", "near glass" }, tasks.ConvertAll(task => ((KeyedTask)task).Name));
            // The translucent keys carry 8 in their top four bits, and both glass tasks still
            // count as one batch despite their distances.
            Assert.Equal(8UL, tasks[5].Key.longKey >> 60);
            Assert.True(tasks[5].Key.IsSameBatch(tasks[6].Key));
        }

        [Fact]
        public void LightmapsGroupIndicesAndAnswerByID()
        {
            LightmapReferenceCollector collector = new LightmapReferenceCollector();
            // Lightmap 0 gets one index and lightmap 1 gets five (10 to 14), read back by lightmap
            // and position.
            collector.SetLightmapCount(2);
            collector.AddIndex(0, 3);
            for (int i = 0; i < 5; i++)
                collector.AddIndex(1, 10 + i);
            Assert.Equal(2, collector.LightMapCount);
            Assert.Equal(1, collector.GetLightmapReferenceCount(0));
            Assert.Equal(3, collector.GetLightmapReference(0, 0));
            Assert.Equal(5, collector.GetLightmapReferenceCount(1));
            Assert.Equal(14, collector.GetLightmapReference(1, 4));

            // More lightmaps than the first 16 slots; every count starts again from zero.
            collector.SetLightmapCount(20);
            collector.AddIndex(19, 8);
            Assert.Equal(0, collector.GetLightmapReferenceCount(1));
            Assert.Equal(8, collector.GetLightmapReference(19, 0));

            using (SimpleLightmapRepository repository = new SimpleLightmapRepository(2, new GameServiceContainer()))
            {
                Assert.Equal(2, repository.GetLightmapCount());
                // A negative ID gives null; the using block disposes the repository afterward.
                Assert.Null(repository.GetLightmap(-1));
            }
        }

        [Fact]
        public void AttachedChildFollowsParentUntilDetached()
        {
            SceneGraph scene = new SceneGraph();
            RenderableActor parent = new RenderableActor();
            RenderableActor child = new RenderableActor();
            Matrix local = Matrix.CreateRotationZ(0.5f) * Matrix.CreateTranslation(1, 2, 3);
            Matrix parentTransform = Matrix.CreateScale(2f) * Matrix.CreateTranslation(10, 0, 0);
            parent.SetLocalTransform(parentTransform);
            parent.AttachTo(scene.RootActor, -1);
            child.SetLocalTransform(local);
            child.AttachTo(parent, -1);

            // The child's global transform is its local transform followed by the parent's.
            Assert.Equal(local * parentTransform, child.GetGlobalTransform());
            Assert.True(child.IsDescendantOf(scene.RootActor));
            parentTransform = Matrix.CreateTranslation(0, 5, 0);
            // Changing only the parent's local transform changes the child's global transform too.
            parent.SetLocalTransform(parentTransform);
            Assert.Equal(local * parentTransform, child.GetGlobalTransform());

            child.DetachFromParent();
            // Once detached, the global transform equals the local transform and the parent has no
            // children. A second detach is allowed and leaves no parent.
            Assert.Equal(local, child.GetGlobalTransform());
            Assert.Equal(0, parent.GetChildNum());
            child.DetachFromParent();
            Assert.Null(child.GetParent());
        }
    }
}
