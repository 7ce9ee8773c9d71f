using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;
using Bellero.Core.PropertyInspector;
using Domain.Core.Common;
using Bellero.Modules.SystemArchitecture.Interfaces;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    /// <summary>
    /// Document container that hands most editor operations on to the view model of the selected
    /// view.
    /// </summary>
    internal sealed class SystemArchitectureContainerViewModel : ContainerViewModelBase, IDocumentViewModel, IRequiresObjectModifiedNotification
    {
        // Constructor
        public SystemArchitectureContainerViewModel(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
        }

        /// <summary>
        /// Gets the editor display name.
        /// </summary>
        public override string DisplayName => (SelectedViewInfo?.ViewModel as DocumentViewModelBase)?.DisplayName;

        /// <summary>
        /// The display name comes from the selected view, so change is raised after that view has
        /// initialised.
        /// </summary>
        public async Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            if (SelectedViewInfo?.ViewModel is IDocumentViewModel documentViewModel)
            {
                await documentViewModel.InitializeViewAsync(selectedExplorerItem, arg, selectionRequired).ConfigureAwait(true);
            }
            OnPropertyChanged(nameof(DisplayName));
        }

        /// <summary>
        /// Determines whether this instance can copy.
        /// </summary>
        /// <returns>True if this instance can copy.</returns>
        public override bool CanCopy()
        {
            var editorContext = GetEditorContext();

            // With no selected editor context, copying is reported as not possible instead of
            // failing.
            return editorContext?.CanCopy() ?? false;
        }

        /// <summary>
        /// Deletes the selected objects and notify the system.
        /// </summary>
        /// <param name="undoableAction">The context of the current undoable action.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task.</returns>
        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // Returns null, not a completed task, when the selected view does not support delete.
            return (SelectedViewInfo?.ViewModel as IDelete)?.Delete(undoableAction, cancellationToken);
        }

        /// <summary>
        /// Determines whether this instance can delete.
        /// </summary>
        /// <returns>True if this instance can delete.</returns>
        public override bool CanDelete()
        {
            return (SelectedViewInfo?.ViewModel as IDelete)?.CanDelete() ?? false;
        }

        /// <summary>
        /// Determines whether this instance can paste.
        /// </summary>
        /// <param name="clipboardInfo">The clipboard information.</param>
        /// <returns>True if this instance can paste.</returns>
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            var editorContext = GetEditorContext();

            return editorContext?.CanPaste(clipboardInfo) ?? false;
        }

        /// <summary>
        /// Backup the editor specific information.
        /// </summary>
        /// <param name="undoableAction">The context of the current undoable action.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Backup Data.</returns>
        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var editorContext = GetEditorContext();

            // Returns null when no editor context is selected; callers awaiting it must allow for
            // that.
            return editorContext?.Copy(undoableAction, cancellationToken);
        }

        /// <summary>
        /// Determines whether the specified object modified event args is impacting this view.
        /// </summary>
        /// <param name="objectModifiedEventArgs">The object modified event args.</param>
        /// <returns>True if impacted.</returns>
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Only driver, equipment, system-architecture and system-root changes affect this
            // editor; other object types are ignored.
            return objectModifiedEventArgs.ObjectTypes.Any(
                x => x == ObjectType.Driver ||
                     x == ObjectType.Equipment ||
                     x == ObjectType.AllDrivers ||
                     x == ObjectType.Root);
        }

        public override void OnApplicationLanguageChanged()
        {
            (SelectedViewInfo?.ViewModel as IApplicationLanguageChangeImpacted)?.OnApplicationLanguageChanged();
            base.OnApplicationLanguageChanged();
        }

        /// <summary>
        /// Paste the previously backup-ed information into the editor.
        /// </summary>
        /// <param name="clipboardInfo">The clipboard information.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Task.</returns>
        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            var editorContext = GetEditorContext();

            return editorContext?.Paste(clipboardInfo, cancellationToken);
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            if (SelectedViewInfo?.ViewModel is IEditable editable)
            {
                return editable.CreatePatchCommandAsync(patchParams);
            }

            // A view that is not editable contributes no patch command, shown by a null result.
            return Task.FromResult<UndoCommand>(null);
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<SystemArchitecturePropertyEditorProvider>();
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return (SelectedViewInfo?.ViewModel as EditableDocumentViewModelBase)?.BeforePaste(clipboardInfo) ?? false;
        }
        
        private IEditorContext GetEditorContext()
        {
            return SelectedViewInfo?.ViewModel as IEditorContext;
        }

        /// <summary>
        /// Every view, not only the selected one, is notified, so hidden views stay current with
        /// the model.
        /// </summary>
        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (!IsViewImpactedByChange(objectModifiedEventArgs))
            {
                return;
            }

            foreach (var viewInfo in ViewInfos)
            {
                if (viewInfo?.ViewModel is IRequiresObjectModifiedNotification requiresObjectModifiedNotification)
                {
                    await requiresObjectModifiedNotification.OnObjectModifiedAsync(objectModifiedEventArgs).ConfigureAwait(true);
                }
            }
        }
    }
}
