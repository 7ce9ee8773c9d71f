/*
 * Prism event whose payload type is this same event class.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class CloseSplashEvent : PubSubEvent<CloseSplashEvent>
    {
    }
}
