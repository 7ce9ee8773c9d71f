namespace Bellero.Shared.Interfaces
{
    /// <summary>Whether the designer runs in system mode, started by another tool, and which tool.</summary>
    public interface ISystemModeProperties
    {
        bool IsSystemMode { get; set; }

        string ToolId { get; set; }
    }
}
