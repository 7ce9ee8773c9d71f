/*
 * Struct payload holding one IProperty; a default instance has a null Property.
 */
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public struct PropertyValueChangedEvent : IEventSubscribeBase
    {
        public PropertyValueChangedEvent(IProperty property)
        {
            this.Property = property;
        }

        public IProperty Property { get; }
    }
}
