/*
 * String keys for corner radius properties: the four corners, the overall radius and the style,
 * each value equal to its constant's name.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class CornerRadiusPropertyKey
    {
        public const string BottomLeft = "BottomLeft";
        public const string BottomRight = "BottomRight";
        public const string CornerRadius = "CornerRadius";
        public const string Style = "Style";
        public const string TopLeft = "TopLeft";
        public const string TopRight = "TopRight";
    }
}
