/*
 * Wraps the adding or pasting of logging records as an undoable command restored from a backup.
 * After undo or redo it navigates to the editor of the record's owning group. It builds its own
 * description from the number of records involved, choosing paste or add wording from the action
 * type.
 */
using System;
using System.Collections.Generic;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.DataLogging.Helpers;
using Domain.Core.Common;
using Domain.Core.DataLoggingManagement;

namespace Bellero.Modules.DataLogging.UndoCommands;
internal class AddLoggingRecordWithBackupCommand : AddPropertyObjectUndoCommandByBackup<LoggingRecord>
{
    #region Fields

    /// <summary>
    /// needed for navigation purpose only, after the undo/redo
    /// </summary>
    private readonly Guid _loggingGroupId;

    #endregion

    /// <summary>
    /// loggingGroupId names the group whose editor is opened after undo or redo. It is not used to
    /// add the records.
    /// </summary>
    public AddLoggingRecordWithBackupCommand(
        IServiceBase serviceBase,
        IList<LoggingRecord> models,
        Guid loggingGroupId,
        PropertyObjectBackupData backupData,
        UndoableAction actionType = UndoableAction.New)
        : base(serviceBase, models, backupData, actionType) =>
        _loggingGroupId = loggingGroupId;

    #region Protected Methods

    /// <summary>
    /// The view key matches the ViewKey of LoggingRecordEditorViewModel, and the group id selects
    /// which group's editor is shown.
    /// </summary>
    protected override NavigateToViewEventArgs GetViewToNavigateOverride() =>
         LoggingViewModelHelper.GetNavigationArgs("LoggingGroupEditor", ObjectType.LoggingGroup, _loggingGroupId);

    #endregion

    #region Protected Properties

    protected override ObjectType ObjectType => ObjectType.LoggingRecord;

    #endregion

    #region Overrides

    protected override void InternalCleanUp()
    {
    }

    public override string CommandDescription => GetDescription();

    /// <summary>
    /// Uses the base Count. For Count 3 with action Paste, the text for TXT_UNDOREDO_PASTERECORDS
    /// is formatted with 3. For Count 1, it joins the button label, the record description and
    /// ObjectName with spaces. For 0, it returns an empty string.
    /// </summary>
    private string GetDescription()
    {
        int objectCount = Count;

        if (objectCount > 1)
        {
            string localizationKey = (UndoActionType == UndoableAction.Paste)
                ? "TXT_UNDOREDO_PASTERECORDS"
                : "TXT_UNDOREDO_ADDEDRECORDS";

            string multilingualAnswer = LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.DataLogging.Localization",
                localizationKey);
            return string.Format(multilingualAnswer, Count);
        }
        else if (objectCount == 1)
        {
            string localizationKey = (UndoActionType == UndoableAction.Paste)
                ? "BTN_PASTE_LABEL"
                : "BTN_ADD_LABEL";

            // Single-item button labels come from the main localization set, not from the module's
            // own set.
            string multilingualAnswer = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", localizationKey);
            return multilingualAnswer + " " + ModuleDescriptionSingular + " " + ObjectName;
        }

        return string.Empty;
    }

    protected override string ModuleDescriptionSingular => LocalizationTextProvider.Default.GetLocalizedText(
        "Bellero.DataLogging.Localization",
        "TXT_LOGGING_RECORD");
    #endregion
}
