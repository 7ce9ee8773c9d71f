/*
 * Same payload shape as the logging-groups-added event, here for removed groups.
 */
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LoggingGroupsRemovedEvent : EventSubscriber<Tuple<IEnumerable<string>, IEnumerable<int>>>
    {
        public LoggingGroupsRemovedEvent(Tuple<IEnumerable<string>, IEnumerable<int>> loggingGroups) : base(loggingGroups)
        {
        }
    }
}
