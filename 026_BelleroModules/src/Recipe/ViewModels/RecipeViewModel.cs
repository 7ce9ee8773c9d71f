/*
 * Backs the recipe grid for one selected recipe group. It mirrors the group's recipes as
 * RecipeItemViewModel rows, tracks the grid selection and feeds the shared property inspector
 * through ISelectedObjectViewModel. Recipe-service added/removed events and the aggregator's
 * RecipeViewPropertyChanged event keep rows, selection and highlighted column in step, and
 * RecipeGridUpdate tells the view which recipe IDs changed. Add, delete, paste and inspector edits
 * go through the recipe service and push a RecipeUndoableCommand onto the project-level RecipeCalc
 * undo stack. Copy puts the selected recipes on the clipboard as JSON, and Paste reads them back
 * into the open group. Dispose unsubscribes the service events and disposes the rows.
 */
#region Directives

using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Recipe;
using static Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Recipes;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Modules.Recipe.Interfaces;
using Bellero.Modules.Recipe.RecipeUndoableCommands;
using Bellero.Modules.Recipe.RecipeUndoableCommands.UndoRedoModels;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Defines;
using Bellero.Shared.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using WPFLocalizeExtension.Extensions;

#endregion Directives

namespace Bellero.Modules.Recipe.ViewModels
{
    using Constants = Bellero.Infrastructure.Constants;

