namespace BelleRo.ScreenDesigner.Core.Editor
{
    /// <summary>
    /// How the screen editor draws its background grid.
    /// </summary>
    public enum GridMode
    {
        None,
        GridLines,
        Dots
    }
}
