/*
 * Arranges a squad of units into five lines of slots and turns weighted-random battle actions into
 * timed plans. BattleGroup owns the lines and brings the group totals up to date through Recount
 * after each successful change. BattleForm holds the group, a static action table shared by every
 * form, and a set of plan slots. Each Update first releases plans whose tasks have all finished.
 * When the group's 15000-unit timer runs out, it picks an action and copies its steps into the
 * first idle plan, marking the chosen slots Perform so no other plan takes them.
 */
using System;
using Microsoft.Xna.Framework;
using System.Runtime.CompilerServices;
using Engine.Base;
using com.talrerex.HurricaneXOL.Protocols;


namespace com.talrerex.HurricaneXOL.GameLogic
{
    //
    // unit 向對的方向位移;
    // task 以unit 為中心作旋轉運動;
    //
    public struct BattleGroup
    {
        public Vector3 centerPos;
        public BattleLine[] lines;
        public float size;
        public float rotate;                // 為防止 unit 向 aim 位置做無線彈跳式自旋, 因此上增加 group 旋轉角

        public int totalMember;
        public int freeMember;
        public int maxMember;
        public float averageLevel;

        public long taskRemainTime;     // 距離下次做隨機任務更換時間

        /// <summary>
        /// Line sizes 5, 10, 15, 20 and 25 give maxMember = 75; the lines must be created here
        /// before Clear, AddMember or any other call uses them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public void Init()
        {
            lines = new BattleLine[5];
            lines[0].Init(5);
            lines[1].Init(10);
            lines[2].Init(15);
            lines[3].Init(20);
            lines[4].Init(25);

            maxMember = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                maxMember += lines[i].positions.Length;
            }

            Recount();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public void Clear()
        {
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i].Clear();
            }

            Recount();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public bool ChangeState(int inLine, int inPos, BattlePosState newState)
        {
            if (inLine >= lines.Length)
            {
                return false;
            }

            if (!lines[inLine].ChangeState(inPos, newState))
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
            int validLineCount = 0;
            float levelAdd = 0;
            for (int i = 0; (i < lines.Length); i = (i + 1))
            {
                if (lines[i].totalMember > 0)
                {
                    totalMember += lines[i].totalMember;
                    freeMember += lines[i].freeMember;
                    levelAdd += lines[i].averageLevel;
                    validLineCount++;
                }
            }

            if (validLineCount <= 0)
            {
                averageLevel = 0f;
                return;
            }

            averageLevel = levelAdd / (float)validLineCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public bool AddMember(int unitID, UnitDB.Type unitType, int curLevel, ref int toLine, ref int toPos)
        {
            if (totalMember >= maxMember)
            {
                return false;
            }

            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].AddMember(unitID, unitType, curLevel, ref toPos))
                {
                    // Recount below recomputes totalMember from the lines, so this increment does
                    // not pile up.
                    totalMember++;
                    toLine = i;
                    Recount();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// toLine is used directly as an array index, so it must lie in 0..4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public bool AddMember(int unitID, UnitDB.Type unitType, int curLevel, int toLine, int toPos)
        {
            if (!lines[toLine].AddMember(unitID, unitType, curLevel, toPos))
            {
                return false;
            }

            totalMember++;
            Recount();

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public bool FireMember(int inLine, int inPos)
        {
            if (!lines[inLine].FireMember(inPos))
            {
                return false;
            }

            totalMember--;
            Recount();

            return true;
        }

        /// <summary>
        /// Clears every position holding unitID in every line, so duplicates are all removed;
        /// returns true if at least one was found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public bool MemberKilled(int unitID)
        {
            if (totalMember <= 0)
            {
                return false;
            }

            bool isOK = false;
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].MemberKilled(unitID))
                {
                    Recount();
                    isOK = true;
                }
            }

