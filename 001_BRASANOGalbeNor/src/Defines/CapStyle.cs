/*
 * Integer codes for line cap styles: square is 0, round 1 and flat 2.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class CapStyle
    {
        public const int Flat = 2;
        public const int Round = 1;
        public const int Square = 0;
    }
}
