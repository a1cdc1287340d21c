using System;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// The missile table (chars/MissileData.xml): flight, collision and hit properties by name.
    /// </summary>
    [Serializable]
    public class MissileDB
    {
        public enum MissileState
        {
            Idle,
            Flying,
        }

        /// <summary>
        /// What a missile does to what it hits.
        /// </summary>
        [Serializable]
        public class HitProp
        {
            public string hitEffect;
            public string[] trigerGlobalEffects;
            public float damage;
            public string hitSound;
            public TimeEffect timeEffect_Hit;
            public int stun;
        }

        /// <summary>
        /// One kind of missile.
        /// </summary>
        [Serializable]
        public class MissileProp
        {
            public string name;
            public float launchSpeed = 10f;
            public int lifeTime = 3000;
            public float turnRate;
            public int beginTrackDelay;
            public float missileSpeedAdd;
            public float traceTarget_ZSpeed;
            public float effectSize = 1f;
            public float missileR;
            public float springRate;
            public bool CollisionAttack = true;
            public bool CollisionAsUnit;
            public bool canBeReflected;
            public int maxHitNum = 1;
            public HitProp hitProp;
            public HurricanePhysics.BumpProp[] bumpProps;

            public bool GetBumpProp(HurricanePhysics.BodyType bodyType, ref HurricanePhysics.BumpProp prop)
            {
                return HurricanePhysics.GetBumpProp(this.bumpProps, bodyType, ref prop);
            }
        }

        public MissileProp[] datas = new MissileProp[0];

        /// <summary>
        /// The index of the missile with that name, or -1.
        /// </summary>
        public int GetIndex(string name)
        {
            return Array.FindIndex(this.datas, data => data.name == name);
        }
    }
}
