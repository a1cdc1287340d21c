/*
 * Serializable link from the current skill to nextSkill inside a frame window, with flags for
 * reversing and chasing and a dash speed.
 */
using System;
using Microsoft.Xna.Framework;
using Engine;

namespace com.talrerex.HurricaneXOL.GameLogic {

    [Serializable]
    public class SkillTransfer {
        public int afterFrame;
        public int beforeFrame; 
        public Skill nextSkill;
        public bool switchReverse;
        public bool chaseTarget;
        public int startFrame;
        public float dashSpeed;
        public ComboSet.MotionTransferSet transferSet;

        /// <summary>
        /// Defaults give a window from 0 to 10000 with Stand as the next skill; transferSet is not
        /// created here, so it stays null.
        /// </summary>
        public SkillTransfer() {
            this.afterFrame = 0;
            this.beforeFrame = 10000;
            this.nextSkill = Skill.Stand;
            this.switchReverse = false;
            this.chaseTarget = false;
            this.startFrame = 0;
            this.dashSpeed = 0.0f;
        }
    }

}
