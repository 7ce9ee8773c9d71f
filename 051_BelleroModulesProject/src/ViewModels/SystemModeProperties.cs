/*
 * A plain settable implementation of ISystemModeProperties: a system-mode flag, a participant
 * project reference, an explorer invoke context and a tool id, with no logic.
 */
namespace Bellero.Modules.Project.ViewModels
{
    using SE.Swf;

    public class SystemModeProperties : ISystemModeProperties
    {
        public bool IsSystemMode
        {
            get;set;
        }

        public IParticipantProjectReference ParticipantProjectReference
        {
            get;set;
        }

        public SystemProjectExplorerInvokeContext SystemProjectExplorerInvokeContext
        {
            get;set;
        }

        public string ToolId
        {
            get;set;
        }
    }
}
