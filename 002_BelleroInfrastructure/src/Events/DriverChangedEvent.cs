/*
 * Prism event carrying a system architecture universe item to its subscribers.
 */
using Bellero.Infrastructure.Interfaces.SystemArchitecture;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class DriverChangedEvent : PubSubEvent<ISystemArchitectureUniverseItem> { }
}
