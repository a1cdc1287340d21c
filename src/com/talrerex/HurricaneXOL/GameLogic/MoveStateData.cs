/*
 * Seventeen movement states valued 0 to 16 by position; the values are implicit, so reordering the
 * members changes the number each name maps to.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
    public enum MoveStateData
    {
        None,
        Unlock,
        PhysicalPause,
        WaitTouchGround,
        TouchGround,
        ResetSpeed,
        LoseSpeedControl,
        InAir,
        Jump,
        DiveToGround,
        UseSkillGravity,
        IgnoreGravity,
        Disable,
        BodyGoingToMirror,
        FrameMirror,
		GoThroughTarget,
		AttachToTarget
    }     
}
