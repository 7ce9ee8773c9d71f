/*
 * String names for horizontal alignment, each equal to its constant's name: Left, Right and
 * Center.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class HorizontalAlignmentKey
    {
        public const string Center = "Center";
        public const string Left = "Left";
        public const string Right = "Right";
    }
}
