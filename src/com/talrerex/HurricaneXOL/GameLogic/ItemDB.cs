/*
 * Holds the item catalog as an array of Data entries, each carrying one ItemProp per level, and
 * applies owned and equipped items to a player's LohData. Init must run once after datas is
 * loaded: it turns name strings into indices for labels, unlock-requirement items and carried
 * underlings. EquipItem and EquipRemove change equip slots and then call RefreshEquipAndMoveProp.
 * That method resets the player's stats to defaults and re-adds, through PerchaseItemProp, every
 * equipped item and every owned PowerUp or Move level, so the additions never pile up across
 * refreshes.
 */
using System.Xml.Serialization;
using System;
using System.Runtime.CompilerServices;
using com.talrerex.HurricaneXOL.GameLogic.AI;
using ItemSlots;

namespace com.talrerex.HurricaneXOL.GameLogic
{
[System.Serializable]
public class ItemDB : System.Object
{
	
	/// <summary>
	/// One level of an item; level n reads Data.props[n-1]. Every Upgrade and Carry field is
	/// optional, and PerchaseItemProp applies only the ones that are not null.
	/// </summary>
	[System.Serializable]
	public class ItemProp
	{
		
		public string icon;

		public string iconBig;

		public string unlockByClearLevel;
		public bool ownedAsDefault;
		public bool isLeveledItem;
		public int dropPriority;
		public int dropRate;

		public int unlockByDifficuty;

		/// <summary>
		/// Init fills each entry's itemIndex from its itemName; a name with no match keeps the
		/// default of -1.
		/// </summary>
		public NeedUnlockItem[] needUnlockItems;

		public string linkLabelID;

		/// <summary>
		/// Init sets this from linkLabelID; LabelDB.GetIndex writes 0 when the ID is not found.
		/// </summary>
		public int labelIndex;

		public int price;

		public UpgradeLife upgradeLife;

		public UpgradeEnergy upgradeEnergy;

		public UpgradeReviveLife upgradeReviveLife;

		public UpgradeProjectileReflect upgradeProjectileReflect;

		public UpgradeProjectileArmor upgradeProjectileResist;

		public UpgradeBreakerDamage upgradeBreakerDamage;

		public UpgradeBlockWave upgradeBlockWave;

		public UpgradeAirCombo upgradeAirCombo;

		public UpgradeStamina upgradeStamina;

		public UpgradeArmy upgradeArmy;

		public CarryArmy carryArmy;

		public CarryItem carryItem;

		/// <summary>
		/// PerchaseItemProp looks only at the first entry to decide whether the whole array is
		/// applied.
		/// </summary>
		public UnlockSkill[] unlockSkills;

		public UpgradeSkillClass upgradeSkillClass;

		public UpgradeSkillPart upgradeSkillPart;

		public bool forbidden;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ItemProp()
		{
			price = 0;
			ownedAsDefault = false;
			isLeveledItem = false;
			unlockByDifficuty = 0;
			forbidden = false;
			dropPriority = 100;
			dropRate = 1;
		}
	}
	
