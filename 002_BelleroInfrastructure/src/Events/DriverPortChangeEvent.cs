/*
 * Prism event whose payload is an IDriver instance.
 */
using Bellero.DomainLayer.Interface.Models.Device;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class DriverPortChangeEvent : PubSubEvent<IDriver> { }
}
