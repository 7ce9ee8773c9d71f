/*
 * Settable system-mode flag, together with the tool id, participant project reference and invoke
 * context that go with it.
 */
using SE.Swf;

namespace Bellero.Modules.Project.ViewModels
{
    public interface ISystemModeProperties
    {
        bool IsSystemMode { get; set; }
        string ToolId { get; set; }
        IParticipantProjectReference ParticipantProjectReference { get; set; }
        SystemProjectExplorerInvokeContext SystemProjectExplorerInvokeContext { get; set; }
    }
}
