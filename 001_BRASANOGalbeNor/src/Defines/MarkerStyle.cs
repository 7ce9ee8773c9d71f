/*
 * Integer codes for marker styles: none 0, arrow 1, triangle 2, square 3 and circle 4.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class MarkerStyle
    {
        public const int Arrow = 1;
        public const int Circle = 4;
        public const int None = 0;
        public const int Square = 3;
        public const int Triangle = 2;
    }
}
