/*
 * Prism event that publishes one integer value to its subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class SelectedStateChangedEvent : PubSubEvent<int>
    {
    }
}
