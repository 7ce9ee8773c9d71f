/*
 * Prism pub-sub event carrying an IPropertyObjectWithState payload to its subscribers.
 */
using Bellero.Infrastructure.Interfaces.Screens;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class ScreenObjectStateChangedEvent : PubSubEvent<IPropertyObjectWithState>
    {
    }
}
