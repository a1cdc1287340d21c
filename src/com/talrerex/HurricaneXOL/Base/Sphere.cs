using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Base
{
    /// <summary>
    /// A bounding sphere that lights report and test against.
    /// </summary>
    public struct Sphere
    {
        public Vector3 Center;
        public float Radius;
    }
}
