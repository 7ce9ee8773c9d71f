/*
 * Vertical alignment codes, each a distinct single bit; Center (128) exceeds Bottom (64).
 */
namespace BRASANO.GalbeNor.Defines
{
    public static class VerticalAlignment
    {
        public const int Top = 32;
        public const int Center = 128;
        public const int Bottom = 64;
    }
}
