/*
 * Seven values, from None at 0 to Evaded at 6.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
    public enum AttackFact
    {
        None,
        Waste,
        HitTarget,
		PullTarget,
		PulledByTarget,
        AlmostHit,
        Evaded
    }	
}
