/*
 * The recipe tab's container passes clipboard, delete, patch, language-change and initialization
 * requests to whichever view model is selected at call time, using each request only if that view
 * implements the matching interface. Object-modified notifications are first filtered against a
 * fixed set of object types, so only relevant changes reach the selected editor. The only state it
 * keeps is that static set; all other behaviour depends on SelectedViewInfo.
 */
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.ViewManagement;
using System.Collections.Generic;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    /// <summary>
    /// The view model for the recipe tab
    /// </summary>
    internal sealed class RecipeContainerViewModel : ContainerViewModelBase, ISupportsInsertAsPaste, IRequiresObjectModifiedNotification, IDocumentViewModel
    {
        /// <summary>
        /// Object types whose modification can affect the recipe editor. A change that lists none
        /// of these is not forwarded.
        /// </summary>
        private static readonly ISet<ObjectType> ViewImpactedByChangeObjectTypes = new HashSet<ObjectType>
        {
            ObjectType.RecipeProcedure,
            ObjectType.RecipeManagementElement,
            ObjectType.RecipeManagementEditorObject,
            ObjectType.UserFunction,
            ObjectType.ControlModule
        };

        public RecipeContainerViewModel(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
        {
        }

        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Recipe.Localization", "TAB_RECIPE_TITLE");

        public void RaiseCanExecuteChanged()
        {
            (SelectedViewInfo?.ViewModel as ISupportsInsertAsPaste)?.RaiseCanExecuteChanged();
        }

        public Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Irrelevant changes stop here. Forwarding is synchronous, so a completed task is
            // returned on both paths.
            if (!IsViewImpactedByChange(objectModifiedEventArgs)) return Task.CompletedTask;

            (SelectedViewInfo?.ViewModel as IEditorContext)?.OnObjectModifiedEvent(objectModifiedEventArgs);
            return Task.CompletedTask;
        }
        /// <summary>
        /// With no selected view, or one lacking the interface, the capability checks answer false.
        /// </summary>
        public override bool CanCopy() => (GetEditorContext() as ICutCopyPaste)?.CanCopy() ?? false;
        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default) => (GetEditorContext() as IDelete)?.Delete(undoableAction, cancellationToken);
        /// <summary>
        /// GetValueOrDefault turns a missing delete handler into false, matching the `?? false`
        /// used by the other checks.
        /// </summary>
        public override bool CanDelete() => ((GetEditorContext() as IDelete)?.CanDelete()).GetValueOrDefault();
        public override bool CanPaste(ClipboardInfo clipboardInfo) => (GetEditorContext() as ICutCopyPaste)?.CanPaste(clipboardInfo) ?? false;
        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default) => ((GetEditorContext() as ICutCopyPaste))?.Copy(undoableAction, cancellationToken);
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // True if at least one listed type is in the set: [ControlModule, other] gives true,
            // and an empty list gives false.
            return objectModifiedEventArgs.ObjectTypes.Any(x => ViewImpactedByChangeObjectTypes.Contains(x));
        }

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            return (GetEditorContext() as ICutCopyPaste)?.Paste(clipboardInfo, cancellationToken);
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Without an editor context, a completed task carrying a null command is returned, so
            // callers can still await it.
            return GetEditorContext()?.CreatePatchCommandAsync(patchParams) ?? Task.FromResult<UndoCommand>(null);
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            // Uses the recipe-specific provider whichever view is selected.
            return PropertyEditorProvider.Default<RecipeManagementPropertyEditorProvider>();
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            // Only views deriving from EditableDocumentViewModelBase can accept a paste. Any other
            // view blocks it by returning false.
            return (SelectedViewInfo?.ViewModel as EditableDocumentViewModelBase)?.BeforePaste(clipboardInfo) ?? false;
        }

        private IEditorContext GetEditorContext()
        {
            // Shared lookup for the delegating members. It is null when nothing is selected or the
            // view is not an editor.
            return SelectedViewInfo?.ViewModel as IEditorContext;
        }
        public override void OnApplicationLanguageChanged()
        {
            (SelectedViewInfo?.ViewModel as IApplicationLanguageChangeImpacted)?.OnApplicationLanguageChanged();
            // The selected view is updated before the base class handles the change.
            base.OnApplicationLanguageChanged();
        }

        public async Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, Core.Events.NavigateToViewEventArgs arg, bool selectionRequired)
        {
            // This container implements IDocumentViewModel by delegating to the selected view.
            // Without one, nothing happens.
            if (!(SelectedViewInfo?.ViewModel is IDocumentViewModel viewModel)) return;
            await viewModel.InitializeViewAsync(selectedExplorerItem, arg, selectionRequired).ConfigureAwait(true);
            // ConfigureAwait(true) resumes on the captured context, so the tab title change is
            // raised there after the view initializes.
            OnPropertyChanged(nameof(DisplayName));
        }
    }
}
