/*
 * Event whose EventArgs pairs an IVariable (Item1) with an IEquipment (Item2), both given together
 * in one Tuple.
 */
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Variable;
using System;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class CheckForTagNodeEvent : EventSubscriber<Tuple<IVariable,IEquipment>>
    {
        public CheckForTagNodeEvent(Tuple<IVariable,IEquipment> variable) : base(variable)
        { }
    }
}
