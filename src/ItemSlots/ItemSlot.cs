//-------------------------------------------------------
using System.Runtime.CompilerServices;

using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;
using com.talrerex.HurricaneXOL.Engine;
using Engine.Base;
using Data = com.talrerex.HurricaneXOL.GameLogic.ItemDB.Data;
using ItemClass = com.talrerex.HurricaneXOL.GameLogic.ItemDB.ItemClass;

namespace ItemSlots
{
    /// <summary>
    /// One row of the builder's list: ItemIndex points into ItemDatabase.datas, or is -1 for the
    /// sentinel, and Level is the level shown, which is not always the owned one.
    /// </summary>
    class ItemSlot : IDSortedObject
    {
        public int ItemIndex;
        public byte Level;
        public bool IsMaxed;
        public bool IsActive;

        public bool IsLocked;

        //STATE静态值变换
        public com.talrerex.HurricaneXOL.GameLogic.ItemDB.State ItemState;
        //DB等静态数据
        public static ItemDB ItemDatabase;
        public static com.talrerex.HurricaneXOL.GameLogic.LabelDB LabelDatabase;
        public static Data  DefaultData = new Data();

        /// <summary>
        /// Each construction rewrites the single shared DefaultData with class Equip and list
        /// priority 2, so that static value is set once any slot exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemSlot()
        {
            ItemIndex = 0;
            Level = 0;
            DefaultData.itemClass = ItemClass.Equip;
            DefaultData.listPriority = 2;
            IsActive = false;
            IsLocked = false;
        }

        //对象释放函数，相当于析构函数
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Release()
        {
            // Only Level and IsActive are reset; ItemIndex, IsMaxed and IsLocked keep their
            // previous values.
            Level = 0;
            IsActive = false;
        }


        /// <summary>
        /// Must run before the builder's build and refresh methods, which index ItemDatabase.datas;
        /// Init is called after the item database is loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadDatabases()
        {
            //取静态数据
            LabelDatabase = (LabelDB)Common.LoadGeneric<com.talrerex.HurricaneXOL.GameLogic.LabelDB>(PackingOptions.Gamedata, "Content.Gamedata.Databases.LabelDB.bin", "内存不足导致取误值。");
            ItemDatabase = (ItemDB)Common.LoadGeneric<com.talrerex.HurricaneXOL.GameLogic.ItemDB>(PackingOptions.Gamedata, "Content.Gamedata.Databases.ItemRelativeDBs.bin", "内存不足导致取误值。");
            ItemDatabase.Init();
        }
    }
}
