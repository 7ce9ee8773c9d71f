/*
 * Event whose EventArgs pairs a string sequence (Item1) with an int sequence (Item2) for added
 * alarm groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class AlarmGroupsAddedEvent : EventSubscriber<Tuple<IEnumerable<string>, IEnumerable<int>>>
    {
        public AlarmGroupsAddedEvent(Tuple<IEnumerable<string>, IEnumerable<int>> alarmGroups) : base(alarmGroups)
        {
        }
    }
}
