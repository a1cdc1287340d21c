using System.Collections.Generic;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.GameLogic;
using com.talrerex.HurricaneXOL.Protocols;

namespace MissileFlight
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

        /// <summary>
        /// Sets the missile flying from position along direction at the table's speed, homing on
        /// targetId when it is 0 or more.
        /// </summary>
        public void Launch(MissileDB.MissileProp prop, int launcherId, Vector3 from, float heading, int targetId, StageData.Platform platform)
        {
            this.missileProp = prop;
            this.missileState = MissileDB.MissileState.Flying;
            this.launcher = launcherId;
            this.targetObjId = targetId;
            this.battleMap = platform;
            this.position = from;
            this.direction = new Vector3(heading, 0f, 0f);
            this.speed = Vector3.Zero;
            Common.GetSpeed(ref this.speed, heading, 0f, prop.launchSpeed);
            this.force = Vector3.Zero;
            this.turnRate = prop.turnRate;
            this.life = prop.lifeTime;
            this.dyingTime = 0;
            this.hitDelay = 0;
            this.unitHitDelay = 0;
            this.beginTrackDelay = prop.beginTrackDelay;
            this.howManyHitted = 0;
            this.hitIds.Clear();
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
