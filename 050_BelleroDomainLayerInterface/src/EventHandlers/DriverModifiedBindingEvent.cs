/*
 * Event whose EventArgs is the sequence of IEquipment items given to its constructor.
 */
using System.Collections.Generic;

using Bellero.DomainLayer.Interface.Models.Device;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class DriverModifiedBindingEvent : EventSubscriber<IEnumerable<IEquipment>>
    {
        public DriverModifiedBindingEvent(IEnumerable<IEquipment> equipments) : base(equipments)
        {
        }
    }
}
