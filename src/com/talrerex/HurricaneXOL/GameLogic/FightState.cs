/*
 * Twenty fight states valued 0 to 19 by position; inserting a member shifts the value of every
 * member after it.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
    public enum FightState
    {
        None,
        Unlock,
        ReHit,
        Block,
        WaitWake,
        Quake,
        WaitNormalBody,
        LostConscious,
        MoveHit,
        Pull,
        AvoidMissile,
        EvadeMate,
        Rage,
        Shoot,
        Shadow,
        Evade,
        HoldTarget,
        WeakBlock,
		LaunchBattleSign,
		ExecuteFreezeTargets
    }    
}
