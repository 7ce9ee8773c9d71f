/*
 * String keys for fill level properties, covering back color, the enable flag, the level,
 * horizontal and vertical fill and their start points; each value equals its constant's name.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class FillLevelPropertyKey
    {
        public const string BackColor = "BackColor";
        public const string Enable = "Enable";
        public const string FillLevel = "FillLevel";
        public const string HorizontalFill = "HorizontalFill";
        public const string HorizontalStartPoint = "HorizontalStartPoint";
        public const string VerticalFill = "VerticalFill";
        public const string VerticalStartPoint = "VerticalStartPoint";
    }
}