    /// <summary>
    /// Grid view model for the recipes of one group, also serving as copy/paste, delete, undo and
    /// focus target for that tab.
    /// </summary>
    public sealed class RecipeViewModel : FocusableBindableBase,
        IRecipeTabViewModel
        , ICopyPaste
        , IDisposable
        , IUndoable
        , IDelete
        , IFocusableView
    {
        #region Construction

        /// <summary>
        /// Injected collaborators are stored first; the copy/paste group, the universe view model
        /// and the metadata factory are resolved by name from the application's "IocContainer"
        /// resource.
        /// </summary>
        public RecipeViewModel
            (IEventAggregator eventAggregator,
            IRecipeService targetService,
            ISelectedObjectViewModel selectedObjectViewModel,
            IUndoRedoFactory undoRedoFactory)
        {
            mRecipeService = targetService;
            mEventAggregator = eventAggregator;
            mSelectedObjectViewModel = selectedObjectViewModel;
            ItemType = RecipeUniverseItems.RecipeGroup;
            mUndoRedoFactory = undoRedoFactory;

            var iocContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            copyPasteGroup = iocContainer?.Resolve<ICopyPasteGroup>();
            universe = iocContainer.Resolve<RecipeUniverseItemViewModel>(nameof(RecipeUniverseItemViewModel));
            // The resolved factory is cast with as to the concrete
            // RecipePropertyInspectorMetadataFactory, so another registered type leaves the field
            // null and SetSelectedObjectModels then assigns a null CategoryInfo through its ?.
            // calls.
            propertyInspectorMetadataFactory = iocContainer.Resolve<IPropertyInspectorMetadataFactory>(
                    "RecipePropertyInspectorMetadataFactory")
                as RecipePropertyInspectorMetadataFactory;

            // The command can always execute; the grid passes its current selected items, which
            // OnSelectionChanged filters to rows.
            SelectionChangedCommand = new DelegateCommand<IList>(list =>
            {
                OnSelectionChanged(list);
            }, list => true);

            // Tokens are kept so Dispose can hand each back to the service's
            // EventHandler.Unsubscribe.
            subscriptionTokens = new List<IEventSubscriptionToken>();

            // Added recipes arrive as an enumerable and are copied into a List before
            // OnRecipesAdded sees them; a null payload becomes null and is ignored there.
            subscriptionTokens.Add(

            mRecipeService?.EventHandler
                ?.Subscribe<RecipesAddedEvent>
                (e => OnRecipesAdded(e.EventArgs?.ToList()))
                );

            // The removed event carries a tuple of family ID, group ID and the removed recipe IDs,
            // which OnRecipesDeleted matches against the open group.
            subscriptionTokens.Add(

            mRecipeService?.EventHandler
                ?.Subscribe<RecipesRemovedEvent>
                (e => OnRecipesDeleted(e.EventArgs))
                );

            // Starts empty; rows are filled by ReloadGrid through SetRecipes or appended by
            // OnRecipesAdded.
            mRecipes = new ObservableCollection<RecipeItemViewModel>();

            // The returned stack is discarded here; the UndoRedoStack property asks the factory
            // again with the same module and stack type on every access.
            undoRedoFactory.GetUndoRedoStack
                (UndoableModule.RecipeCalc, UndoRedoStackType.ProjectUserChanges);
            selectedRecipes = new List<RecipeItemViewModel>();
            // Hooks RecipeViewPropertyChanged so edits made elsewhere move the selection and
            // highlight the edited column.
            InitializeEvents();
        }

        #endregion Construction

        #region Public Methods

        /// <summary>
        /// Set the error on target recipe when validation fails.
        /// </summary>
        /// <param name="recipeID"> Target recipe id</param>
        /// <param name="propertyName">Affected property</param>
        public void SetError(int recipeID, string propertyName)
        {
            // Clearing first means that when the recipe is found, the assignment below always
            // raises a change even if that row was already selected; when it is not found, nothing
            // stays selected.
            SelectedRecipe = null;
            var recipe = Recipes?.FirstOrDefault(x => x.ID == recipeID);
            if (recipe != null)
            {
                SelectedRecipe = recipe;
                recipe.HighlightProperty = propertyName;
            }
        }

        #endregion Public Methods

        #region EventHandlers

        /// <summary>
        /// Handles the recipes added event.
        /// </summary>
        /// <param name="addedRecipes"></param>
        private void OnRecipesAdded(List<IRecipe> addedRecipes)
        {
            // A null payload leaves the grid untouched.
            if (addedRecipes == null)
                return;

            if (SelectedRecipeGroup != null)
            {
                // Only the first added recipe is tested, so the whole batch is taken or ignored by
                // that one recipe's group and family; a batch for another group or family changes
                // nothing.
                var recipe = addedRecipes.FirstOrDefault();
                if (recipe != null && recipe.GroupID == SelectedRecipeGroup.ID
                    && recipe.FamilyID == SelectedRecipeGroup.FamilyID)
                {
                    // Flipping CancelRowEdit always changes its value, so the view gets a
                    // notification and can end a pending row edit before rows are appended.
                    SetCancelEdit();
                    var tmpSelecteds = new List<RecipeItemViewModel>();
                    var ids = new List<int>();
                    selectedRecipes?.Clear();

                    foreach (var r in addedRecipes)
                    {
                        // Each new row shares this view model's aggregator, undo stack and
                        // service.
                        var rIVM = new RecipeItemViewModel(r, mEventAggregator, UndoRedoStack, mRecipeService);
                        mRecipes.Add(rIVM);
                        tmpSelecteds.Add(rIVM);
                        ids.Add(rIVM.ID);
                    }
                    OnPropertyChanged(() => Recipes);
                    // The newly added rows become the selection, e.g. adding recipes 7 and 8
                    // leaves exactly those two selected.
                    selectedRecipes = tmpSelecteds;

                    // Refreshes SelectedItems, the property inspector and the recipe buttons, then
                    // tells the grid which IDs were added.
                    UpdateSelectedItemsProperty();
                    UpdateRecipeGrid(ids, RecipeUpdateType.Added);
                }
            }
        }

        /// <summary>
        /// Handles the recipes deleted event.
        /// </summary>
        /// <param name="eventArgs"></param>
        private void OnRecipesDeleted(Tuple<int, int, IEnumerable<int>> eventArgs)
        {
            // Acts only when the event's family and group match the open group and at least one ID
            // is listed; anything else leaves rows and selection unchanged.
            if (SelectedRecipeGroup != null
                && eventArgs.Item1 == SelectedRecipeGroup.FamilyID
                && eventArgs.Item2 == SelectedRecipeGroup.ID
                && eventArgs.Item3.Any())
            {
                SetCancelEdit();
                selectedRecipes?.Clear();

                foreach (var recipeID in eventArgs.Item3)
                {
                    // IDs that have no row here are skipped; each found row is disposed and
                    // removed at its current index.
                    RecipeItemViewModel recipe = mRecipes.FirstOrDefault(x => x.ID == recipeID);
                    if (recipe != null)
                    {
                        int index = mRecipes.IndexOf(recipe);
                        recipe?.Dispose();
                        recipe = null;
                        mRecipes.RemoveAt(index);
                    }
                }
                OnPropertyChanged(() => Recipes);

                // Selection moves to the last remaining row, e.g. rows 1, 2, 3 with 2 removed
                // leaves row 3 selected; with no rows left the selection stays empty and the
                // inspector falls back to the group.
                if (mRecipes.Count > 0)
                {
                    selectedRecipes = new List<RecipeItemViewModel> { mRecipes.LastOrDefault() };
                }

                UpdateSelectedItemsProperty();

                // The grid receives the event's full ID list, including IDs that had no row.
                UpdateRecipeGrid(eventArgs.Item3, RecipeUpdateType.Removed);
            }
        }

        /// <summary>
        /// Helper method set recipe view model properties.
        /// </summary>
        /// <param name="vm">Recipe view model</param>
        private void SetRecipes(RecipeViewModel vm)
        {
            // Builds one row per recipe of the group, in the group's order, and appends them to
            // the target's Recipes before notifying.
            if (SelectedRecipeGroup != null)
            {
                vm.Recipes.AddRange(vm.SelectedRecipeGroup.Recipes.Select(x => new RecipeItemViewModel(x,
                vm.mEventAggregator, vm.UndoRedoStack, mRecipeService))
                .ToObservableCollection());

                vm.OnPropertyChanged(() => vm.Recipes);
            }
        }

        /// <summary>
        /// Publishes the changed IDs together with whether they were added or removed; a missing
        /// event instance publishes nothing.
        /// </summary>
        private void UpdateRecipeGrid(IEnumerable<int> ids, RecipeUpdateType type)
            => mEventAggregator.GetEvent<RecipeGridUpdate>()?.Publish(new Tuple<IEnumerable<int>, RecipeUpdateType>(ids, type));

        #endregion EventHandlers

        #region ViewModelProperties

        /// <summary>
        /// Only changes of this flag matter: every writer flips it, so each flip notifies the bound
        /// view.
        /// </summary>
        public bool CancelRowEdit
        {
            get => _cancelRowEdit;
            set => SetProperty(ref _cancelRowEdit, value);
        }
        /// <summary>
        /// Copy needs at least one selected row and at least one row in the grid; Delete below uses
        /// the same test.
        /// </summary>
        public bool CanCopy => !(selectedRecipes == null || selectedRecipes.Count <= 0 || mRecipes.Count <= 0);
        /// <summary>
        /// Cutting is never offered; Cut below does nothing.
        /// </summary>
        public bool CanCut => false;
        public bool CanDelete => !(selectedRecipes == null || selectedRecipes.Count <= 0 || mRecipes.Count <= 0);
        public bool CanPaste
        {
            get
            {
                // The clipboard is read on every evaluation; the ICopyProjectInformation entry
                // written by Copy makes this true only when its model type is Recipe.
                IDataObject data = Infrastructure.Helpers.Clipboard.GetDataObject();
                if (data != null && data.GetDataPresent(typeof(DomainLayer.Interface.ICopyProjectInformation)))
                {
                    var copyInformation = data.GetClipboardData(typeof(DomainLayer.Interface.ICopyProjectInformation))
                            as CopyProjectInformation;
                    if (copyInformation != null
                        && copyInformation.CopiedModelType == DomainLayer.Interface.CopyModelType.Recipe)
                        return true;
                }
                return false;
            }
        }
        public RecipeTypes CurrentRecipeType { get; set; }
        public IRecipeTabViewModel CurrentViewModel { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// Set to RecipeGroup by the constructor; the setter raises no change notification.
        /// </summary>
        public RecipeUniverseItems ItemType
        {
            get => mItemType;
            set
            {
                mItemType = value;
            }
        }

        /// <summary>
        /// Holds the field name to highlight in the grid; the setter notifies on every assignment,
        /// even of the same value.
        /// </summary>
        public string ModifiedColumn
        {
            get => modifiedColumn;
            set
            {
                modifiedColumn = value;
                OnPropertyChanged(() => ModifiedColumn);
            }
        }

        /// <summary>
        /// Replacing the collection notifies the view; the event handlers work on the backing field
        /// directly and notify afterwards.
        /// </summary>
        public ObservableCollection<RecipeItemViewModel> Recipes
        {
            get => mRecipes;
            set
            {
                mRecipes = value;
                OnPropertyChanged(() => Recipes);
            }
        }

        /// <summary>
        /// A copy of the row selection made by UpdateSelectedItemsProperty; CleanUp disposes its
        /// items and clears it.
        /// </summary>
        public List<object> SelectedItems { get; set; }

        /// <summary>
        /// SetProperty raises a change only when a different row is assigned.
        /// </summary>
        public RecipeItemViewModel SelectedRecipe
        {
            get => _selectedRecipe;
            set => SetProperty(ref _selectedRecipe, value);
        }

        /// <summary>
        /// Set through SelectedUniverseItem and cleared by CleanUp(true); add, paste, reload and
        /// the event handlers do nothing while it is null.
        /// </summary>
        public IRecipeGroup SelectedRecipeGroup { get; set; }
        /// <summary>
        /// The public setter notifies, while the internal handlers assign the field and report the
        /// change through UpdateSelectedItemsProperty.
        /// </summary>
        public List<RecipeItemViewModel> SelectedRecipes
        {
            get => selectedRecipes;
            set
            {
                selectedRecipes = value;
                OnPropertyChanged(() => SelectedRecipes);
            }
        }

        public DelegateCommand<IList> SelectionChangedCommand { get; set; }

        /// <summary>
        /// Gets the undoable stack.
        /// This is usually a project-level stack.
        /// </summary>
        /// <value>
        /// The undo redo stack.
        /// </value>
        public IUndoRedoStack UndoRedoStack =>
                            mUndoRedoFactory.GetUndoRedoStack(UndoableModule.RecipeCalc, UndoRedoStackType.ProjectUserChanges);

        #endregion ViewModelProperties

        #region UI Methods

        /// <summary>
        /// Nothing happens without an open group.
        /// </summary>
        public void AddRecipe()
        {
            if (SelectedRecipeGroup != null)
            {
                // Asks the limit for room for one more recipe; when refused, CreateRecipeLimitInfo
                // is called and nothing is created or pushed.
                if (!mRecipeService.RecipeApplicationLimit.CanAddRecipe(SelectedRecipeGroup.FamilyID, SelectedRecipeGroup.ID, 1))
                {
                    mRecipeService.RecipeApplicationLimit.CreateRecipeLimitInfo();
                    return;
                }

                var recipe = mRecipeService.CreateRecipe(SelectedRecipeGroup.FamilyID,
                       SelectedRecipeGroup.ID, null);
                // The row is not added here; rows for new recipes are appended when a
                // RecipesAddedEvent for this group reaches OnRecipesAdded.
                if (recipe != null)
                {
                    // The command gets the new recipe's ID mapped to its family and group IDs,
                    // plus the undo model built from the same recipe.
                    var recipeIDs = new Dictionary<int, RecipeRemoveIds>();

                    var ids = new RecipeRemoveIds()
                    {
                        FamilyID = recipe.FamilyID,
                        GroupID = recipe.GroupID
                    };
                    recipeIDs.Add(recipe.ID, ids);
                    RecipeUndoableCommand recipeUC =
                        new RecipeUndoableCommand(new RecipeUndoableCommandArgs(UndoableAction.Add, mRecipeService,
                        mEventAggregator, GetUndoRedoModel(new List<IRecipe>() { recipe }), RecipeObjectTypes.Recipe, recipeIDs));

                    // The undo description combines the localized Add label with the new recipe's
                    // name.
                    recipeUC.Description = GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(
                        Constants.Localization.MainLocalizationAssembly + Constants.Localization.Button_AddLabel, null, null)
                        , recipe.Name, false, 0).ToString();
                    // The command is pushed after the service has already created the recipe.
                    UndoRedoStack.Push(recipeUC, false, false);
                }
            }
        }

        public IRecipeUniverseItem SelectedUniverseItem
        {
            get => selectedUniverseItem;
            set
            {
                selectedUniverseItem = value;
                // Any item that is not a RecipeUniverseItem, including null, leaves no group open.
                SelectedRecipeGroup =(value as RecipeUniverseItem)?.GroupModel;
            }
        }

        /// <summary>
        /// With isClose the open group is dropped as well; otherwise only rows and selection are
        /// released.
        /// </summary>
        public void CleanUp(bool isClose = false)
        {
            if (isClose)
                SelectedRecipeGroup = null;

            if (SelectedItems != null && SelectedItems.Any())
            {
                // Each flip of CancelRowEdit lets the view end a pending edit before the objects
                // behind it are disposed.
                CancelRowEdit = !CancelRowEdit;
                // Only selected items that implement IDisposable are disposed; the list is then
                // emptied.
                foreach (var s in SelectedItems)
                {
                    (s as IDisposable)?.Dispose();
                }
                SelectedItems.Clear();
            }

            // All rows are disposed and removed, leaving an empty grid bound to the same
            // collection.
            if (mRecipes != null && mRecipes.Count > 0)
            {
                CancelRowEdit = !CancelRowEdit;
                foreach (var recipe in mRecipes)
                {
                    recipe?.Dispose();
                }
                mRecipes.Clear();
            }
        }

        public void Copy()
        {
            // Without a selected row the clipboard is left as it is.
            if (!CanCopy)
                return;

            try
            {
                // This static flag makes GetSaveDictionary include enum items while copying; the
                // finally block resets it even when serialization throws.
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;
                List<IDictionary<string, object>> recipeData = new List<IDictionary<string, object>>();
                if (selectedRecipes != null && selectedRecipes.Count > 0)
                {
                    selectedRecipes.ForEach(recipe =>
                    {
                        // One save dictionary per selected row, in selection order.
                        recipeData.Add(recipe.Model.GetSaveDictionary());
                    });
                }

                if (recipeData.Any())
                {
                    var copyInformation = new CopyInformation
                    {
                        ClipboardData = JsonHelper.Serialize(recipeData, false),
                    };
                    if (copyInformation == null)
                        return;

                    // The project detail marks the content as recipes and allows pasting across
                    // applications.
                    copyInformation.CopyProjectDetail.CopiedModelType = DomainLayer.Interface.CopyModelType.Recipe;
                    copyInformation.CopyPasteAction = CopyPasteActionType.Copy;
                    copyInformation.CopyProjectDetail.CanPasteAcrossApplication = true;

                    // Two entries are stored: the detail under the ICopyProjectInformation type,
                    // which CanPaste checks, and the full CopyInformation, whose JSON Paste reads.
                    DataObject dataObject = new DataObject();
                    dataObject.SetData(typeof(DomainLayer.Interface.ICopyProjectInformation),
                        copyInformation.CopyProjectDetail);
                    dataObject.SetData(typeof(CopyInformation), copyInformation);
                    Infrastructure.Helpers.Clipboard.SetDataObject(dataObject, true);

                    // Lets the copy/paste group re-evaluate its commands now that the clipboard
                    // holds recipes.
                    copyPasteGroup?.CanExecuteChanged();
                }
            }
            finally
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
            }
        }

