/*
 * Prism event that publishes a single integer to its subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class ReferenceLanguageChanged : PubSubEvent<int>
    {
    }
}
