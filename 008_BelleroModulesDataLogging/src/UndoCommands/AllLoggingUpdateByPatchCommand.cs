/*
 * Wraps a property edit on the module-wide AllDataLogging object as an undoable patch command. The
 * caller passes a display name and property name for the description, and the patches plus the
 * factory the base uses to apply them. The object name is a localized title, and navigation after
 * undo or redo goes to the all-logging explorer.
 */
using System.Collections.Generic;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.DataLogging.Helpers;
using Domain.Core.Common;
using Domain.Core.DataLoggingManagement;

namespace Bellero.Modules.DataLogging.UndoCommands;

internal class AllLoggingUpdateByPatchCommand : UpdateByPatchUndoCommand<AllDataLogging>
{
    /// <summary>
    /// name and propertyName feed only the description shown for this command. patchesInfo carries
    /// the actual changes.
    /// </summary>
    public AllLoggingUpdateByPatchCommand(string name, IServiceBase serviceBase, string propertyName, IList<PatchInfo> patchesInfo, IPatchFactory patchFactory, UndoableAction actionType = UndoableAction.EditPropertyGrid)
        : base(serviceBase, patchesInfo, new UpdateByPatchDescriptionInfo(name, propertyName), actionType)
    {
        PatchFactory = patchFactory;
    }

    #region Protected Properties

    /// <summary>
    /// Set once in the constructor; the base uses it to turn the stored patch information into
    /// patches.
    /// </summary>
    protected override IPatchFactory PatchFactory { get; }

    protected override string ObjectName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.DataLogging.Localization", "TXT_UNIVERSEITEM_TITLE");

    #endregion

    #region Protected Methods

    protected override NavigateToViewEventArgs GetViewToNavigateOverride() => LoggingViewModelHelper.GetNavigationArgs("AllLoggingExplorer");
    #endregion

    #region Overrides

    protected override ObjectType ObjectType => ObjectType.AllLogging;

    protected override void InternalCleanUp()
    {
    }
    #endregion
}
