/*
 * Integer codes for horizontal (0) and vertical (1) text direction.
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class TextDirection
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
    }
}
