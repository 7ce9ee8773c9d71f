/*
 * Holds progress state as plain settable properties: a range, a current value, a message and an
 * indeterminate flag, with no change notification.
 */
namespace Bellero.Infrastructure.Services
{
    using Bellero.DomainLayer.Interface.Services;

    public class ProgressStatusService : IProgressStatusService
    {
        public bool IsIndeterminate { get; set; }

        public double Maximum { get; set; }

        public string Message { get; set; }

        public double Minimum { get; set; }

        public double Value { get; set; }
    }
}
