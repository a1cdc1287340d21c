using System;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// 时间效果基础
    /// </summary>
    [Serializable]
    public class TimeEffect
    {
        /// <summary>
        /// 设置初始速度
        /// </summary>
        public float setCurrentSpeed;

        /// <summary>
        /// 改变到某种速度
        /// </summary>
        public float changeToSpeed;

        /// <summary>
        /// 补间加速度
        /// </summary>
        public int time_ChangeProcess;

        /// <summary>
        /// 改变动画的延时时间
        /// </summary>
        public int time_ChangeDelay;

        /// <summary>
        /// 保持在这个速度的时间
        /// </summary>
        public int time_KeepNewSpeed;

        /// <summary>
        /// 还原速度的过度曲线
        /// </summary>
        public int time_ReturnProcess;

        /// <summary>
        /// 优先级如果有多个技能同时需要改变，需要强制改变
        /// </summary>
        public int priority;

        /// <summary>
        /// 构造
        /// </summary>
        public TimeEffect()
        {
            // Defaults to normal speed, since ScheduleSpeedChange ignores a target of zero or
            // below.
            this.changeToSpeed = 1.0f;
        }
    }
}
