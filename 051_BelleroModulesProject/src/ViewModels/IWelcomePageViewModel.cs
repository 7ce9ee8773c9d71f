/*
 * Commands a welcome page binds to: open a project's containing folder, open a project from a
 * path, remove it from the list.
 */
using Microsoft.Practices.Prism.Commands;

namespace Bellero.Modules.Project.ViewModels
{
    public interface IWelcomePageViewModel
    {
        DelegateCommand<object> OpenContainingFolderCommand { get; }
        DelegateCommand<object> OpenProjectFromPathCommand { get; }
        DelegateCommand<object> RemoveProjectFromListCommand { get; }
    }
}
