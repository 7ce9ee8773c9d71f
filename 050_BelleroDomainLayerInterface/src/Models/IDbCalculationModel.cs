/*
 * Sizes for the system, variable, alarm, operation log and data logging databases, plus a total;
 * all are settable doubles, so TotalMemorySize is stored, not computed here.
 */
namespace Bellero.DomainLayer.Interface.Models
{
    public interface IDbCalculationModel
    {
        double SystemSize { get; set; }

        double VariableDbSize { get; set; }

        double AlarmDbSize { get; set; }

        double OperationLogDbSize { get; set; }

        double DataLoggingLogDbSize { get; set; }

        double TotalMemorySize { get; set; }
    }
}
