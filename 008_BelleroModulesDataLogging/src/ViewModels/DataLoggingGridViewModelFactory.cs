/*
 * Resolves the editor grid view model for a logging group selection from a Unity container,
 * looking it up as object under the view model's class name.
 */
using Microsoft.Practices.Unity;

namespace Bellero.Modules.DataLogging.ViewModels;

public class DataLoggingGridViewModelFactory: IDataLoggingGridViewModelFactory
{
    #region Public methods

    public IDataLoggingEditorViewModel? CreateGridViewModel(IUnityContainer unityContainer, LoggingGroupSelectionType type)
    {
        // Any other selection type returns null, and so does a resolved object that lacks the
        // interface, because as yields null instead of throwing.
        return type switch {
            LoggingGroupSelectionType.AllGroups    => unityContainer.Resolve<object>(typeof(AllDataLoggingGroupGridViewModel).Name) as IDataLoggingEditorViewModel,
            LoggingGroupSelectionType.GroupRecords => unityContainer.Resolve<object>(typeof(DataLoggingGridViewModel).Name) as IDataLoggingEditorViewModel,
            _                                      => null
        };
    }

    #endregion
}
