/*
 * Fills one reusable list of item slot entries from the static item database and a player's level
 * data, with each build method clearing and refilling it for a different view. Entries carry a
 * database index, a display level and maxed, active or locked flags, worked out from the player's
 * owned, upgrade-max and available level arrays. Those arrays are indexed in parallel with the
 * database rows. BuildItemList and BuildOwnedList also clamp those arrays in place. Requests for
 * either chi move class go to BuildMoveList, Equip views can end with a -1 sentinel entry, and
 * RefreshLevels later updates levels in place.
 */
using System;
using System.Runtime.CompilerServices;
using Engine.Base;
using com.talrerex.HurricaneXOL;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.Engine;
using ItemSlots;
using Data = com.talrerex.HurricaneXOL.GameLogic.ItemDB.Data;
using ItemClass = com.talrerex.HurricaneXOL.GameLogic.ItemDB.ItemClass;

namespace GameItems{
    /// <summary>
    /// Holds one list that every build method clears and refills, so ItemList reflects only the
    /// most recent build call plus any later RefreshLevels update; callers read ItemList after a
    /// build.
    /// </summary>
    class ItemListBuilder{

        //---------------------------------------------------------
        //结构
        public IDSortedObjectList<ItemSlot> ItemList;	//显示的升级表

        public ItemListBuilder(){
            ItemList = new IDSortedObjectList<ItemSlot>(20);
        }

        //---------------------------------------------------------
        //功能
        #region 升级列表生成
        
        //清除列表
        public void ClearItems(){
            ItemList.Clear();
        }

        //重新生成(保持原样)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Refresh()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSelection(int index)
        {
        }

        //重新生成(外部ItemClass)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildItemList(LohData playerData, ItemClass itemClass
            )
        {
            Data data;
            int id;

            //历史升级
            if(itemClass == ItemClass.ChiMove || itemClass == ItemClass.AirChiMove)
            {
                // Both chi move classes are served by the history view, which lists Move class
                // items only, so the itemClass argument is not used any further.
                BuildMoveList(playerData);
                return;
            }

            //清除列表
            ItemList.Clear();


            //添加（按优先级）
            for (int priority = 0; priority < 10; priority++ ){
                // Ten passes over the whole database order the list by listPriority 0 to 9,
                // keeping database order within one priority; an entry whose priority lies outside
                // that range is never listed.
                for (int i = 0; i < ItemSlot.ItemDatabase.datas.Length; i++)
                {
                    //物品属性
                    data = ItemSlot.ItemDatabase.datas[i];
                    // Items the player can never upgrade (upgrade max of zero) are skipped here,
                    // so the clamps below only run for items that pass this filter.
                    if (data.forbidden || data.listPriority != priority || playerData.itemsLevelUpgradeMax[i] == 0)
                        continue;

                    //相同物品
                    if (itemClass == ItemClass.Max || data.itemClass == itemClass)
                    {

                        //添加
                        if (data.props != null && data.props.Length > 0)
                        {
                            // When the first property level needs a carried item and the player
                            // carries none, ownership is reset: the owned level goes to zero and
                            // the owned flag is cleared. Unless the clamps below lower the upgrade
                            // max to zero, the entry then offers level 1 as its next upgrade.
                            if (data.props[0].carryItem != null && playerData.carryItem == 0)
                            {
                                playerData.itemsLevelCurrentOwned[i] = 0;
                                playerData.itemOwned.SetFlag(i, false);
                            }
                            // The entry is added before the clamps, so every item passing the
                            // filters is listed even if clamping later leaves its upgrade max at
                            // zero.
                            var item = ItemList.AddObject();
                            item.ItemIndex = i;

                            //兼容超大ID
                            if (playerData.itemsLevelAvailable[i] > data.props.Length)
                            {
                                // The clamps run in this order so that owned ≤ upgrade max ≤
                                // available ≤ props.Length holds afterwards, each bound using the
                                // value just corrected; for example, available 9, upgrade max 7
                                // and owned 8 with 5 props all become 5. These writes change
                                // playerData itself.
                                playerData.itemsLevelAvailable[i] = (byte)data.props.Length;
                            }

                            if (playerData.itemsLevelUpgradeMax[i] > playerData.itemsLevelAvailable[i])
                            {
                                playerData.itemsLevelUpgradeMax[i] = playerData.itemsLevelAvailable[i];
                            }

                            //兼容超大数量
                            if (playerData.itemsLevelCurrentOwned[i] > playerData.itemsLevelUpgradeMax[i])
                            {
                                playerData.itemsLevelCurrentOwned[i] = playerData.itemsLevelUpgradeMax[i];
                            }

                            // Only Equip, SnapMove and Army items are marked active, and only when
                            // at least one level is owned; the flag is not cleared here in the
                            // other cases.
                            if (playerData.itemsLevelCurrentOwned[i] > 0)
                            {
                                if (data.itemClass == ItemClass.Equip || data.itemClass == ItemClass.SnapMove || data.itemClass == ItemClass.Army)
                                    item.IsActive = true;
                            }

                            // Below the upgrade max, the entry shows the next level to buy: owned
                            // 2 with max 5 gives Level 3, not maxed. Because owned is below a
                            // byte-sized max, the increment cannot wrap.
                            if (playerData.itemsLevelCurrentOwned[i] < playerData.itemsLevelUpgradeMax[i])
                            {
                                item.IsMaxed = false;
                                item.Level = (byte)playerData.itemsLevelCurrentOwned[i];
                                item.Level++;
                            }
                            else
                            {
                                // At the max, the entry shows the owned level itself, raised to 1
                                // when nothing is owned so that no entry shows level 0.
                                item.IsMaxed = true;
                                item.Level = (byte)playerData.itemsLevelCurrentOwned[i];
                                if (item.Level <= 0)
                                    item.Level = 1;

                            }
                        }

                    }
                }
            }

            // Only the all-class view (ItemClass.Max) drops fully upgraded items; single-class
            // views keep them.
            if (itemClass != ItemClass.Max)
                return;

            id = 0;
            // The index advances only past kept entries; after RemoveObject, the same index is
            // examined again.
            while (id < ItemList.Count)
            {
                if (ItemList[id].IsMaxed == false)
                    id++;
                else
                    ItemList.RemoveObject(id);
            }

        }