            return isOK;
        }

        /// <summary>
        /// Any line or position outside the arrays reads as Empty instead of throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public BattlePosState MemberState(int inLine, int inPos)
        {
            if (inLine < 0 || inPos < 0)
            {
                return BattlePosState.Empty;
            }
            if (inLine >= lines.Length)
            {
                return BattlePosState.Empty;
            }
            if (inPos >= lines[inLine].positions.Length)
            {
                return BattlePosState.Empty;
            }

            return lines[inLine].positions[inPos].state;
        }

        /// <summary>
        /// Counts taskRemainTime down and returns true once it reaches zero, restarting it at 15000
        /// in the same units as timePassed; any overshoot is dropped, not carried into the next
        /// period.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public bool Update(long timePassed)
        {
            taskRemainTime -= timePassed;
            if (taskRemainTime > 0)
            {
                return false;
            }

            taskRemainTime = 15000;
            return true;
        }
    }

    public class BattleActionDataSet
    {
        public BattleAction[] act;

        [MethodImpl(MethodImplOptions.NoInlining)]public BattleActionDataSet()
        {
        }
    }

    public class BattleForm
    {
        public BattleGroup group;

        /// <summary>
        /// Static, so every BattleForm draws from the same table; each entry needs its Init run
        /// before ChooseBattleAction calls PerformChance on it.
        /// </summary>
        public static BattleAction[] actionDB;
        public BattleProject[] projects;

        public long remainTimeToNextHumanResourceAgency;

        /// <summary>
        /// Empties every group position and marks every plan idle by zeroing totalTask; task
        /// contents stay and are overwritten when a plan is next filled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public void Clear()
        {
            group.Clear();
            for (int i = 0; i < projects.Length; i++)
            {
                projects[i].totalTask = 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]public void AimTo(Vector3 setPos)
        {
            group.centerPos = setPos;
        }

        /// <summary>
        /// Deactivating the unit's tasks lets BattleProject.Clear release the plan on a later
        /// Update; the unit's own position is already Empty by then, so that release leaves it
        /// empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public void UnitKilled(int unitID)
        {
            group.MemberKilled(unitID);

            for (int i = 0; i < projects.Length; i++)
            {
                if (projects[i].IsActive())
                {
                    for (int j = 0; j < projects[i].totalTask; j++)
                    {
                        if (projects[i].tasks[j].unitID == unitID)
                        {
                            projects[i].tasks[j].active = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index of an actionDB entry picked with probability proportional to its
        /// PerformChance, or -1 when the group is empty or no action is possible.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public int ChooseBattleAction()
        {
            if (group.totalMember <= 0)
            {
                return -1;
            }

            int totalChance = 0;
            for (int i = 0; i < actionDB.Length; i++)
            {
                totalChance += actionDB[i].PerformChance(ref group);
            }

            if (totalChance <= 0)
            {
                return -1;
            }

            // 決定已被選中
            int randomValue = (FastFunctions.Instance.FastRandInt() % totalChance);
            int attackID = 0;
            // Walks the table subtracting each weight until randomValue falls inside one. Example:
            // weights 30, 0, 70 give a total of 100; randomValue 45 passes index 0 (45 - 30 = 15),
            // passes index 1 because 15 >= 0, and stops at index 2 because 15 < 70.
            while (randomValue >= actionDB[attackID].PerformChance(ref group))
            {
                randomValue -= actionDB[attackID].PerformChance(ref group);
                attackID++;
            }

            return attackID;
        }

        /// <summary>
        /// Returns true only on a frame where a new plan was started.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public bool Update(long timePassed)
        {
            for (int i = 0; i < projects.Length; i++)
            {
                // Clear comes first so that plans whose tasks have all finished become idle and
                // give their units back to WaitOrders before a new action is chosen.
                projects[i].Clear(ref group);
                projects[i].Update(timePassed);
            }

            // At most one new plan per timer expiry: the loop fills the first idle plan and
            // returns, and if every plan is busy the chosen action is dropped.
            if (group.Update(timePassed))
            {
                int id = ChooseBattleAction();
                if (id < 0)
                {
                    return false;
                }

                for (int i = 0; i < projects.Length; i++)
                {
                    if (!projects[i].IsActive())
                    {
                        projects[i].totalTask = 0;
                        // The starting angle comes from Common.Frand with a full turn as its
                        // argument, so each plan's step offsets are rotated differently.
                        projects[i].rotate = Common.Frand((float)(Math.PI * 2));
                        projects[i].rotateSpeed = actionDB[id].rotateSpeed;
                        for (int j = 0; j < actionDB[id].steps.Length; j++)
                        {
                            projects[i].tasks[j].active = true;
                            projects[i].connnectSticker = -1;

                            // A negative continueStepID means the step takes its own unit: the
                            // first WaitOrders unit of needType on that line is marked Perform,
                            // which removes it from the free counts so later steps and plans
                            // cannot pick it again. ChooseBattleAction only returns actions whose
                            // PerformChance found enough such units per line and type, which is
                            // what lets these picks find a position.
                            if (actionDB[id].steps[j].continueStepID < 0)
                            {
                                int forLine = actionDB[id].steps[j].lineID;
                                int forPos = group.lines[forLine].PickPosBy(actionDB[id].steps[j].needType, BattlePosState.WaitOrders);

                                projects[i].tasks[j].lineID = forLine;
                                projects[i].tasks[j].posID = forPos;
                                projects[i].tasks[j].unitID = group.lines[forLine].positions[forPos].connectUnitID;

                                group.ChangeState(forLine, forPos, BattlePosState.Perform);
                            }
                            else
                            {
                                // The step reuses the unit and slot of task continueStepID; the
                                // copy reflects this plan only if that step comes before j in
                                // steps.
                                projects[i].tasks[j].unitID = projects[i].tasks[actionDB[id].steps[j].continueStepID].unitID;
                                projects[i].tasks[j].lineID = projects[i].tasks[actionDB[id].steps[j].continueStepID].lineID;
                                projects[i].tasks[j].posID = projects[i].tasks[actionDB[id].steps[j].continueStepID].posID;
                            }
                            projects[i].tasks[j].updateAim = actionDB[id].steps[j].updateAim;
                            projects[i].tasks[j].performSkill = actionDB[id].steps[j].performSkill;
                            projects[i].tasks[j].startTime = actionDB[id].steps[j].startTime;
                            projects[i].tasks[j].toPos = actionDB[id].steps[j].toPos;
                            projects[i].tasks[j].reachInTime = actionDB[id].steps[j].reachInTime;
                            projects[i].tasks[j].slowerGear = actionDB[id].steps[j].slowerGear;
                            projects[i].tasks[j].phase = actionDB[id].steps[j].phase;

                            // totalTime keeps the latest end time over all steps: a step starting
                            // at 500 with reachInTime 1000 raises it to 1500.
                            if (projects[i].totalTime < projects[i].tasks[j].startTime + projects[i].tasks[j].reachInTime)
                            {
                                projects[i].totalTime = projects[i].tasks[j].startTime + projects[i].tasks[j].reachInTime;
                            }
                            projects[i].totalTask++;
                        }
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Follows the same countdown pattern as BattleGroup.Update, with a 2000-unit period, and
        /// returns true when it runs out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public bool StartHRAgency(long timePassed)
        {
            remainTimeToNextHumanResourceAgency -= timePassed;
            if (remainTimeToNextHumanResourceAgency > 0)
            {
                return false;
            }

            remainTimeToNextHumanResourceAgency = 2000;
            return true;
        }
    }
}
