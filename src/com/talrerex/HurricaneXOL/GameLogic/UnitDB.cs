using System;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// The unit table: one Data per unit type, indexed by (int)Type, read from chars/UnitData.xml.
    /// </summary>
    [Serializable]
    public class UnitDB
    {
        /// <summary>
        /// Unit types; Max is the count and means "no type".
        /// </summary>
        public enum Type
        {
            Hero,
            FatGuy,
            Elder,
            KickMan,
            BombMan,
            BladeMan,
            Prisoner,
            DartGirl,
            Assassin,
            SwordGirl,
            Pot,
            Max
        }

        /// <summary>
        /// What a unit is made as: living fighters, blocks, statues.
        /// </summary>
        public enum Sort
        {
            Human,
            Block,
            Statue,
        }

        /// <summary>
        /// The standing order an AI unit follows.
        /// </summary>
        public enum Order
        {
            Free,
            Retreat,
            OutRing,
            Camp,
            Dodge,
        }

        /// <summary>
        /// The body parts a frame attacks with, one bit per PartClass.
        /// </summary>
        [Serializable]
        public class UsePart
        {
            public enum PartClass
            {
                Arm,
                Leg,
                Body,
            }

            public uint parts;

            public bool GetValue(PartClass part)
            {
                return (this.parts & (1u << (int)part)) != 0;
            }
        }

        /// <summary>
        /// One unit type: its look, voice, AI distances and stats by level. A stat array's last
        /// entry holds for every higher level.
        /// </summary>
        [Serializable]
        public class Data
        {
            public Type type = Type.Max;
            public Sort race;
            public int belongVersion;
            public bool staticPos;
            public UnitDefine.Voicer defaultVoicer = UnitDefine.Voicer.MaleDefault;
            public string defaultResourceFile;
            public float defaultResourceScale = 1f;
            public string effectName_Destroy;
            public string ambush_EffectName;
            public string carryEffect;
            public string[] bodyPartEffects_ChiFight;
            public string[] bodyPartEffects_SelfBurn = new string[0];
            public float minActDistance;
            public float bestActDistance;
            public float maxActDistance;
            public PlayerSkillControlSet playerSkillControlSet;

            public float[] maxLife;
            public float[] speed;
            public float[] speedControl;
            public float[] radius;
            public float[] height;

            public float MaxLife(int level)
            {
                return AtLevel(this.maxLife, level);
            }

            public float Speed(int level)
            {
                return AtLevel(this.speed, level);
            }

            public float SpeedControl(int level)
            {
                return AtLevel(this.speedControl, level);
            }

            public float Radius(int level)
            {
                return AtLevel(this.radius, level);
            }

            public float Height(int level)
            {
                return AtLevel(this.height, level);
            }

            /// <summary>
            /// 0 when the stat is not given.
            /// </summary>
            private static float AtLevel(float[] values, int level)
            {
                if (values == null || values.Length == 0)
                {
                    return 0f;
                }
                return values[Math.Clamp(level, 0, values.Length - 1)];
            }
        }

        public Data[] datas;
    }
}
