namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Enumaeration of game camera's mode.
    /// </summary>
    public enum GameCameraMode
    {
        /// <summary>
        /// Camera state is controlled by user manually without automatic behavior.
        /// </summary>
        Manual = 0,

        /// <summary>
        /// Camera state is controlled through animation data for Cinematic purpose.
        /// </summary>
        Scene,

        /// <summary>
        /// Follow desired target and avoid blocking by arena and UI.
        /// </summary>
        Default,

        /// <summary>
        /// pan target and zoom target. dim all trace camera. (base default camera)
        /// </summary>
        Fight,

        /// <summary>
        /// pan target only.
        /// </summary>
        FightX,

        /// <summary>
        /// zoom target only.
        /// </summary>
        FightY,

        /// <summary>
        /// pan around center point.
        /// </summary>
        Circle,

        /// <summary>
        /// pan around center point. look down
        /// </summary>
        CircleLookDown,

        /// <summary>
        /// pan around center point. look up
        /// </summary>
        CircleLookUp,

        /// <summary>
        /// pan around center point. wide
        /// </summary>
        CircleWideScreen,

        /// <summary>
        /// pan target and zoom target.Constant fovy.(base fight camera)
        /// </summary>
        FightWide,

        /// <summary>
        /// Camera state is controlled through 3d data.
        /// </summary>
        Trace,

        /// <summary>
        /// Camera state is controlled through animation data for Director purpose.
        /// </summary>
        Director,

        /// <summary>
        /// Dual has no description. Its value sits between Director and Free, so inserting members
        /// before it shifts those values.
        /// </summary>
        Dual,
        /// <summary>
        /// Camera state is controlled through Actual Height.
        /// </summary>
        Free,
        /// <summary>
        /// FixedMP pairs with IGameCamera.SetFixedMpSolution, which supplies its solution names.
        /// </summary>
        FixedMP        
    }

}
