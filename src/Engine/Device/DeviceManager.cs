using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Engine.Device
{
    /// <summary>
    /// The engine's graphics device owner: its buffer managers, a declaration cache, the render-target
    /// size, and the drawing of a mesh binding; lights upload their constants through it.
    /// </summary>
    public class DeviceManager
    {
        private readonly Dictionary<VertexElementArray, VertexDeclaration> declarations = new Dictionary<VertexElementArray, VertexDeclaration>();
        private readonly Dictionary<Tuple<VertexDeclaration, int>, VertexDeclaration> stridedDeclarations = new Dictionary<Tuple<VertexDeclaration, int>, VertexDeclaration>();

        public DeviceManager(GraphicsDevice graphicsDevice)
        {
            this.GraphicsDevice = graphicsDevice;
            this.VertexBufferManager = new VertexBufferManager();
            this.IndexBufferManager = new IndexBufferManager();
            this.RenderTargetManager = new RenderTargetManager(graphicsDevice);
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public VertexBufferManager VertexBufferManager { get; private set; }
        public IndexBufferManager IndexBufferManager { get; private set; }
        public RenderTargetManager RenderTargetManager { get; private set; }

        /// <summary>
        /// One declaration per element array, with the stride the elements span.
        /// </summary>
        public VertexDeclaration GetVertexDeclaration(VertexElementArray elements)
        {
            VertexDeclaration declaration;
            if (!this.declarations.TryGetValue(elements, out declaration))
            {
                declaration = new VertexDeclaration(elements.data);
                this.declarations.Add(elements, declaration);
            }
            return declaration;
        }

        /// <summary>
        /// The declaration's elements with the stride the segment was written at: MonoGame takes the
        /// stride from the buffer's declaration, where XNA 3.1 took it when binding the stream.
        /// </summary>
        public VertexDeclaration GetVertexDeclaration(VertexDeclaration declaration, int stride)
        {
            if (declaration.VertexStride == stride)
                return declaration;
            Tuple<VertexDeclaration, int> key = Tuple.Create(declaration, stride);
            VertexDeclaration strided;
            if (!this.stridedDeclarations.TryGetValue(key, out strided))
            {
                strided = new VertexDeclaration(stride, declaration.GetVertexElements());
                this.stridedDeclarations.Add(key, strided);
            }
            return strided;
        }

        /// <summary>
        /// Binds stream 0 and the indices and draws the binding with the effect pass the caller applied;
        /// without indices the vertices are drawn in order.
        /// </summary>
        public void DrawMeshBinding(MeshBindingData mbd)
        {
            IVertexSegment stream = mbd.vertStreams[0];
            VertexDeclaration declaration = this.GetVertexDeclaration(mbd.decl, stream.Stride);
            this.GraphicsDevice.SetVertexBuffer(stream.GetVertexBuffer(this.GraphicsDevice, declaration));
            if (mbd.indices == null)
            {
                this.GraphicsDevice.DrawPrimitives(mbd.primitiveType, 0, mbd.primitiveNum);
                return;
            }
            this.GraphicsDevice.Indices = mbd.indices.GetIndexBuffer(this.GraphicsDevice);
            this.GraphicsDevice.DrawIndexedPrimitives(mbd.primitiveType, 0, 0, mbd.primitiveNum);
        }

        /// <summary>
        /// What an uploader binds for one mesh: layout, vertex streams, indices and counts.
        /// </summary>
        public class MeshBindingData
        {
            public PrimitiveType primitiveType;
            public int primitiveNum;
            public int vertsNum;
            public VertexDeclaration decl;
            public int vertStreamCount;
            public IVertexSegment[] vertStreams = new IVertexSegment[1];
            public IndexSegment indices;

            public void Clear()
            {
                this.primitiveNum = 0;
                this.vertsNum = 0;
                this.decl = null;
                Array.Clear(this.vertStreams, 0, this.vertStreams.Length);
                this.vertStreamCount = 0;
                this.indices = null;
            }

            public void SetStream(int index, IVertexSegment segment)
            {
                if (index >= this.vertStreams.Length)
                    Array.Resize(ref this.vertStreams, index + 1);
                this.vertStreams[index] = segment;
                this.vertStreamCount = Math.Max(this.vertStreamCount, index + 1);
            }
        }
    }
}
