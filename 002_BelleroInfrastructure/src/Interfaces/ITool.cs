namespace Bellero.Infrastructure.Interfaces
{
    /// <summary>
    /// A view model shown as a tool pane of the main window; the main view model shows and hides
    /// the tools together.
    /// </summary>
    public interface ITool
    {
        string Id { get; }

        bool IsVisible { get; set; }
    }
}
