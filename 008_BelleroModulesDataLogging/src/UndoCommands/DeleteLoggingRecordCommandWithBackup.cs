/*
 * Wraps the removal or cutting of logging records as an undoable command that keeps a backup. The
 * caller chooses the view key and the optional owning group id used for navigation afterwards, and
 * passes an object name that ends the single-item description. The description counts backed-up
 * ids and picks cut or remove wording. Re-adding goes through AddAsync, which ignores limits.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.DataLogging.Helpers;
using Domain.Core.Common;
using Domain.Core.DataLoggingManagement;

namespace Bellero.Modules.DataLogging.UndoCommands;
internal class DeleteLoggingRecordCommandWithBackup : DeletePropertyObjectUndoCommandByBackup<LoggingRecord>
{
    #region Fields

    /// <summary>
    /// needed for navigation purpose only, after the undo/redo
    /// </summary>
    private readonly string _viewKey;
    /// <summary>
    /// May be null. It is passed unchanged to GetNavigationArgs together with _viewKey.
    /// </summary>
    private readonly Guid? _loggingGroupId;
    /// <summary>
    /// Appended after ItemDescription in the single-record description.
    /// </summary>
    private readonly string _objectName;

    #endregion

    public DeleteLoggingRecordCommandWithBackup(string viewKey, Guid? loggingGroupId, string objectName, IServiceBase serviceBase, PropertyObjectBackupData backupData, UndoableAction actionType = UndoableAction.Remove)
        : base(serviceBase, backupData, actionType)
    {
        _viewKey = viewKey;
        _loggingGroupId = loggingGroupId;
        _objectName = objectName;
    }

    #region Protected Methods

    protected override NavigateToViewEventArgs GetViewToNavigateOverride() => LoggingViewModelHelper.GetNavigationArgs(_viewKey, ObjectType.LoggingGroup, _loggingGroupId);

    #endregion

    #region Protected Properties

    protected override ObjectType ObjectType => ObjectType.LoggingRecord;

    #endregion
    #region Overrides

    protected override void InternalCleanUp() { }

    public override string CommandDescription => GetDescription();

    /// <summary>
    /// Counts backup ids rather than the base Count. With 4 ids and action Cut, the text for
    /// TXT_UNDOREDO_CUTRECORDS is formatted with 4. With 1 id, the Cut or Remove label, the record
    /// description, ItemDescription and _objectName are joined with spaces. With no ids, it returns
    /// an empty string.
    /// </summary>
    private string GetDescription()
    {
        int objectCount = PropertyObjectBackupData.Ids.Count;

        if (objectCount > 1)
        {
            string localizationKey = UndoActionType == UndoableAction.Cut
                ? "TXT_UNDOREDO_CUTRECORDS"
                : "TXT_UNDOREDO_REMOVERECORDS";
            string multilingualAnswer = LocalizationTextProvider.Default.GetLocalizedText("Bellero.DataLogging.Localization", localizationKey);
            return string.Format(multilingualAnswer, PropertyObjectBackupData.Ids.Count);
        }
        else if (objectCount == 1)
        {
            string localizationKey = UndoActionType == UndoableAction.Cut ? "BTN_CUT_LABEL" : "BTN_REMOVE_LABEL";
            string multilingualAnswer = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", localizationKey);
            return multilingualAnswer + " " + ModuleDescriptionSingular + " " + ItemDescription + " " + _objectName;
        }

        return string.Empty;
    }

    /// <summary>
    /// Uses the same add options as the logging-group delete command: limits are ignored and
    /// IgnoreTranslationNotUpdate is set.
    /// </summary>
    protected override Task<ChangeInfoCollection> AddAsync(IList<LoggingRecord> models, CancellationToken cancellationToken = default) =>
        // need to ignore limits here.
        ServiceBase.AddRangeAsync(models, new AddOperationOptions(AddOperationOption.IgnoreTranslationNotUpdate) { IgnoreLimits = true }, cancellationToken);

    protected override string ModuleDescriptionSingular => LocalizationTextProvider.Default.GetLocalizedText("Bellero.DataLogging.Localization", "TXT_LOGGING_RECORD");

    #endregion
}
