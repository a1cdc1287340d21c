namespace Engine.Device
{
    /// <summary>
    /// The depth and stencil settings a particle pool template draws with.
    /// </summary>
    public class RenderStateManager
    {
        /// <summary>
        /// Depth test and depth write switches.
        /// </summary>
        public class DepthState
        {
            public bool depthEnable;
            public bool depthWriteEnable;
        }

        /// <summary>
        /// A stencil test; None tests nothing.
        /// </summary>
        public class StencilState
        {
            public static readonly StencilState None = new StencilState();
        }
    }
}
