/*
 * Eight duplication orders, each pairing a horizontal and a vertical direction.
 */
namespace BRASANO.MiviTia.Defines
{
    public enum DuplicateDirection
    {
        RightToBottom,
        LeftToBottom,
        RightToTop,
        LeftToTop,
        BottomToLeft,
        TopToLeft,
        BottomToRight,
        TopToRight
    }

}
