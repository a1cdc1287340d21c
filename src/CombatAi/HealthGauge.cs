using System;

namespace CombatAi
{
    /// <summary>
    /// A value kept between a minimum and a maximum: a body's life, or its stamina.
    /// </summary>
    internal class HealthGauge
    {
        public float Min;
        public float Max;
        public float Current;

        public void Init(float min, float max, float current)
        {
            this.Min = min;
            this.Max = max;
            this.Current = Math.Clamp(current, min, max);
        }

        public void SetToFull()
        {
            this.Current = this.Max;
        }

        /// <summary>
        /// Adds amount (negative to take away), kept within the bounds.
        /// </summary>
        public void Change(float amount)
        {
            this.Current = Math.Clamp(this.Current + amount, this.Min, this.Max);
        }

        public bool IsEmpty
        {
            get { return this.Current <= this.Min; }
        }

        public bool IsFull
        {
            get { return this.Current >= this.Max; }
        }

        /// <summary>
        /// The share of the range filled, 0 to 1.
        /// </summary>
        public float CurrentPercent
        {
            get { return this.Max > this.Min ? (this.Current - this.Min) / (this.Max - this.Min) : 0f; }
        }
    }
}
