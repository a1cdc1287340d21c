/*
 * Builds and holds the level's navigation graph as a single shared instance created at type load.
 * A path finder must be set first. BuildGraph then feeds it one node per platform path point and
 * one arc per scene segment, plus a reverse arc for two-way segments. It also links each segment
 * into its points' incoming and outgoing lists. Segments that carry a group name keep their arc
 * handles, so SetGroupPassable can later open or close the whole group at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using App.Arena;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;

namespace PathGraphs
{
	internal sealed class PathGraph
	{
		private static PathGraph instance;

		/// <summary>
		/// Only segments with a non-empty group name. Tag holds the forward arc and Tag0 the
		/// reverse arc, if there is one.
		/// </summary>
		private List<StageData.PathSegment> groupedSegments;

		private ArenaAgent pathNodes;

		private IPathFinder pathFinder;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PathGraph GetInstance()
		{
			return PathGraph.instance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ArenaAgent GetPathNodes()
		{
			return this.pathNodes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPathNodes(ArenaAgent value)
		{
			this.pathNodes = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IPathFinder GetPathFinder()
		{
			return this.pathFinder;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPathFinder(IPathFinder value)
		{
			this.pathFinder = value;
		}

		/// <summary>
		/// Returns without changes when switch 236 is on or when stageData, the path finder or
		/// scenePath is null. Otherwise it clears the earlier group list and the finder's contents
		/// first, so a second call rebuilds rather than adds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BuildGraph(StageData stageData)
		{
			bool flag = FeatureSwitches.FeatureFlags.Check(236);
			if (!flag)
			{
				bool flag2 = stageData == null || this.GetPathFinder() == null || stageData.scenePath == null;
				if (!flag2)
				{
					this.groupedSegments.Clear();
					this.GetPathFinder().Clearup();
					// Maps point ids to points so that segments, which name their ends only by id,
					// can be linked to the objects. If two points share an id, both become nodes
					// but the later one wins here.
					Dictionary<Guid, StageData.PathPoint> dictionary = new Dictionary<Guid, StageData.PathPoint>();
					foreach (StageData.Platform platform in stageData.platforms)
					{
						bool flag3 = platform.pathPoints == null;
						if (!flag3)
						{
							foreach (StageData.PathPoint pathPoint in platform.pathPoints)
							{
								// Each node carries its platform name's hash code as an extra key,
								// next to the point's id.
								this.GetPathFinder().AddNode(pathPoint.position0.X, pathPoint.position0.Y, pathPoint.position0.Z, platform.name.GetHashCode(), pathPoint.id);
								dictionary[pathPoint.id] = pathPoint;
								pathPoint.platform = platform;
							}
						}
					}
					foreach (StageData.PathSegment segment in stageData.scenePath)
					{
						// The arc reaches the finder before the ids are checked. A segment whose
						// end is on no platform still gets an arc, but it is not linked to points,
						// grouped or reversed.
						IArc arc = this.GetPathFinder().AddArc(segment.startPoint, segment.endPoint, segment.weight);
						bool flag4 = dictionary.ContainsKey(segment.startPoint) && dictionary.ContainsKey(segment.endPoint);
						if (flag4)
						{
							StageData.PathPoint startPoint = dictionary[segment.startPoint];
							StageData.PathPoint endPoint = dictionary[segment.endPoint];
							startPoint.outgoingArcs.Add(segment);
							endPoint.incomingArcs.Add(segment);
							segment.startPathPoint = startPoint;
							segment.endPathPoint = endPoint;
							bool flag5 = !string.IsNullOrEmpty(segment.group);
							if (flag5)
							{
								segment.Tag = arc;
								this.groupedSegments.Add(segment);
							}
							// A two-way segment gets a second arc from end to start. The same
							// segment object goes into both points' outgoing and incoming lists.
							bool bidir = segment.bidir;
							if (bidir)
							{
								IArc reverseArc = this.GetPathFinder().AddArc(segment.endPoint, segment.startPoint, segment.weight);
								bool flag6 = !string.IsNullOrEmpty(segment.group);
								if (flag6)
								{
									segment.Tag0 = reverseArc;
								}
								endPoint.outgoingArcs.Add(segment);
								startPoint.incomingArcs.Add(segment);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Scans every grouped segment and sets both its arcs, using case-sensitive string
		/// equality. Arcs from segments outside the named group are left as they are. A Tag or Tag0
		/// that is not an arc is skipped by the as cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetGroupPassable(string group, bool passable)
		{
			for (int i = 0; i < this.groupedSegments.Count; i++)
			{
				bool flag = this.groupedSegments[i].Group == group;
				if (flag)
				{
					IArc arc = this.groupedSegments[i].Tag as IArc;
					bool flag2 = arc != null;
					if (flag2)
					{
						arc.Passable = passable;
					}
					arc = (this.groupedSegments[i].Tag0 as IArc);
					bool flag3 = arc != null;
					if (flag3)
					{
						arc.Passable = passable;
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PathGraph()
		{
			this.groupedSegments = new List<StageData.PathSegment>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static PathGraph()
		{
			PathGraph.instance = new PathGraph();
		}
	}
}
