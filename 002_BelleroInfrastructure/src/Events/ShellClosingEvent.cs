/*
 * Prism event whose payload is an IsCanCloseEventArgs instance.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class ShellClosingEvent : PubSubEvent<IsCanCloseEventArgs> { }
}
