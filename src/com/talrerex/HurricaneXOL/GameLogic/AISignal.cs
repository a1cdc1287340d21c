/*
 * Nine signals valued 0 to 8 in order; Challenge is 7 and CheerUp is 8.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
    public enum AISignal
    {
        //soldier signals
        None,
        SnapTarget,
        Attack,
        Fire,
        SnapTargetForseen,
        GuardAttack,
        HurtAttack,

        //leader signals
        Challenge,
        CheerUp
    }    
}
