using System.Collections.Generic;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;

namespace pNrmS0Dra2TAnryLcXI
{
    /// <summary>
    /// A missile in flight, and the missile table every missile's properties come from.
    /// </summary>
    public class MissileInstance : Engine.Base.IDObject
    {
        public static MissileDB Registry = new MissileDB();

        /// <summary>
        /// Reads the missile table; an unreadable file leaves an empty one.
        /// </summary>
        public static void LoadTable()
        {
            Registry = Common.LoadGeneric<MissileDB>(PackingOptions.Gamedata, "chars/MissileData.xml", "chars/MissileData.xml") ?? new MissileDB();
        }

        public int dyingTime;
        public int life;
        public int hitDelay;
        public int unitHitDelay;
        public int beginTrackDelay;
        public int launcher = -1;
        public int targetObjId = -1;
        public int howManyHitted;
        public Vector3 position;
        public Vector3 direction;
        public Vector3 speed;
        public Vector3 force;
        public float turnRate;
        public MissileDB.MissileState missileState;
        public MissileDB.MissileProp missileProp;
        public StageData.Platform battleMap;
        public readonly List<int> hitIds = new List<int>();

        public Vector3 B8ZPX3Vjti
        {
            get { return this.speed; }
        }

        public Vector3 iK7PWXmlc8
        {
            get { return this.position; }
        }

        public MissileDB.MissileProp zMqPOQC5ts
        {
            get { return this.missileProp; }
        }

        /// <summary>
        /// Counts a hit on the object and waits the per-unit delay before the next.
        /// </summary>
        public void RegisterHit(int objectId)
        {
            this.hitIds.Add(objectId);
            this.howManyHitted++;
            this.hitDelay = this.unitHitDelay;
        }
    }
}
