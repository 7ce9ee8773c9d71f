/*
 * Event whose EventArgs is an int-to-string dictionary with unique int keys.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ConverterRemoveBindingEvent : EventSubscriber<Dictionary<int, string>>
    {
        public ConverterRemoveBindingEvent(Dictionary<int, string> id) : base(id)
        {
        }
    }
}
