/*
 * Drives navigation for recipe screens. StoreViewCompositionKeysForSharing first caches the keys
 * for the container, toolbar and editors in static fields and fills a map from view key to child
 * editor key. SubscribeEvents adds the recipe explorer item to the project explorer once a project
 * is created. NavigateToViewAsync relies on both: it asks that explorer item for matching items,
 * shows the toolbar, opens the container when the view key is mapped and tells the container which
 * child editor to show. The keys and Instance are internal static, so they can be reached without
 * a controller reference.
 */
using System;
using Bellero.Core.BindingManagement;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.ViewManagement;
using Bellero.Shared;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.RecipeManagement;
using Bellero.Modules.RecipeManagement.Helpers;
using Bellero.Modules.RecipeManagement.ViewModels;

namespace Bellero.Modules.RecipeManagement
{
    /// <summary>
    /// The <see cref="ScreenControllerBase"/> for recipe screens and views.
    /// </summary>
    internal sealed class RecipeScreenController : ScreenControllerWithNavigationProviderSupport
    {
        /// <summary>
        /// Static, so shared by every instance; filled only by StoreViewCompositionKeysForSharing
        /// and read by NavigateToViewAsync to decide whether a container view is opened.
        /// </summary>
        private static readonly Dictionary<string, ViewCompositionKey> ViewCompositionKeys = new();
        private readonly IBindingSelectorDialogManager _bindingSelectorDialogManager;
        /// <summary>
        /// Set by the project-created handler; NavigateToViewAsync dereferences it, so navigation
        /// needs a project to have been created first.
        /// </summary>
        private RecipeExplorerItemViewModel _recipeExplorerItemViewModel;

        /// <summary>
        /// Gets the view composition key for the explorer view.
        /// </summary>
        internal static ViewCompositionKey ExplorerViewCompositionKey { get; set; }

        /// <summary>
        /// Gets the recipe container view composition key
        /// </summary>
        internal static ViewCompositionKey RecipeContainerExplorerKey;

        /// <summary>
        /// Gets the ToolBar composition key for recipe screens
        /// </summary>
        internal static ViewCompositionKey RecipeToolBarCompositionKey;

        /// <summary>
        /// Gets the view composition key for the family  editor view.
        /// </summary>
        internal static ViewCompositionKey FamilyEditorCompositionKey;

        /// <summary>
        /// Gets the view composition key for the group editor view.
        /// </summary>
        internal static ViewCompositionKey GroupEditorCompositionKey;


        /// <summary>
        /// Gets the view composition key for the ingredient editor view.
        /// </summary>
        internal static ViewCompositionKey IngredientEditorCompositionKey;

        /// <summary>
        /// Gets the view composition key for the recipe editor view.
        /// </summary>
        internal static ViewCompositionKey RecipeEditorCompositionKey;

        /// <summary>
        /// Set by the constructor, so it holds the most recently constructed controller.
        /// </summary>
        internal static RecipeScreenController Instance { get; private set; }
        public RecipeScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager)
            : base(uiServiceProvider, viewManager)
        {
            this._bindingSelectorDialogManager = this.UiServiceProvider.Resolve<IBindingSelectorDialogManager>();
            Instance = this;
        }

        public override void StoreViewCompositionKeysForSharing()
        {
            // Each lookup takes the first key whose view model key matches and throws
            // InvalidFormat if none is registered, so a missing type-register entry fails here
            // rather than later during navigation.
            RecipeContainerExplorerKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == ViewModelKeys.RecipeContainerViewModelKey);
            if (RecipeContainerExplorerKey == null)
            {
                throw Exceptions.InvalidFormat("RecipeContainerCompositionKey is not found in TypeRegister.config ");
            }

