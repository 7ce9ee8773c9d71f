using System.ComponentModel;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// the Converter Types
    /// </summary>
    public enum ConverterTypes
    {
        /// <summary>
        /// The unit
        /// </summary>
        [Description("PI_UNIT")]Unit = 0,

        /// <summary>
        /// The scale
        /// </summary>
        [Description("PI_SCALE")]Scale = 1,

        /// <summary>
        /// The range
        /// </summary>
        [Description("PI_RANGE")]Range = 2,

        /// <summary>
        /// The expression
        /// </summary>
        [Description("PI_EXPRESSION")]Expression = 3,

        /// <summary>
        /// The noneconverter
        /// </summary>
        [Description("PI_NONE")]NONE = 4,

        /// <summary>A converter that cuts a value's decimals off.</summary>
        Truncate = 5,

        /// <summary>A converter that rounds a value.</summary>
        Rounding = 6,

        /// <summary>A user-defined converter type, told apart by its name.</summary>
        Custom = 7
    }
}
