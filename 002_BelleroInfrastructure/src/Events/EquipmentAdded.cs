/*
 * Prism event that publishes a single string to its subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class EquipmentAdded : PubSubEvent<string>
    {
    }
}
