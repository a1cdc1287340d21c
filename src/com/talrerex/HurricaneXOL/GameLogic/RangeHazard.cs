/*
 * Four hazard kinds valued 0 to 3 in the order they are declared.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
    public enum RangeHazard
    {
        Hurricane,
        Quake,
        Swirl,
        Explosion
    }
}
