/*
 * Turns real elapsed milliseconds into scaled game ticks, using a speed curve multiplied by a
 * fixed time scale. Speed changes come in through ApplyEffect, StartSpeedChange or
 * ScheduleSpeedChange, which set the curve's target and return phases behind a priority gate.
 * Advance then moves the curve forward and accumulates ticks, carrying fractions between calls so
 * that no scaled time is lost.
 */
using com.talrerex.HurricaneXOL.Protocols;

namespace TimeScaling
{
    class TimeSpeedController
    {
        public LVALUE SpeedCurve;
        public float TimeScale;
        /// <summary>
        /// Priority of the active speed change; it is cleared to 0 once the curve reports the
        /// change is over.
        /// </summary>
        int currentPriority;
        public float DeltaSeconds;
        /// <summary>
        /// Fractional scaled ticks left over from earlier Advance calls.
        /// </summary>
        float accumulatedTicks;
        long totalScaledTicks;
        long totalRealTicks;
        public long DeltaTicks;
        public long RequestedTicks;

        /// <summary>
        /// constructor
        /// </summary>
        public TimeSpeedController()
        {
            Reset();
        }
        public void Reset()
        {
            this.TimeScale = 1.0f;
            this.currentPriority = 0;
            //人工加速设置
            this.SpeedCurve.Init(1.0f);
            this.DeltaSeconds = 1.0f;
            this.accumulatedTicks = 0.0f;
            this.totalScaledTicks = 0L;
            this.totalRealTicks = 0L;
            this.DeltaTicks = 0L;
            this.RequestedTicks = 0L;
        }
        public void SetTimeScale(float a)
        {
            this.TimeScale = a;
        }

        /// <summary>
        /// 根据时间间隔进行运行(ms)，timescale会影响到时间流逝的速度
        /// </summary>
        public bool Advance(long a)
        {
            float val1 = 0;
            //当被暂停的时候
            if (a < 1)
            {
                // Zero or negative input counts as a pause and returns false; positive input
                // returns true even when no whole tick results.
                this.RequestedTicks = 0;
                return false;
            }
            this.RequestedTicks = a;
            this.totalRealTicks += a;
            // Reads the speed before Update so each step uses the average of start and end speed,
            // e.g. 1.0 then 0.5 over 100 ms at scale 1 adds 75 ticks.
            val1 = this.SpeedCurve.Current();
            this.SpeedCurve.Update(a);
            this.SpeedCurve.Return();
            if (this.SpeedCurve.IsChangeOver())
            {
                this.currentPriority = 0;
            }
            //计算本次需要运行的层数
            this.accumulatedTicks += (val1 + this.SpeedCurve.Current()) * 0.5f * a * this.TimeScale;
            //有没余数
            if (this.accumulatedTicks < 1.0f)
            {
                this.DeltaTicks = 0L;
                this.DeltaSeconds = 0.0f;
            }
            else
            {
                //这次实际运行的时间
                long val2 = (long)this.accumulatedTicks;
                // Only whole ticks are emitted, e.g. 75.6 gives DeltaTicks 75 and carries 0.6.
                this.accumulatedTicks -= val2;
                //这次实际实际运行的时间(小于RequestedTicks~)
                this.DeltaTicks = (int)val2;
                this.totalScaledTicks += this.DeltaTicks;
                //秒为单位
                this.DeltaSeconds = this.DeltaTicks / 1000.0f;
            }
            return true;
        }
        /// <summary>
        /// 运行时间减速和加速曲线
        /// </summary>
        public void ApplyEffect(com.talrerex.HurricaneXOL.GameLogic.TimeEffect a)
        {
            // A setCurrentSpeed of zero or less keeps the curve's current value.
            if (a.setCurrentSpeed > 0f)
            {
                this.SpeedCurve.Init(a.setCurrentSpeed);
            }
            this.ScheduleSpeedChange(a.changeToSpeed, a.time_ChangeDelay, a.time_ChangeProcess, a.time_KeepNewSpeed, a.time_ReturnProcess, a.priority);
        }

        /// <summary>
        /// 运行时间减速和加速曲线
        /// </summary>
        public void StartSpeedChange(float a, int b, int c, int d)
        {
            // No delay and priority 0.
            this.ScheduleSpeedChange(a, 0, b, c, d, 0);
        }

        /// <summary>
        /// 运行时间减速和加速曲线(技能导致的减速都是比较影响的，表示减速到，N)
        /// </summary>
        public void ScheduleSpeedChange(float a, int b, int c, int d, int e, int i)
        {
            //设置目标速度
            if (a <= 0f)
            {
                return;
            }
            //只能被同级或更高优先级的替代
            if (i < this.currentPriority)
            {
                return;
            }
            // An equal priority replaces the running change; a target speed of zero or less was
            // already rejected above.
            this.currentPriority = i;
            this.SpeedCurve.SetTarget(a, c, b);
            // The return phase always heads back to speed 1.0.
            this.SpeedCurve.SetReturn(1.0f, e, d);
        }
    }
}
