using System;
using System.ComponentModel;
using System.Globalization;

namespace Domain.Core.Common
{
    /// <summary>
    /// Converts stored property and setting values (often text) to primitive types, culture independent. The Try
    /// forms never throw: a null, empty or unconvertible value gives false (or null).
    /// </summary>
    public static class PrimitiveValueConverter
    {
        public static bool TryConvert<T>(object value, out T result)
        {
            result = default(T);
            if (value == null || value is string text && string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            if (value is T typed)
            {
                result = typed;
                return true;
            }

            var targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (value is string s)
                {
                    var converter = TypeDescriptor.GetConverter(targetType);
                    if (!converter.CanConvertFrom(typeof(string)))
                    {
                        return false;
                    }

                    result = (T)converter.ConvertFromString(null, CultureInfo.InvariantCulture, s.Trim());
                    return true;
                }

                if (targetType.IsEnum)
                {
                    result = (T)Enum.ToObject(targetType, value);
                    return true;
                }

                result = (T)Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is NotSupportedException || ex is ArgumentException)
            {
                result = default(T);
                return false;
            }
        }

        /// <summary>The value as invariant text; null gives an empty text.</summary>
        public static string ConvertToString(this object value) => value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);

        public static T? TryConvertToNumber<T>(object value) where T : struct => TryConvert<T>(value, out var result) ? result : (T?)null;

        public static bool? TryConvertToBool(object value) => TryConvert<bool>(value, out var result) ? result : (bool?)null;

        public static DateTime? TryConvertToDateTime(object value) => TryConvert<DateTime>(value, out var result) ? result : (DateTime?)null;

        public static TimeSpan? TryConvertToTimeSpan(object value) => TryConvert<TimeSpan>(value, out var result) ? result : (TimeSpan?)null;

        /// <summary>Whether <paramref name="value"/> holds nothing: null, or an empty text.</summary>
        public static bool IsEmpty(object value) => value == null || (value is string text && text.Length == 0);
    }
}
