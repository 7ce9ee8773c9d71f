/*
 * Integer codes for path marker shapes: 0 is none, 1 to 4 are filled shapes, 5 to 8 the same
 * shapes unfilled in that order, and 9 is a cross.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class PathMarkerType
    {
        public const int None = 0;
        public const int FilledCircle = 1;
        public const int FilledTriangle = 2;
        public const int FilledSquare = 3;
        public const int FilledSpade = 4;
        public const int Circle = 5;
        public const int Triangle = 6;
        public const int Square = 7;
        public const int Spade = 8;
        public const int Cross = 9;
    }
}
