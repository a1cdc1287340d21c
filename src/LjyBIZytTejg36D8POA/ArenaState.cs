using Engine.Base;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.GameLogic.AI;

namespace LjyBIZytTejg36D8POA
{
    /// <summary>
    /// The state of a running battle: the ground it is fought on, its options and the battle
    /// signs planted in it.
    /// </summary>
    internal class ArenaState
    {
        /// <summary>
        /// The stage being fought on.
        /// </summary>
        public class WorldState
        {
            public StageData stage;
            public StageData.Platform currentPlatform;
        }

        /// <summary>
        /// Settings of the battle.
        /// </summary>
        public class BattleOptions
        {
            /// <summary>
            /// Display settings read during the battle.
            /// </summary>
            public class Setting
            {
                public bool useSimShadow = true;
            }

            public readonly Setting setting = new Setting();
        }

        public readonly WorldState World = new WorldState();
        public readonly BattleOptions Options = new BattleOptions();
        public readonly IDObjectList<BattleSign> SignObjects = new IDObjectList<BattleSign>(8);
    }
}
