/*
 * Names three distance measures: Euclidean, largest single-axis difference, and Manhattan.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public enum EHeuristic
    {
        EuclidianHeuristic,
        MaxAlongAxisHeuristic,
        ManhattanHeuristic
    }
}
