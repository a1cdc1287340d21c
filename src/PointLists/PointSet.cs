/*
 * Plain data holder pairing an integer index with a list of 2D points.
 */
using PointLists;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PointLists
{
    internal class PointSet
    {
        public int Index;
        public List<Vector2> Points;
    }
}
