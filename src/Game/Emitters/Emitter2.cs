/*
 * Plain data holder for an integer frequency and count plus a float speed.
 */
using Game.Emitters;
using System.Runtime.CompilerServices;

namespace Game.Emitters
{
    internal class Emitter2
    {
        public int Frequency;
        public int Count;
        public float Speed;
    }
}
