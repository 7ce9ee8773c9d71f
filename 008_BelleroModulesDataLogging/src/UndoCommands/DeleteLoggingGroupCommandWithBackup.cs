/*
 * Wraps the deletion of logging groups as an undoable command that keeps a backup, so undo can
 * restore the groups. The caller supplies the single-item name used in the description. On undo,
 * the base restores the groups first; then the explorer view model is resolved from the UI service
 * provider and the last backed-up group is selected. Re-adding through AddAsync passes options
 * that ignore limits.
 */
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
public class DeleteLoggingGroupCommandWithBackup : DeletePropertyObjectUndoCommandByBackup<LoggingGroup>
{
    #region Fields
    private readonly IUIServiceProvider _uiServiceProvider;
    #endregion

    /// <summary>
    /// nameOfOneItem becomes ItemDescription, the name used when the description refers to a single
    /// group.
    /// </summary>
    public DeleteLoggingGroupCommandWithBackup(IServiceBase serviceBase, string nameOfOneItem, PropertyObjectBackupData backupData, IUIServiceProvider uiServiceProvider, UndoableAction actionType = UndoableAction.Remove)
        : base(serviceBase, backupData, actionType)
    {
        _uiServiceProvider = uiServiceProvider;
        ItemDescription = nameOfOneItem;
    }

    #region Protected Properties

    protected override string ItemDescription { get; }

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
    /// Selects the restored logging group in the explorer.
    /// </summary>
    protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
    {
        // The base undo runs first so the restored group exists before selection, staying on the
        // captured context because a view model is touched.
        bool results = await base.UndoOverrideAsync(cancellationToken).ConfigureAwait(true);
        LoggingExplorerItemViewModel explorer = (LoggingExplorerItemViewModel)_uiServiceProvider.Resolve<object>("LoggingExplorerItemViewModel");
        // Last throws on an empty id list, so the backup must hold at least one id.
        await explorer.SelectLoggingGroupNode(PropertyObjectBackupData.Ids.Last()).ConfigureAwait(true);

        return results;
    }

    /// <summary>
    /// Adds the models through ServiceBase.AddRangeAsync with IgnoreLimits set and the
    /// IgnoreTranslationNotUpdate option, and returns the resulting change collection.
    /// </summary>
    protected override Task<ChangeInfoCollection> AddAsync(IList<LoggingGroup> models, CancellationToken cancellationToken = default) =>
    // need to ignore limits here.
    ServiceBase.AddRangeAsync(models, new AddOperationOptions(AddOperationOption.IgnoreTranslationNotUpdate) { IgnoreLimits = true }, cancellationToken);

    #endregion
}
