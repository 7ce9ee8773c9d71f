/*
 * Prism pub-sub event carrying a single ILoggingGroup payload to its subscribers.
 */
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class DataLoggingUniverseItemSelectedEvent : PubSubEvent<ILoggingGroup> { }
}