        public void Cut()
        {
        }

        public void UpdateVariableNameInEditor()
        {
        }

        public void Delete()
        {
            // IDs come from every selected row, but IRecipe objects only from recipes the service
            // finds by that row's name in the open group.
            var selectedRecipesIDs = new List<int>();
            var recipes = new List<IRecipe>();
            foreach (var selectedRecipe in SelectedRecipes)
            {
                selectedRecipesIDs.Add(selectedRecipe.ID);
                var recipe = mRecipeService.FindRecipeByName(selectedRecipe.Name, SelectedRecipeGroup.FamilyID, SelectedRecipeGroup.ID);
                if (recipe != null)
                {
                    recipes.Add(recipe);
                }
            }

            var removeDictionary = new Dictionary<int, RecipeRemoveIds>();
            // Family and group IDs and each recipe's ingredient values are captured before
            // RemoveRecipes runs, while the group still links those values to the recipes.
            var recipeValues = CreateRecipeValuesAndRemoveDictionary(removeDictionary, recipes);

            RecipeUndoableCommand recipeUC = new RecipeUndoableCommand(new RecipeUndoableCommandArgs(UndoableAction.Remove,
                mRecipeService, mEventAggregator, GetUndoRedoModel(recipes), RecipeObjectTypes.Recipe, removeDictionary)
            { RecipeValues = recipeValues });

            // One recipe gives a description with its name, several give the localized Recipes
            // label, and none leaves the description unset.
            if (recipes.Count == 1)
            {
                recipeUC.Description =
                    GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(
                        Constants.Localization.MainLocalizationAssembly + Constants.Localization.Button_RemoveLabel, null, null),
                        recipes.First().Name, false, 0).ToString();
            }
            else if (recipes.Count > 1)
            {
                recipeUC.Description =
                                    GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(
                                        Constants.Localization.MainLocalizationAssembly + Constants.Localization.Button_RemoveLabel, null, null)
                                        , LocExtension.GetLocalizedValue<string>(Constants.Localization.RecipeLocalizationAssembly
                                        + Constants.Localization.Recipes, null, null), false, 0).ToString();
            }
            // The command is pushed before the service removes the recipes; rows leave the grid
            // when a matching RecipesRemovedEvent reaches OnRecipesDeleted.
            UndoRedoStack.Push(recipeUC, false, false);

            mRecipeService.RemoveRecipes(SelectedRecipeGroup.FamilyID, SelectedRecipeGroup.ID, selectedRecipesIDs);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Paste()
        {
            IDataObject data = Infrastructure.Helpers.Clipboard.GetDataObject();
            CopyInformation copyInformation = null;
            if (data != null)
            {
                // Only the full CopyInformation entry carries the JSON; its detail must mark the
                // content as recipes.
                copyInformation = data.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
            }
            if (copyInformation != null && copyInformation.CopyProjectDetail?.CopiedModelType == DomainLayer.Interface.CopyModelType.Recipe)
            {
                // Anything other than a JSON array, or no open group, makes the paste do nothing.
                var recipeData = JsonHelper.Deserialize(copyInformation.ClipboardData as string) as List<object>;

                if (recipeData != null && SelectedRecipeGroup != null)
                {
                    List<IDictionary<string, object>> recipeDictionaryData = new List<IDictionary<string, object>>();

                    // Entries that are not dictionaries are dropped, so only dictionaries count
                    // toward the limit and get pasted.
                    foreach (var kp in recipeData)
                    {
                        if (kp is IDictionary<string, object> dict)
                            recipeDictionaryData.Add(dict);
                    }

                    // The limit is checked for the number of dictionaries, e.g. three copied
                    // recipes ask for room for three; when refused, CreateRecipeLimitInfo is
                    // called and nothing is pasted.
                    if (!mRecipeService.RecipeApplicationLimit.CanAddRecipe(SelectedRecipeGroup.FamilyID, SelectedRecipeGroup.ID, recipeDictionaryData.Count))
                    {
                        mRecipeService.RecipeApplicationLimit.CreateRecipeLimitInfo();
                    }
                    else
                    {
                        var recipes = mRecipeService.PasteRecipes(recipeDictionaryData, SelectedRecipeGroup.FamilyID,
                        SelectedRecipeGroup.ID, false)?.ToList();
                        // A null result from the service ends the paste without an undo entry.
                        if (recipes == null) return;

                        var removeDictionary = new Dictionary<int, RecipeRemoveIds>();
                        // Remove IDs and ingredient values are recorded from the recipes the
                        // service returned.
                        var recipeValues = CreateRecipeValuesAndRemoveDictionary(removeDictionary, recipes);

                        RecipeUndoableCommand recipeUC = new RecipeUndoableCommand(new RecipeUndoableCommandArgs(UndoableAction.Add,
                            mRecipeService, mEventAggregator, GetUndoRedoModel(recipes), RecipeObjectTypes.Recipe, removeDictionary)
                        { RecipeValues = recipeValues });

                        // One pasted recipe is named in the description; several use the Recipes
                        // label, passing true and the count, e.g. 3.
                        if (recipes.Count == 1)
                        {
                            recipeUC.Description =
                                GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(
                                    Constants.Localization.MainLocalizationAssembly + Constants.Localization.Paste_Label, null, null),
                                    recipes.First().Name, false, 0).ToString();
                        }
                        else if (recipes.Count > 1)
                        {
                            recipeUC.Description =
                                GetDescriptionHelper.GetDescription(LocExtension.GetLocalizedValue<string>(
                                    Constants.Localization.MainLocalizationAssembly + Constants.Localization.Paste_Label, null, null)
                                    , LocExtension.GetLocalizedValue<string>(Constants.Localization.RecipeLocalizationAssembly
                                    + Constants.Localization.Recipes, null, null), true, recipes.Count).ToString();
                        }
                        UndoRedoStack.Push(recipeUC, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Rows cleared here are not disposed, unlike CleanUp; SetRecipes then rebuilds them from
        /// the open group.
        /// </summary>
        public void ReloadGrid(bool fromEditor = false)
        {
            selectedRecipes?.Clear();
            Recipes?.Clear();

            SetRecipes(this);
        }

        public void SelectObject() => SetSelectedObjectModels();

        #endregion UI Methods

        #region Private methods

        /// <summary>
        /// Fills the caller's removeDictionary with family and group IDs per recipe and returns,
        /// per recipe ID, ingredient name mapped to that recipe's value text.
        /// </summary>
        private Dictionary<int, Dictionary<string, string>> CreateRecipeValuesAndRemoveDictionary(
           Dictionary<int, RecipeRemoveIds> removeDictionary, List<IRecipe> recipes)
        {
            Dictionary<int, Dictionary<string, string>> recipeValues = new Dictionary<int, Dictionary<string, string>>();

            // Keys count down from zero, so three recipes get keys 0, -1 and -2 instead of their
            // recipe IDs.
            int tempKey = 0;
            foreach (IRecipe recipe in recipes)
            {
                var recipeRemoveIds = new RecipeRemoveIds()
                {
                    FamilyID = recipe.FamilyID,
                    GroupID = recipe.GroupID
                };
                removeDictionary.Add(tempKey--, recipeRemoveIds);

                var recipeValuesDictionary = new Dictionary<string, string>();
                // For each ingredient of the open group, the first value whose Recipe equals this
                // recipe is kept; two ingredients with the same name make Dictionary.Add throw
                // ArgumentException.
                foreach (var ingredient in SelectedRecipeGroup.Ingredients)
                {
                    var recipeValue = ingredient.RecipeValues.FirstOrDefault(x => x.Recipe.Equals(recipe));
                    if (recipeValue != null)
                    {
                        recipeValuesDictionary.Add(ingredient.Name, recipeValue.RecipeValueText);
                    }
                }
                // When the same recipe ID appears twice, its first value set is kept.
                if (!recipeValues.ContainsKey(recipe.ID))
                {
                    recipeValues.Add(recipe.ID, recipeValuesDictionary);
                }
            }
            return recipeValues;
        }

        private void Dispose(bool disposing)
        {
            // Unsubscribes the service events, empties the selection, then disposes all rows
            // through CleanUp while keeping the open group.
            if (disposing)
            {
                foreach (var subscToken in subscriptionTokens)
                {
                    mRecipeService?.EventHandler?.Unsubscribe(subscToken);
                }
                subscriptionTokens.Clear();
                selectedRecipes?.Clear();

                CleanUp(false);
            }
        }

        /// <summary>
        /// Gets the undo redo model.
        /// </summary>
        /// <param name="recipes">The recipes.</param>
        /// <returns>The undo redo model.</returns>
        private object GetUndoRedoModel(IEnumerable<IRecipe> recipes)
        {
            // One model per recipe holding its family, group and recipe IDs, returned as object
            // for the command arguments.
            List<RecipeUndoRedoModel> undoRedoModelCollection = new List<RecipeUndoRedoModel>();
            foreach (var recipe in recipes)
            {
                undoRedoModelCollection.Add(new RecipeUndoRedoModel()
                {
                    RecipeFamilyID = recipe.FamilyID,
                    RecipeGroupID = recipe.GroupID,
                    RecipeID = recipe.ID
                });
            }

            return undoRedoModelCollection;
        }

        /// <summary>
        /// Gets the undo redo model.
        /// </summary>
        /// <param name="recipeGroup">The recipe groups.</param>
        /// <returns>The undo redo model.</returns>
        private object GetUndoRedoModel(IEnumerable<IRecipeGroup> recipeGroup)
        {
            // One model per group, with the group's ID stored as RecipeGroupID.
            List<RecipeGroupUndoRedoModel> undoRedoModelCollection = new List<RecipeGroupUndoRedoModel>();
            foreach (var recipe in recipeGroup)
            {
                undoRedoModelCollection.Add(new RecipeGroupUndoRedoModel()
                {
                    RecipeFamilyID = recipe.FamilyID,
                    RecipeGroupID = recipe.ID
                });
            }

            return undoRedoModelCollection;
        }

        private void InitializeEvents()
        {
            // The tuple carries recipe ID, family ID, group ID and the modified field name, in
            // that order.
            mEventAggregator.GetEvent<RecipeViewPropertyChanged>().Subscribe(x => OnRecipeItemUpdated(x.Item1, x.Item2, x.Item3, x.Item4));
        }

        /// <summary>
        /// IRecipe detail changed event.
        /// This method focuses selected recipe in grid view and highlights edited cell.
        /// </summary>
        /// <param name="recipeID"></param>
        private void OnRecipeItemUpdated(int recipeID, int familyID, int groupID, string modifiedField)
        {
            if (mRecipes != null && mRecipes.Count > 0)
            {
                // Clearing first removes the old highlight; it stays empty when the recipe has no
                // row or no field is given.
                ModifiedColumn = string.Empty;

                // A row matches only when recipe, family and group IDs all agree, e.g. an event
                // for recipe 5 of another group selects nothing.
                var found = Recipes.FirstOrDefault(x => x.ID == recipeID
                && x.Model.FamilyID == familyID && x.Model.GroupID == groupID);

                if (found != null)
                {
                    if (!found.Equals(SelectedRecipe))
                    {
                        SelectedRecipe = found;
                    }
                    if (modifiedField != null)
                    {
                        ModifiedColumn = modifiedField;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the selection from DataGrid.
        /// </summary>
        /// <param name="selectedItems"></param>
        private void OnSelectionChanged(IList selectedItems)
        {
            // A null selection empties the selection without refreshing the inspector or the
            // buttons.
            if (selectedItems == null)
            {
                selectedRecipes = new List<RecipeItemViewModel>();
                return;
            }

            // Only RecipeItemViewModel entries are kept; focus is requested only when at least one
            // of them is selected.
            selectedRecipes = selectedItems.OfType<RecipeItemViewModel>().ToList();
            if (selectedRecipes != null && selectedRecipes.Any())
            {
                TryFocusMe();
            }

            // The inspector is refreshed and the recipe buttons are told to re-evaluate after
            // every non-null selection change.
            SetSelectedObjectModels();

            mEventAggregator.GetEvent<UpdateRecipeButtonsPropertyEvent>()?.Publish(null);
        }

        private void SetCancelEdit() => CancelRowEdit = !CancelRowEdit;

        /// <summary>
        /// True only when the inspector shows exactly one object and it equals this recipe.
        /// </summary>
        private bool IsSameRecipeInPi(IRecipe recipe)
        {
            return mSelectedObjectViewModel.SelectedObjectModels?.Count == 1
                      && object.Equals(mSelectedObjectViewModel.SelectedObjectModels.FirstOrDefault(), recipe);
        }

        private void SetSelectedObjectModels()
        {
            // With no selected row the inspector shows the open group and routes its edits to the
            // universe's group undo callback; without a group nothing changes.
            if (selectedRecipes == null || selectedRecipes.Count < 1)
            {
                if (SelectedRecipeGroup != null)
                {
                    mSelectedObjectViewModel.CategoryInfo =
                        propertyInspectorMetadataFactory?.CreateCategorizationMetadata(SelectedRecipeGroup,
                        RecipeObjectTypes.RecipeGroup, mRecipeService);
                    mSelectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject> { SelectedRecipeGroup };
                    mSelectedObjectViewModel.UpdateUndoStack = universe.UpdateUndoStackForGroup;
                }
                return;
            }

            // Only the first selected row is shown, looked up by name in the open group.
            var firstSelected = selectedRecipes.FirstOrDefault();
            if (firstSelected != null)
            {
                var recipe = mRecipeService.FindRecipeByName(firstSelected.Name, SelectedRecipeGroup.FamilyID, SelectedRecipeGroup.ID);
                // When the inspector already shows that recipe, nothing is reassigned, so
                // reselecting the same row does not rebuild the inspector.
                if (recipe != null && !IsSameRecipeInPi(recipe))
                {
                    mSelectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(recipe,
                        RecipeObjectTypes.Recipe, mRecipeService);
                    mSelectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject> { recipe };
                    // Edits made in the inspector come back through UpdateUndoStackForRecipeItem.
                    mSelectedObjectViewModel.UpdateUndoStack = UpdateUndoStackForRecipeItem;
                }
            }
        }

        private void UpdateSelectedItemsProperty()
        {
            // SelectedItems gets a copy of the selection, then the inspector and the recipe
            // buttons are refreshed in that order.
            SelectedItems = selectedRecipes.ToList<object>();
            OnPropertyChanged(() => SelectedItems);

            SetSelectedObjectModels();

            mEventAggregator.GetEvent<UpdateRecipeButtonsPropertyEvent>()?.Publish(null);
        }

        private void UpdateUndoStackForRecipeItem(IPropertyObject propertyObject, string propertyName, object oldValue, object newValue)
        {
            // Objects other than recipes are ignored, so they get no undo entry here.
            if (propertyObject is IRecipe recipe)
            {
                var recipeIDs = new Dictionary<int, RecipeRemoveIds>();

                var ids = new RecipeRemoveIds()
                {
                    FamilyID = recipe.FamilyID,
                    GroupID = recipe.GroupID
                };
                recipeIDs.Add(recipe.ID, ids);

                // A Set command for the named property, carrying the recipe's IDs and the old and
                // new values converted by UndoRedoHelper.GetValueData.
                var concreteCommand = new RecipeUndoableCommandArgs(UndoableAction.Set, mRecipeService, mEventAggregator,
                    GetUndoRedoModel(new List<IRecipe>() { recipe }), RecipeObjectTypes.Recipe, recipeIDs)
                {
                    PropertyName = propertyName
                };
                var oldVal = UndoRedoHelper.GetValueData(oldValue);
                var newVal = UndoRedoHelper.GetValueData(newValue);
                concreteCommand.oldValue = oldVal;
                concreteCommand.newValue = newVal;

                var recipeUC = new RecipeUndoableCommand(concreteCommand);

                var recipeName = recipe.Name;
                // For a Name change the description shows the value from before the edit.
                if (propertyName == "Name")
                {
                    recipeName = oldVal.ToString();
                }

                // Falls back to the fixed format when the localized one is missing, e.g. "Change
                // Value Dough [Name]".
                recipeUC.Description = string.Format(
                    CultureInfo.InvariantCulture,
                    LocExtension.GetLocalizedValue<string>(Constants.Localization.MainLocalizationAssembly
                    + "UNDO_REDO_MSGFORMAT", null, null) ?? "Change Value {0} [{1}]",
                    recipeName,
                    propertyName);
                UndoRedoStack.Push(recipeUC, false, false);
            }
        }

        public void Focus()
        {
            // Gaining focus refreshes the inspector from the current selection.
            SetSelectedObjectModels();
        }

        #endregion Private methods

        #region Private variables

        /// <summary>
        /// Flipped by every edit-cancelling step; see CancelRowEdit.
        /// </summary>
        private bool _cancelRowEdit;
        private RecipeItemViewModel _selectedRecipe;
        private ICopyPasteGroup copyPasteGroup;
        private IEventAggregator mEventAggregator;
        private RecipeUniverseItems mItemType;
        private string modifiedColumn;
        /// <summary>
        /// Rows shown in the grid; they are disposed when removed through OnRecipesDeleted or
        /// CleanUp.
        /// </summary>
        private ObservableCollection<RecipeItemViewModel> mRecipes;
        private IRecipeService mRecipeService;
        private ISelectedObjectViewModel mSelectedObjectViewModel;

        private IUndoRedoFactory mUndoRedoFactory;

        /// <summary>
        /// Working selection used by copy, delete and the inspector; handlers replace or clear it
        /// and then report it through UpdateSelectedItemsProperty.
        /// </summary>
        private List<RecipeItemViewModel> selectedRecipes;
        private RecipePropertyInspectorMetadataFactory propertyInspectorMetadataFactory;
        private IRecipeUniverseItem selectedUniverseItem;
        /// <summary>
        /// One token per service subscription made in the constructor; emptied by Dispose.
        /// </summary>
        private List<IEventSubscriptionToken> subscriptionTokens;
        /// <summary>
        /// Supplies the undo callback used when the inspector shows the recipe group.
        /// </summary>
        private RecipeUniverseItemViewModel universe;

        #endregion Private variables
    }
}
