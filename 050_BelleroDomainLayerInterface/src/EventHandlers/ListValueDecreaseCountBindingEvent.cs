/*
 * Read-only payload holding the IPropertyObject passed in as its Source.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ListValueDecreaseCountBindingEvent : IEventSubscribeBase
    {
        public ListValueDecreaseCountBindingEvent(IPropertyObject item)
        {
            this.Source = item;
        }

        public IPropertyObject Source { get; }
    }
}
