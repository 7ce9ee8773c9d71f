/*
 * Wraps a sequence of IEquipment objects as the payload of a single EventSubscriber message type.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Device;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ValidateVariablesAfterBinding : EventSubscriber<IEnumerable<IEquipment>>
    {
        public ValidateVariablesAfterBinding(IEnumerable<IEquipment> equipments) : base(equipments)
        { }
    }
}
