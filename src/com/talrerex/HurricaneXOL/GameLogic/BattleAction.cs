/*
 * Describes one battle action as a list of steps and decides whether a group can perform it right
 * now. Init must run once after steps is filled: it counts, per line and unit type, how many steps
 * need a fresh unit, and PerformChance compares those counts with the group's free units to return
 * the action's weight or 0.
 */
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    //
    // 計劃 / 任務 / 航向
    //
    public struct BattleAction
    {
        public BattleActionType type;
        public int chance;
        public float needEverageLevel;
        public float rotateSpeed;

        public BattleActionStep[] steps;

        private int[, ] needLineCount;

        [MethodImpl(MethodImplOptions.NoInlining)]public void Init()
        {
            int maxLine = 0;

            for (int i = 0; i < steps.Length; i++)
            {
                if (steps[i].lineID > maxLine)
                {
                    maxLine = steps[i].lineID;
                }
            }

            needLineCount = new int[maxLine + 1, 50];
            for (int i = 0; i < steps.Length; i++)
            {
                if (steps[i].continueStepID < 0)
                {
                    needLineCount[steps[i].lineID, (int)steps[i].needType]++;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public int PerformChance(ref BattleGroup battleGroup)
        {
            if (battleGroup.freeMember <= 0)
            {
                return 0;
            }

            // 平均等級低於需求, 則無法發動
            if (battleGroup.averageLevel < needEverageLevel)
            {
                return 0;
            }

            for (int i = 0; i < needLineCount.Length / 50; i++)
            {
                for (int j = 0; j < 50; j++)
                {
                    if (needLineCount[i, j] > 0)
                    {
                        for (int k = 0; k < battleGroup.lines[i].positions.Length; k++)
                        {
                            if (battleGroup.lines[i].freeUnitsTypeCount[j] < needLineCount[i, j])
                            {
                                // 該路線對應的型別數不足
                                return 0;
                            }
                        }
                    }
                }
            }

            return chance;
        }
    }
}
