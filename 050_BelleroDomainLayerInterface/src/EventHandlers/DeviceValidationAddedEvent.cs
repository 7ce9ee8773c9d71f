/*
 * Immutable struct payload pairing a validation function and its data with the property object and
 * property they apply to. Unlike the custom-validation event, it identifies the target by
 * IPropertyObject and IProperty rather than by strings; a default instance has every property
 * null.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public struct DeviceValidationAddedEvent : IEventSubscribeBase
    {
        public DeviceValidationAddedEvent(IPropertyObject propertyObject, IProperty property, System.Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunc, IReadOnlyDictionary<string, object> validationData)
        {
            this.Property = property;
            this.PropertyObject = propertyObject;
            this.ValidationData = validationData;
            this.ValidationFunc = validationFunc;
        }

        public IProperty Property { get; }
        
        public IPropertyObject PropertyObject { get; }

        public IReadOnlyDictionary<string, object> ValidationData { get; }

        /// <summary>
        /// Same function shape as the other validation-added events.
        /// </summary>
        public System.Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> ValidationFunc { get; }
    }
}
