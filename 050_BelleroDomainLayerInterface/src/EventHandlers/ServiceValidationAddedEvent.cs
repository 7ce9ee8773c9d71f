/*
 * Immutable struct payload pairing a validation function and its data with the service object and
 * property name they apply to. It has the same shape as the other validation-added events but
 * names its target by IServiceBase; a default instance has every property null.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public struct ServiceValidationAddedEvent : IEventSubscribeBase
    {
        public ServiceValidationAddedEvent(IServiceBase serviceObject, string property, System.Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunc, IReadOnlyDictionary<string, object> validationData)
        {
            this.Property = property;
            this.ServiceObject = serviceObject;
            this.ValidationData = validationData;
            this.ValidationFunc = validationFunc;
        }

        public string Property { get; }
        
        public IServiceBase ServiceObject { get; }

        public IReadOnlyDictionary<string, object> ValidationData { get; }

        public System.Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> ValidationFunc { get; }
    }
}