        //重新生成(出战)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildEquipList(LohData playerData, ItemClass itemClass
            )
        {
            // Builds the normal list, then for the Equip class appends a sentinel entry with
            // ItemIndex -1, level 0, maxed and active. It lands after all real entries, and
            // RefreshLevels skips it because of the negative index.
            BuildItemList(playerData, itemClass);
            if (itemClass==ItemClass.Equip)
            {
                var item = ItemList.AddObject();
                item.ItemIndex = -1;

                item.Level = 0;
                item.IsMaxed = true;
                item.IsActive = true;
            }
        }

        //重新生成升级(历史升级)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildMoveList(LohData playerData)
        {
            Data data;
            ItemList.Clear();

            // Lists every owned level of each non-forbidden Move item as its own maxed entry, in
            // database order; for example, owned 3 with 5 property levels gives entries at levels
            // 1, 2 and 3.
            for (int i = 0; i < ItemSlot.ItemDatabase.datas.Length; i++)
            {

                //有这个物品
                if (playerData.itemsLevelCurrentOwned[i] <= 0)
                    continue;

                //只罗列移动
                data = ItemSlot.ItemDatabase.datas[i];
                if (data.forbidden || data.itemClass != ItemClass.Move || data.props==null || data.props.Length == 0)
                    continue;

                for (int j = 0; j < data.props.Length; j++ )
                {
                    // The break stops at the owned level, and the loop bound caps the entries at
                    // props.Length even if the owned level is higher.
                    if (j < playerData.itemsLevelCurrentOwned[i])
                    {
                        var item = ItemList.AddObject();
                        item.ItemIndex = i;
                        item.IsMaxed = true;
                        item.Level = (byte)(j + 1);
                        if (item.Level <= 0)
                            item.Level = 1;

                    }
                    else
                        break;
                }

            }

        }


        //重新生成信息(所有页面)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildUpgradeList(LohData playerData)
        {
            Data data;
            ItemList.Clear();

            // Covers Move and Equip items across all pages; unlike BuildItemList, there are no
            // priority passes, Move items are not filtered by upgrade max, and the player arrays
            // are not clamped.
            for (int i = 0; i < ItemSlot.ItemDatabase.datas.Length; i++)
            {
                //有这个物品
                data = ItemSlot.ItemDatabase.datas[i];
                if (data.forbidden)
                    continue;
                if ((data.itemClass != ItemClass.Move && data.itemClass != ItemClass.Equip )
                    || data.props == null || data.props.Length == 0)
                    continue;

                int current = playerData.itemsLevelCurrentOwned[i] + 1;

                // An Equip item gets a single entry, and only when its upgrade max is above zero.
                // Owned at or above the max shows the max level as maxed; otherwise it shows
                // owned+1 as not maxed. Either result is then capped to props.Length and raised to
                // at least 1.
                if (data.itemClass == ItemClass.Equip)
                {
                    //只差一个
                    if (playerData.itemsLevelUpgradeMax[i] > 0)
                    {
                        var item = ItemList.AddObject();
                        item.ItemIndex = i;
                        item.IsMaxed = false;
                        item.IsLocked = false;

                        item.Level = (byte)current;

                        if (playerData.itemsLevelCurrentOwned[i] >= playerData.itemsLevelUpgradeMax[i])
                        {
                            item.Level = playerData.itemsLevelUpgradeMax[i];
                            item.IsMaxed = true;
                        }
                        else
                        {
                            item.Level = (byte)(playerData.itemsLevelCurrentOwned[i] + 1);
                            item.IsMaxed = false;
                        }

                        if (item.Level > data.props.Length)
                        {
                            item.Level = (byte)data.props.Length;
                        }
                        if (item.Level <= 0)
                            item.Level = 1;

                    }

                }
                else
                {
                    //只差一个
                    for (int j = 0; j < data.props.Length; j++){
                        // A Move item gets one entry per property level. Levels up to owned are
                        // maxed and unlocked, the single level owned+1 is open if it is within the
                        // upgrade max, and all other levels are locked. For example, owned 2,
                        // upgrade max 4 and 5 levels give levels 1–2 maxed, level 3 open and
                        // levels 4–5 locked.
                        int level = j + 1;
                        var item = ItemList.AddObject();
                        item.ItemIndex = i;
                        item.IsMaxed = true;
                        item.IsLocked = false;

                        item.Level = (byte)level;

                        if (item.Level <= 0)
                            item.Level = 1;

                        if (level <= playerData.itemsLevelCurrentOwned[i])
                        {
                            item.IsMaxed = true;
                            item.IsLocked = false;
                        }
                        else if (level <= playerData.itemsLevelUpgradeMax[i] && level == playerData.itemsLevelCurrentOwned[i] + 1)
                        {
                            item.IsMaxed = false;
                            item.IsLocked = false;
                        }
                        else
                        {
                            item.IsMaxed = false;
                            item.IsLocked = true;
                        }

                    }
                }
            }

        }



        //重新生成信息(所有页面)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildArmyList(LohData playerData)
        {
            Data data;
            ItemList.Clear();

            int conut = 0;

            // Army items are expanded level by level with the same classification as Move items in
            // BuildUpgradeList, and conut counts the unlocked entries.
            for (int i = 0; i < ItemSlot.ItemDatabase.datas.Length; i++)
            {
                //有这个物品
                data = ItemSlot.ItemDatabase.datas[i];
                if (data.forbidden)
                    continue;
                if ((data.itemClass != ItemClass.Army)
                    || data.props == null || data.props.Length == 0)
                    continue;

                int current = playerData.itemsLevelCurrentOwned[i];

                {
                    //只差一个
                    for (int j = 0; j < data.props.Length; j++)
                    {
                        int level = j + 1;
                        var item = ItemList.AddObject();
                        item.ItemIndex = i;
                        item.IsMaxed = true;
                        item.IsLocked = false;

                        item.Level = (byte)level;

                        if (item.Level <= 0)
                            item.Level = 1;

                        if (level <= playerData.itemsLevelCurrentOwned[i])
                        {
                            item.IsMaxed = true;
                            item.IsLocked = false;
                            conut++;
                        }
                        else if (level <= playerData.itemsLevelUpgradeMax[i] && level == playerData.itemsLevelCurrentOwned[i] + 1)
                        {
                            item.IsMaxed = false;
                            item.IsLocked = false;
                            conut++;
                        }
                        else
                        {
                            item.IsMaxed = false;
                            item.IsLocked = true;
                        }
                    }
                }



            }

            // If no Army level is owned or next in line, the whole list is emptied, so an empty
            // list means there is nothing to show, even though locked entries were built.
            if (conut <= 0)
                ItemList.Clear();
        }


        //重新生成升级表(更新页面)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshLevels(LohData playerData)
        {
            Data data;
            int id;

            //刷新升级
            for (int i = 0; i < ItemList.Count; i++){
                
                // Entries are updated in place and none are added or removed, so the list keeps
                // the shape of the last build; the -1 sentinel has no database row and is skipped.
                id = ItemList[i].ItemIndex;
                if (id < 0)
                    continue;
                data = ItemSlot.ItemDatabase.datas[id];
                
                // A maxed entry keeps its Level; otherwise Level becomes owned+1, the next level
                // to buy, in the same way as BuildItemList.
                if (playerData.itemsLevelCurrentOwned[id] >= playerData.itemsLevelUpgradeMax[id])
                {
                    ItemList[i].IsMaxed = true;
                }
                else
                {
                    ItemList[i].IsMaxed = false;
                    ItemList[i].Level = playerData.itemsLevelCurrentOwned[id];
                    ItemList[i].Level++;
                }

            }

        }

        //生成信息(所有页面-改变等级)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildOwnedList(LohData playerData, ItemClass itemClass
            )
        {
            // Unlike BuildItemList, items are taken in database order with no priority passes, and
            // the filter is the player's availability flag rather than the forbidden and
            // upgrade-max checks.
            Data data;

            //历史升级
            if(itemClass == ItemClass.ChiMove || itemClass == ItemClass.AirChiMove)
            {
                BuildMoveList(playerData);
                return;
            }

            //清除列表
            ItemList.Clear();


            //添加
            for (int i = 0; i < ItemSlot.ItemDatabase.datas.Length; i++)
            {
                //可购买物品
                if (!playerData.itemAvailable.IsFlagEnabled(i))
                    continue;

                //物品属性
                data = ItemSlot.ItemDatabase.datas[i];

                //相同物品
                if (itemClass == ItemClass.Max || data.itemClass == itemClass){

                    //添加
                    if (data.props != null && data.props.Length > 0)
                    {

                        //兼容超大ID
                        if (playerData.itemsLevelAvailable[i] > data.props.Length)
                        {
                            // Uses the same clamp chain as BuildItemList, again written back into
                            // playerData, so owned ≤ upgrade max ≤ available ≤ props.Length holds
                            // before the owned check.
                            playerData.itemsLevelAvailable[i] = (byte)data.props.Length;
                        }

                        if (playerData.itemsLevelUpgradeMax[i] > playerData.itemsLevelAvailable[i])
                        {
                            playerData.itemsLevelUpgradeMax[i] = playerData.itemsLevelAvailable[i];
                        }

                        //兼容超大数量
                        if (playerData.itemsLevelCurrentOwned[i] > playerData.itemsLevelUpgradeMax[i])
                        {
                            playerData.itemsLevelCurrentOwned[i] = playerData.itemsLevelUpgradeMax[i];
                        }

                        // Only owned items are listed, each showing its owned level as maxed; if
                        // owned is zero after the clamps, nothing is listed for that item.
                        if (playerData.itemsLevelCurrentOwned[i] > 0)
                        {
                            var item = ItemList.AddObject();
                            item.ItemIndex = i;
                            item.Level = playerData.itemsLevelCurrentOwned[i];
                            item.IsMaxed = true;
                        }
                    }


                }
            }
            // Equip views end with the same -1 sentinel as BuildEquipList, but IsActive is not set
            // here.
            if (itemClass == ItemClass.Equip)
            {
                var item = ItemList.AddObject();
                item.ItemIndex = -1;

                item.Level = 0;
                item.IsMaxed = true;
            }
        }



        #endregion

    }
}
