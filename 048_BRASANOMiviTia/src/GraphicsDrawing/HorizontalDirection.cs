/*
 * Horizontal ordering direction, either left to right or reversed.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    public enum HorizontalDirection
    {
        LeftToRight, RightToLeft
    }
}
