/*
 * Event whose EventArgs pairs a string sequence with an int sequence for removed alarms.
 */
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class AlarmsRemovedEvent : EventSubscriber<Tuple<IEnumerable<string>, IEnumerable<int>>>
    {
        public AlarmsRemovedEvent(Tuple<IEnumerable<string>, IEnumerable<int>> alarms) : base(alarms)
        {
        }
    }
}
