using System;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// A platform's camera solutions, passed to IGameCamera.RebuildSolution.
    /// </summary>
    [Serializable]
    public class PlatformCameraGroup
    {
    }

    /// <summary>
    /// The free-mode camera solutions, passed to IGameCamera.RebuildSolution.
    /// </summary>
    [Serializable]
    public class FreeModeCameraGroup
    {
    }
}
