/*
 * Times code sections by pairing BeginProfileElement and EndProfileElement calls keyed by group
 * and id, creating each group and element on first use. FrameEnd then has every group rebuild.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace com.talrerex.HurricaneXOL.Profile
{
    /// <summary>
    /// Times named elements per group; FrameEnd totals each group.
    /// </summary>
    public class PerformanceProfiler
    {
        public static readonly PerformanceProfiler DefaultInstance = new PerformanceProfiler();

        public Dictionary<int, ProfilerGroup> Groups = new Dictionary<int, ProfilerGroup>();

        public void Reset()
        {
            this.Groups.Clear();
        }

        public void BeginProfileElement(int group, int id, string name)
        {
            ProfilerGroup profilerGroup;
            if (!this.Groups.TryGetValue(group, out profilerGroup))
            {
                profilerGroup = new ProfilerGroup();
                this.Groups.Add(group, profilerGroup);
            }
            ProfilerElement element;
            if (!profilerGroup.group.TryGetValue(id, out element))
            {
                element = new ProfilerElement();
                profilerGroup.group.Add(id, element);
            }
            // Reusing an id replaces its name and restarts its clock.
            element.Name = name;
            element.StartTimestamp = Stopwatch.GetTimestamp();
        }

        public void EndProfileElement(int group, int id)
        {
            // Begin must have run for this group and id first, or the dictionary indexers throw
            // KeyNotFoundException.
            ProfilerElement element = this.Groups[group].group[id];
            // Each End overwrites the value with milliseconds since the last Begin, so only the
            // latest timing is kept; a 2.5 ms section stores 2.5.
            element.TotalTicks = (float)Stopwatch.GetElapsedTime(element.StartTimestamp).TotalMilliseconds;
        }

        public void FrameEnd()
        {
            foreach (ProfilerGroup profilerGroup in this.Groups.Values)
            {
                profilerGroup.Rebuild();
            }
        }
    }
}
