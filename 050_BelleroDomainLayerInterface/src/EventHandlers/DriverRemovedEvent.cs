/*
 * Event whose EventArgs is a sequence of int values.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class DriverRemovedEvent : EventSubscriber<IEnumerable<int>>
    {
        public DriverRemovedEvent(IEnumerable<int> eventArgs) : base(eventArgs)
        {
        }
    }
}
