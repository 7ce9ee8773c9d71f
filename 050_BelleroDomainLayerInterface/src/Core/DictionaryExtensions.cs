using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Typed reads from the dictionaries that models are saved to and loaded from.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Gets the value saved under the key as a T. A number saved as another numeric type is
        /// converted; a missing key, a null or a value that is not a T gives false.
        /// </summary>
        public static bool TryGetValue<T>(this IDictionary<string, object> data, string key, out T value)
        {
            value = default(T);
            if (data == null || key == null || !data.TryGetValue(key, out var stored) || stored == null)
            {
                return false;
            }

            if (stored is T typed)
            {
                value = typed;
                return true;
            }

            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (stored is IConvertible && typeof(IConvertible).IsAssignableFrom(target) && !target.IsEnum)
            {
                try
                {
                    value = (T)Convert.ChangeType(stored, target, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
                {
                    return false;
                }
            }

            return false;
        }
            /// <summary>
        /// Gets the value saved under the key as an int, or the default when it is missing or is
        /// not a number.
        /// </summary>
        public static int GetInt(this IDictionary<string, object> data, string key, int defaultValue = 0)
        {
            return data.TryGetValue<int>(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the value saved under the key as a string, or the default when it is missing.
        /// </summary>
        public static string GetString(this IDictionary<string, object> data, string key, string defaultValue = null)
        {
            return data.TryGetValue<string>(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// Gets the value saved under the key as a T, or the default when it is missing or is not
        /// a T (without a default given, default(T)). A saved list is handed back as a sequence of the element type that T names when
        /// every item is of that type.
        /// </summary>
        public static T GetValue<T>(this IDictionary<string, object> data, string key, T defaultValue = default(T))
        {
            if (data.TryGetValue<T>(key, out var value))
            {
                return value;
            }

            if (data != null && key != null && data.TryGetValue(key, out var stored) && stored is IEnumerable items && !(stored is string)
                && typeof(T).IsInterface && typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                var elementType = typeof(T).GetGenericArguments()[0];
                var elements = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (var item in items)
                {
                    if (item != null && !elementType.IsInstanceOfType(item))
                    {
                        return defaultValue;
                    }

                    elements.Add(item);
                }

                return (T)elements;
            }

            return defaultValue;
        }
    }
}
