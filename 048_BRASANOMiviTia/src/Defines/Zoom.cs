/*
 * Zoom bounds as scale factors, from one tenth to fourfold.
 */
namespace BRASANO.MiviTia.Defines
{
    public static class Zoom
    {
        public const double Max = 4;
        public const double Min = 0.1;
    }
}
