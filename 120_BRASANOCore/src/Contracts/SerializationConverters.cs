/*
 * Keeps one process-wide map from a property's name to the converter that reads its stored text.
 * Registration and lookup take the same lock, so they can run on any thread. A caller registers a
 * converter first and then looks it up by the same name to turn stored text back into a value.
 */
using System;
using System.Collections.Generic;

namespace BRASANO.Core.Contracts
{
    /// <summary>
    /// The converters that read property values stored as text, looked up by property name.
    /// A later registration under the same name replaces the earlier one.
    /// </summary>
    public static class SerializationConverters
    {
        /// <summary>
        /// The ordinal comparer makes names case-sensitive, so "Color" and "color" are two separate
        /// keys.
        /// </summary>
        private static readonly Dictionary<string, IPropertyValueDeserializationConverter> PropertyValueDeserializers =
            new Dictionary<string, IPropertyValueDeserializationConverter>(StringComparer.Ordinal);

        private static readonly object SyncRoot = new object();

        public static void RegisterPropertyValueDeserializer(string propertyName, IPropertyValueDeserializationConverter converter)
        {
            if (propertyName == null)
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            if (converter == null)
            {
                throw new ArgumentNullException(nameof(converter));
            }

            lock (SyncRoot)
            {
                PropertyValueDeserializers[propertyName] = converter;
            }
        }

        public static bool TryGetPropertyValueDeserializer(string propertyName, out IPropertyValueDeserializationConverter converter)
        {
            lock (SyncRoot)
            {
                // A null name is looked up as the empty string, so it returns false instead of
                // throwing. It finds a converter only if one was registered under "".
                return PropertyValueDeserializers.TryGetValue(propertyName ?? string.Empty, out converter);
            }
        }
    }
}
