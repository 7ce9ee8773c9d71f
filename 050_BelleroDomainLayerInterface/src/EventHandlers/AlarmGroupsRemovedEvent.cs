/*
 * Same payload shape as the added-groups event, a string sequence and an int sequence, here for
 * removed alarm groups.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    using System;
    using System.Collections.Generic;
    public class AlarmGroupsRemovedEvent : EventSubscriber<Tuple<IEnumerable<string>, IEnumerable<int>>>
    {
        public AlarmGroupsRemovedEvent(Tuple<IEnumerable<string>, IEnumerable<int>> alarmGroups) : base(alarmGroups)
        {
        }
    }
}
