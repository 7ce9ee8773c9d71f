/*
 * Immutable struct payload pairing a validation function with its data, keyed by a type string and
 * a property string. A default instance has every property null, and it is boxed when handled as
 * IEventSubscribeBase.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public struct CustomValidationAddedEvent : IEventSubscribeBase
    {
        public CustomValidationAddedEvent(string type, string property, System.Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunc, IReadOnlyDictionary<string, object> validationData)
        {
            this.Property = property;
            this.Type = type;
            this.ValidationData = validationData;
            this.ValidationFunc = validationFunc;
        }

        public string Property { get; }
        
        public string Type { get; }

        public IReadOnlyDictionary<string, object> ValidationData { get; }

        /// <summary>
        /// Its second parameter has the same type as ValidationData.
        /// </summary>
        public System.Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> ValidationFunc { get; }
    }
}
