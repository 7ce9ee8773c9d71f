/*
 * Mutable integer coordinate pair, copied by value on assignment.
 */
namespace BRASANO.MiviTia.Interfaces
{
    public struct TopLeft
    {
        public int X;
        public int Y;
    }
}
