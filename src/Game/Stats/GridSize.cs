/*
 * Plain data holder for an integer width and height.
 */
using System.Runtime.CompilerServices;
using Game.Stats;

namespace Game.Stats
{
    internal class GridSize
    {
        public int Width;
        public int Height;
    }
}
