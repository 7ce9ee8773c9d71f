namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    /// Where the copies of a duplicate of graphic objects go: in which order, how many along each
    /// axis and how far apart (in screen units); a count and spacing count only when their axis is on.
    /// </summary>
    public interface IObjectPositionInfo
    {
        DuplicateDirection Direction { get; set; }

        bool IsXDirection { get; set; }

        bool IsYDirection { get; set; }

        int XDirectionCount { get; set; }

        int XDirectionSpacing { get; set; }

        int YDirectionCount { get; set; }

        int YDirectionSpacing { get; set; }
    }

    /// <summary>
    /// The order of the copies: the first word gives the direction of the first row, the second
    /// where the next row goes; NotDefined while the user has chosen none. The directions that fill a row first come
    /// before BottomToRight, those that fill a column first from it on (ObjectPositionInfo places the copies by that order).
    /// </summary>
    public enum DuplicateDirection
    {
        NotDefined,
        RightToBottom,
        LeftToBottom,
        RightToTop,
        LeftToTop,
        BottomToRight,
        TopToRight,
        BottomToLeft,
        TopToLeft
    }
}
