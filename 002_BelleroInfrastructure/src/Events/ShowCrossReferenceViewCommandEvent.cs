/*
 * Prism event carrying an untyped object payload to its subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class ShowCrossReferenceViewCommandEvent : PubSubEvent<object> { }
}
