/*
 * Fourteen camera modes valued 0 to 13 in the order they are declared, with None at 0 and DuelWide
 * last.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
    public enum CameraMode
    {
        None,
        Fight,
        FightX,
        FightY,
        FightWide,
        Circle,
        CircleLookUp,
        CircleLookDown,
        CircleWideScreen,
        TopView,
        Visitor,
		Trace,
		Stare,
        DuelWide
    }
}
