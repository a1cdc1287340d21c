/*
 * A line is a fixed row of BattlePos slots with cached statistics. Recount rebuilds every
 * statistic from the slots: unitsTypeCount counts occupied slots by unit type, freeUnitsTypeCount
 * and freeMember count only WaitOrders slots, and averageLevel averages the levels of occupied
 * slots. Every method that changes a slot calls it after a successful change, so the cached values
 * match the slots when the call returns.
 */
using System;
using System.Runtime.CompilerServices;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    public struct BattleLine
    {
        public BattlePos[] positions;
        // 用以統計使用者
        public int[] unitsTypeCount;
        // 用以統計空閒的打手人數
        public int[] freeUnitsTypeCount;

        /// <summary>
        /// When false, neither AddMember overload places a unit on this line.
        /// </summary>
        public bool available;
        public int totalMember;                 // 這個密度等級中, 總共號令的部屬人數

        public int freeMember;
        public float averageLevel;

        /// <summary>
        /// Must run before any other member, because it allocates the slots and the two count
        /// arrays that Recount and PickPosBy index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public void Init(int size)
        {
            positions = new BattlePos[size];
            totalMember = 0;
            available = true;

            for (int i = 0; i < positions.Length; i++)
            {
                positions[i].Init();
            }

            unitsTypeCount = new int[50];
            freeUnitsTypeCount = new int[50];

            Recount();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public void Clear()
        {
            for (int i = 0; i < positions.Length; i++)
            {
                positions[i].Init();
            }

            Recount();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public bool ChangeState(int inPos, BattlePosState newState)
        {
            if (inPos >= positions.Length)
            {
                return false;
            }

            if (!positions[inPos].ChangeState(newState))
            {
                return false;
            }

            Recount();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public void Recount()
        {
            totalMember = 0;
            freeMember = 0;
            // Levels are summed as integers and divided as floats: levels 3, 4 and 4 give 11 / 3 ≈
            // 3.67.
            int levelAdd = 0;
            for (int i = 0; (i < unitsTypeCount.Length); i = (i + 1))
            {
                unitsTypeCount[i] = 0;
                freeUnitsTypeCount[i] = 0;
            }

            for (int i = 0; (i < positions.Length); i = (i + 1))
            {
                if (positions[i].state != BattlePosState.Empty)
                {
                    if ((positions[i].state == BattlePosState.WaitOrders))
                    {
                        freeUnitsTypeCount[(int)positions[i].type]++;
                        freeMember++;
                    }

                    unitsTypeCount[(int)positions[i].type]++;
                    levelAdd += positions[i].level;
                    totalMember++;
                }
            }

            if (totalMember <= 0)
            {
                averageLevel = 0;
                return;
            }

            averageLevel = (float)levelAdd / (float)totalMember;
        }

        /// <summary>
        /// Fills the lowest-index slot that accepts the unit. A full or unavailable line rejects it
        /// at once, and slots whose own available flag is false are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public bool AddMember(int unitID, UnitDB.Type unitType, int curLevel, ref int toPos)
        {
            if (!available)
            {
                return false;
            }

            if (totalMember >= positions.Length)
            {
                return false;
            }

            for (int i = 0; i < positions.Length; i++)
            {
                if (positions[i].AddMember(unitID, unitType, curLevel))
                {
                    toPos = i;

                    Recount();
                    return true;
                }
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public bool AddMember(int unitID, UnitDB.Type unitType, int curLevel, int toPos)
        {
            if (!available)
            {
                return false;
            }

            if (!positions[toPos].AddMember(unitID, unitType, curLevel))
            {
                return false;
            }

            // Overwritten by Recount, which counts members from the slots.
            totalMember++;
            Recount();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public bool FireMember(int inPos)
        {
            if (!positions[inPos].FireMember())
            {
                return false;
            }

            totalMember--;

            Recount();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public bool MemberKilled(int unitID)
        {
            if (totalMember <= 0)
            {
                return false;
            }

            bool isOK = false;
            for (int i = 0; i < positions.Length; i++)
            {
                if (positions[i].MemberKilled(unitID))
                {
                    isOK = true;
                }
            }

            if (isOK)
            {
                Recount();
            }

            return isOK;
        }

        /// <summary>
        /// Returns the first slot index holding matchType in matchState, or -1. The unitsTypeCount
        /// check rejects early when the line holds no unit of that type in any state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public int PickPosBy(UnitDB.Type matchType, BattlePosState matchState)
        {
            if (unitsTypeCount[(int)matchType] <= 0)
            {
                return -1;
            }

            for (int i = 0; i < positions.Length; i++)
            {
                if (positions[i].state != BattlePosState.Empty)
                {
                    if (positions[i].state == matchState && positions[i].type == matchType)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }
    }
}
