
namespace Domain.Core.Common
{
    /// <summary>The kind of value a property or a variable holds, as the editors of values tell them apart; <see cref="Unknown"/> for none they edit.</summary>
    public enum PrimitiveType
    {
        Unknown,
        String,
        Int8,
        UInt8,
        Int16,
        UInt16,
        Int32,
        UInt32,
        Int64,
        UInt64,
        Real32,
        Real64,
        Decimal,
        Date,
        Boolean,
        /// <summary>A duration in milliseconds.</summary>
        Time,
        TimeOfDay,
        DateTime,
        /// <summary>A point in time as a 64-bit number.</summary>
        Timestamp,

        /// <summary>A number with a fraction, of no fixed size (a numeric display's value).</summary>
        Number
    }

    public static class PrimitiveTypeExtensions
    {
        /// <summary>Whether values of <paramref name="primitiveType"/> are numbers.</summary>
        public static bool IsNumeric(this PrimitiveType primitiveType) => primitiveType >= PrimitiveType.Int8 && primitiveType <= PrimitiveType.Decimal;
    }
}
