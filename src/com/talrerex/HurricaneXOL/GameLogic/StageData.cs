using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Protocols;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// A level's ground: its platforms with their walls and path points, the path segments
    /// between the points, and the stage bounds.
    /// </summary>
    [Serializable]
    public class StageData
    {
        /// <summary>
        /// A wall from start to end; its open side is to the left going from start to end.
        /// </summary>
        [Serializable]
        public class Barrier
        {
            public Vector2 start;
            public Vector2 end;

            /// <summary>
            /// The wall's line, its normal pointing to the open side.
            /// </summary>
            [XmlIgnore]
            public Plane2D plane
            {
                get
                {
                    Vector2 direction = Vector2.Normalize(this.end - this.start);
                    Plane2D result;
                    result.N = new Vector2(-direction.Y, direction.X);
                    result.D = -Vector2.Dot(result.N, this.start);
                    return result;
                }
            }
        }

        /// <summary>
        /// A node of the AI path graph.
        /// </summary>
        [Serializable]
        public class PathPoint
        {
            public Guid id;
            public Vector3 position0;

            [XmlIgnore]
            public Platform platform;
            [XmlIgnore]
            public List<PathSegment> outgoingArcs = new List<PathSegment>();
            [XmlIgnore]
            public List<PathSegment> incomingArcs = new List<PathSegment>();
        }

        /// <summary>
        /// A path between two points; segments of a named group open and close together.
        /// </summary>
        [Serializable]
        public class PathSegment
        {
            public Guid startPoint;
            public Guid endPoint;
            public float weight = 1f;
            public bool bidir;
            public string group;

            [XmlIgnore]
            public object Tag;
            [XmlIgnore]
            public object Tag0;
            [XmlIgnore]
            public PathPoint startPathPoint;
            [XmlIgnore]
            public PathPoint endPathPoint;

            [XmlIgnore]
            public string Group
            {
                get { return this.group; }
            }
        }

        /// <summary>
        /// A floor at one height with its gravity, walls and path points.
        /// </summary>
        [Serializable]
        public class Platform
        {
            public string name;
            public float baseHeight;
            public float Gravity = 20f;
            public Barrier[] barriers = new Barrier[0];
            public PathPoint[] pathPoints;

            public int CollisionTest(Vector2 from, ref Vector2 delta)
            {
                return CollisionTest(from, ref delta, 0f);
            }

            /// <summary>
            /// Moves a circle of the radius from "from" by delta. When it would reach a wall from
            /// the open side, delta is cut where it touches the first such wall and that wall's
            /// index returned; -1 when the way is clear.
            /// </summary>
            public int CollisionTest(Vector2 from, ref Vector2 delta, float radius)
            {
                int hit = -1;
                float nearest = 1f;
                for (int i = 0; i < this.barriers.Length; i++)
                {
                    Barrier barrier = this.barriers[i];
                    Plane2D plane = barrier.plane;
                    float before = plane.DotCoordinate(from) - radius;
                    float after = plane.DotCoordinate(from + delta) - radius;
                    if (before < 0f || after >= 0f)
                    {
                        continue;
                    }
                    float t = before / (before - after);
                    // The touching point must lie along the wall, widened by the radius.
                    Vector2 along = barrier.end - barrier.start;
                    float position = Vector2.Dot(from + delta * t - barrier.start, Vector2.Normalize(along));
                    if (t < nearest && position >= -radius && position <= along.Length() + radius)
                    {
                        nearest = t;
                        hit = i;
                    }
                }
                if (hit >= 0)
                {
                    delta *= nearest;
                }
                return hit;
            }
        }

        public Platform[] platforms = new Platform[0];
        public PathSegment[] scenePath;
        public Region dataProp;

        /// <summary>
        /// The index of the platform with that name, or -1.
        /// </summary>
        public int GetPlatformIndex(string name)
        {
            return Array.FindIndex(this.platforms, platform => platform.name == name);
        }
    }
}
