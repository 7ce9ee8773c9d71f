/*
 * Wraps a property-grid edit on a logging group as an undoable patch command. The description uses
 * the group's name and the edited property name. After undo or redo, it navigates to the logging
 * group explorer and focuses the edited group and property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Bellero.Modules.DataLogging.Helpers;
using Domain.Core.Common;
using Domain.Core.DataLoggingManagement;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.DataLogging.UndoCommands;

internal class LoggingGroupUpdateByPatchCommand : UpdateByPatchUndoCommand<LoggingGroup>
{
    /// <summary>
    /// propertyObject must be non-null, because its Name is read while building the base
    /// description.
    /// </summary>
    public LoggingGroupUpdateByPatchCommand(IServiceBase serviceBase, string propertyName, PropertyObject propertyObject, IList<PatchInfo> patchesInfo, IPatchFactory patchFactory, UndoableAction actionType = UndoableAction.EditPropertyGrid)
        : base(serviceBase, patchesInfo, new UpdateByPatchDescriptionInfo(propertyObject.Name, propertyName), actionType) => PatchFactory = patchFactory;

    #region Protected Properties

    protected override IPatchFactory PatchFactory { get; }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Only the first patch and its first property are used. PatchesInfo and that patch's
    /// PatchPropertyInfos must each be non-empty, or First throws.
    /// </summary>
    protected override NavigateToViewEventArgs GetViewToNavigateOverride()
    {
        Guid loggingObjectId = PatchesInfo.First().ObjectInfo.UniqueId;
        string propertyFullName = PatchesInfo.First().PatchPropertyInfos.First().PropertyInfo.PropertyFullName;
        return LoggingViewModelHelper.GetNavigationArgs("LoggingGroupExplorer", ObjectType.LoggingGroup, loggingObjectId, propertyFullName);
    }

    #endregion

    #region Overrides

    protected override ObjectType ObjectType => ObjectType.LoggingGroup;

    protected override void InternalCleanUp()
    {
    }

    #endregion
}
