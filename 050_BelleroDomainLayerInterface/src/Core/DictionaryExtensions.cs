using System;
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
    }
}
