using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Protocols;

namespace PathGraphs
{
    /// <summary>
    /// The arena's path finder: the AI path graph's nodes (points by id, tagged by platform) and
    /// the weighted arcs between them, each passable or closed.
    /// </summary>
    internal class PathFinder : IPathFinder
    {
        /// <summary>
        /// A point of the graph.
        /// </summary>
        public class Node
        {
            public Guid Id;
            public Vector3 Position;
            public int Tag;
        }

        /// <summary>
        /// A one-way arc; its ID is its index in the finder.
        /// </summary>
        public class Arc : IArc
        {
            public Guid From;
            public Guid To;
            public float Weight;

            public int ID { get; set; }

            public object Tag { get; set; }

            public bool Passable { get; set; } = true;
        }

        public readonly Dictionary<Guid, Node> Nodes = new Dictionary<Guid, Node>();
        public readonly List<Arc> Arcs = new List<Arc>();

        public void Clearup()
        {
            this.Nodes.Clear();
            this.Arcs.Clear();
        }

        /// <summary>
        /// Adds the point, or replaces the one with the same id.
        /// </summary>
        public void AddNode(float x, float y, float z, int tag, Guid id)
        {
            this.Nodes[id] = new Node { Id = id, Position = new Vector3(x, y, z), Tag = tag };
        }

        public IArc AddArc(Guid from, Guid to, float weight)
        {
            Arc arc = new Arc { ID = this.Arcs.Count, From = from, To = to, Weight = weight };
            this.Arcs.Add(arc);
            return arc;
        }
    }
}
