using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    /// <summary>
    /// Event raised when the Designer selects an Element
    /// </summary>
    public class ObjectSelectedEvent : PubSubEvent<string>
    {
    }
}
