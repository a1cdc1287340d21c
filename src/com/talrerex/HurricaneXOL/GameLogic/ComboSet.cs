/*
 * Serializable description of one combo link: the frame window, air and ground and hit conditions,
 * an angle and side check, and the skill to start next. HurricaneMoveRequirements groups extra
 * reverse-state and held-direction conditions, and MotionTransferSet groups the transfer time and
 * rotation side. The Side and Direct enums supply the values those fields take.
 */
using System;
using Engine;

namespace com.talrerex.HurricaneXOL.GameLogic {
    [Serializable]
    public class ComboSet {
        public int afterFrame;
        public int beforeFrame;
        public bool enableInAir;
        public bool enableOnGround;
        public bool needHitTarget;
        public int beforeTouchTimePassed;
        public float referenceAngle;
        public float allowAngleDiff;
        public Side side;
        public bool needDirectInput;
        public bool keepCurrentDirection;
        public bool skipInputCheck;
        /// <summary>
        /// ComboSet declares no constructor, so this field and transferSet start null until they
        /// are assigned, and every value-type field starts at zero or false.
        /// </summary>
        public HurricaneMoveRequirements hurricaneMoveRequirements;
        public int afterSelfRepeatTimes;
        public Skill nextSkill;
        public bool isChaseAttack;
        public bool switchReverse;
        public bool forceSetReverse;
        public int startFrame;
        public float dashSpeed;
        public MotionTransferSet transferSet;

        [Serializable]
        public class HurricaneMoveRequirements {
            public bool checkState_Reverse;
            public bool requireState_Reverse;
            public Direct requireInput_HoldDirect;
            /// <summary>
            /// A new instance has checkState_Reverse on, requireState_Reverse off and
            /// requireInput_HoldDirect at Direct.None.
            /// </summary>
            public HurricaneMoveRequirements() {
                this.checkState_Reverse = true;
                this.requireState_Reverse = false;
                this.requireInput_HoldDirect = Direct.None;
            }
        }

        [Serializable]
        public class MotionTransferSet {
            public int transferTime;
            public Side rotateTo;
            public MotionTransferSet() {
                this.transferTime = 0;
                // rotateTo defaults to Side.All rather than Left or Right.
                this.rotateTo = Side.All;
            }
        }

        public enum Side {
            Left,
            Right,
            All
        }

        /// <summary>
        /// None is the first member, so a default or zero-valued Direct reads as None.
        /// </summary>
        public enum Direct {
            None,
            Front,
            Back,
            Left,
            Right,
            FrontLeft,
            FrontRight,
            BackLeft,
            BackRight
        }
    }
}
