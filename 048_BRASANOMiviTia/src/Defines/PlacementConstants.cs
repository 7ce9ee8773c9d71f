/*
 * Integer codes for alignment and orientation. Left, center and right are 0 to 2, and top, middle
 * and bottom are 3 to 5. They are static readonly rather than const, so they cannot be used as
 * switch case labels.
 */
namespace BRASANO.MiviTia.Defines
{
    public static class PlacementConstants
    {
        public static readonly int AlignModeBottom = 5;
        public static readonly int AlignModeCenter = 1;
        public static readonly int AlignModeLeft = 0;
        public static readonly int AlignModeMiddle = 4;
        public static readonly int AlignModeRight = 2;
        public static readonly int AlignModeTop = 3;
        public static readonly int PlacementOrientationHorizontal = 0;
        public static readonly int PlacementOrientationVertical = 1;
    }
}
