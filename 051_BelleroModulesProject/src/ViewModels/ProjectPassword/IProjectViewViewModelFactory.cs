/*
 * Returns views and view models by name, typed as object.
 */
namespace Bellero.Modules.Project.ViewModels.ProjectPassword
{
    public interface IProjectViewViewModelFactory
    {
        object GetView(string viewName);
        object GetViewModel(string viewModelName);
    }
}
