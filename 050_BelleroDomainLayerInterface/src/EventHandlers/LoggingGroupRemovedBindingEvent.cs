/*
 * Event whose EventArgs is an int-to-string dictionary with unique int keys.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LoggingGroupRemovedBindingEvent : EventSubscriber<Dictionary<int, string>>
    {
        public LoggingGroupRemovedBindingEvent(Dictionary<int, string> pair) : base(pair)
        {
        }
    }
}
