/*
 * Prism pub-sub event with an untyped object payload for subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class UnselectObjectEvent : PubSubEvent<object>
    {
    }
}
