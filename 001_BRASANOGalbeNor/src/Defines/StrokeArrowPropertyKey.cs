/*
 * Key strings for the arrow styles at the start and end of a stroke.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class StrokeArrowPropertyKey
    {
        public const string StrokeArrow = "StrokeArrow";
        public const string StartStyle = "StartStyle";
        public const string EndStyle = "EndStyle";
    }
}
