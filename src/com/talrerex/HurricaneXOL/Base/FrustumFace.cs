/*
 * Indexes the six frustum faces, numbered 0 to 5.
 */
namespace com.talrerex.HurricaneXOL.Base
{
    public enum FrustumFace
    {
        FF_Front,
        FF_Back,
        FF_Left,
        FF_Right,
        FF_Top,
        FF_Bottom
    }
}
