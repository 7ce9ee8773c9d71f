/*
 * Prism pub-sub event whose payload is a single string value.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class ShowProjectViewEvent : PubSubEvent<string>
    {
    }
}
