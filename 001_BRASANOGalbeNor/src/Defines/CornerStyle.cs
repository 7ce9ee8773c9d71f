/*
 * Integer codes for corner styles: none is 0, cut 1 and round 2.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class CornerStyle
    {
        public const int Cut = 1;
        public const int None = 0;
        public const int Round = 2;
    }
}
