using Microsoft.Xna.Framework;

namespace Engine.Animation
{
    /// <summary>
    /// Rotation keys and the interpolation between neighbouring keys that a subclass defines.
    /// </summary>
    public abstract class InterpolationQuaternion
    {
        public Quaternion[] Keys;

        protected InterpolationQuaternion(int keyNum)
        {
            this.Keys = new Quaternion[keyNum];
        }

        protected InterpolationQuaternion(Quaternion[] source)
        {
            this.Keys = source;
        }

        public abstract void CalcCoefficients();

        /// <summary>
        /// Blends Keys[key0] and Keys[key0 + 1] at t in 0..1.
        /// </summary>
        public abstract void Interpolate(ref Quaternion result, float t, int key0);
    }
}
