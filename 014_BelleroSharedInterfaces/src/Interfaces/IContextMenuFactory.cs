/*
 * Exposes the context menu configuration and a call that loads its settings file.
 */
using Bellero.SharedInterfaces.Models;

namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IContextMenuFactory
    {
        ContextMenuConfiguration Configuration { get; }

        void LoadSettingsFile();
    }
}
