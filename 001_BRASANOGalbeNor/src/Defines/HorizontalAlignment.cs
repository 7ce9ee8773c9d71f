/*
 * Integer codes for horizontal alignment: left 1, right 2 and center 4, each a distinct power of
 * two.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class HorizontalAlignment
    {
        public const int Center = 4;
        public const int Left = 1;
        public const int Right = 2;
    }
}
