/*
 * Event whose EventArgs is an int-to-string dictionary, so each int key appears once.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class AlarmRemoveBindingEvent : EventSubscriber<Dictionary<int, string>>
    {
        public AlarmRemoveBindingEvent(Dictionary<int, string> id) : base(id)
        {
        }
    }
}
