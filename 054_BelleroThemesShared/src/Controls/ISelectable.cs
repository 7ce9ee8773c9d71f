namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// Data that holds its own selection state: TreeGridView binds its rows' IsSelected to it.
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
