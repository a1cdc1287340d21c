using System;

namespace com.talrerex.HurricaneXOL.GameLogic.AI
{
    /// <summary>
    /// Battle signs: markers a leader plants for its group, each offering flow actions.
    /// </summary>
    [Serializable]
    public class BattleSignDB
    {
        public enum State
        {
            Appear,
            Stay,
            Disappear,
        }

        /// <summary>
        /// An action a sign offers.
        /// </summary>
        [Serializable]
        public class Prop
        {
            public int flowActionIndex = -1;
        }

        /// <summary>
        /// One kind of sign.
        /// </summary>
        [Serializable]
        public class Data
        {
            public string name;
            public bool autoDeploy;
            public Prop[] props = new Prop[0];
        }

        public Data[] datas = new Data[0];

        /// <summary>
        /// Sets index to the sign with that name; false, index unchanged, when there is none.
        /// </summary>
        public bool GetDataIndex(string name, ref int index)
        {
            int found = Array.FindIndex(this.datas, data => data.name == name);
            if (found < 0)
            {
                return false;
            }
            index = found;
            return true;
        }
    }
}
