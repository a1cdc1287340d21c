using System;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// A frame's hit area: a fan between two directions out to a distance, between two heights.
    /// </summary>
    [Serializable]
    public class FanSize
    {
        public float AttackHeightBottom { get; set; }
        public float AttackHeightTop { get; set; }
        public float AttackDirectionStart { get; set; }
        public float AttackDirectionEnd { get; set; }
        public float AttackDistance { get; set; }
    }
}
