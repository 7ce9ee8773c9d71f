namespace Bellero.Core.Events
{
    /// <summary>Published (without a payload) when a project is being created or opened.</summary>
    public class ProjectCreatingEventArgs
    {
    }

    /// <summary>Published (without a payload) when the open project is being closed.</summary>
    public class ProjectClosingEventArgs
    {
    }
}

namespace Bellero.Core.Events
{
    /// <summary>Published (without a payload) when the explorer of compound objects is shown.</summary>
    public class ShowCompoundObjectExplorerEventArgs
    {
    }
}
