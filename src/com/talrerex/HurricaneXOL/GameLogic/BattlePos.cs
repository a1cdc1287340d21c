/*
 * One slot in a line: Empty when unused, otherwise holding a unit ID, type and level in some
 * BattlePosState. Clear returns it to Empty with connectUnitID -1 and type UnitDB.Type.Max.
 * AddMember is how a unit gets in, and FireMember or MemberKilled is how it leaves.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    public struct BattlePos
    {
        public Vector3 pos;
        public bool available;              // 若為 false, 則永遠無法將此位置設為有部屬使用

        public BattlePosState state;
        public int connectUnitID;
        public UnitDB.Type type;
        public int level;

        [MethodImpl(MethodImplOptions.NoInlining)]public void Init()
        {
            available = true;
            Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public void Clear()
        {
            connectUnitID = -1;
            state = BattlePosState.Empty;
            level = 0;
            type = UnitDB.Type.Max;
        }

        /// <summary>
        /// Succeeds only on an Empty, available slot, which then starts in WaitOrders; type and
        /// level are not set here, so the three-argument overload is the one that records them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public bool AddMember(int unitID)
        {
            if (state != BattlePosState.Empty)
            {
                return false;
            }
            if (!available)
            {
                return false;
            }

            state = BattlePosState.WaitOrders;
            connectUnitID = unitID;

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public bool AddMember(int unitID, UnitDB.Type unitType, int curLevel)
        {
            if (!AddMember(unitID))
            {
                return false;
            }

            type = unitType;
            level = curLevel;

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public bool FireMember()
        {
            if (state == BattlePosState.Empty)
            {
                return false;
            }

            Clear();

            return true;
        }

        /// <summary>
        /// Clears the slot only when it is occupied by exactly this unit ID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public bool MemberKilled(int unitID)
        {
            if (state == BattlePosState.Empty)
            {
                return false;
            }
            if (connectUnitID != unitID)
            {
                return false;
            }
            Clear();

            return true;
        }

        /// <summary>
        /// Occupied slots accept any new state, while Empty slots refuse, so a slot emptied by a
        /// kill stays Empty when its plan is later released.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public bool ChangeState(BattlePosState newState)
        {
            if (state == BattlePosState.Empty)
            {
                return false;
            }

            state = newState;
            return true;
        }
    }
}
