namespace BelleRo.ScreenDesigner.Core.Editor
{
    /// <summary>The way objects are laid out along the X axis.</summary>
    public enum HorizontalDirection
    {
        LeftToRight,
        RightToLeft
    }

    /// <summary>The way objects are laid out along the Y axis.</summary>
    public enum VerticalDirection
    {
        TopToBottom,
        BottomToTop
    }
}
