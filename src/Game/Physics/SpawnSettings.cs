/*
 * Plain data holder for a spawn count, an integer interval and a float lifetime.
 */
using System.Runtime.CompilerServices;
using Game.Physics;

namespace Game.Physics
{
    internal class SpawnSettings
    {
        public int Count;
        public int Interval;
        public float Lifetime;
    }
}
