/*
 * Declares a factory that builds a grid editor view model from a Unity container and a selection
 * type: all groups, or one group's records.
 */
using Microsoft.Practices.Unity;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public interface IDataLoggingGridViewModelFactory
    {
        IDataLoggingEditorViewModel CreateGridViewModel(IUnityContainer unityContainer,
                                                LoggingGroupSelectionType type);
    }
}
