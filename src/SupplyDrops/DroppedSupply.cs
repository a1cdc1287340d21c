using System;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;

namespace SupplyDrops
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
                public int baseRate;
                public float radius = 0.5f;
                public float attractRange = 2f;
            }

            public Data[] datas = new Data[0];
        }

        public static Info SupplyTable = new Info();

        /// <summary>
        /// Age in ms (collectable from 1000), ground, homing target (-1: none), position, velocity,
        /// refusal countdown, table row and the item it unlocks (-1: none).
        /// </summary>
        public long AgeMilliseconds;
        public StageData.Platform GroundPlatform;
        public int HomingTargetId = -1;
        public Microsoft.Xna.Framework.Vector3 SupplyPosition;
        public Microsoft.Xna.Framework.Vector3 SupplyVelocity;
        public int RefusalCountdown;
        public Info.Data TableRow;
        public int UnlockItemIndex = -1;

        /// <summary>
        /// Drops the supply of the row at position on the platform, popping up as it appears.
        /// </summary>
        public void Drop(Info.Data row, Microsoft.Xna.Framework.Vector3 position, StageData.Platform platform, int itemIndex)
        {
            this.TableRow = row;
            this.SupplyPosition = position;
            this.GroundPlatform = platform;
            this.SupplyVelocity = new Microsoft.Xna.Framework.Vector3(0f, 0f, 8f);
            this.AgeMilliseconds = 0L;
            this.HomingTargetId = -1;
            this.RefusalCountdown = 0;
            this.UnlockItemIndex = itemIndex;
        }

        /// <summary>
        /// Reads the supply table (chars/SupplyData.xml); an unreadable file leaves it empty.
        /// </summary>
        public static void ResetInfo()
        {
            SupplyTable = Common.LoadGeneric<Info>(PackingOptions.Gamedata, "chars/SupplyData.xml", "chars/SupplyData.xml") ?? new Info();
        }
    }
}
