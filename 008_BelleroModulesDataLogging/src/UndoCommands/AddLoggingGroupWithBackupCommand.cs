/*
 * Wraps the adding of logging groups as an undoable command built on a property-object backup. It
 * supplies the localized singular and plural descriptions, and points navigation after undo or
 * redo at the logging group explorer. Redo is extended so that, after the base re-adds the groups,
 * the explorer view model is resolved and the last backed-up group is selected.
 * GetAddedIdsFromChangeCollection picks the new logging group ids out of a change collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.DataLogging.Helpers;
using Bellero.Modules.DataLogging.ViewModels.Explorer;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.DataLoggingManagement;

namespace Bellero.Modules.DataLogging.UndoCommands;

public class AddLoggingGroupWithBackupCommand : AddPropertyObjectUndoCommandByBackup<LoggingGroup>
{
    #region Fields

    /// <summary>
    /// Used only to resolve the explorer view model by name after a redo.
    /// </summary>
    private readonly IUIServiceProvider _uiServiceProvider;

    #endregion

    public AddLoggingGroupWithBackupCommand(IServiceBase serviceBase, IList<LoggingGroup> models, PropertyObjectBackupData backupData, IUIServiceProvider uiServiceProvider, UndoableAction actionType = UndoableAction.New)
        : base(serviceBase, models, backupData, actionType)
    {
        _uiServiceProvider = uiServiceProvider;
    }

    #region Protected Properties

    protected override string ModuleDescriptionSingular => LocalizationTextProvider.Default.GetLocalizedText("Bellero.DataLogging.Localization", Helpers.Constants.AddLoggingGroupLabel);

    protected override string ModuleDescriptionPlural => LocalizationTextProvider.Default.GetLocalizedText("Bellero.DataLogging.Localization", "TXT_LOGGINGGROUPS");

    #endregion

    #region Protected Methods

    protected override NavigateToViewEventArgs GetViewToNavigateOverride() => LoggingViewModelHelper.GetNavigationArgs("LoggingGroupExplorer");

    #endregion

    #region Overrides

    protected override ObjectType ObjectType => ObjectType.LoggingGroup;

    protected override void InternalCleanUp()
    {
    }

    /// <summary>
    /// Selects the re-added logging group in the explorer.
    /// </summary>
    protected override async Task<bool> RedoCoreAsync(CancellationToken cancellationToken = default)
    {
        // The base redo runs first so the group exists before the explorer tries to select it.
        // ConfigureAwait(true) resumes on the captured context, which the view-model call below
        // relies on.
        bool result = await base.RedoCoreAsync(cancellationToken).ConfigureAwait(true);
        LoggingExplorerItemViewModel explorer = (LoggingExplorerItemViewModel)_uiServiceProvider.Resolve<object>("LoggingExplorerItemViewModel");
        // Selects the id last in the backup. Last throws if the backup holds no ids, so the backup
        // must contain at least one.
        await explorer.SelectLoggingGroupNode(PropertyObjectBackupData.Ids.Last()).ConfigureAwait(true);

        return result;
    }

    /// <summary>
    /// Returns null for a null collection. Otherwise it returns ids of New changes whose type is
    /// LoggingGroup. For example, two new groups and one new record give a list of two ids.
    /// </summary>
    protected override IList<Guid> GetAddedIdsFromChangeCollection(ChangeInfoCollection changes)
    {
        if (changes is null)
        {
            return null;
        }

        IReadOnlyCollection<ChangeInfo> addChanges = changes.GetChanges(ChangeType.New);
        return addChanges?.Where(x => x.ObjectType == ObjectType.LoggingGroup).Select(i => i.ObjectId).ToList() ?? null;
    }

    #endregion
}