            // The toolbar key comes from the region-loaded keys; the others come from the
            // on-demand keys.
            RecipeToolBarCompositionKey = RegionLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == ViewModelKeys.ToolBarViewModelKey);
            if (RecipeToolBarCompositionKey == null)
            {
                throw Exceptions.InvalidFormat("ToolBarViewModel is not found in TypeRegister.config ");
            }

            FamilyEditorCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == ViewModelKeys.FamilyEditorViewModelKey);
            if (FamilyEditorCompositionKey == null)
            {
                throw Exceptions.InvalidFormat("FamilyEditorViewModel is not found in TypeRegister.config ");
            }

            GroupEditorCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == ViewModelKeys.GroupEditorViewModelKey);
            if (GroupEditorCompositionKey == null)
            {
                throw Exceptions.InvalidFormat("GroupEditorViewModel is not found in TypeRegister.config ");
            }

            IngredientEditorCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == ViewModelKeys.IngredientEditorViewModelKey);
            if (IngredientEditorCompositionKey == null)
            {
                throw Exceptions.InvalidFormat("IngredientEditorViewModel is not found in TypeRegister.config ");
            }

            RecipeEditorCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == ViewModelKeys.RecipeEditorViewModelKey);
            if (RecipeEditorCompositionKey == null)
            {
                throw Exceptions.InvalidFormat("RecipeEditorViewModel is not found in TypeRegister.config ");
            }

            // First, not FirstOrDefault: a missing binding selector key throws
            // InvalidOperationException instead of the InvalidFormat error used above.
            var recipeBindingSelectorKey = OnDemandLoadViewCompositionKeys.First(x => x.ViewModelKey == ViewModelKeys.RecipeBindingSelectorViewModelKey);
            this._bindingSelectorDialogManager.RegisterBindingSelector(BindingType.Recipe, recipeBindingSelectorKey);

            // Precondition: called once per process, because the dictionary is static and Add
            // throws ArgumentException on a key already present. RecipeControlExplorer is not
            // mapped, so navigating to it opens no container.
            ViewCompositionKeys.Add(ViewKeys.RecipeEditor, GroupEditorCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.IngredientEditor, GroupEditorCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.RecipeGroupEditor, GroupEditorCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.RecipeFamilyEditor, FamilyEditorCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.RecipeFamilyExplorer, FamilyEditorCompositionKey);
            ViewCompositionKeys.Add(ViewKeys.RecipeGroupExplorer, GroupEditorCompositionKey);
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            // Each project-created event resolves an explorer item, stores it in the field in
            // place of any earlier one, and adds it as a child of the project explorer.
            EventManager.Subscribe<AfterProjectCreatedEventArgs>(_ =>
            {
                _recipeExplorerItemViewModel = (RecipeExplorerItemViewModel)UiServiceProvider.Resolve<object>("RecipeExplorerItemViewModel");
                UiServiceProvider.Resolve<IProjectExplorerViewModelManager>(ProjectExplorerConstants.ProjectExplorerManagerKey).AddChildViewModel(_recipeExplorerItemViewModel);
            });
        }

        /// <summary>
        /// Maps a domain object type to its view key: RecipeControl, RecipeFamily and RecipeGroup
        /// open explorer views, Recipe and Ingredient open editors, and any other type yields null.
        /// </summary>
        protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
            => type switch
            {
                ObjectType.RecipeControl => ViewKeys.RecipeControlExplorer,
                ObjectType.RecipeFamily => ViewKeys.RecipeFamilyExplorer,
                ObjectType.RecipeGroup => ViewKeys.RecipeGroupExplorer,
                ObjectType.Recipe => ViewKeys.RecipeEditor,
                ObjectType.Ingredient => ViewKeys.IngredientEditor,
                _ => null,
            };

        protected override bool IsViewKeySupported(string viewKey) => ViewKeys.IsSupported(viewKey);

        protected override ViewCompositionKey GetExplorerViewKey() => ExplorerViewCompositionKey;
        /// <summary>
        /// For example, a RecipeFamilyEditor key with matching items shows the toolbar, prepares
        /// the container view, and shows the items inside it. It then sets the family editor as the
        /// container's child and initializes it with the last matching item.
        /// </summary>
        protected override async Task NavigateToViewAsync(NavigateToViewEventArgs arg)
        {
            // ConfigureAwait(true) resumes on the captured synchronization context, so the view
            // calls that follow stay on it.
            var explorerItems = await this._recipeExplorerItemViewModel.GetMatchingExplorerItems(arg).ConfigureAwait(true);
            // No matching explorer items means there is nothing to show, so navigation ends
            // without touching any view.
            if (explorerItems.Count == 0)
            {
                return;
            }

            var isEditor = ViewKeys.IsEditor(arg.ViewKey);
            this.ShowView(RecipeToolBarCompositionKey, false);
            ViewInfo parentViewInfo = null;
            // Only mapped view keys get a container; otherwise parentViewInfo stays null and the
            // views are shown without a parent.
            if (ViewCompositionKeys.TryGetValue(arg.ViewKey, out var childViewCompositionKey))
            {
                parentViewInfo = this.PrepareViewInfo(RecipeContainerExplorerKey);
            }

            this.ShowViews(explorerItems, parentViewInfo, isEditor, arg);

            // The pattern match also skips this when no container was prepared.
            if (parentViewInfo?.ViewModel is RecipeContainerViewModel recipeContainerViewModel)
            {
                recipeContainerViewModel.SetChildView(childViewCompositionKey);
                await recipeContainerViewModel.InitializeViewAsync(explorerItems.LastOrDefault(), arg, isEditor).ConfigureAwait(true);
            }
        }
        /// <summary>
        /// Removes the document opened for the shared container key.
        /// </summary>
        internal void RemoveDocument()
        {
            base.RemoveDocument(RecipeContainerExplorerKey, true);
        }
    }
}
