/*
 * Seven position states valued 0 to 6, with Empty first.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
    public enum BattlePosState
    {
        Empty,
        WaitOrders,
        Perform,
        Optimize,
        GetReady,
        Attack,
        Defend        
    }
}
