/*
 * Result of testing against a plane: Positive is 0, Negative 1 and Intersect 2.
 */
namespace com.talrerex.HurricaneXOL.Base
{
    public enum PlaneClipCode
    {
        Positive=0,
        Negative=1,
        Intersect=2
    }
}
