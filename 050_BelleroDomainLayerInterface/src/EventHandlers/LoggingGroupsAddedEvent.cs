/*
 * Event whose EventArgs pairs a string sequence (Item1) with an int sequence (Item2) for added
 * logging groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LoggingGroupsAddedEvent : EventSubscriber<Tuple<IEnumerable<string>, IEnumerable<int>>>
    {
        public LoggingGroupsAddedEvent(Tuple<IEnumerable<string>, IEnumerable<int>> loggingGroups) : base(loggingGroups)
        {
        }
    }
}
