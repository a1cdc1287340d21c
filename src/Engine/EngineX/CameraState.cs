using Microsoft.Xna.Framework;

namespace Engine.EngineX
{
    /// <summary>
    /// A snapshot of the game camera: eye, view direction, up, projection, field of view and
    /// aspect ratio.
    /// </summary>
    public struct CameraState
    {
        public Vector3 eye;
        public Vector3 dir;
        public Vector3 up;
        public Matrix proj;
        public float fovy;
        public float aspect;
    }
}
