/*
 * Forwards duplication, clipboard, delete and patch operations to whichever view model is
 * currently selected in the container. When the selected view model lacks the needed interface,
 * each call falls back to false, a completed task or a null result. Object-modified notifications
 * are first filtered to task, task group, trace message and variable message object types. They
 * are then passed to each contained view that asks for them, one after another. The display name
 * comes from the selected view, and InitializeViewAsync raises a change for it once the selected
 * view has been initialized.
 */
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Core.ViewManagement;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using System.Linq;
using Bellero.Core.Events;

namespace Bellero.Modules.Variables.ViewModels
{
  public class VariableContainerViewModel : ContainerViewModelBase, IDuplicate, IDocumentViewModel,
    IRequiresObjectModifiedNotification
  {
    public VariableContainerViewModel(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
    {
    }

    #region Public Properties

    /// <summary>
    /// Null when nothing is selected or the selected view model is not an IVariableComponent.
    /// </summary>
    public override string? DisplayName => (SelectedViewInfo?.ViewModel as IVariableComponent)?.DisplayName;

    #endregion

    #region Interface Implementation

    #region IDuplicate

    public bool CanDuplicate()
    {
      // With no selection, or a selection that cannot duplicate, the command reports false.
      return SelectedViewInfo?.ViewModel is IDuplicate duplicateViewModel
             && duplicateViewModel.CanDuplicate();
    }

    public Task Duplicate(CancellationToken cancellationToken = default)
    {
      // Returns an already completed task instead of throwing when duplication is not supported by
      // the selected view.
      return SelectedViewInfo?.ViewModel is not IDuplicate duplicateViewModel
        ? Task.CompletedTask
        : duplicateViewModel.Duplicate(cancellationToken);
    }

    #endregion

    #region IRequiresObjectModifiedNotification

    public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
    {
      // Reference equality means another instance of this class being the current editor does not
      // count; both this check and the type filter must pass.
      return ReferenceEquals(AppContextProvider.CurrentEditor, this)
             && IsObjectBelongsToVariableModule(objectModifiedEventArgs);
    }

    private static bool IsObjectBelongsToVariableModule(ObjectModifiedEventArgs objectModifiedEventArgs)
    {
      // Null args give false; otherwise one matching type is enough, so a change listing a
      // TraceMsg among other types passes.
      return objectModifiedEventArgs != null && objectModifiedEventArgs.ObjectTypes.Any(x =>
                  x == ObjectType.Task
                  || x == ObjectType.TaskGroup
                  || x == ObjectType.TraceMsg
                  || x == ObjectType.VariableMessage);
    }

    #endregion

    #endregion

    #region Overridden Member implementation

    #region ICutCopyPaste

    /// <summary>
    /// The clipboard members below follow one pattern: they ask the selected IEditable, and without
    /// one they return false, a completed task or null.
    /// </summary>
    public override bool CanDelete()
    {
      return SelectedViewInfo?.ViewModel is IEditable editable && editable.CanDelete();
    }

    public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
    {
      return SelectedViewInfo?.ViewModel is not IEditable editable
        ? Task.CompletedTask
        : editable.Delete(undoableAction, cancellationToken);
    }

    public override bool CanCopy()
    {
      return SelectedViewInfo?.ViewModel is IEditable editable && editable.CanCopy();
    }

    public override Task<BackupData?> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
    {
      // Without an editable selection the copy yields a null BackupData rather than an empty one.
      return SelectedViewInfo?.ViewModel is IEditable editable
        ? editable.Copy(undoableAction, cancellationToken)
        : Task.FromResult<BackupData?>(default);
    }

    public override bool CanPaste(ClipboardInfo clipboardInfo)
    {
      return SelectedViewInfo?.ViewModel is IEditable editable && editable.CanPaste(clipboardInfo);
    }

    public override bool BeforePaste(ClipboardInfo clipboardInfo)
    {
      return SelectedViewInfo?.ViewModel is IEditable editable && editable.BeforePaste(clipboardInfo);
    }

    public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
    {
      return SelectedViewInfo?.ViewModel is not IEditable editable
        ? Task.CompletedTask
        : editable.Paste(clipboardInfo, cancellationToken);
    }

    #endregion

    #region IEditable

    protected override Task<UndoCommand?> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
    {
      // A null UndoCommand is returned when no editable view is selected, so callers get no
      // command to record.
      return SelectedViewInfo?.ViewModel is not IEditable editable
        ? Task.FromResult<UndoCommand?>(default)
        : editable.CreatePatchCommandAsync(patchParams);
    }

    #endregion

    #endregion

    #region Public Methods


    public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
    {
      // Uses the same type filter as IsViewImpactedByChange but not the current-editor check, so
      // containers that are not the active editor still forward changes.
      if (!IsObjectBelongsToVariableModule(objectModifiedEventArgs))
      {
        return;
      }

      // Views are notified one at a time in ViewInfos order; null entries are skipped, and
      // ConfigureAwait(true) resumes each step on the captured context.
      foreach (var viewInfo in ViewInfos)
      {
        if (viewInfo?.ViewModel is IRequiresObjectModifiedNotification requiresObjectModifiedNotification)
        {
          await requiresObjectModifiedNotification.OnObjectModifiedAsync(objectModifiedEventArgs)
            .ConfigureAwait(true);
        }
      }
    }

    public async Task InitializeViewAsync(
      ExplorerItemBase selectedExplorerItem,
      NavigateToViewEventArgs arg,
      bool selectionRequired)
    {

      // Only the selected view is initialized; the other views in ViewInfos are left untouched.
      if (SelectedViewInfo?.ViewModel is IDocumentViewModel documentViewModel)
      {
        await documentViewModel.InitializeViewAsync(selectedExplorerItem, arg, selectionRequired)
          .ConfigureAwait(true);
      }

      // Raised after the awaited initialization so bindings read the name of the newly set-up
      // view; it is raised even when no document view model is selected.
      this.OnPropertyChanged(nameof(DisplayName));
    }

    #endregion
  }
}
