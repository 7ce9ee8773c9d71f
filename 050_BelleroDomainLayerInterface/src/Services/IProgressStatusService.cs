/*
 * Holds the state of a progress display: a range, current value, message and indeterminate flag.
 */
namespace Bellero.DomainLayer.Interface.Services
{
    public interface IProgressStatusService
    {
        bool IsIndeterminate { get; set; }

        double Maximum { get; set; }

        string Message { get; set; }

        double Minimum { get; set; }

        double Value { get; set; }
    }
}
