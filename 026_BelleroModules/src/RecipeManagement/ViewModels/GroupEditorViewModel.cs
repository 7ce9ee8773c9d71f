/*
 * Hosts an ingredient editor and a recipe editor as child views of one container and lets the user
 * switch between them through a two-entry selection list. InitializeViewAsync composes the child
 * matching the navigation key and initializes it first with the caller's selection flag. It then
 * initializes every other document child without selection and raises change notifications for the
 * selection and the title. Clipboard, delete, patch and paste-preparation calls go to whichever
 * child is currently selected. The instance registers with the recipe mediator on construction and
 * unregisters on dispose.
 */
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Core.ViewManagement;
using Bellero.Modules.RecipeManagement.Helpers;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Bellero.Modules.RecipeManagement.Helpers.RecipeLocalizationKeys;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    internal sealed class GroupEditorViewModel : ContainerViewModelBase,
        IEditorContext,
        IEditable,
        ICutCopyPaste,
        IDelete,
        IRecipeMediatorComponent
    {
        /// <summary>
        /// Built on first use by GroupItems and kept afterwards, so the same item objects receive
        /// language-change notifications.
        /// </summary>
        private IList<GroupEditorSelectionItem> _groupItems;
        /// <summary>
        /// Remembered from InitializeViewAsync so that switching views later initializes the newly
        /// composed child with the same explorer item.
        /// </summary>
        private ExplorerItemBase _selectedExplorerItem;
        private GroupEditorSelectionItem _selectedView;

        public GroupEditorViewModel(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider) => 
            RecipeConcreteMediator.RegisterAsMediatorComponent(this);

        /// <summary>
        /// The title comes from the selected child when it is an EditableDocumentViewModelBase;
        /// otherwise it is null.
        /// </summary>
        public override string DisplayName => (SelectedViewInfo?.ViewModel as EditableDocumentViewModelBase)?.DisplayName;

        public GroupEditorSelectionItem SelectedView
        {
            get => _selectedView;
            set
            {
                // SetProperty returns false when the value is unchanged, so reselecting the same
                // entry neither recomposes nor reinitializes the child.
                if (!SetProperty(ref _selectedView, value))
                {
                    return;
                }

                // Only the recipe key selects the recipe editor composition; any other key falls
                // back to the ingredient editor.
                var groupViewKey = _selectedView.Key == ViewModelKeys.RecipeEditorViewModelKey
                    ? RecipeScreenController.RecipeEditorCompositionKey
                    : RecipeScreenController.IngredientEditorCompositionKey;

                SetChildView(groupViewKey);

                // A child that is not a document view model is composed but not initialized.
                if (SelectedViewInfo?.ViewModel is not IDocumentViewModel viewModel)
                {
                    return;
                }

                // The parent link is set before the child's InitializeViewAsync runs.
                if (SelectedViewInfo?.ViewModel is IEditorContext iEditorContext)
                {
                    iEditorContext.ParentContainerViewModel = this;
                }
                // Switching views passes null navigation arguments and never requests selection.
                viewModel.InitializeViewAsync(_selectedExplorerItem, null, false);
            }
        }

        /// <summary>
        /// The list is created once and reused for the life of this instance.
        /// </summary>
        public IEnumerable<GroupEditorSelectionItem> GroupItems => _groupItems ??= GetGroupItems();

        public void OnObjectModifiedEvent(ObjectModifiedEventArgs args) => (SelectedViewInfo?.ViewModel as IEditorContext)?.OnObjectModifiedEvent(args);

        public ContainerViewModelBase ParentContainerViewModel { get; set; }

        public override bool CanCopy() => (SelectedViewInfo?.ViewModel as IEditorContext)?.CanCopy() ?? false;

        public override bool CanDelete() => (SelectedViewInfo?.ViewModel as IEditorContext)?.CanDelete() ?? false;

        public override bool CanPaste(ClipboardInfo clipboardInfo) => (SelectedViewInfo?.ViewModel as IEditorContext)?.CanPaste(clipboardInfo) ?? false;

        public override Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default) => (SelectedViewInfo?.ViewModel as IEditorContext)?.Copy(undoableAction, cancellationToken);

        public override Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default) => (SelectedViewInfo?.ViewModel as IEditorContext)?.Paste(clipboardInfo, cancellationToken);

        /// <summary>
        /// Only ApplyPatchParams are handled; any other parameter type yields a completed task with
        /// a null command, as does a selected child that is not IEditable.
        /// </summary>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams) =>
            patchParams is ApplyPatchParams setValueParams
                ? CreatePatchCommandCoreAsync(setValueParams)
                : Task.FromResult<UndoCommand>(null);


        private Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams) =>
            SelectedViewInfo?.ViewModel is IEditable editor ?
            editor.CreatePatchCommandAsync(setValueParams) :
            Task.FromResult<UndoCommand>(null);

        public override bool BeforePaste(ClipboardInfo clipboardInfo) => (SelectedViewInfo?.ViewModel as EditableDocumentViewModelBase)?.BeforePaste(clipboardInfo) ?? false;

        public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default) => (SelectedViewInfo?.ViewModel as IEditorContext)?.Delete(undoableAction, cancellationToken);

        public override IPropertyEditorProvider GetPropertyEditorProvider() => PropertyEditorProvider.Default<RecipeManagementPropertyEditorProvider>();

        public void RecipeMessageFromMediator(object message)
        {
        }

        public void RaiseCanExecuteChanged() => (SelectedViewInfo?.ViewModel as ISupportsInsertAsPaste)?.RaiseCanExecuteChanged();

        public async Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            _selectedExplorerItem = selectedExplorerItem;

            // Only the exact key "RecipeEditor" composes the recipe editor; every other view key
            // composes the ingredient editor.
            var viewToCompose = arg.ViewKey == "RecipeEditor" ? RecipeScreenController.RecipeEditorCompositionKey : RecipeScreenController.IngredientEditorCompositionKey;

            SetChildView(viewToCompose);
            if (SelectedViewInfo?.ViewModel is not IDocumentViewModel childViewModel)
            {
                return;
            }

            if (SelectedViewInfo?.ViewModel is IEditorContext iEditorContext)
            {
                iEditorContext.ParentContainerViewModel = this;
            }

            // Assigned to the field rather than the property so the setter's recomposition and
            // reinitialization do not run. GetGroupItems lists the ingredient item first and the
            // recipe item last, which First and Last depend on.
            _selectedView = childViewModel is RecipeEditorViewModel ? GroupItems.Last() : GroupItems.First();

            // ConfigureAwait(true) resumes on the captured context before the remaining children
            // are initialized and the notifications are raised.
            await childViewModel.InitializeViewAsync(selectedExplorerItem, arg, selectionRequired).ConfigureAwait(true);

            // Initialize all View Models derived from IDocumentViewModel, apart from the one which is already initialized before
            foreach (var viewModel in ViewInfos.Select(x => x.ViewModel).OfType<IDocumentViewModel>())
            {
                if (viewModel != childViewModel) 
                {
                    // Other children always get selectionRequired false, so only the first child
                    // receives the caller's selection request.
                    await viewModel.InitializeViewAsync(selectedExplorerItem, arg, false).ConfigureAwait(true);
                }
            }

            // Raised by hand because _selectedView was set directly, bypassing SetProperty.
            OnPropertyChanged(nameof(SelectedView));
            OnPropertyChanged(nameof(DisplayName));
        }

        public override void OnApplicationLanguageChanged()
        {
            foreach (var item in GroupItems)
            {
                // Bindings then read Value again and fetch the text in the new language.
                item.OnLanguageChanged();
            }

            base.OnApplicationLanguageChanged();
        }


        /// <summary>
        /// Builds a new list on each call; GroupItems caches the first result.
        /// </summary>
        private static IList<GroupEditorSelectionItem> GetGroupItems() =>
            new List<GroupEditorSelectionItem>
            {
                new(ViewModelKeys.IngredientEditorViewModelKey, IngredientText),
                new(ViewModelKeys.RecipeEditorViewModelKey, RecipeText),
            };

        /// <summary>
        /// Disposes the currently selected child, leaves the mediator, and lets the base dispose
        /// every composed child.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            (SelectedViewInfo?.ViewModel as EditableDocumentViewModelBase)?.Dispose();
            RecipeConcreteMediator.UnRegisterAsMediatorComponent(this);
            base.Dispose(disposing);
        }


        /// <summary>
        /// Always true, so every object modification counts as affecting this container, whatever
        /// it changed.
        /// </summary>
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs) => true;

    }
}
