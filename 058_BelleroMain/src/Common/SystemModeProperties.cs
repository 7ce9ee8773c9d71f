using Bellero.Shared.Interfaces;

namespace Bellero.Main.Common
{
    /// <summary>Whether the designer runs in system mode, started by another tool, and which tool.</summary>
    public class SystemModeProperties : ISystemModeProperties
    {
        public bool IsSystemMode { get; set; }

        public string ToolId { get; set; }
    }
}
