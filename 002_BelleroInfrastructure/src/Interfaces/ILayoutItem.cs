namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// A document view model that the main window lays out as a pane of its docking layout.
    /// </summary>
    public interface ILayoutItem
    {
    }
}
