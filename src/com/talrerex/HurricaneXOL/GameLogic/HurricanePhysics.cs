using System;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// Physical kinds of bodies and how hits push them.
    /// </summary>
    [Serializable]
    public class HurricanePhysics
    {
        /// <summary>
        /// How a body takes hits; bump profiles are chosen by it.
        /// </summary>
        public enum BodyType
        {
            Default,
            Guarder,
            BlindGuarder,
        }

        public enum FootStepType
        {
            Player,
            Default,
        }

        /// <summary>
        /// The outcome of a block: what happens to the blocker, then to the attack.
        /// </summary>
        public enum BlockConsequence
        {
            Block_Break,
            Block_Continue,
            Break_Break,
            Break_Continue,
            Block_DoNothing,
        }

        /// <summary>
        /// The push a hit gives one body type.
        /// </summary>
        [Serializable]
        public class BumpProp
        {
            public BodyType bodyType;
            public int impactLevel;
            public float speedXY;
            public float speedZ;
            public bool liftFromGround;
        }

        /// <summary>
        /// The flame a unit carries.
        /// </summary>
        [Serializable]
        public class FlameProp
        {
            public string effectName;
        }

        /// <summary>
        /// The profile for bodyType among props; false and prop unchanged when none matches.
        /// </summary>
        public static bool GetBumpProp(BumpProp[] props, BodyType bodyType, ref BumpProp prop)
        {
            if (props == null)
            {
                return false;
            }
            foreach (BumpProp candidate in props)
            {
                if (candidate.bodyType == bodyType)
                {
                    prop = candidate;
                    return true;
                }
            }
            return false;
        }
    }
}
