namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// Which thumb drags of a DataGridEx or TreeGridView scroll bar are deferred until the thumb
    /// is released.
    /// </summary>
    public enum ScrollingDeferMode
    {
        None,
        Horizontal,
        Vertical,
    }
}
