namespace Bellero.DomainLayer.Services.Converter
{
    /// <summary>
    /// The condition of a range converter's row.
    /// </summary>
    internal static class ConditionProperty
    {
        /// <summary>
        /// The comparison of a range row, as its "Condition" value stores it (the numbers that the
        /// project migration writes for LT, LTE, GT, GTE, EQ and NEQ).
        /// </summary>
        internal enum Operator
        {
            LessThan = 1,
            LessThanEqual = 2,
            GreaterThan = 3,
            GreaterThanEqual = 4,
            EqualTo = 5,
            NotEqual = 6
        }
    }
}
