using System;
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// A line on the ground plane: points p with Dot(N, p) + D = 0; N is the unit normal.
    /// </summary>
    [Serializable]
    public struct Plane2D
    {
        public Vector2 N;
        public float D;

        public float DotCoordinate(Vector2 point)
        {
            return Vector2.Dot(this.N, point) + this.D;
        }
    }
}
