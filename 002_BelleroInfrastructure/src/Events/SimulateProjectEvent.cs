/*
 * Prism event whose payload is a BuildEventArgs with a path and an incremental flag.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class SimulateProjectEvent : PubSubEvent<BuildEventArgs>
    {
    }
}
