using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Models.ScreenDesign.PropertyValues
{
    /// <summary>
    /// The values of the choices the property inspector offers for a brush's blink speed.
    /// </summary>
    public static class PropertyEnumeratorValue
    {
        public const int BlinkSpeedHigh = (int)BlinkSpeed.High;
        public const int BlinkSpeedHighMiddle = (int)BlinkSpeed.HighMedium;
        public const int BlinkSpeedMiddle = (int)BlinkSpeed.Medium;
        public const int BlinkSpeedMiddleLow = (int)BlinkSpeed.MediumLow;
        public const int BlinkSpeedLow = (int)BlinkSpeed.Low;
    }

    /// <summary>
    /// The texts (and keys of the property inspector's localized strings) of the brush choices.
    /// </summary>
    public static class PropertyEnumeratorValueText
    {
        public const string BrushTypeNone = "None";
        public const string BrushTypeSolid = "Solid";
        public const string BrushTypePattern = "Pattern";
        public const string BrushTypeLinearGradient = "LinearGradient";
        public const string BrushTypeRadialGradient = "RadialGradient";
        public const string BrushTypeBlink = "Blink";
        public const string BlinkSpeedHigh = "High";
        public const string BlinkSpeedHighMiddle = "High-Middle";
        public const string BlinkSpeedMiddle = "Middle";
        public const string BlinkSpeedMiddleLow = "Middle-Low";
        public const string BlinkSpeedLow = "Low";
    }
}
