using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Models;

namespace Bellero.Infrastructure.ContextMenu
{
    /// <summary>
    /// A context menu factory: LoadSettingsFile reads its configuration (the commands a context
    /// menu offers), which then stays in Configuration; null when none could be read.
    /// </summary>
    public abstract class ContextMenuFactoryBase : IContextMenuFactory
    {
        public ContextMenuConfiguration Configuration { get; protected set; }

        public abstract void LoadSettingsFile();
    }
}
