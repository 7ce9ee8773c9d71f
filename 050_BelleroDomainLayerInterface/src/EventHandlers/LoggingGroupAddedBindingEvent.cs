/*
 * Event whose EventArgs is the sequence of ILoggingGroup items given to it.
 */
using Bellero.DomainLayer.Interface.Models.DataLogging;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LoggingGroupAddedBindingEvent : EventSubscriber<IEnumerable<ILoggingGroup>>
    {
        public LoggingGroupAddedBindingEvent(IEnumerable<ILoggingGroup> groups) : base(groups)
        {
        }
    }
}
