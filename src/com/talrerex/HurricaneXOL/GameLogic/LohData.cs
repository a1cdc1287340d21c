using System;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// The player's progress: gold, items owned and their levels, equipment, army and the stats
    /// and skills the equipment gives (rebuilt from SetPropAsDefault by ItemDB).
    /// </summary>
    [Serializable]
    public class LohData
    {
        public const int EquipSlotCount = 4;
        public const int UnlockSkillCount = 8;

        public int gold;
        public byte[] itemsLevelUpgradeMax;
        public byte[] itemsLevelCurrentOwned;
        public byte[] itemsLevelAvailable;
        public Flag64 itemOwned = new Flag64();
        public Flag64 itemAvailable = new Flag64();
        public Flag64 itemNew = new Flag64();
        public int[] EquipSlots;
        public int equipArmy = -1;

        public int armyCount;
        public int maxLife;
        public float maxStamina;
        public int energyTank;
        public int airComboLimit;
        public int extraBreakDamage;
        public int reviveLife;
        public float rangeBlockWave;
        public float extraProjectileReflectRange;
        public float projectileResistRate;
        public float rate_ArmyCost;
        public float rate_ArmyLife;
        public int[] skillLevel_UsePart;
        public Skill[] unlockSkills;
        public ItemDB.CarryItemType carryItem;

        public LohData()
            : this(0)
        {
        }

        /// <summary>
        /// A new game's progress for an item table of that size: nothing owned or equipped.
        /// </summary>
        public LohData(int itemCount)
        {
            this.itemsLevelUpgradeMax = new byte[itemCount];
            this.itemsLevelCurrentOwned = new byte[itemCount];
            this.itemsLevelAvailable = new byte[itemCount];
            this.EquipSlots = new int[EquipSlotCount];
            Array.Fill(this.EquipSlots, -1);
            SetPropAsDefault();
        }

        /// <summary>
        /// The stats and skills with nothing equipped; a free skill slot holds Stand.
        /// </summary>
        public void SetPropAsDefault()
        {
            this.armyCount = 0;
            this.maxLife = 100;
            this.maxStamina = 100f;
            this.energyTank = 0;
            this.airComboLimit = 0;
            this.extraBreakDamage = 0;
            this.reviveLife = 0;
            this.rangeBlockWave = 0f;
            this.extraProjectileReflectRange = 0f;
            this.projectileResistRate = 0f;
            this.rate_ArmyCost = 1f;
            this.rate_ArmyLife = 1f;
            this.skillLevel_UsePart = new int[Enum.GetValues<UnitDB.UsePart.PartClass>().Length];
            this.unlockSkills = new Skill[UnlockSkillCount];
            Array.Fill(this.unlockSkills, Skill.Stand);
        }
    }
}
