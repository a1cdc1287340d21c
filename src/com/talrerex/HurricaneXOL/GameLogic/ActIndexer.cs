/*
 * Serializable record that ties an act name and its id array to a frame delay; the constructor
 * zeroes both delays and clears noReverse.
 */
using System;
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.GameLogic {    
    [Serializable]
    public class ActIndexer {
        public UnitDB.Type belong;
        public int[] actId;
        public string actName;
        public int frameDelay;
        public int frameDelayAdd_ByRepeat;
        public bool noReverse;

        public ActIndexer() {
            this.frameDelay = 0;
            this.frameDelayAdd_ByRepeat = 0;
            this.noReverse = false;
            // belong starts as the Max member of UnitDB.Type until a caller assigns one.
            this.belong = UnitDB.Type.Max;
        }
    }
}
