/*
 * An event, not plain args: EventArgs is a sequence of string, string, bool tuples, or null when
 * constructed without one.
 */
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LoggingGroupChangedArgs : EventSubscriber<IEnumerable<Tuple<string, string, bool>>>
    {
        public LoggingGroupChangedArgs(IEnumerable<Tuple<string, string, bool>> args = null) : base(args)
        {
        }
    }
}
