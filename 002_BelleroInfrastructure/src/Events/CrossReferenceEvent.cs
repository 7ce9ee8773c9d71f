/*
 * Prism event that delivers a cross-reference notification object to subscribers.
 */
using Bellero.Infrastructure.Notification;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class CrossReferenceEvent : PubSubEvent<CrossReferenceNotification>
    {
    }
}
