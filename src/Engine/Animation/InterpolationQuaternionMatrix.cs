/*
 * Interpolates between consecutive quaternion keys using one coefficient set per pair of
 * neighbouring keys. CalcCoefficients must run after the keys are set and before Interpolate,
 * because each segment's coefficients start at zero and would otherwise give a zero quaternion.
 */
using Microsoft.Xna.Framework;

namespace Engine.Animation
{
    public class InterpolationQuaternionMatrix : InterpolationQuaternion
    {
        public InterpolationQuaternionMatrix(int keyNum)
            : base(keyNum)
        {
            // One segment per pair of neighbouring keys, so keyNum keys give keyNum - 1 segments.
            slerp = new SlerpMatrix[keyNum - 1];
        }

        public InterpolationQuaternionMatrix(Quaternion[] source)
            : base(source)
        {
            // With zero or one key there is no pair to blend, so the array is empty and
            // CalcCoefficients does nothing.
            if (source.Length > 1)
            {
                slerp = new SlerpMatrix[source.Length - 1];
            }
            else
            {
                slerp = new SlerpMatrix[0];
            }
        }

        public override void CalcCoefficients()
        {
            for (int n = 0; n < slerp.Length; n++)
            {
                slerp[n].Initialize(ref Keys[n], ref Keys[n + 1]);
            }
        }

        public override void Interpolate(ref Quaternion result, float t, int key0)
        {
            slerp[key0].Interpolate(out result, t, ref Keys[key0], ref Keys[key0 + 1]);
        }

        SlerpMatrix[] slerp;

        public struct SlerpMatrix
        {
            public static SlerpMatrix Slerp = new SlerpMatrix();

            float sign, coeff, tangent0, tangent1, tangent2, tangent3;

            public void Initialize(ref Quaternion a, ref Quaternion b)
            {
                float cosom = Quaternion.Dot(a, b); //shortest arc
                // A negative dot product puts b on the far hemisphere; sign later negates b's
                // weight so the blend takes the shorter arc, and cosom stays non-negative for the
                // polynomials.
                if (cosom < 0.0f) { sign = -1.0f; cosom = -cosom; }
                else { sign = 1.0f; }
                coeff = 1.0f / (cosom + 1.0f);
                tangent0 = 1.5709944f + (0.56429297f + (-0.17836577f + 0.043199494f * cosom) * cosom) * cosom;
                tangent1 = -0.6461396f + (0.5945658f + (0.08610324f + -0.03465123f * cosom) * cosom) * cosom;
                tangent2 = 0.07949824f + (-0.1730437f + (0.107927956f + -0.014393978f * cosom) * cosom) * cosom;
                tangent3 = -0.004354103f + (0.014189627f + (-0.015671898f + 0.0058487062f * cosom) * cosom) * cosom;
            }

            public void Interpolate(out Quaternion result, float t, ref Quaternion a, ref Quaternion b)
            {
                //approximates Quaternion.Slerp(a, b, t) in a different formulation
                float onemt = 1.0f - t, tsq = t * t, onemtsq = onemt * onemt;
                // Example: for a equal to a unit b, cosom is 1, coeff is 0.5 and the four tangents
                // sum to about 2, so t = 0 gives w0 about 1 and w1 = 0, returning a.
                float w0 = (tangent0 + (tangent1 + (tangent2 + tangent3 * onemtsq) * onemtsq) * onemtsq) * onemt * coeff;
                float w1 = (tangent0 + (tangent1 + (tangent2 + tangent3 * tsq) * tsq) * tsq) * t * coeff * sign;
                result = new Quaternion(a.X * w0 + b.X * w1, a.Y * w0 + b.Y * w1, a.Z * w0 + b.Z * w1, a.W * w0 + b.W * w1);
            }
        }
    }
}
