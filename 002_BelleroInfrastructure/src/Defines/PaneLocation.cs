namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// Where a tool pane prefers to dock.
    /// </summary>
    public enum PaneLocation
    {
        Left,
    }
}
