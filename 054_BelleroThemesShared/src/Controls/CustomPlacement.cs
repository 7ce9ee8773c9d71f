namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// How CustomPopupPlacements places a popup: None leaves the popup's own placement,
    /// RightToLeftBottom puts it below the target with the right edges aligned.
    /// </summary>
    public enum CustomPlacement
    {
        None,
        RightToLeftBottom,
    }
}
