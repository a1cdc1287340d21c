using sMdyB8D04I11LGrADuy;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace sMdyB8D04I11LGrADuy
{
    /// <summary>
    /// An indexed list of 2D points.
    /// </summary>
    internal class PointSet
    {
        public int Index;
        public List<Vector2> Points;
    }
}
