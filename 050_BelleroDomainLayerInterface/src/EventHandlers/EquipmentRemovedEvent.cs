/*
 * Event with the same payload shape as the equipment-added event, an int and an int sequence, but
 * with no type field.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class EquipmentRemovedEvent : EventSubscriber<Tuple<int, IEnumerable<int>>>
    {
        public EquipmentRemovedEvent(Tuple<int, IEnumerable<int>> equipments) : base(equipments)
        {
        }
    }
}
