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
            public bool HasArmy()
            {
                return this.progress.equipArmy >= 0;
            }

            /// <summary>
            /// No army yet: the first one comes with its tutorial.
            /// </summary>
            public bool HasNoArmy()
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

            public UnderlingDB.Data EquippedUnderling
            {
                get { return this.progress.equipArmy < 0 ? null : UnderlingCalls.SightSensor.UnderlingDatabase.datas[this.progress.equipArmy]; }
            }
        }

        public readonly LohData combatProp;
        public readonly ArmyCall EquippedArmy;
        /// <summary>
        /// The energy gauge; each time it fills, a tank (EnergyTanks) fills up to energyTank.
        /// </summary>
        public readonly CombatAi.HealthGauge EnergyGauge = new CombatAi.HealthGauge();
        public readonly TrainingLevels Training;
        public float InputDirection;
        public int BodyId = -1;
        public int ArmyCalls;
        public ItemDB.CarryItemType CarriedItem;
        public int AttractCooldown;
        public int YeBemOoK3FI;
        public int EnergyTanks;
        public float LastHurtFacing;

        public CharacterState(LohData progress)
        {
            this.combatProp = progress;
            this.Training = new TrainingLevels(progress);
            this.EquippedArmy = new ArmyCall(progress);
            this.EnergyGauge.Init(0f, 100f, 0f);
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
        public void AddGold(int amount)
        {
            this.combatProp.gold += amount;
        }

        /// <summary>
        /// Adds energy; a full gauge fills a tank and starts again while tanks are left to fill.
        /// </summary>
        public void AddEnergy(float amount)
        {
            this.EnergyGauge.Change(amount);
            if (this.EnergyGauge.IsFull && this.EnergyTanks < this.combatProp.energyTank)
            {
                this.EnergyTanks++;
                this.EnergyGauge.Current = 0f;
            }
        }

        /// <summary>
        /// A blow held off: the block earns energy at the rate given (1: a tenth of a gauge).
        /// </summary>
        public void Refresh(float rate)
        {
            this.AddEnergy(rate * 10f);
        }
    }
}
