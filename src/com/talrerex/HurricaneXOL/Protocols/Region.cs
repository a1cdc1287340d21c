using System;
using Microsoft.Xna.Framework;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// An axis-aligned box between min and max, used for spawn and home areas.
    /// </summary>
    [Serializable]
    public struct Region
    {
        public Vector3 min;
        public Vector3 max;

        public Vector3 Center()
        {
            return (this.min + this.max) * 0.5f;
        }

        /// <summary>
        /// A uniformly random point inside the box.
        /// </summary>
        public Vector3 Random()
        {
            FastFunctions random = FastFunctions.Instance;
            return this.min + (this.max - this.min) * new Vector3(random.FastRand(), random.FastRand(), random.FastRand());
        }

        /// <summary>
        /// Clips the box [boxMin, boxMax] to this region; false, leaving them unchanged, when the
        /// two do not overlap.
        /// </summary>
        public bool Cross(ref Vector3 boxMin, ref Vector3 boxMax)
        {
            Vector3 low = Vector3.Max(this.min, boxMin);
            Vector3 high = Vector3.Min(this.max, boxMax);
            if (low.X > high.X || low.Y > high.Y || low.Z > high.Z)
            {
                return false;
            }
            boxMin = low;
            boxMax = high;
            return true;
        }
    }
}
