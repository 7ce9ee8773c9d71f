using Domain.Core.Common;

namespace Bellero.UI.Shared.Interfaces
{
    /// <summary>
    /// The project explorer, as the modules see it: each module adds its branch when a project is created; the
    /// explorer shows the branches of one project (its store) and drops them when the project closes.
    /// </summary>
    public interface IProjectExplorerViewModelManager
    {
        StoreInfo StoreInfo { get; }

        void AddChildViewModel(IProjectExplorerItemViewModel projectExplorerItemViewModel);

        void RemoveAllChild();
    }

    /// <summary>A module's branch of the project explorer; the explorer orders the branches by <see cref="OrderId"/>.</summary>
    public interface IProjectExplorerItemViewModel
    {
        int OrderId { get; }
    }
}
