namespace Engine.Scene
{
    /// <summary>
    /// A rule a particle system runs each frame, in the order of its sort layer, while the frame is
    /// inside the action's start/duration/interval window.
    /// </summary>
    public abstract class ParticleActionBase
    {
        private readonly int start;
        private readonly int duration;
        private readonly int period;

        /// <summary>
        /// A duration of zero or less leaves the window open once started; a positive duration with
        /// a positive interval repeats it every duration + interval frames.
        /// </summary>
        protected ParticleActionBase(int start, int duration, int interval)
        {
            this.start = start;
            this.duration = duration;
            this.period = duration > 0 && interval > 0 ? duration + interval : -1;
        }

        public abstract int GetSortLayer();

        protected abstract void Execute(SFXDataTable dt, ref ParticleSystemState state, Particle[] particles, int[] lookup, ref int activeCount, bool wasDead);

        /// <summary>
        /// Runs Execute when frame (counted from the system's start) is inside the window.
        /// </summary>
        public void Apply(int frame, SFXDataTable dt, ref ParticleSystemState state, Particle[] particles, int[] lookup, ref int activeCount, bool wasDead)
        {
            if (frame < this.start)
                return;
            int time = frame - this.start;
            if (this.period > 0)
                time %= this.period;
            if (this.duration <= 0 || time < this.duration)
                this.Execute(dt, ref state, particles, lookup, ref activeCount, wasDead);
        }

        /// <summary>
        /// Takes the first free slot of lookup (whose first activeCount entries are live) and returns
        /// its buffer index.
        /// </summary>
        protected int AddParticle(int[] lookup, ref int activeCount)
        {
            return lookup[activeCount++];
        }

        /// <summary>
        /// Swaps the entry with the last live one, so the freed buffer index lies past the live part.
        /// </summary>
        protected void RemoveParticle(int[] lookup, ref int activeCount, int lookupIndex)
        {
            int last = activeCount - 1;
            int index = lookup[lookupIndex];
            lookup[lookupIndex] = lookup[last];
            lookup[last] = index;
            activeCount = last;
        }
    }
}
