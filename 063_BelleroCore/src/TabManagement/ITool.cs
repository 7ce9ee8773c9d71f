namespace Bellero.Core.TabManagement
{
    /// <summary>Where a tool pane opens when the saved layout has no place for it.</summary>
    public enum ToolPaneLocation
    {
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>A view model shown as a tool pane of the shell (explorer, properties, cross reference, ...).</summary>
    public interface ITool
    {
        /// <summary>The tool's identity in the docking layout; a saved layout finds the tool again by it.</summary>
        string Id { get; }

        ToolPaneLocation PreferredLocation { get; }
    }

    /// <summary>A view model shown as a document tab of the shell.</summary>
    public interface IDocument
    {
    }
}
