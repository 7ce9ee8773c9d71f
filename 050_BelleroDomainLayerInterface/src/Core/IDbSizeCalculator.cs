using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Estimates the size of one of the runtime databases (alarm, operation log, data logging,
    /// variables) that the target's configuration will produce.
    /// </summary>
    public interface IDbSizeCalculator
    {
        double CalculateDBSize(ITargetService targetService);
    }
}
