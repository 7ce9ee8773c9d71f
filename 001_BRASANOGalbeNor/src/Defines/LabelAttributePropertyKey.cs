/*
 * String keys for label attribute properties such as digits, format, font, alignment, position,
 * limits, text color and zero suppression. Each value equals its constant's name except
 * LabelPositionHorizontalType and LabelPositionVerticalType, whose values are shortened to
 * "LabelPositionHtype" and "LabelPositionVtype".
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class LabelAttributePropertyKey
    {
        public const string DigitGrouping = "DigitGrouping";
        public const string FloatDigits = "FloatDigits";
        public const string Font = "Font";
        public const string Format = "Format";
        public const string HorizontalAlignment = "HorizontalAlignment";
        public const string IntegerDigits = "IntegerDigits";
        public const string LabelAttribute = "LabelAttribute";
        public const string LabelPosition = "LabelPosition";
        public const string LabelPositionHorizontalType = "LabelPositionHtype";
        public const string LabelPositionVerticalType = "LabelPositionVtype";
        public const string Max = "Max";
        public const string Min = "Min";
        public const string TextColor = "TextColor";
        public const string ZeroSuppress = "ZeroSuppress";
    }
}
