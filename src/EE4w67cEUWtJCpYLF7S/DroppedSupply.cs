using System;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;

namespace EE4w67cEUWtJCpYLF7S
{
    /// <summary>
    /// A supply lying in the arena, and the supply table (one row per SupplyType, in order) its
    /// properties and drop rates come from.
    /// </summary>
    public class DroppedSupply : Engine.Base.IDObject
    {
        /// <summary>
        /// The supply table.
        /// </summary>
        [Serializable]
        public class Info
        {
            /// <summary>
            /// One supply type: its drop rate (rewritten at each drop), size and pick-up range.
            /// </summary>
            [Serializable]
            public class Data
            {
                public SupplyDB.SupplyType type;
                public int rate;
                public float radius = 0.5f;
                public float attractRange = 2f;
            }

            public Data[] datas = new Data[0];
        }

        public static Info C7GMk7vjTS = new Info();

        /// <summary>
        /// Reads the supply table (chars/SupplyData.xml); an unreadable file leaves it empty.
        /// </summary>
        public static void ResetInfo()
        {
            C7GMk7vjTS = Common.LoadGeneric<Info>(PackingOptions.Gamedata, "chars/SupplyData.xml", "chars/SupplyData.xml") ?? new Info();
        }
    }
}
