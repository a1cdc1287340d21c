using System;
using System.Collections.Generic;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// The skill table (chars/SkillData.xml): what each skill does and which poses play it for
    /// each unit type.
    /// </summary>
    [Serializable]
    public class SkillDB
    {
        /// <summary>
        /// One skill: its class, launch and control settings, voices, the combos it leads to and
        /// its pose bindings per unit type.
        /// </summary>
        [Serializable]
        public class SkillData
        {
            public enum LaunchClass
            {
                None,
                Ground,
                Air,
            }

            public Skill skill;
            public SkillClass type;
            public bool needUnlock;
            public float jumpSpeed;
            public float setSpeedZ_ByLaunch;
            public bool resetActPerformRate;
            public bool directControl;
            public float directControl_CyclePerSec;
            public int tick_LostControl;
            public Voice voice_Launch = Voice.Max;
            public Voice voice_Hit = Voice.Max;
            public bool lockTarget;
            public bool noUseToGuard;
            public HitData hitData;
            /// <summary>
            /// The button that starts the skill from a player's pad; none: not started by a
            /// button.
            /// </summary>
            public Input input;
            public ComboSet[] comboSet;
            public ActIndexer[] actIndexers;

            /// <summary>
            /// An indexer that names no unit type is a template: it is replaced by one copy for
            /// each version-2 unit type in the table, so those units share the act's name.
            /// </summary>
            public void FillActIndexerFromVersion2(UnitDB unitDB)
            {
                List<ActIndexer> filled = new List<ActIndexer>();
                foreach (ActIndexer indexer in this.actIndexers)
                {
                    if (indexer.belong != UnitDB.Type.Max)
                    {
                        filled.Add(indexer);
                        continue;
                    }
                    foreach (UnitDB.Data unit in unitDB.datas)
                    {
                        if (unit.belongVersion >= 2)
                        {
                            ActIndexer copy = new ActIndexer();
                            copy.belong = unit.type;
                            copy.actName = indexer.actName;
                            copy.frameDelay = indexer.frameDelay;
                            copy.frameDelayAdd_ByRepeat = indexer.frameDelayAdd_ByRepeat;
                            copy.noReverse = indexer.noReverse;
                            filled.Add(copy);
                        }
                    }
                }
                this.actIndexers = filled.ToArray();
            }

            /// <summary>
            /// After loading: absent lists become empty ones.
            /// </summary>
            public void Adjust()
            {
                if (this.comboSet == null)
                {
                    this.comboSet = new ComboSet[0];
                }
                if (this.actIndexers == null)
                {
                    this.actIndexers = new ActIndexer[0];
                }
            }

            public int GetPoseTableIndex(UnitDB.Data unitProp, int indexSeed)
            {
                ActIndexer indexer = null;
                return GetPoseTableIndex(unitProp, indexSeed, ref indexer);
            }

            /// <summary>
            /// The pose for the unit's type, the seed choosing among the act's variants; -1 when
            /// the skill has no pose for that type.
            /// </summary>
            public int GetPoseTableIndex(UnitDB.Data unitProp, int indexSeed, ref ActIndexer actData)
            {
                foreach (ActIndexer indexer in this.actIndexers)
                {
                    if (indexer.belong == unitProp.type && indexer.actId != null && indexer.actId.Length > 0)
                    {
                        actData = indexer;
                        return indexer.actId[Math.Abs(indexSeed % indexer.actId.Length)];
                    }
                }
                return -1;
            }
        }

        public SkillData[] datas = new SkillData[0];
    }
}
