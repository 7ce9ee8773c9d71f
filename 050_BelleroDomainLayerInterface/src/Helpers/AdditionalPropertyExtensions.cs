using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Helpers
{
    /// <summary>
    /// Additional properties: named values that a factory or a view model attaches to one property
    /// or property object (for example "BaseType", "XPathValue", "DisplayType", "Rescaling") without
    /// a member of its own. They stay with that instance for its lifetime; a clone copies them over.
    /// </summary>
    public static class AdditionalPropertyExtensions
    {
        private static readonly ConditionalWeakTable<object, Dictionary<string, object>> Store =
            new ConditionalWeakTable<object, Dictionary<string, object>>();

        public static void AddOrUpdateAdditionalProperty(this IProperty property, string key, object value)
        {
            Set(property, key, value);
        }

        public static void AddOrUpdateAdditionalProperty(this IPropertyObject propertyObject, string key, object value)
        {
            Set(propertyObject, key, value);
        }

        /// <summary>
        /// Adds or replaces every entry of the given values.
        /// </summary>
        public static void AddOrUpdateAdditionalPropertyRange(this IProperty property, IDictionary<string, object> values)
        {
            if (values == null)
            {
                return;
            }

            foreach (var pair in values)
            {
                Set(property, pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// The additional properties of the property, or null when it has none.
        /// </summary>
        public static IDictionary<string, object> GetAdditionalProperties(this IProperty property)
        {
            return Get(property);
        }

        /// <summary>
        /// The additional properties of the property object, or null when it has none.
        /// </summary>
        public static IDictionary<string, object> GetAdditionalProperties(this IPropertyObject propertyObject)
        {
            return Get(propertyObject);
        }

        /// <summary>
        /// The additional property under the key, or null when the property has none under it.
        /// </summary>
        public static object GetValueOrDefault(this IProperty property, string key)
        {
            var values = Get(property);
            return values != null && key != null && values.TryGetValue(key, out var value) ? value : null;
        }

        private static void Set(object owner, string key, object value)
        {
            if (owner == null || key == null)
            {
                return;
            }

            lock (Store)
            {
                Store.GetOrCreateValue(owner)[key] = value;
            }
        }

        private static IDictionary<string, object> Get(object owner)
        {
            if (owner == null)
            {
                return null;
            }

            lock (Store)
            {
                return Store.TryGetValue(owner, out var values) && values.Count > 0 ? new Dictionary<string, object>(values) : null;
            }
        }

        /// <summary>
        /// Drops every additional property of the property.
        /// </summary>
        public static void RemoveAdditionalProperties(this IProperty property)
        {
            if (property == null)
            {
                return;
            }

            lock (Store)
            {
                Store.Remove(property);
            }
        }
    }
}
