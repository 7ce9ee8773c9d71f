/*
 * String keys for image layout properties: the layout, proportional mode and horizontal and
 * vertical alignment, each equal to its constant's name.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class ImageLayoutPropertyKey
    {
        public const string HorizontalAlignment = "HorizontalAlignment";
        public const string ImageLayout = "ImageLayout";
        public const string ProportionalMode = "ProportionalMode";
        public const string VerticalAlignment = "VerticalAlignment";
    }
}
