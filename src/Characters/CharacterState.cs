using System;
using com.talrerex.HurricaneXOL.GameLogic;

namespace Characters
{
    /// <summary>
    /// The player's side of a body: input, the skills and combat props the player's items give
    /// (LohData), money, counters, army calls and the carried item.
    /// </summary>
    internal class CharacterState
    {
        /// <summary>
        /// The player's training levels, from the progress record.
        /// </summary>
        public class TrainingLevels
        {
            private readonly LohData progress;

            public TrainingLevels(LohData progress)
            {
                this.progress = progress;
            }

            public float Level_UsePart(UnitDB.UsePart.PartClass part)
            {
                return this.progress.skillLevel_UsePart[(int)part];
            }
        }

        public readonly LohData combatProp;
        public readonly TrainingLevels Training;
        public float InputDirection;
        public int cash;
        public int tKdeTP16NEb = -1;
        public int meKemS352yP;
        public ItemDB.CarryItemType aqPemt92xTh;
        public int pNmemoDf5Yv;
        public int YeBemOoK3FI;
        public int kQ4emblAkP5;
        public float IS1emWdjRQS;

        public CharacterState(LohData progress)
        {
            this.combatProp = progress;
            this.Training = new TrainingLevels(progress);
        }

        public LohData qEHemedssbX
        {
            get { return this.combatProp; }
        }

        /// <summary>
        /// The id of the player's body.
        /// </summary>
        public int KMVeTrOVmGL
        {
            get { return this.tKdeTP16NEb; }
        }

        public void ClearInput()
        {
            this.InputDirection = 0f;
        }

        /// <summary>
        /// Whether the player's items have unlocked the skill.
        /// </summary>
        public bool HasSkill(Skill skill)
        {
            return Array.IndexOf(this.combatProp.unlockSkills, skill) >= 0;
        }

        /// <summary>
        /// Adds money (negative to pay).
        /// </summary>
        public void HrseT7nEqOi(int amount)
        {
            this.cash += amount;
        }
    }
}
