namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>
    /// Where an attach point sits on an element: the side, then where along that side.
    /// The values run 0 to 11: AttachableElement indexes its position slots by them.
    /// </summary>
    public enum AttachPointAlignment
    {
        LeftAlignTop,
        LeftAlignCenter,
        LeftAlignBottom,
        TopAlignLeft,
        TopAlignCenter,
        TopAlignRight,
        RightAlignTop,
        RightAlignCenter,
        RightAlignBottom,
        BottomAlignLeft,
        BottomAlignCenter,
        BottomAlignRight,
    }
}
