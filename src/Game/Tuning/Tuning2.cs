/*
 * Plain data holder for an index with float minimum and maximum values.
 */
using Game.Tuning;
using System.Runtime.CompilerServices;

namespace Game.Tuning
{
    internal class Tuning2
    {
        public int Index;
        public float MinValue;
        public float MaxValue;
    }
}
