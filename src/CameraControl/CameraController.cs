using com.talrerex.HurricaneXOL.Protocols;

namespace CameraControl
{
    /// <summary>
    /// Represents a way of viewing the game.
    /// </summary>
    internal class CameraController
    {
        /// <summary>
        /// The camera's view mode.
        /// </summary>
        private GameCameraMode viewMode;
        /// <summary>
        /// The camera's depth.
        /// </summary>
        private int depth;
        /// <summary>
        /// The time it takes for the camera to fade in.
        /// </summary>
        private int fadeInTime;
        /// <summary>
        /// Gets the view mode.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public GameCameraMode GetCameraMode()
        {
            return viewMode;
        }
        /// <summary>
        /// Sets the view mode.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public void SetCameraMode(GameCameraMode value)
        {
            // The value is stored without checking, so an integer cast to GameCameraMode that
            // matches no named member is kept as well.
            viewMode = value;
        }
        /// <summary>
        /// Gets the depth.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public int GetDepth()
        {
            return depth;
        }
        /// <summary>
        /// Sets the depth.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public void SetDepth(int value)
        {
            // Any int is stored unchanged, including zero and negative values; no range is
            // enforced here.
            depth = value;
        }
        /// <summary>
        /// Gets the fade in time for the camera.
        /// </summary>
        public int FadeInTime
        {
            // DebuggerStepThrough cannot be applied to a property, so it is placed on each
            // accessor to make the debugger step over both.
            [System.Diagnostics.DebuggerStepThrough]
            get { return fadeInTime; }
            // As with depth, any int is accepted.
            [System.Diagnostics.DebuggerStepThrough]
            set { fadeInTime = value; }
        }
    }
}
