using System;

namespace Engine.Base
{
    /// <summary>
    /// Shared random numbers (a running generator and a pure one keyed by seed) and trigonometry.
    /// </summary>
    public class FastFunctions
    {
        public static readonly FastFunctions Instance = new FastFunctions();

        private readonly System.Random random = new System.Random();

        /// <summary>
        /// In [0, 1).
        /// </summary>
        public float FastRand()
        {
            return (float)this.random.NextDouble();
        }

        /// <summary>
        /// A pure function of the seed in [0, 1], so a particle gets the same value every tick.
        /// </summary>
        public float FastRand(int seed)
        {
            // Integer hash of the seed (any sign); the low 24 bits give the value.
            uint x = unchecked((uint)seed * 0x9E3779B1u);
            x ^= x >> 15;
            x = unchecked(x * 0x85EBCA77u);
            x ^= x >> 13;
            return (x & 0xFFFFFF) / (float)0xFFFFFF;
        }

        /// <summary>
        /// Never negative, since callers take it modulo a count.
        /// </summary>
        public int FastRandInt()
        {
            return this.random.Next();
        }

        /// <summary>
        /// A normal sample with mean 0 and the given deviation (Box-Muller).
        /// </summary>
        public float NRandf(float sigma)
        {
            double u1 = 1.0 - this.random.NextDouble();
            double u2 = this.random.NextDouble();
            return sigma * (float)(Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2.0 * Math.PI * u2));
        }

        public float FastSin(float radians)
        {
            return MathF.Sin(radians);
        }

        public float FastCos(float radians)
        {
            return MathF.Cos(radians);
        }

        public static float FastAtan2(float y, float x)
        {
            return MathF.Atan2(y, x);
        }
    }
}
