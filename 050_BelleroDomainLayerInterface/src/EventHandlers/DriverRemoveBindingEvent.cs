/*
 * Event whose EventArgs is an int-to-string dictionary with unique int keys.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class DriverRemoveBindingEvent : EventSubscriber<Dictionary<int, string>>
    {
        public DriverRemoveBindingEvent(Dictionary<int, string> id) : base(id)
        {
        }
    }
}
