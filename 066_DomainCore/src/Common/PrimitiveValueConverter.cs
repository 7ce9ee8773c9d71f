using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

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

        public static T? TryConvertToNumber<T>(this object value) where T : struct => TryConvert<T>(value, out var result) ? result : null;

        public static bool? TryConvertToBool(object value) => TryConvert<bool>(value, out var result) ? result : null;

        public static DateTime? TryConvertToDateTime(object value) => TryConvert<DateTime>(value, out var result) ? result : null;

        public static TimeSpan? TryConvertToTimeSpan(object value) => TryConvert<TimeSpan>(value, out var result) ? result : null;

        /// <summary>Whether <paramref name="value"/> holds nothing: null, or an empty text.</summary>
        public static bool IsEmpty(object value) => value == null || (value is string text && text.Length == 0);

        /// <summary>The value as a value of <paramref name="primitiveType"/>, to be compared with others of it; null when it does not convert.</summary>
        public static IComparable TryConvert(PrimitiveType primitiveType, object value)
        {
            var type = ClrTypes.TryGetValue(primitiveType, out var clrType) ? clrType : null;
            if (type == null)
            {
                return null;
            }

            var arguments = new[] { value, null };
            var converted = (bool)typeof(PrimitiveValueConverter).GetMethods()
                .Single(m => m.Name == nameof(TryConvert) && m.IsGenericMethodDefinition)
                .MakeGenericMethod(type).Invoke(null, arguments);
            return converted ? arguments[1] as IComparable : null;
        }

        /// <summary>The widest kind of the same sort: a signed integer is an Int64, an unsigned one a UInt64, a real a Real64; other kinds stay.</summary>
        public static PrimitiveType ToSuperType(PrimitiveType primitiveType)
        {
            switch (primitiveType)
            {
                case PrimitiveType.Int8:
                case PrimitiveType.Int16:
                case PrimitiveType.Int32:
                    return PrimitiveType.Int64;
                case PrimitiveType.UInt8:
                case PrimitiveType.UInt16:
                case PrimitiveType.UInt32:
                    return PrimitiveType.UInt64;
                case PrimitiveType.Real32:
                    return PrimitiveType.Real64;
                default:
                    return primitiveType;
            }
        }

        private static readonly System.Collections.Generic.Dictionary<PrimitiveType, Type> ClrTypes = new System.Collections.Generic.Dictionary<PrimitiveType, Type>
        {
            [PrimitiveType.String] = typeof(string),
            [PrimitiveType.Int8] = typeof(sbyte),
            [PrimitiveType.UInt8] = typeof(byte),
            [PrimitiveType.Int16] = typeof(short),
            [PrimitiveType.UInt16] = typeof(ushort),
            [PrimitiveType.Int32] = typeof(int),
            [PrimitiveType.UInt32] = typeof(uint),
            [PrimitiveType.Int64] = typeof(long),
            [PrimitiveType.UInt64] = typeof(ulong),
            [PrimitiveType.Real32] = typeof(float),
            [PrimitiveType.Real64] = typeof(double),
            [PrimitiveType.Decimal] = typeof(decimal),
            [PrimitiveType.Date] = typeof(DateTime),
            [PrimitiveType.Boolean] = typeof(bool),
            [PrimitiveType.Time] = typeof(long),
            [PrimitiveType.TimeOfDay] = typeof(DateTime),
            [PrimitiveType.DateTime] = typeof(DateTime),
            [PrimitiveType.Timestamp] = typeof(long)
        };

        /// <summary>A time as whole milliseconds: a number is taken as milliseconds, a time span or its text ("01:02:03.500") converted; null when it is neither.</summary>
        public static uint? TryConvertTimeToMilliSeconds(object value)
        {
            if (value is string text ? uint.TryParse(text.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out var milliSeconds) : !(value is TimeSpan) && TryConvert(value, out milliSeconds))
            {
                return milliSeconds;
            }

            var time = TryConvertToTimeSpan(value);
            return time.HasValue && time.Value >= TimeSpan.Zero && time.Value.TotalMilliseconds <= uint.MaxValue ? (uint)time.Value.TotalMilliseconds : null;
        }

        /// <summary>The value of <paramref name="enumDefinition"/> that <paramref name="value"/> holds (the same value, or its text); null when none is.</summary>
        public static PropertySystem.EnumValueDefinition GetEnumValueDefinition(PropertySystem.EnumDefinition enumDefinition, object value) =>
            value == null ? null : enumDefinition?.ValueDefinitions.FirstOrDefault(definition => Equals(definition.Value, value)
                || string.Equals(Convert.ToString(definition.Value, CultureInfo.InvariantCulture), Convert.ToString(value, CultureInfo.InvariantCulture), StringComparison.Ordinal));
    }
}
