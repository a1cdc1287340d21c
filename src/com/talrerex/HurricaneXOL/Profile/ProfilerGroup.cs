using System.Collections.Generic;

namespace com.talrerex.HurricaneXOL.Profile
{
    /// <summary>
    /// Collects profiler elements by id and sums their timings.
    /// </summary>
    public class ProfilerGroup
    {
        public Dictionary<int, ProfilerElement> group = new Dictionary<int, ProfilerElement>();
        
        /// <summary>
        /// the number of ms of all elements in the group
        /// </summary>
        public float TotalMs = 1.0f;
        public void Rebuild()
        {
            this.TotalMs = 0.0f;
            foreach (ProfilerElement pe in group.Values)
            {
                // Sums TotalTicks into the field documented as milliseconds; no unit conversion is
                // done here.
                this.TotalMs += pe.TotalTicks;
            }
        }
    }

}
