/*
 * Event whose EventArgs pairs an int (Item1) with an int sequence (Item2); EquipmentType defaults
 * to AddedEquipmentType.NewEquipments when no type is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class EquipmentAddedEvent : EventSubscriber<Tuple<int, IEnumerable<int>>>
    {
        public AddedEquipmentType EquipmentType { get; private set; }

        public EquipmentAddedEvent(Tuple<int, IEnumerable<int>> equipments, AddedEquipmentType addedEquipmentType = AddedEquipmentType.NewEquipments) : base(equipments)
        {
            this.EquipmentType = addedEquipmentType;
        }
    }
}
