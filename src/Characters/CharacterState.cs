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

        /// <summary>
        /// The army the player's items give, and what calling it costs.
        /// </summary>
        public class ArmyCall
        {
            private readonly LohData progress;

            public ArmyCall(LohData progress)
            {
                this.progress = progress;
            }

            /// <summary>
            /// An army is equipped.
            /// </summary>
            public bool cWJeTWL6tfn()
            {
                return this.progress.equipArmy >= 0;
            }

            /// <summary>
            /// No army yet: the first one comes with its tutorial.
            /// </summary>
            public bool UZ6eTQZrScH()
            {
                return this.progress.equipArmy < 0;
            }

            /// <summary>
            /// The equipped army's underling.
            /// </summary>
            public int gcveTTwsOsy()
            {
                return this.progress.equipArmy;
            }

            public UnderlingDB.Data ymJeTNmvQjN
            {
                get { return this.progress.equipArmy < 0 ? null : u3bE42cHKsVtAx6OejZ.SightSensor.UnderlingDatabase.datas[this.progress.equipArmy]; }
            }
        }

        public readonly LohData combatProp;
        public readonly ArmyCall tuRemcKRnYA;
        /// <summary>
        /// The energy gauge; each time it fills, a tank (kQ4emblAkP5) fills up to energyTank.
        /// </summary>
        public readonly CombatAi.HealthGauge S0oemyE2NEY = new CombatAi.HealthGauge();
        public readonly TrainingLevels Training;
        public float InputDirection;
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
            this.tuRemcKRnYA = new ArmyCall(progress);
            this.S0oemyE2NEY.Init(0f, 100f, 0f);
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
        /// Adds money to the player's gold (negative to pay).
        /// </summary>
        public void HrseT7nEqOi(int amount)
        {
            this.combatProp.gold += amount;
        }

        /// <summary>
        /// Adds energy; a full gauge fills a tank and starts again while tanks are left to fill.
        /// </summary>
        public void o7MeTHxmQKc(float amount)
        {
            this.S0oemyE2NEY.Change(amount);
            if (this.S0oemyE2NEY.IsFull && this.kQ4emblAkP5 < this.combatProp.energyTank)
            {
                this.kQ4emblAkP5++;
                this.S0oemyE2NEY.Current = 0f;
            }
        }

        /// <summary>
        /// A blow held off: the block earns energy at the rate given (1: a tenth of a gauge).
        /// </summary>
        public void Refresh(float rate)
        {
            this.o7MeTHxmQKc(rate * 10f);
        }
    }
}
