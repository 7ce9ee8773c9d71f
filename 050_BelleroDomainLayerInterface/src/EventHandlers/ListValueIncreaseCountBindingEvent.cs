/*
 * Read-only payload holding the IPropertyObject passed in as its Source, the same shape as the
 * decrease event.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ListValueIncreaseCountBindingEvent : IEventSubscribeBase
    {
        public ListValueIncreaseCountBindingEvent(IPropertyObject item)
        {
            this.Source = item;
        }

        public IPropertyObject Source { get; }
    }
}
