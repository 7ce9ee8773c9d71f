/*
 * Prism event whose payload is an IsSearchCancelEventArgs instance.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class CrossReferenceSearchBlockingEvent : PubSubEvent<IsSearchCancelEventArgs>
    {

    }
}
