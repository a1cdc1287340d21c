using System;

namespace com.talrerex.HurricaneXOL.GameLogic
{
    /// <summary>
    /// What a skill's attacking frames do to the bodies they hit: damage, the attacker's bounce
    /// and slowdown on contact, and the push per body type.
    /// </summary>
    [Serializable]
    public class HitData
    {
        public float damage;
        public float hitSpring;
        public float depleteSpeedXY;
        public HurricanePhysics.BumpProp[] bumpProps;

        public bool GetBumpProp(HurricanePhysics.BodyType bodyType, ref HurricanePhysics.BumpProp prop)
        {
            return HurricanePhysics.GetBumpProp(this.bumpProps, bodyType, ref prop);
        }
    }
}
