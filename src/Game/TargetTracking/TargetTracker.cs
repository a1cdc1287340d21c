/*
 * Keeps a fixed-capacity threat table in which entries 0 to Count-1 are live and the rest are
 * cleared. AddThreat raises or lowers an actor's threat or appends a new entry.
 * UpdateCurrentTarget, called with the elapsed milliseconds, decays threat, removes invalid
 * entries by moving the last live entry into their slot, and either selects the highest-threat
 * entry or reports that another entry has passed the current one by 10 percent. A reported switch
 * starts a 2000 ms cooldown; when it expires the current target is dropped and the next update
 * picks again. Current refers to an element of Targets, so every removal that moves an entry also
 * updates Current and CurrentTarget.
 */
using System;
using CombatAi;

namespace Game.TargetTracking
{
    /// <summary>
    /// 记忆数组
    /// </summary>
    [Serializable]
    internal class TargetTracker
    {
        /// <summary>
        /// 目标记忆
        /// </summary>
        [Serializable]
        public class TargetEntry
        {
            /// <summary>
            /// Holds the target's ID from when it was added; if Target.ID later differs, the update
            /// treats the entry as invalid.
            /// </summary>
            public int Id;
            public ActorBody Target;
            public float Threat;

            public void Clear()
            {
                Id = -1;
                Target = null;
                Threat = 0;
            }
        }

        /// <summary>
        /// 转移目标的仇恨倍数
        /// </summary>
        const float SWITCH_THREAT_MULTIPLIER = 1.1f;
        /// <summary>
        /// 转移目标的最小时间间隔(毫秒)
        /// </summary>
        const int SWITCH_COOLDOWN_MS = 2000;

        /// <summary>
        /// Allocated once by capacity; removal copies values between elements, so the entry objects
        /// themselves are never replaced.
        /// </summary>
        public TargetEntry[] Targets;
        public int Count;
        public TargetEntry Current;
        public ActorBody CurrentTarget;
        /// <summary>
        /// Milliseconds left before the current target is dropped; zero means no switch is pending.
        /// </summary>
        public int Cooldown;

        public TargetTracker(int capacity)
        {
            Allocate(capacity);
        }

        public void Allocate(int capacity)
        {
            // Dropping the previous array first means reallocating discards all threat and the
            // current target.
            Release();
            Targets = new TargetEntry[capacity];
            for (int i = 0; i < Targets.Length; i++)
            {
                Targets[i] = new TargetEntry();
            }
        }

        public void Clear()
        {
            Count = 0;
            CurrentTarget = null;
            Current = null;
            Cooldown = 0;

            if (Targets != null)
            {
                for (int i = 0; i < Targets.Length; i++)
                {
                    Targets[i].Clear();
                }
            }
        }

        public void Release()
        {
            this.Clear();

            int i;
            if (Targets != null)
            {
                for (i = 0; i < Targets.Length; i++)
                {
                    Targets[i] = null;
                }
            }
            Targets = null;
        }

