using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// A value that moves to a target over time (after a delay), may hold there and then return to
    /// a rest value; used for time speed, body angle, action speed and timers.
    /// </summary>
    public struct LVALUE
    {
        private float current;
        private float start;
        private float target;
        private float returnValue;
        private int timer;
        private int delay;
        private int changeTime;
        private int keepTime;
        private int returnTime;
        private bool changing;
        private bool returnPending;

        /// <summary>
        /// Sets the value at once and drops any change under way.
        /// </summary>
        public void Init(float value)
        {
            this.current = value;
            this.target = value;
            this.changing = false;
            this.returnPending = false;
        }

        public float Current()
        {
            return this.current;
        }

        public void SetCurrent(float value)
        {
            this.Init(value);
        }

        /// <summary>
        /// Sets the value without stopping a change under way.
        /// </summary>
        public void ChangeCurrent(float value)
        {
            this.current = value;
        }

        /// <summary>
        /// After delayMs, moves linearly from the current value to value over changeMs.
        /// </summary>
        public void SetTarget(float value, int changeMs, int delayMs)
        {
            this.start = this.current;
            this.target = value;
            this.changeTime = changeMs;
            this.delay = delayMs;
            this.timer = 0;
            this.changing = true;
            this.returnPending = false;
        }

        /// <summary>
        /// Once the target is reached and held for keepMs, Return moves back to value over
        /// returnMs.
        /// </summary>
        public void SetReturn(float value, int returnMs, int keepMs)
        {
            this.returnValue = value;
            this.returnTime = returnMs;
            this.keepTime = keepMs;
            this.returnPending = true;
        }

        public void Update(long ms)
        {
            this.timer += (int)ms;
            if (!this.changing)
            {
                return;
            }
            if (this.timer >= this.delay + this.changeTime)
            {
                this.current = this.target;
                this.timer -= this.delay + this.changeTime;
                this.changing = false;
            }
            else if (this.timer > this.delay)
            {
                this.current = MathHelper.Lerp(this.start, this.target, (this.timer - this.delay) / (float)this.changeTime);
            }
        }

        /// <summary>
        /// Starts the return once the target has been held long enough.
        /// </summary>
        public void Return()
        {
            if (this.changing || !this.returnPending || this.timer < this.keepTime)
            {
                return;
            }
            this.SetTarget(this.returnValue, this.returnTime, 0);
        }

        /// <summary>
        /// True when no change or return is under way or pending.
        /// </summary>
        public bool IsChangeOver()
        {
            return !this.changing && !this.returnPending;
        }
    }
}
