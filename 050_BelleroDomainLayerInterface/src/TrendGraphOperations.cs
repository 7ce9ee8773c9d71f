/*
 * Trend graph operations, numbered 0 (ModeChange) to 4 (PastTime).
 */
namespace Bellero.DomainLayer.Interface
{
    public enum TrendGraphOperations : int
    {
        ModeChange,
        NewDataPoint,
        PastDataPoint,
        NewTime,
        PastTime,        
    }
}
