/*
 * Internal bounds for a font size: at least 6 and at most 512.
 */
namespace BRASANO.GalbeNor.Defines
{
    internal static class FontSize
    {
        public const int Max = 512;
        public const int Min = 6;
    }
}
