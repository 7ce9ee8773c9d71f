/*
 * Wraps a property edit on a logging record as an undoable patch command. The description name is
 * left empty, and ObjectName supplies the localized record text instead. After undo or redo, it
 * opens the owning group's editor, focused on the edited record and property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.DataLogging.Helpers;
using Domain.Core.Common;
using Domain.Core.DataLoggingManagement;

namespace Bellero.Modules.DataLogging.UndoCommands;

internal class LoggingRecordUpdateByPatchCommand : UpdateByPatchUndoCommand<LoggingRecord>
{
    /// <summary>
    /// loggingGroupId is kept only for navigation. The empty name passed to the base description is
    /// replaced in display by the ObjectName override.
    /// </summary>
    public LoggingRecordUpdateByPatchCommand(Guid loggingGroupId, IServiceBase serviceBase, string propertyName, IList<PatchInfo> patchesInfo, IPatchFactory patchFactory, UndoableAction actionType = UndoableAction.EditPropertyGrid)
        : base(serviceBase, patchesInfo, new UpdateByPatchDescriptionInfo(string.Empty, propertyName), actionType)
    {
        _loggingGroupId = loggingGroupId;
        PatchFactory = patchFactory;
    }

    #region Protected Properties

    protected override IPatchFactory PatchFactory { get; }

    protected override string ObjectName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.DataLogging.Localization", "TXT_LOGGING_RECORD");

    #endregion

    #region Protected Methods

    /// <summary>
    /// The first patch gives the record id and the property to focus, and _loggingGroupId selects
    /// the group editor. The first patch must have at least one property info.
    /// </summary>
    protected override NavigateToViewEventArgs GetViewToNavigateOverride()
    {
        Guid loggingObjectId = PatchesInfo.First().ObjectInfo.UniqueId;
        string propertyFullName = PatchesInfo.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName;
        return LoggingViewModelHelper.GetNavigationArgs("LoggingGroupEditor", ObjectType.LoggingRecord, loggingObjectId, propertyFullName, _loggingGroupId);
    }

    #endregion

    #region Overrides

    protected override ObjectType ObjectType => ObjectType.LoggingRecord;

    /// <summary>
    /// Owning group of the edited record, set once in the constructor.
    /// </summary>
    private readonly Guid _loggingGroupId;

    protected override void InternalCleanUp()
    {
    }

    #endregion
}
