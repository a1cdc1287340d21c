using System;
using GameItems;
using ItemSlots;
using com.talrerex.HurricaneXOL.GameLogic;

namespace App.Arena
{
    /// <summary>
    /// The player's progress and the shop: the store and army lists, buying, upgrading,
    /// equipping, and what the player may use.
    /// </summary>
    internal partial class ArenaAgent
    {
        internal readonly ItemListBuilder storeList = new ItemListBuilder();
        private readonly ItemListBuilder armyList = new ItemListBuilder();

        /// <summary>
        /// A new game: every level of the items no level unlocks is available; the items owned by
        /// default are owned at level 1.
        /// </summary>
        public void InitPlayerData()
        {
            ItemDB items = ItemSlot.ItemDatabase;
            this.progress = new LohData(items.datas.Length);
            for (int i = 0; i < items.datas.Length; i++)
            {
                ItemDB.Data data = items.datas[i];
                if (data.props == null || data.props.Length == 0)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(data.props[0].unlockByClearLevel))
                {
                    this.progress.itemsLevelAvailable[i] = (byte)data.props.Length;
                }
                if (data.props[0].ownedAsDefault)
                {
                    this.progress.itemsLevelUpgradeMax[i] = 1;
                    this.progress.itemsLevelCurrentOwned[i] = 1;
                    this.progress.itemOwned.SetFlag(i, true);
                    this.progress.itemAvailable.SetFlag(i, true);
                }
            }
            items.RefreshEquipAndMoveProp(this.progress);
        }

        /// <summary>
        /// A saved story: a new game's items with the saved gold.
        /// </summary>
        public void DownloadPlayerData()
        {
            this.InitPlayerData();
            this.progress.gold = this.currentGameFacade.GameSaveData.storyRecrod.gold;
        }

        public bool GameSave_IsEnableContinue
        {
            get { return this.currentGameFacade.GameSaveData.storyRecrod.levelRecords.Count > 0; }
        }

        public void Cheat_AddMoney(int toaddmoney)
        {
            this.progress.gold += toaddmoney;
            if (this.eventHandler.UI != null)
            {
                this.eventHandler.UI.SetCash(this.progress.gold);
            }
        }

        /// <summary>
        /// Buys the next level of the store row's item when it is within the levels reached and
        /// the gold covers its price; the player's stats follow and the list is rebuilt.
        /// </summary>
        public void BuyItem(int index)
        {
            int item = this.storeList.ItemList[index].ItemIndex;
            int owned = this.progress.itemsLevelCurrentOwned[item];
            ItemDB.Data data = ItemSlot.ItemDatabase.datas[item];
            if (owned >= this.progress.itemsLevelUpgradeMax[item] || owned >= data.props.Length || data.props[owned].price > this.progress.gold)
            {
                return;
            }
            this.progress.gold -= data.props[owned].price;
            this.progress.itemsLevelCurrentOwned[item]++;
            this.progress.itemOwned.SetFlag(item, true);
            ItemSlot.ItemDatabase.RefreshEquipAndMoveProp(this.progress);
            this.storeList.RefreshLevels(this.progress);
        }

        public void BuyMoves(int index)
        {
            this.BuyItem(index);
        }

        public void UpgradeItem(int index)
        {
            this.BuyItem(index);
        }

        public void BuyPowerUp(int powerUpIndex)
        {
            this.BuyItem(powerUpIndex);
        }

        public void BuyTechnique(int techSetIndex, int techIndex)
        {
            this.BuyItem(techIndex);
        }

        /// <summary>
        /// Equips the technique row's item in the slot of the set.
        /// </summary>
        public void SetTechnique(int techSetIndex, int techIndex)
        {
            this.Equip(techSetIndex, this.storeList.ItemList[techIndex].ItemIndex);
        }

        public void BrowsePowerUp(int powerUpIndex)
        {
            this.storeList.SetSelection(powerUpIndex);
        }

        public void BrowseTechnique(int techSetIndex, int techIndex)
        {
            this.storeList.SetSelection(techIndex);
        }

        public void Equip(int slotIndex, int itemID)
        {
            ItemSlot.ItemDatabase.EquipItem(this.progress, slotIndex, itemID);
        }

