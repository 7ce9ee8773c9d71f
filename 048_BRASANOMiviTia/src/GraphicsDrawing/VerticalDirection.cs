/*
 * Vertical ordering direction, either top to bottom or reversed.
 */
namespace BRASANO.MiviTia.GraphicsDrawing
{
    public enum VerticalDirection
    {
        TopToBottom, BottomToTop
    }

}
