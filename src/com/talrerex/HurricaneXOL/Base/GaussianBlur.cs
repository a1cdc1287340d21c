/*
 * Builds the constant tables for a separable Gaussian blur and a 4x4 downscale. Weight and offset
 * arrays share one layout: the centre at index 0, positive taps at 1..half-1, and their mirrored
 * negatives after them, so entry i of each belongs to the same tap.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace com.talrerex.HurricaneXOL.Base
{
    public class GaussianBlur
    {
        public static readonly int GaussianFilterSize = 7;
        public static readonly float GaussianMultiplier = 1.0f;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static float GaussianDistribution(float x, float y, float rho)
        {
            // Gaussian of (x, y) with standard deviation rho. CalGaussianWeights rescales the
            // weights afterwards, so this leading factor does not affect their final values.
            float g = 1.0f / (float)Math.Sqrt(2.0f * 3.141592654f * rho * rho);
            g *= (float)Math.Exp(-(x*x+y*y) / (2.0f * rho*rho));
            return g;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CalGaussianWeights(Vector4[] weights, float fDeviation, float fMultiplier, int count)
        {
            int i;
            // Get a gaussian value and assign to the center
            float g = GaussianDistribution(0, 0, fDeviation);
            weights[0].X = weights[0].Y = weights[0].Z = weights[0].W = g;
            // For count 7, half is 4: indices 1..3 are computed and 4..6 copy 1..3.
            int half = count / 2 + 1; // half of the weights will be evaluate
            float totalWeight = g;
            // Calculate the weights, which are symmetric
            for (i = 1; i < half; ++i)
            {
                g = GaussianDistribution(i, 0, fDeviation);
                weights[i].X = weights[i].Y = weights[i].Z = weights[i].W = g;
                totalWeight += g;
            }
            for (i = half; i < count; ++i)
            {
                // Reuses the positive-side weight for the matching negative tap. For example,
                // index 4 takes index 1 when count is 7.
                weights[i] = weights[i + 1 - half];
                totalWeight += weights[i].X;
            }
            // normalize them
            fMultiplier /= totalWeight;
            for (i = 0; i < count; ++i)
            {
                weights[i] *= fMultiplier;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CalGaussianOffsets(int texSize, float[] offsets, int count)
        {
            int i;
            // Offsets are in texture coordinates, one texel being 1/texSize. For texSize 256 and
            // count 7 the offsets are 0, 1/256, 2/256, 3/256, -1/256, -2/256, -3/256.
            float tu = 1.0f / texSize;
            offsets[0] = 0;
            int half = count / 2 + 1; // half of the weights will be evaluate
            for (i = 1; i < half; ++i)
            {
                offsets[i] = i * tu;
            }
            for (i = half; i < count; ++i)
            {
                offsets[i] = -offsets[i + 1 - half];
            }
        }
        /// <summary>
        /// Fills 16 entries in row-major order, so avSampleOffsets needs at least 16 elements.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CalDownScale4x4Offsets(int width, int height, Vector4[] avSampleOffsets)
        {
                // Sample from the 16 surrounding points. Since bilinear filtering 
                // is being used, specify the texel centre for greater accuracy
                float tu = 1.0f / width;
                float tv = 1.0f / height;
                int step = 0;

                for (int y = 0; y < 4; y++)
                {
                    for (int x = 0; x < 4; x++)
                    {
                        // x - 1.5 gives -1.5, -0.5, 0.5, 1.5 texels, so the 4x4 taps are centred
                        // on the sample point. For width 64 the X offsets are -1.5/64 through
                        // 1.5/64.
                        avSampleOffsets[step].X = ((float)x - 1.5f) * tu;
                        avSampleOffsets[step].Y = ((float)y - 1.5f) * tv;
                        avSampleOffsets[step].Z = 0;
                        avSampleOffsets[step].W = 0;

                        step++;
                    }
                }
        }
    }
}
