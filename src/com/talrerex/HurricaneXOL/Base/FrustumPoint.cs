/*
 * Indexes the eight frustum corners, the four back ones first and then the four front ones,
 * numbered 0 to 7.
 */
namespace com.talrerex.HurricaneXOL.Base
{
    public enum FrustumPoint
    {
        FP_BackRT,
        FP_BackLT,
        FP_BackLB,
        FP_BackRB,
        FP_FrontRT,
        FP_FrontLT,
        FP_FrontLB,
        FP_FrontRB
    }
}
