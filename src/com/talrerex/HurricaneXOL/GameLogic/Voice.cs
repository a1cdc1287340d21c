/*
 * Lists voice cue kinds; Max comes last, so its value of 10 equals the number of cues before it.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
    public enum Voice
    {
        Attack,
        AttackHeavy,
        AttackSuper,
        AttackTricky,
        Deflect,
        Call,
        Hurt,
        HurtHeavy,
        Die,
        DieBoss,
        Max
    }
}
