/*
 * Immutable struct payload naming a property object and a property along with read-only validation
 * data. Unlike the other validation-added events, it carries no validation function; a default
 * instance has every property null.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public struct ValidationAddedEvent : IEventSubscribeBase
    {
        public ValidationAddedEvent(IPropertyObject propertyObject, IProperty property, IReadOnlyDictionary<string, object> validationData)
        {
            this.Property = property;
            this.PropertyObject = propertyObject;
            this.ValidationData = validationData;
        }

        public IProperty Property { get; }
        
        public IPropertyObject PropertyObject { get; }

        public IReadOnlyDictionary<string, object> ValidationData { get; }
    }
}