        /// <summary>
        /// 刷新仇恨记忆，返回是否需要切换目标
        /// </summary>
        /// <param name="deltaMs">刷新时间间隔</param>
        public bool UpdateCurrentTarget(int deltaMs)
        {
            if (Count <= 0)
            {
                Current = null;
                CurrentTarget = null;
                return false;
            }
            // Clamps a Count set larger than the array so the loop below stays in bounds.
            if (Count > Targets.Length)
            {
                Count = Targets.Length;
            }

            if (Cooldown > 0)
            {
                // For example, with Cooldown 2000 and deltaMs 500 the fourth update clears
                // Current, and the scan below then picks the top entry.
                Cooldown -= deltaMs;
                if (Cooldown <= 0)
                {
                    Cooldown = 0;
                    Current = null;
                    CurrentTarget = null;
                }
            }

            int maxIndex = -1;
            // Starting at zero means only an entry with positive threat can be selected.
            float maxThreat = 0;

            for (int i = 0; i < Count; i++)
            {
                bool isInvalid = false;
                if (Targets[i].Threat <= 0)
                {
                    isInvalid = true;
                }
                else if (Targets[i].Target == null)
                {
                    isInvalid = true;
                }
                else if (Targets[i].Id != Targets[i].Target.ID)
                {
                    isInvalid = true;
                }
                else if (!Targets[i].Target.IsLiving())
                {
                    isInvalid = true;
                }

                if (isInvalid)
                {
                    // A removed current target is dropped, as Forget drops it.
                    if (Current == Targets[i])
                    {
                        Current = null;
                        CurrentTarget = null;
                    }
                    // The last live entry is copied into this slot, the last slot is cleared, and
                    // i is stepped back so the moved entry is checked in this same pass; when i is
                    // already the last slot it is simply cleared.
                    Targets[i].Id = Targets[Count - 1].Id;
                    Targets[i].Target = Targets[Count - 1].Target;
                    Targets[i].Threat = Targets[Count - 1].Threat;
                    // Current points at the array element, so when the last element's values move,
                    // Current must follow them to their new slot.
                    if (Current == Targets[Count - 1])
                    { 
                        Current = Targets[i];
                        CurrentTarget = Targets[i].Target;
                    }
                    Targets[Count - 1].Clear();
                    Count--;
                    i--;
                    if (Count <= 0)
                    {
                        return false;
                    }

                    continue;
                }

                if (Targets[i].Threat > 0)
                {
                    // Decay is 0.01 per millisecond, or 10 per second; for example, threat 5 with
                    // deltaMs 33 becomes 4.67. Threat that falls to zero or below is not selected
                    // now and is removed on the next update.
                    Targets[i].Threat -= 0.01f * deltaMs;
                }

                if (Current == null)
                {
                    if (Targets[i].Threat > maxThreat)
                    {
                        maxIndex = i;
                        maxThreat = Targets[i].Threat;
                    }
                }
                else
                {
                    // For example, with the current entry at 100 another needs more than 110. The
                    // method returns at once, so entries after this one are neither decayed nor
                    // checked in this call, and Current stays until the cooldown expires.
                    if (Targets[i].Threat > Current.Threat * SWITCH_THREAT_MULTIPLIER)
                    {
                        if (Cooldown <= 0)
                        {
                            Cooldown = SWITCH_COOLDOWN_MS;
                        }

                        return true;
                    }
                }
            }

            // A kept current target stays; with none, no entry had positive threat after decay.
            if (maxIndex < 0)
            {
                return false;
            }

            // Strict comparison above means the first of several equal top entries wins; returning
            // true reports the new selection.
            Current = Targets[maxIndex];
            CurrentTarget = Current.Target;
            return true;
        }

        /// <summary>
        /// 某个单位产生仇恨
        /// </summary>
        /// <param name="target"></param>
        /// <param name="threat"></param>
        public void AddThreat(ActorBody target, float threat)
        {
            // Entries are matched by ID. A negative amount lowers an existing entry and clamps it
            // at zero, so the next update removes it; for an unknown actor it adds nothing, and a
            // positive amount for a new actor is dropped once the table is full.
            if (threat == 0) return;

            //看看仇恨列表有没有对手
            for (int i = 0; i < Count; i++)
            {
                if (Targets[i].Id == target.ID)
                {
                    Targets[i].Threat += threat;
                    if (Targets[i].Threat <= 0)
                    {
                        Targets[i].Threat = 0;
                    }
                    return;
                }
            }
            //记忆容量够吗？
            if (threat > 0 && Count < Targets.Length)
            {
                Targets[Count].Id = target.ID;
                Targets[Count].Target = target;
                Targets[Count].Threat = threat;
                Count++;
                return;
            }
        }

        /// <summary>
        /// 看看挨打后是否换目标
        /// </summary>
        public void StartSwitchCooldown(int index)
        {
            // Starts the cooldown only when none is running, a current target exists and the entry
            // at index has more than 1.1 times the current threat.
            if (Cooldown > 0) return;
            if (Current == null) return;

            if (Targets[index].Threat <= Current.Threat * SWITCH_THREAT_MULTIPLIER) return;

            if (Cooldown <= 0)
            {
                Cooldown = SWITCH_COOLDOWN_MS;
            }
        }

        /// <summary>
        /// 忘掉某个人
        /// </summary>
        /// <param name="target"></param>
        public void Forget(ActorBody target)
        {
            // Matches by reference rather than by ID, and uses the same move-last-into-slot
            // removal as the update, stepping k back so the moved entry is checked too.
            if (CurrentTarget == target)
            {
                CurrentTarget = null;
                Current = null;
            }
            for (int k = 0; k < Targets.Length; k++)
            {
                if (Targets[k].Target == target)
                {
                    if (Current == Targets[k])
                    {
                        Current = null;
                    }
                    Targets[k].Id = Targets[Count - 1].Id;
                    Targets[k].Target = Targets[Count - 1].Target;
                    Targets[k].Threat = Targets[Count - 1].Threat;
                    if (Current == Targets[Count - 1])
                    {
                        Current = Targets[k];
                        CurrentTarget = Targets[k].Target;
                    }
                    Targets[Count - 1].Clear();
                    Count--;
                    k--;
                    if (Count <= 0)
                    {
                        return;
                    }
                }
            }
        }
    }
}
