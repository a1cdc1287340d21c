using System;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// The supplies units drop and players carry; the supply table's rows follow this order.
    /// </summary>
    [Serializable]
    public class SupplyDB
    {
        public enum SupplyType
        {
            None,
            Cure,
            GreaterCure,
            Energy,
            Army,
            Money,
            GreaterMoney,
            SuperMoney,
            ExtraDamage,
            ExtraAttackRange,
            ExtraSuckLife,
            Quake,
            Max
        }
    }
}
