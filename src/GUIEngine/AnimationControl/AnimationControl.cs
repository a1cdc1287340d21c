namespace GUIEngine.AnimationControl
{
    /// <summary>
    /// One running animation of a page: it waits out its delay, then advances by each update
    /// until it disposes itself, which takes it out of its manager.
    /// </summary>
    public abstract class AnimationControl
    {
        private IAnimationControlManager manager;

        /// <summary>
        /// Seconds still to wait before the first step.
        /// </summary>
        public float Delay;

        protected AnimationControl(float totalTime, float cycleTime, IAnimationControlManager manager)
        {
            this.TotalTime = totalTime;
            this.CycleTime = cycleTime;
            this.manager = manager;
        }

        public float TotalTime { get; protected set; }

        public float CycleTime { get; protected set; }

        public abstract void Start();

        public abstract void Stop();

        public abstract void Revert();

        protected abstract void UpdateImpl(float deltaTime);

        /// <summary>
        /// Enters the manager, which then updates it (again, for a pooled control).
        /// </summary>
        public void Register(IAnimationControlManager manager)
        {
            this.manager = manager;
            manager.AddControl(this);
        }

        public void Update(float deltaTime)
        {
            if (this.Delay > 0)
            {
                this.Delay -= deltaTime;
                return;
            }
            this.UpdateImpl(deltaTime);
        }

        /// <summary>
        /// Leaves the manager; later calls do nothing until the control is registered again.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.manager != null)
            {
                this.manager.RemoveControl(this);
                this.manager = null;
            }
        }
    }
}
