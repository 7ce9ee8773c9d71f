namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// Handles ItemsControlDragMoveBehavior's ItemMovingStarted and ItemMovingCompleted.
    /// </summary>
    public delegate void ItemMovingEventHandler(object sender, ItemMovingEventArgs e);
}
