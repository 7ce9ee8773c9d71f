/*
 * Prism event whose payload is an ITargetDeviceInfo instance.
 */
using Bellero.DomainLayer.Interface.Models.Device;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class TargetDeviceChangedEvent : PubSubEvent<ITargetDeviceInfo> { }
}
