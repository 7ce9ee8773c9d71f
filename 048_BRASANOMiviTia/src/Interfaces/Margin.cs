/*
 * Mutable value type holding four integer edge offsets.
 */
namespace BRASANO.MiviTia.Interfaces
{
    public struct Margin
    {
        public int Bottom;
        public int Left;
        public int Right;
        public int Top;
    }
}
