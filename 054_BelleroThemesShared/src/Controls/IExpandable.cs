namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// Data that holds its own expansion state: TreeGridView binds its rows' IsExpanded to it.
    /// </summary>
    public interface IExpandable
    {
        bool IsExpanded { get; set; }
    }
}
