/*
 * Tool connector with extra operations: running a tool operation, checking for project updates,
 * saving to a repository path and unlocking a system project.
 */
using SE.Swf;

namespace Bellero.Modules.Project.ViewModels
{
    public interface IHMIToolConnector : IToolConnector
    {
        bool PerformAction(IToolOperation toolOperation);
        bool IsProjectUpdated(out string message);
        string SaveToRepository(string path);
        string UnlockSystemProject(SystemProjectExplorerInvokeContext systemProjectExplorerInvokeContext);
        bool IsSystemProjectUnlocked();
    }
}
