/*
 * Activates achievements by integer index, with a forced variant, and reports whether an index is
 * active.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public interface IAchievment
    {
        void Active(int index);
        void ActiveForce(int index);
        bool GetIsActive(int index);
    }
}