        /// <summary>
        /// Another slot chosen: the equipment list is shown again for it.
        /// </summary>
        public void EquipSlotChange(int newSlotIndex)
        {
            this.storeList.BuildEquipList(this.progress, ItemDB.ItemClass.Equip);
        }

        public void RefreshPowerUpStore()
        {
            this.storeList.BuildItemList(this.progress, ItemDB.ItemClass.PowerUp);
        }

        public void RefreshTechniqueStore()
        {
            this.storeList.BuildItemList(this.progress, ItemDB.ItemClass.Move);
        }

        public void RefreshCustomStore()
        {
            this.storeList.BuildEquipList(this.progress, ItemDB.ItemClass.Equip);
        }

        /// <summary>
        /// The moves owned, after the player's stats are recomputed when asked.
        /// </summary>
        public void RefreshMovesAndPowerUps(bool refresh)
        {
            if (refresh)
            {
                ItemSlot.ItemDatabase.RefreshEquipAndMoveProp(this.progress);
            }
            this.storeList.BuildMoveList(this.progress);
        }

        public void RefreshMyArmy()
        {
            this.armyList.BuildArmyList(this.progress);
        }

        public void RefreshPrepareNewState()
        {
            this.storeList.RefreshLevels(this.progress);
        }

        /// <summary>
        /// Switches the army row's item on (and takes it as the army) or off.
        /// </summary>
        public void SetMyArmyData(int index, bool ison)
        {
            int item = this.armyList.ItemList[index].ItemIndex;
            ItemSlot.ItemDatabase.SwitchArmy(this.progress, item, ison);
            if (!ison || !ItemSlot.ItemDatabase.EquipArmy(this.progress, item, 1))
            {
                this.progress.equipArmy = -1;
            }
        }

        public void RemoveMoveNew(int index)
        {
            this.progress.itemNew.SetFlag(this.storeList.ItemList[index].ItemIndex, false);
        }

        public void RemoveItemNew(int index)
        {
            this.RemoveMoveNew(index);
        }

        public void RemoveMyArmyNew(int index)
        {
            this.progress.itemNew.SetFlag(this.armyList.ItemList[index].ItemIndex, false);
        }

        /// <summary>
        /// Whether an item of the class has become available to the player.
        /// </summary>
        private bool IsClassAvailable(ItemDB.ItemClass itemClass)
        {
            ItemDB.Data[] datas = ItemSlot.ItemDatabase.datas;
            for (int i = 0; i < datas.Length; i++)
            {
                if (datas[i].itemClass == itemClass && this.progress.itemAvailable.IsFlagEnabled(i))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsMovesAvailable()
        {
            return this.IsClassAvailable(ItemDB.ItemClass.Move);
        }

        public bool IsMyArmyAvailable()
        {
            return this.IsClassAvailable(ItemDB.ItemClass.Army);
        }

        public bool IsCustomizationAvailable()
        {
            return this.IsClassAvailable(ItemDB.ItemClass.Equip);
        }

        public bool IsShopAvailable()
        {
            return this.IsClassAvailable(ItemDB.ItemClass.PowerUp);
        }

        /// <summary>
        /// Nothing to prepare: no moves, customization, army or shop yet.
        /// </summary>
        public bool IsSkipPrepareUI
        {
            get { return !this.IsMovesAvailable() && !this.IsCustomizationAvailable() && !this.IsMyArmyAvailable() && !this.IsShopAvailable(); }
        }

        /// <summary>
        /// Medicine can be bought while none is carried and the gold covers an available carried
        /// item.
        /// </summary>
        public bool IsCanBuyMedicine
        {
            get
            {
                ItemDB.Data[] datas = ItemSlot.ItemDatabase.datas;
                for (int i = 0; i < datas.Length; i++)
                {
                    if (datas[i].itemClass == ItemDB.ItemClass.Carry && this.progress.itemAvailable.IsFlagEnabled(i) && datas[i].props[0].price <= this.progress.gold)
                    {
                        return this.progress.carryItem == ItemDB.CarryItemType.None;
                    }
                }
                return false;
            }
        }
    }
}
