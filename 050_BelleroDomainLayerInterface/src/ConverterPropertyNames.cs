/*
 * Names the properties of a converter as string constants, covering the source side (the From
 * names), the target side (the To names) and shared settings. Most values equal their member
 * names; the two that do not are noted at those members.
 */
namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Contains the name properties available for converter property.
    /// </summary>
    public static class ConverterPropertyNames
    {
        public const string Category = "Category";

        public const string DecimalPlaces = "DecimalPlaces";

        public const string Expression = "Expression";

        public const string FromData = "FromData";

        public const string FromMax = "FromMax";

        public const string FromMin = "FromMin";

        public const string FromOperator = "FromOperator";

        public const string FromType = "FromType";

        public const string FromUnit = "FromUnit";

        public const string Id = "Id";

        public const string Name = "Name";

        /// <summary>
        /// Holds Condition, not Operator, so a lookup through this member finds the property named
        /// Condition.
        /// </summary>
        public const string Operator = "Condition";

        /// <summary>
        /// Lower-case otherwise, while CommonStrings.Otherwise is capitalized; the two differ under
        /// a case-sensitive comparison.
        /// </summary>
        public const string Otherwise = "otherwise";

        public const string Range = "Range";

        public const string RetainRange = "RetainRange";

        public const string Rounding = "Rounding";

        public const string ToData = "ToData";

        public const string ToMax = "ToMax";

        public const string ToMin = "ToMin";

        public const string ToType = "ToType";

        public const string ToUnit = "ToUnit";

        public const string UnitDisplay = "UnitDisplay";
    }
}