	[System.Serializable]
	public class UnlockSkill
	{
		public Skill skill;
		public Skill routeSkill;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UnlockSkill()
		{
			routeSkill = Skill.Stand;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsOptional()
		{
			// Stand as the route marks a required unlock; any other route makes the entry
			// optional.
			if (routeSkill == Skill.Stand)
			{
				return false;
			}
			
			return true;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Set(Skill route, Skill current)
		{
			routeSkill = route;
			skill = current;
		}
	}

	[System.Serializable]
	public class UpgradeLife
	{
		
		public int quantity;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpgradeLife()
		{
        }
	}
    
	[System.Serializable]
	public class UpgradeSkillClass
	{
		
		public SkillDB.SkillData.LaunchClass skillClass;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpgradeSkillClass()
		{
        }
	}
    
	[System.Serializable]
	public class UpgradeEnergy
	{

		public int quantity;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpgradeEnergy()
		{
        }
	}
    
	[System.Serializable]
	public class UpgradeReviveLife
	{
		
		public int quantity;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpgradeReviveLife()
		{
        }
	}

	[System.Serializable]
	public class UpgradeProjectileArmor
	{
		
		public float resistRate;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpgradeProjectileArmor()
		{
        }
	}

	[System.Serializable]
	public class UpgradeProjectileReflect
	{
		public float distance;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpgradeProjectileReflect()
		{
        }
	}
	
	[System.Serializable]
	public class UpgradeBreakerDamage
	{

		public int extraDamage;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpgradeBreakerDamage()
		{
        }
	}

	[System.Serializable]
	public class UpgradeBlockWave
	{
		
		public float stdRange;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpgradeBlockWave()
		{
        }
	}
	
	[System.Serializable]
	public class UpgradeStamina
	{
		
		public float quantity;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpgradeStamina()
		{
        }
	}

	[System.Serializable]
	public class UpgradeAirCombo
	{
		
		public int quantity;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpgradeAirCombo()
		{
        }
	}

	[System.Serializable]
	public class UpgradeArmy
	{
		
		public float rate_Cost;
		
		public float rate_Life;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpgradeArmy()
		{
            // Both rates start at 1.0. PerchaseItemProp assigns them instead of adding, so the
            // last army upgrade applied wins.
            rate_Cost = 1.0f;
			rate_Life = 1.0f;
		}
	}

	[System.Serializable]
	public class CarryArmy
	{
		
		public string name_underling;
		
		/// <summary>
		/// These two fields are not serialized; Init derives both from name_underling.
		/// </summary>
		[XmlIgnore]
		public int index_underling;
		
		[XmlIgnore]
		public UnderlingDB.Data underlingProp;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CarryArmy()
		{
        }
	}

	public enum CarryItemType
	{
		None,
		Medicate,
	}

	[System.Serializable]
	public class CarryItem
	{
		
		public CarryItemType type;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CarryItem()
		{
        }
	}
	public enum OptionalTechClass
	{
		MaxX,
		Snap,
		AirSnap,
		SwitchX,
		SuperA,
		StunShock,
		Max,
	}
	
	[System.Serializable]
	public class UpgradeSkillPart
	{
		
		public UnitDB.UsePart.PartClass part;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpgradeSkillPart()
		{
        }
	}

	[System.Serializable]
	public class NeedUnlockItem
	{
		
		public string itemName;
		
		
		public int itemIndex;
		
		
		public int itemLevel;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NeedUnlockItem()
		{
            // -1 means the item name has not been resolved yet; the required level defaults to 1.
            itemIndex = - 1;
			itemLevel = 1;
		}
	}

	[System.Serializable]
	public class Data
	{
		
		public string ID;
		
		
		public ItemClass itemClass;
		
		
		public int listPriority;
		
		
		public bool forbidden;
		
		
		public SupplyDB.SupplyType supplyType;
		
		
		public ItemProp[] props;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Data()
		{
            forbidden = false;
			supplyType = SupplyDB.SupplyType.Max;
		}
	}
    
	public enum State
	{
        Hide,
        NotEnoughToPay,
        Available,
        SoldOut,
	}
	
	public enum ItemClass
	{
		PowerUp,
		Move,
		ChiMove,
		AirChiMove,
		SnapMove,
		Equip,
		Army,
		Carry,
		Max,
	}
	
	public Data[] datas;
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void  Init()
	{
		for (int i = 0;i < datas.Length;i ++)
		{
			Data data = datas[i];
			if (data.props != null)
			{
				for (int j = 0; j < data.props.Length; j ++)
				{

					ItemProp prop = data.props[j];

					// Resolves the label by ID; on a miss the label database sets labelIndex to 0
					// rather than leaving it unchanged.
					ItemSlot.LabelDatabase.GetIndex(prop.linkLabelID, ref prop.labelIndex);

					if (prop.needUnlockItems != null)
					{
						for (int m = 0; m < prop.needUnlockItems.Length; m ++)
						{
							GetIndex(prop.needUnlockItems[m].itemName, ref prop.needUnlockItems[m].itemIndex);
						}
					}

					if (prop.carryArmy != null)
					{
						// The returned index is used directly to read the underling record, so the
						// name must exist in that database.
						prop.carryArmy.index_underling = UnderlingCalls.SightSensor.UnderlingDatabase.GetIndex(prop.carryArmy.name_underling);
						prop.carryArmy.underlingProp = UnderlingCalls.SightSensor.UnderlingDatabase.datas[prop.carryArmy.index_underling];
					}
				}
			}
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool  GetIndex(string name, ref int index)
	{
		for (int i = 0; i < datas.Length; i ++)
		{
			if (name == datas[i].ID)
			{
				index = i;
				return true;
			}
		}
		return false;
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool  EquipRemove(LohData huaData, int slot)
	{
		int equipIndex = huaData.EquipSlots[slot];

		// A negative slot value means the slot is empty, so there is nothing to remove.
		if (equipIndex < 0)
			return false;

		// Removal is refused for an item whose upgrade maximum is not positive, and the slot is
		// then left as it is.
		if (huaData.itemsLevelUpgradeMax[equipIndex] <= 0)
			return false;

		huaData.EquipSlots[slot] = - 1;
		
		RefreshEquipAndMoveProp(huaData);
		
		return true;
	}
	
	

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool  EquipItem(LohData playerData, int slot, int equipIndex)
	{
		// A negative index means "unequip"; this path returns true whatever EquipRemove reports.
		if (equipIndex < 0)
		{
			//Remove
			EquipRemove(playerData, slot);
			return true;
		}

		if (equipIndex >= datas.Length)
			return false;
		
		if (playerData.itemsLevelUpgradeMax[equipIndex] <= 0)
			return false;
		
		// One item cannot sit in two slots. Putting the same item back into its own slot is still
		// allowed.
		for (int i = 0; i < playerData.EquipSlots.Length; i ++)
		{
			if (i != slot)
			{
				if (playerData.EquipSlots[i] == equipIndex)
					return false;
			}
		}

        playerData.EquipSlots[slot] = equipIndex;

		RefreshEquipAndMoveProp(playerData);
		return true;
	}
	
	

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool EquipArmy(LohData playerData, int itemIndex, int level)
	{
		if (itemIndex < 0)
			return false;
		
		if (itemIndex >= datas.Length)
			return false;
		
		// level is 1-based. Example: level 2 uses props[1]; it needs at least two props and an
		// owned level above 1.
		int propIndex = level - 1;
		
		if (propIndex < 0)
			return false;
		
		if (propIndex >= datas[itemIndex].props.Length)
			return false;
		
		if (propIndex >= playerData.itemsLevelCurrentOwned[itemIndex])
			return false;
		
		if (datas[itemIndex].props[propIndex].carryArmy == null)
			return false;

		// Only the army choice changes here; stats are not refreshed.
		playerData.equipArmy = datas[itemIndex].props[propIndex].carryArmy.index_underling;

        return true;
	}	
	
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void  SwitchArmy(LohData playerData, int itemIndex, bool on)
	{
		// Ownership is set to level 1 or 0 with no bounds check and no stat refresh.
		if (on)
			playerData.itemsLevelCurrentOwned[itemIndex] = 1;
		else
			playerData.itemsLevelCurrentOwned[itemIndex] = 0;
    }
	
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void  RefreshEquipAndMoveProp(LohData playerData)
	{
		// Stats go back to their defaults first, because every step below adds onto the current
		// values.
		playerData.SetPropAsDefault();
		
		// x techs
		for (int slot = 0; slot < playerData.EquipSlots.Length; slot ++)
		{
			int equipIndex = playerData.EquipSlots[slot];
			
			if (equipIndex < 0)
				continue;
			
			// A slot pointing past the catalog or at an unowned item is cleared instead of
			// applied.
			if (equipIndex >= datas.Length)
			{
				playerData.EquipSlots[slot] = - 1;
				continue;
			}
			
			int useLevel = playerData.itemsLevelCurrentOwned[equipIndex];
			
			if (useLevel < 1)
			{
				playerData.EquipSlots[slot] = - 1;
				continue;
			}
			
			// The owned level is capped at the prop count. Example: owned 5 with 3 props uses
			// props[2].
			if (useLevel >= datas[equipIndex].props.Length)
				useLevel = datas[equipIndex].props.Length;
			
			ItemProp prop = datas[equipIndex].props[useLevel - 1];
			
			PerchaseItemProp(playerData, prop);
		}
		
		//move technology
		for (int i = 0; i < ItemSlot.ItemDatabase.datas.Length; i ++)
		{
			if (datas[i].itemClass == ItemClass.PowerUp || datas[i].itemClass == ItemClass.Move)
			{
				for (int j = 0; j < playerData.itemsLevelCurrentOwned[i] && j < datas[i].props.Length; j ++)
				{
					PerchaseItemProp(playerData, datas[i].props[j]);
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void  PerchaseItemProp(LohData huaData, ItemProp itemProp)
	{
		// Each upgrade that is present adds its amount to the player's running stats.
		if (itemProp.upgradeLife != null)
		{
			huaData.maxLife += itemProp.upgradeLife.quantity;
		}
		
		if (itemProp.upgradeEnergy != null)
		{
			huaData.energyTank += itemProp.upgradeEnergy.quantity;
		}
		
		if (itemProp.upgradeStamina != null)
		{
			huaData.maxStamina += itemProp.upgradeStamina.quantity;
		}
		
		if (itemProp.upgradeAirCombo != null)
		{
			huaData.airComboLimit += itemProp.upgradeAirCombo.quantity;
		}
		
		if (itemProp.upgradeBlockWave != null)
		{
			huaData.rangeBlockWave += itemProp.upgradeBlockWave.stdRange;
		}
		
		if (itemProp.upgradeBreakerDamage != null)
		{
			huaData.extraBreakDamage += itemProp.upgradeBreakerDamage.extraDamage;
		}
		
		if (itemProp.upgradeReviveLife != null)
		{
			huaData.reviveLife += itemProp.upgradeReviveLife.quantity;
			// Revive upgrades also set the carried item to Medicate. A carryItem on the same prop,
			// checked later, overrides this.
			huaData.carryItem = CarryItemType.Medicate;
		}

		if (itemProp.upgradeProjectileReflect != null)
		{
			huaData.extraProjectileReflectRange += itemProp.upgradeProjectileReflect.distance;
		}
            
        if (itemProp.upgradeProjectileResist != null)
		{
			huaData.projectileResistRate += itemProp.upgradeProjectileResist.resistRate;
		}
		
		if (itemProp.upgradeSkillPart != null)
		{
			huaData.skillLevel_UsePart[(int)itemProp.upgradeSkillPart.part] ++;
		}
		
		if (itemProp.carryItem != null)
		{
			huaData.carryItem = itemProp.carryItem.type;
		}

		if (itemProp.upgradeArmy != null)
		{
			// These are plain assignments, so the army count stays at 1 and later props replace
			// the rates.
			huaData.armyCount = 1;
			huaData.rate_ArmyCost = itemProp.upgradeArmy.rate_Cost;
			huaData.rate_ArmyLife = itemProp.upgradeArmy.rate_Life;
		}

		if (itemProp.unlockSkills != null)
		{
			// The unlocks apply only when the first entry has no route and its skill is marked as
			// needing an unlock.
			if (itemProp.unlockSkills[0].routeSkill == Skill.Stand && HurricaneDB.skills[(int)itemProp.unlockSkills[0].skill].needUnlock == true)
			{
				for (int i = 0; i < itemProp.unlockSkills.Length; i ++)
				{
					// Each skill fills the first Stand slot, unless an earlier slot already holds
					// it. If the array has neither, the skill is not added.
					for (int j = 0; j < huaData.unlockSkills.Length; j ++)
					{
						if (itemProp.unlockSkills[i].skill == huaData.unlockSkills[j])
						{
							break;
						}

						if (huaData.unlockSkills[j] == Skill.Stand)
						{
							huaData.unlockSkills[j] = itemProp.unlockSkills[i].skill;
							break;
						}
					}
				}
			}
		}
	}
}
}
