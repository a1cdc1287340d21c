using System;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// The underlings a player's army can call, by name (chars/UnderlingData.xml).
    /// </summary>
    [Serializable]
    public class UnderlingDB
    {
        /// <summary>
        /// One kind of underling: the unit it is and how many come per call.
        /// </summary>
        [Serializable]
        public class Data
        {
            public string name;
            public UnitDB.Type type = UnitDB.Type.Max;
            public int count = 1;
            public int costCash;
        }

        public Data[] datas = new Data[0];

        /// <summary>
        /// The index of the underling with that name, or -1.
        /// </summary>
        public int GetIndex(string name)
        {
            return Array.FindIndex(this.datas, data => data.name == name);
        }
    }
}
