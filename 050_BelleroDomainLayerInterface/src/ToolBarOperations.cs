/*
 * Toolbar commands: new, open, save and close project, and simulate.
 */
namespace Bellero.DomainLayer.Interface
{
    public enum ToolBarOperations
    {
        NewProject,
        Open,
        Save,
        Close,
        Simulate
    }
}
