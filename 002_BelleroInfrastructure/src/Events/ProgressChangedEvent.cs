/*
 * Abstract base for the begin, update and end progress events, each carrying a progress status
 * service. The aggregator keeps one event per type, so each subclass reaches only its own
 * subscribers.
 */
using Bellero.DomainLayer.Interface.Services;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class BeginProgressEvent : ProgressChangedEvent
    {
    }

    public class EndProgressEvent : ProgressChangedEvent
    {
    }

    public abstract class ProgressChangedEvent : PubSubEvent<IProgressStatusService>
    {
    }

    public class UpdateProgressEvent : ProgressChangedEvent
    {
    }
}
