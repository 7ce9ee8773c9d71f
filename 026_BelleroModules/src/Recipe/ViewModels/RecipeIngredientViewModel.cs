/*
 * Drives the ingredient tab of a recipe editor. It keeps an observable list of row view models for
 * the selected recipe group's ingredients, the grid's current selection, and the recipes shown as
 * value columns. User actions such as add, insert above or below, paste from the clipboard, delete
 * and move call the recipe service and push a matching undoable command onto the tab-specific undo
 * stack. The row collection itself is changed only by service event handlers (UpdateIngredients,
 * UpdateMoveUpDown) and by reloads, not by the action methods. Selection changes are passed to the
 * property inspector through ISelectedObjectViewModel, whose edit callbacks become further undo
 * commands. The static IsGridRefreshing flag is raised around bulk collection changes and around
 * RefreshPage raises.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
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
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Modules.Recipe.Dialog;
using Bellero.Modules.Recipe.Interfaces;
using Bellero.Modules.Recipe.RecipeUndoableCommands;
using Bellero.Modules.Recipe.RecipeUndoableCommands.UndoRedoModels;
using Bellero.Modules.Recipes.ViewModels;
using Bellero.SharedInterfaces.Defines;
using Bellero.Shared.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;
using Clipboard = Bellero.Infrastructure.Helpers.Clipboard;
using UserControl = System.Windows.Controls.UserControl;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace Bellero.Modules.Recipe.ViewModels
{
    using Constants = Bellero.Infrastructure.Constants;

    /// <summary>
    /// Serves as one recipe tab and as a copy/paste target. The base class supplies the
    /// property-change helpers (SetProperty, OnPropertyChanged) and TryFocusMe used below.
    /// </summary>
    public sealed class RecipeIngredientViewModel : FocusableBindableBase, IRecipeTabViewModel, ICopyPaste
    {
        /// <summary>
        /// Taken from application resources under "IocContainer" rather than injected. The
        /// constructor resolves the metadata factory and the universe view model from it, and every
        /// row view model is also given it.
        /// </summary>
        private readonly IUnityContainer _unityContainer;
        /// <summary>
        /// Recipes shown as value columns. SelectRecipesFromDialog replaces the list, RefreshGrid
        /// drops removed recipes, SetError appends to it, and ReloadGrid clears it unless the
        /// reload comes from the editor.
        /// </summary>
        private List<IRecipe> columnRecipes;
        private readonly IDialogService dialogService;
        private readonly IEventAggregator mEventAggregator;
        /// <summary>
        /// Name of the value column last reported as modified; written only by OnRecipeItemUpdated.
        /// </summary>
        private string modifiedColumn;
        /// <summary>
        /// One row view model per ingredient, in grid order. UpdateMoveUpDown indexes it directly
        /// with the position carried by the service event, so its order has to match the service's
        /// ingredient order.
        /// </summary>
        private ObservableCollection<RecipeIngredientItemViewModel> mRecipeIngredients;
        private readonly IRecipeService mRecipeService;
        private readonly ISelectedObjectViewModel mSelectedObjectViewModel;
        private readonly IUndoRedoFactory mUndoRedoFactory;

        /// <summary>
        /// Resolved with an "as" cast, so it is null if the registered factory is of another type;
        /// its uses go through "?.".
        /// </summary>
        private readonly RecipePropertyInspectorMetadataFactory
            propertyInspectorMetadataFactory;

        private IRecipeUniverseItem selectedUniverseItem;
        private List<IEventSubscriptionToken> subscriptionTokens;
        /// <summary>
        /// Provides UpdateUndoStackForGroup, which the inspector uses when the whole group, not an
        /// ingredient, is shown.
        /// </summary>
        private readonly RecipeUniverseItemViewModel universe;
        /// <summary>
        /// Backing list for SelectedItems. OnSelectionChanged writes it directly without a change
        /// notification, while other code goes through the notifying setter.
        /// </summary>
        private IList<RecipeIngredientItemViewModel> _selectedItems;

        /// <summary>
        /// Dependency order matters here: mRecipeService must be set before InitializeTokens
        /// subscribes to its events, and _unityContainer must be read before anything is resolved
        /// from it.
        /// </summary>
        public RecipeIngredientViewModel(IEventAggregator eventAggregator, IRecipeService targetService,
            ISelectedObjectViewModel selectedObjectViewModel, IUndoRedoFactory undoRedoFactory,
            IDialogService dialogService)
        {
            this.mRecipeService = targetService;
            this.mEventAggregator = eventAggregator;
            this.mSelectedObjectViewModel = selectedObjectViewModel;
            ItemType = RecipeUniverseItems.Ingredients;
            this.mUndoRedoFactory = undoRedoFactory;
            this.dialogService = dialogService;

            this._unityContainer =
                ResourceHelper.GetResource("IocContainer") as IUnityContainer;

            // The factory is looked up by its registration name; its CategorizationMetadata output
            // feeds the property inspector in SetSelectedObjectModels.
            this.propertyInspectorMetadataFactory =
                _unityContainer.Resolve<IPropertyInspectorMetadataFactory>(
                    "RecipePropertyInspectorMetadataFactory") as
                    RecipePropertyInspectorMetadataFactory;

            // Service-side subscriptions; their tokens are stored so Dispose can unsubscribe them.
            InitializeTokens();

            this.universe =
                _unityContainer.Resolve<RecipeUniverseItemViewModel>("RecipeUniverseItemViewModel");

            // Prism event subscriptions for value edits, grid updates from other recipe views, and
            // recipe renames.
            this.mEventAggregator.GetEvent<RecipeValueChanged>()?
                .Subscribe(OnRecipeValueChanged);
            this.mEventAggregator.GetEvent<RecipeGridUpdate>()?.Subscribe(RefreshGrid);
            this.mEventAggregator.GetEvent<RecipeNameChangedEvent>()?
                .Subscribe(OnRecipeNameChanged);

            // The grid binds its selection to this command and passes the control's selected items
            // as a plain IList.
            SelectionChangedCommand = new DelegateCommand<IList>(list => { OnSelectionChanged(list); });

            mRecipeIngredients = new ObservableCollection<RecipeIngredientItemViewModel>();

            columnRecipes = new List<IRecipe>();

            // The returned stack is not kept; the UndoRedoStack property asks the factory for the
            // same module and stack type on every read.
            undoRedoFactory.GetUndoRedoStack(UndoableModule.Recipe, UndoRedoStackType.TabSpecific);

            // Starts non-null so the Can* properties can read Count before any selection arrives.
            SelectedItems = new List<RecipeIngredientItemViewModel>();

            InitializeEvents();
            // LocalizeDictionary.Instance is a static singleton, so this handler keeps the view
            // model reachable until Dispose removes it.
            LocalizeDictionary.Instance.PropertyChanged += UILocalization_Changed;
            this.RecipeBoolValues = GetBoolRecipeBoolValues();
        }

        /// <summary>
        /// Static, so it is shared by every instance of this class. It is true only while this
        /// class changes the row collection in bulk or raises RefreshPage, and every setter resets
        /// it in a finally block so an exception cannot leave it set.
        /// </summary>
        public static bool IsGridRefreshing { get; private set; }
        /// <summary>
        /// Tells the view how to rebuild its columns or rows; it is raised only through
        /// RefreshPageInvoke, which wraps it in IsGridRefreshing.
        /// </summary>
        public event EventHandler<RefreshGridArgs> RefreshPage;

        /// <summary>
        /// Command availability is derived from the selection. Copy and delete accept any non-empty
        /// selection, while inserts need exactly one selected row as their anchor.
        /// </summary>
        public bool CanCopy => SelectedItems.Count > 0;

        public bool CanCut => false;

        public bool CanDelete => SelectedItems.Count > 0;

        public bool CanInsert => SelectedItems.Count == 1;

        /// <summary>
        /// Reads the clipboard on every evaluation, through CanPaste.
        /// </summary>
        public bool CanInsertStoredData => CanPaste && SelectedItems.Count == 1;

        /// <summary>
        /// The position comes from the service, not the grid. With 5 ingredients and the selected
        /// one at index 4, the check is 4 != 4, so moving down is refused.
        /// </summary>
        public bool CanMoveDown
        {
            get
            {
                return SelectedItems.Count == 1 &&
                       GetIngredientIndex(SelectedItems.First().Model) !=
                       RecipeIngredients.Count - 1;
            }
        }

        /// <summary>
        /// GetIngredientIndex clamps any service result at or below 0 to 0, so such a row also
        /// counts as the top row and cannot move up.
        /// </summary>
        public bool CanMoveUp
        {
            get
            {
                return SelectedItems.Count == 1 &&
                       GetIngredientIndex(SelectedItems.First().Model) != 0;
            }
        }

        /// <summary>
        /// True only when the clipboard holds a project-information entry whose concrete type is
        /// CopyProjectInformation and whose model type is Ingredient, which is the form Copy
        /// stores.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                var dataObject = Clipboard.GetDataObject();
                if (dataObject != null && dataObject.GetDataPresent(typeof(ICopyProjectInformation)))
                {
                    if (dataObject.GetClipboardData(typeof(ICopyProjectInformation)) is
                        CopyProjectInformation data && data.CopiedModelType == CopyModelType.Ingredient)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Exposes the live list; changes to it are announced by explicit OnPropertyChanged calls
        /// after each replacement or edit.
        /// </summary>
        public IList<IRecipe> ColumnRecipes => columnRecipes;
        public RecipeTypes CurrentRecipeType { get; set; }
        public IRecipeTabViewModel CurrentViewModel { get; set; }
        public bool IsSelected { get; set; }
        public RecipeUniverseItems ItemType { get; set; }

        /// <summary>
        /// The setter raises a notification even when the value is unchanged.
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

        public ObservableCollection<RecipeIngredientItemViewModel> RecipeIngredients
        {
            get => mRecipeIngredients;

            set
            {
                mRecipeIngredients = value;
                OnPropertyChanged("RecipeIngredients");
            }
        }

        /// <summary>
        /// The setter is private; outside code changes the selection only through
        /// SelectionChangedCommand or the update handlers.
        /// </summary>
        public IList<RecipeIngredientItemViewModel> SelectedItems
        {
            get => _selectedItems;
            private set => SetProperty(ref _selectedItems, value);
        }

        public IRecipeGroup SelectedRecipeGroup { get; set; }

        /// <summary>
        /// Also derives SelectedRecipeGroup. A null value, or a value that is not a
        /// RecipeUniverseItem, sets the group to null.
        /// </summary>
        public IRecipeUniverseItem SelectedUniverseItem
        {
            get => selectedUniverseItem;
            set
            {
                selectedUniverseItem = value;
                SelectedRecipeGroup = (value as RecipeUniverseItem)?.GroupModel;
            }
        }

        public DelegateCommand<IList> SelectionChangedCommand { get; set; }
        public IUndoRedoStack UndoRedoStack => mUndoRedoFactory.GetUndoRedoStack(UndoableModule.Recipe, UndoRedoStackType.TabSpecific);
        public IList<RecipeBoolValue> RecipeBoolValues { get; }

        /// <summary>
        /// Does nothing without a selected group. When the application limit refuses one more
        /// ingredient, the limit message is created instead. Otherwise the service creates the
        /// ingredient at the end position, and an Add command describing it is pushed.
        /// </summary>
        public void AddIngredient()
        {
            if (SelectedRecipeGroup != null)
            {
                if (!mRecipeService.RecipeApplicationLimit.CanAddIngredients(SelectedRecipeGroup.FamilyID,
                       SelectedRecipeGroup.ID, 1))
                {
                    mRecipeService.RecipeApplicationLimit.CreateIngredientsMaxLimitInfo();
                }
                else
                {
                    var ingredient =
                        mRecipeService.CreateIngredient(SelectedRecipeGroup.FamilyID,
                            SelectedRecipeGroup.ID, RecipeIngredients.Count);
                    if (ingredient != null)
                    {
                        // The order is taken back from the service rather than the requested
                        // position. With 3 rows, the request is position 3, and the ids key
                        // becomes whatever index the service reports, clamped to at least 0.
                        ingredient.Order = GetIngredientIndex(ingredient);
                        var ids = new Dictionary<int, RecipeRemoveIds>();
                        RecipeRemoveIds agr = new RecipeRemoveIds()
                            {FamilyID = ingredient.FamilyID, GroupID = ingredient.GroupID};
                        ids.Add(ingredient.Order, agr);
                        // The undo model names the ingredient by family, group and name. The ids
                        // map pairs its position with the family and group it belongs to.
                        var cmd = new RecipeUndoableCommand(new
                            RecipeUndoableCommandArgs(UndoableAction.Add,
                            mRecipeService, mEventAggregator,
                            GetUndoRedoModel(new List<IIngredient> {ingredient}),
                            RecipeObjectTypes.Ingredient, ids));

                        // The description combines the localized Add label with the ingredient
                        // name through GetDescriptionHelper.
                        cmd.Description = GetDescriptionHelper
                            .GetDescription(
                                LocExtension.GetLocalizedValue<string>(
                                    Constants.Localization.MainLocalizationAssembly +
                                    Constants.Localization.Button_AddLabel), ingredient.Name)
                            .ToString();

                        UndoRedoStack.Push(cmd);
                    }
                }
            }
        }

        /// <summary>
        /// A close also forgets the group, while a plain clean-up keeps it for a later reload. Rows
        /// are disposed before the collection is cleared.
        /// </summary>
        public void CleanUp(bool isClose = false)
        {
            if (isClose)
            {
                SelectedRecipeGroup = null;
            }

            if (SelectedItems.Any())
            {
                foreach (var ingredient in SelectedItems)
                {
                    ingredient?.Dispose();
                }

                SelectedItems.Clear();
            }

            if (mRecipeIngredients?.Count > 0)
            {
                foreach (var ingredient in mRecipeIngredients)
                {
                    ingredient?.Dispose();
                }

                // The Clear raises a reset notification while IsGridRefreshing is true; the
                // finally block lowers the flag even if a handler throws.
                try
                {
                    IsGridRefreshing = true;
                    mRecipeIngredients.Clear();
                }
                finally
                {
                    IsGridRefreshing = false;
                }
            }
        }

        /// <summary>
        /// The clipboard gets the selected ingredients' save dictionaries as JSON. The static
        /// ConsiderEnumItemsOnGetSaveDictionary switch is on only while those dictionaries are
        /// built, and the finally block turns it off again even if serialization throws.
        /// </summary>
        public void Copy()
        {
            if (!CanCopy)
            {
                return;
            }

            try
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;

                // One dictionary per selected row, in selection order.
                var ingredientData = new List<IDictionary<string, object>>();

                if (SelectedItems != null && SelectedItems.Count > 0)
                {
                    SelectedItems.ForEach(ingredient =>
                    {
                        ingredientData.Add(ingredient.Model.GetSaveDictionary());
                    });
                }

                if (ingredientData.Any())
                {
                    // The second JsonHelper argument is passed as false. Paste and
                    // InsertStoredData read this string back with JsonHelper.Deserialize.
                    CopyInformation copyinformation = new CopyInformation
                        {ClipboardData = JsonHelper.Serialize(ingredientData, false)};
                    copyinformation.CopyProjectDetail.CopiedModelType = CopyModelType.Ingredient;
                    copyinformation.CopyPasteAction = CopyPasteActionType.Copy;
                    copyinformation.CopyProjectDetail.CanPasteAcrossApplication = true;

                    // Two formats go on one data object: the small project detail under
                    // ICopyProjectInformation for CanPaste's check, and the full CopyInformation
                    // that Paste and InsertStoredData read.
                    var copy = new DataObject();
                    copy.SetData(typeof(ICopyProjectInformation), copyinformation.CopyProjectDetail);
                    copy.SetData(typeof(CopyInformation), copyinformation);

                    Clipboard.SetDataObject(copy, true);
                    // Published with a null payload after the clipboard changes, since CanPaste
                    // now reads true.
                    mEventAggregator.GetEvent<UpdateRecipeButtonsPropertyEvent>()?.Publish(null);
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

        /// <summary>
        /// Looks up each selected row's ingredient by name in the selected group and stamps its
        /// current position. The Remove command is pushed, and then the service removes the
        /// ingredients by name.
        /// </summary>
        public void Delete()
        {
            if (!CanDelete)
            {
                return;
            }

            var objectNames = new List<string>();
            var ingredients = new List<IIngredient>();
            foreach (var item in SelectedItems)
            {
                objectNames.Add(item.Name);
                // Rows are matched to model ingredients by name only, within the selected group's
                // family and group IDs.
                var ingredient = mRecipeService.FindIngredientByName(item.Name, SelectedRecipeGroup.FamilyID,
                    SelectedRecipeGroup.ID);
                ingredients.Add(ingredient);
            }

            // Positions are read here, before RemoveIngredients runs, while every ingredient is
            // still in the group.
            foreach (var ingredient in ingredients)
            {
                var index = GetIngredientIndex(ingredient);
                ingredient.Order = index;
            }

            // Sorted by position so the undo model lists them top-down. For example, selecting
            // rows 4, 1 and 2 yields orders 1, 2, 4.
            var _ingredients = ingredients.OrderBy(p => p.Order);
            UndoRedoOnDelete(_ingredients);

            mRecipeService.RemoveIngredients(SelectedRecipeGroup.FamilyID, SelectedRecipeGroup.ID, objectNames);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Inserts one new ingredient directly below the first selected row. With no selection, the
        /// anchor index is 0, so the insert lands at position 1.
        /// </summary>
        public void InsertLower()
        {
            var selectedIndex = GetIngredientIndex(SelectedItems.FirstOrDefault()?.Model);
            if (!mRecipeService.RecipeApplicationLimit.CanAddIngredients(SelectedRecipeGroup.FamilyID,
                   SelectedRecipeGroup.ID, 1))
            {
                mRecipeService.RecipeApplicationLimit.CreateIngredientsMaxLimitInfo();
            }
            else
            {
                var ingredient =
                    mRecipeService.InsertIngredient(SelectedRecipeGroup.FamilyID, SelectedRecipeGroup.ID,
                        selectedIndex + 1);

                if (ingredient != null)
                {
                    ingredient.Order = selectedIndex + 1;
                    var ids = new Dictionary<int, RecipeRemoveIds>();
                    RecipeRemoveIds agr = new RecipeRemoveIds()
                        {FamilyID = ingredient.FamilyID, GroupID = ingredient.GroupID};
                    ids.Add(selectedIndex + 1, agr);
                    var cmd = new RecipeUndoableCommand(new
                        RecipeUndoableCommandArgs(UndoableAction.Add,
                        mRecipeService, mEventAggregator,
                        GetUndoRedoModel(new List<IIngredient> {ingredient}),
                        RecipeObjectTypes.Ingredient, ids));

                    cmd.Description = GetDescriptionHelper
                        .GetDescription(
                            LocExtension.GetLocalizedValue<string>(
                                Constants.Localization.MainLocalizationAssembly +
                                Constants.Localization.Button_AddLabel), ingredient.Name)
                        .ToString();

                    UndoRedoStack.Push(cmd);
                }
            }
        }

        /// <summary>
        /// Inserts the clipboard's ingredients just below the first selected row. The method
        /// returns without a command when InsertStoredData yields null, which covers an empty or
        /// foreign clipboard and a refused limit.
        /// </summary>
        public void InsertStoredLower()
        {
            var index = GetIngredientIndex(SelectedItems.FirstOrDefault()?.Model);
            index++;

            var insertedIngredients = InsertStoredData(index)?.ToList();
            if (insertedIngredients == null)
            {
                return;
            }

            var ids = new Dictionary<int, RecipeRemoveIds>();
            var count = 0;

            // Orders are consecutive from the insert point. With the anchor at 2, three pasted
            // rows get orders 3, 4 and 5. The ids keys use post-decrement, so they are 0, -1 and
            // -2, which keeps them distinct.
            foreach (var ingredient in insertedIngredients)
            {
                ingredient.Order = index;
                index++;
                RecipeRemoveIds agr = new RecipeRemoveIds()
                    {FamilyID = ingredient.FamilyID, GroupID = ingredient.GroupID};
                ids.Add(count--, agr);
            }

            var cmd = new RecipeUndoableCommand(new
                RecipeUndoableCommandArgs(UndoableAction.Add, mRecipeService, mEventAggregator,
                GetUndoRedoModel(insertedIngredients), RecipeObjectTypes.Ingredient, ids));

            // A single row is described by its name, and several rows by the localized ingredients
            // label with their count. With an empty result, neither branch sets a description
            // before the push.
            if (insertedIngredients.Count == 1)
            {
                cmd.Description = GetDescriptionHelper
                    .GetDescription(
                        LocExtension.GetLocalizedValue<string>(
                            Constants.Localization.MainLocalizationAssembly +
                            Constants.Localization.Paste_Label), insertedIngredients.First().Name)
                    .ToString();
            }
            else if (insertedIngredients.Count > 1)
            {
                cmd.Description = GetDescriptionHelper
                    .GetDescription(
                        LocExtension.GetLocalizedValue<string>(
                            Constants.Localization.MainLocalizationAssembly +
                            Constants.Localization.Paste_Label),
                        LocExtension.GetLocalizedValue<string>(
                            Constants.Localization.RecipeLocalizationAssembly +
                            Constants.Localization.RecipeIngredients), true,
                        insertedIngredients.Count)
                    .ToString();
            }

            UndoRedoStack.Push(cmd);
        }

        /// <summary>
        /// Same flow as InsertStoredLower, but the insert starts at the selected row's own index,
        /// so pasted rows take its place and the selected row moves down. With the anchor at 2,
        /// three rows get orders 2, 3 and 4.
        /// </summary>
        public void InsertStoredUpper()
        {
            var index = GetIngredientIndex(SelectedItems.FirstOrDefault()?.Model);

            var insertedIngredients = InsertStoredData(index)?.ToList();
            if (insertedIngredients == null)
            {
                return;
            }

            var ids = new Dictionary<int, RecipeRemoveIds>();
            var count = 0;

            foreach (var ingredient in insertedIngredients)
            {
                ingredient.Order = index;
                index++;
                RecipeRemoveIds agr = new RecipeRemoveIds()
                    {FamilyID = ingredient.FamilyID, GroupID = ingredient.GroupID};
                ids.Add(count--, agr);
            }

            var cmd = new RecipeUndoableCommand(new
                RecipeUndoableCommandArgs(UndoableAction.Add, mRecipeService, mEventAggregator,
                GetUndoRedoModel(insertedIngredients), RecipeObjectTypes.Ingredient, ids));

            if (insertedIngredients.Count == 1)
            {
                cmd.Description = GetDescriptionHelper
                    .GetDescription(
                        LocExtension.GetLocalizedValue<string>(
                            Constants.Localization.MainLocalizationAssembly +
                            Constants.Localization.Paste_Label), insertedIngredients.First().Name)
                    .ToString();
            }
            else if (insertedIngredients.Count > 1)
            {
                cmd.Description = GetDescriptionHelper
                    .GetDescription(
                        LocExtension.GetLocalizedValue<string>(
                            Constants.Localization.MainLocalizationAssembly +
                            Constants.Localization.Paste_Label),
                        LocExtension.GetLocalizedValue<string>(
                            Constants.Localization.RecipeLocalizationAssembly +
                            Constants.Localization.RecipeIngredients), true,
                        insertedIngredients.Count)
                    .ToString();
            }

            UndoRedoStack.Push(cmd);
        }

        /// <summary>
        /// Inserts one new ingredient at the first selected row's index, pushing that row down.
        /// Unlike InsertLower, the limit is checked before the selection is read.
        /// </summary>
        public void InsertUpper()
        {
            if (!mRecipeService.RecipeApplicationLimit.CanAddIngredients(SelectedRecipeGroup.FamilyID,
                   SelectedRecipeGroup.ID, 1))
            {
                mRecipeService.RecipeApplicationLimit.CreateIngredientsMaxLimitInfo();
            }
            else
            {
                var selectedIndex = GetIngredientIndex(SelectedItems.FirstOrDefault()?.Model);
                var ingredient = mRecipeService.InsertIngredient(SelectedRecipeGroup.FamilyID, SelectedRecipeGroup.ID,
                    selectedIndex);

                if (ingredient != null)
                {
                    ingredient.Order = selectedIndex;

                    var ids = new Dictionary<int, RecipeRemoveIds>();
                    RecipeRemoveIds agr = new RecipeRemoveIds()
                        {FamilyID = ingredient.FamilyID, GroupID = ingredient.GroupID};
                    ids.Add(selectedIndex, agr);

                    var cmd = new RecipeUndoableCommand(new
                        RecipeUndoableCommandArgs(UndoableAction.Add,
                        mRecipeService, mEventAggregator,
                        GetUndoRedoModel(new List<IIngredient> {ingredient}),
                        RecipeObjectTypes.Ingredient, ids));

                    cmd.Description = GetDescriptionHelper
                        .GetDescription(
                            LocExtension.GetLocalizedValue<string>(
                                Constants.Localization.MainLocalizationAssembly +
                                Constants.Localization.Button_AddLabel), ingredient.Name)
                        .ToString();

                    UndoRedoStack.Push(cmd);
                }
            }
        }

        /// <summary>
        /// The service reorders first. Move then records a ReorderUndoableCommand for the same pair
        /// of positions; for example, a row at 3 goes to 4.
        /// </summary>
        public void MoveDown()
        {
            if (!CanMoveDown)
            {
                return;
            }

            var currentOrder = GetIngredientIndex(SelectedItems.First()?.Model);
            mRecipeService.MoveDownIngredientOrder(SelectedRecipeGroup.FamilyID, SelectedRecipeGroup.ID, currentOrder,
                currentOrder + 1);
            Move(false, currentOrder, currentOrder + 1);
        }

        /// <summary>
        /// Mirror of MoveDown: a row at 3 goes to 2, and Move receives isMoveUp true.
        /// </summary>
        public void MoveUp()
        {
            if (!CanMoveUp)
            {
                return;
            }

            var currentOrder = GetIngredientIndex(SelectedItems.First()?.Model);
            mRecipeService.MoveUpIngredientOrder(SelectedRecipeGroup.FamilyID, SelectedRecipeGroup.ID, currentOrder,
                currentOrder - 1);
            Move(true, currentOrder, currentOrder - 1);
        }

        /// <summary>
        /// Appends the clipboard's ingredients after the last row. Only entries that deserialize to
        /// dictionaries are pasted, and the limit is checked against that filtered count.
        /// </summary>
        public void Paste()
        {
            var dataObject = Clipboard.GetDataObject();
            CopyInformation info = null;
            if (dataObject != null)
            {
                info = dataObject.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
            }

            if (info?.CopyProjectDetail is {CopiedModelType: CopyModelType.Ingredient})
            {
                // The payload is expected to be the JSON string written by Copy. Anything that
                // does not come back as List<object> ends the paste silently.
                var clipBoardData = JsonHelper.Deserialize(info.ClipboardData as string) as List<object>;
                if (clipBoardData != null && SelectedRecipeGroup != null)
                {
                    var ingredientsData = new List<IDictionary<string, object>>();
                    foreach (var item in clipBoardData)
                    {
                        if (item is IDictionary<string, object> ingredient)
                        {
                            ingredientsData.Add(ingredient);
                        }
                    }

                    // Stays null when the limit refuses the paste, so the return below then ends
                    // without pushing a command.
                    List<IIngredient> insertedIngredients = null;

                    if (!mRecipeService.RecipeApplicationLimit.CanAddIngredients(SelectedRecipeGroup.FamilyID,
                           SelectedRecipeGroup.ID, ingredientsData.Count))
                    {
                        mRecipeService.RecipeApplicationLimit.CreateIngredientsMaxLimitInfo();
                    }
                    else
                    {
                        // Unlike the insert methods, the pasted ingredients' Order values are not
                        // set here; the service receives the row count as the position.
                        insertedIngredients = mRecipeService.PasteIngredients(ingredientsData,
                            CopyPasteActionType.Copy, SelectedRecipeGroup.FamilyID,
                            SelectedRecipeGroup.ID, RecipeIngredients.Count)?.ToList();
                    }

                    if (insertedIngredients == null)
                    {
                        return;
                    }

                    var ids = new Dictionary<int, RecipeRemoveIds>();
                    var count = 0;

                    // Keys run 0, -1, -2, and so on, one per pasted ingredient.
                    foreach (var ingredient in insertedIngredients)
                    {
                        RecipeRemoveIds agr = new RecipeRemoveIds()
                            {FamilyID = ingredient.FamilyID, GroupID = ingredient.GroupID};
                        ids.Add(count--, agr);
                    }

                    var cmd = new RecipeUndoableCommand(new RecipeUndoableCommandArgs(UndoableAction.Add,
                        mRecipeService, mEventAggregator, GetUndoRedoModel(insertedIngredients),
                        RecipeObjectTypes.Ingredient, ids));

                    if (insertedIngredients.Count == 1)
                    {
                        cmd.Description = GetDescriptionHelper
                            .GetDescription(
                                LocExtension.GetLocalizedValue<string>(
                                    Constants.Localization.MainLocalizationAssembly +
                                    Constants.Localization.Paste_Label), insertedIngredients.First().Name)
                            .ToString();
                    }
                    else if (insertedIngredients.Count > 1)
                    {
                        cmd.Description = GetDescriptionHelper
                            .GetDescription(
                                LocExtension.GetLocalizedValue<string>(
                                    Constants.Localization.MainLocalizationAssembly +
                                    Constants.Localization.Paste_Label),
                                LocExtension.GetLocalizedValue<string>(
                                    Constants.Localization.RecipeLocalizationAssembly +
                                    Constants.Localization.RecipeIngredients), true,
                                insertedIngredients.Count)
                            .ToString();
                    }

                    UndoRedoStack.Push(cmd);
                }
            }
        }

        /// <summary>
        /// Shows the recipe-column picker for the selected group, seeded with its recipes and the
        /// current columns. Only a confirmed dialog replaces the columns.
        /// </summary>
        public void PrepareForPopup()
        {
            if (SelectedRecipeGroup != null)
            {
                var dialog = new SelectRecipesDialog();
                var dialogViewModel = new SelectRecipesDialogViewModel(SelectedRecipeGroup.Recipes, columnRecipes);
                dialog.DataContext = dialogViewModel;

                if (dialogService.ShowDialogWindow(dialog, dialog))
                {
                    SelectRecipesFromDialog(dialogViewModel.SelectedRecipesForColumns);
                }
            }
        }

        /// <summary>
        /// Handles the Prism grid-update event. Item1 holds recipe IDs and Item2 the kind of
        /// update. Every row reloads its values once per ID.
        /// </summary>
        public void
            RefreshGrid(Tuple<IEnumerable<int>, RecipeUpdateType> args)
        {
            if (RecipeIngredients != null && RecipeIngredients.Count > 0)
            {
                foreach (var _ingredient in RecipeIngredients)
                {
                    foreach (var recipeID in args.Item1)
                    {
                        _ingredient.LoadValues(args.Item2, recipeID);
                    }
                }
            }

            // For removals, shown columns whose recipe ID was removed are dropped. For example, if
            // IDs {7, 9} are removed and only 9 is a column, that column goes and RefreshPage gets
            // its recipe name. The list variable holds recipe names despite its name.
            if (args.Item2 == RecipeUpdateType.Removed)
            {
                var ingredientsName = new List<string>();
                foreach (var deletedRecipe in args.Item1)
                {
                    var recipe = columnRecipes.FirstOrDefault(x => x.ID == deletedRecipe);
                    if (recipe != null)
                    {
                        columnRecipes.Remove(recipe);
                        ingredientsName.Add(recipe.Name);
                    }
                }

                // Raised even when no column matched; RefreshPage is raised only when a column
                // actually went away.
                OnPropertyChanged(() => ColumnRecipes);
                if (ingredientsName.Any())
                {
                    var refresh = new RefreshGridArgs(RefreshAction.RecipeDelete, ingredientsName);
                    RefreshPageInvoke(refresh);
                }
            }
        }

        /// <summary>
        /// The flag is set for the whole handler call and reset in finally, even when a handler
        /// throws.
        /// </summary>
        private void RefreshPageInvoke(RefreshGridArgs refreshGridArgs)
        {
            IsGridRefreshing = true;
            try
            {
                RefreshPage?.Invoke(this, refreshGridArgs);
            }
            finally
            {
                IsGridRefreshing = false;
            }
        }

        /// <summary>
        /// Clears the selection and rebuilds every row from the selected group. When fromEditor is
        /// true, the chosen columns are kept and the view gets no RefreshPage.
        /// </summary>
        public void ReloadGrid(bool fromEditor = false)
        {
            SelectedItems = new List<RecipeIngredientItemViewModel>();
            SetIngredients();
            if (!fromEditor)
            {
                columnRecipes?.Clear();
                var refresh = new RefreshGridArgs(RefreshAction.ReloadAll);
                RefreshPageInvoke(refresh);
            }
        }

        /// <summary>
        /// Asks each row to refresh its variable name; null rows are skipped.
        /// </summary>
        public void UpdateVariableNameInEditor()
        {
            if (RecipeIngredients != null)
            {
                foreach (var ingredient in RecipeIngredients)
                {
                    ingredient?.UpdateVariableName();
                }
            }
        }

        public void SelectObject()
        {
            SetSelectedObjectModels();
        }

        /// <summary>
        /// Replaces the columns with the selected group's recipes matching the given names. The
        /// result is sorted by recipe name, so picks "C", "A" become columns "A", "C".
        /// </summary>
        public void SelectRecipesFromDialog(List<string> columnNameList)
        {
            columnRecipes.Clear();
            var recipesForColumns = new List<IRecipe>();

            foreach (var recipeName in columnNameList)
            {
                recipesForColumns.Add(
                    SelectedRecipeGroup.Recipes.FirstOrDefault(x => x.Name == recipeName));
            }

            columnRecipes = recipesForColumns.OrderBy(x => x.Name).ToList();

            OnPropertyChanged(() => ColumnRecipes);

            var refresh = new RefreshGridArgs(RefreshAction.ReloadAll);
            RefreshPageInvoke(refresh);
        }

        /// <summary>
        /// Selects the named row and highlights propertyName on it. When a recipe key of that row's
        /// values has the same name, that recipe is added as a column and the view fully reloads.
        /// An unknown ingredient leaves the selection empty.
        /// </summary>
        public void SetError(string ingredientName, string propertyName)
        {
            var selectedItem = new List<RecipeIngredientItemViewModel>();
            var ingredient = RecipeIngredients?.FirstOrDefault(x => x.Name == ingredientName);
            if (ingredient != null)
            {
                selectedItem.Add(ingredient);
                ingredient.HighlightProperty = propertyName;
                var recipeValue =
                    ingredient.RecipeValues.Keys.FirstOrDefault(x => x.Name == propertyName);
                if (recipeValue != null)
                {
                    columnRecipes.Add(recipeValue);

                    OnPropertyChanged(() => ColumnRecipes);
                    var refresh = new RefreshGridArgs(RefreshAction.ReloadAll);
                    RefreshPageInvoke(refresh);
                }
            }

            SelectedItems = selectedItem;
        }

        /// <summary>
        /// Applies a move reported by the service. Item1 is the current index and Item2 is true for
        /// up; for example, (3, false) moves row 3 to 4 and selects it.
        /// </summary>
        public void UpdateMoveUpDown(Tuple<int, bool> eventArgs)
        {
            if (mRecipeIngredients != null && mRecipeIngredients.Count > 0)
            {
                var index = eventArgs.Item1;
                var newIndex = 0;
                var movedItem = RecipeIngredients[index];
                if (eventArgs.Item2)
                {
                    newIndex = index - 1;
                }
                else
                {
                    newIndex = index + 1;
                }

                // Move raises a single Move notification rather than a remove and an add; the flag
                // covers it.
                try
                {
                    IsGridRefreshing = true;
                    mRecipeIngredients.Move(index, newIndex);
                }
                finally
                {
                    IsGridRefreshing = false;
                }

                var ingredientItem = new List<RecipeIngredientItemViewModel>();
                ingredientItem.Add(mRecipeIngredients[newIndex]);
                SelectedItems = ingredientItem;

                // Published so listeners re-read the move and insert availability for the new
                // position.
                mEventAggregator.GetEvent<UpdateRecipeButtonsPropertyEvent>()?.Publish(null);
            }
        }

        /// <summary>
        /// Builds a CopyInformation holding the live ingredient objects looked up by name, rather
        /// than JSON. It returns null when no selected row resolves to an ingredient.
        /// </summary>
        private CopyInformation CreateClipboardData()
        {
            var ingredients = new List<IIngredient>();
            SelectedItems.ForEach(item =>
            {
                var ingredient = mRecipeService.FindIngredientByName(item.Name, SelectedRecipeGroup.FamilyID,
                    SelectedRecipeGroup.ID);
                if (ingredient != null)
                {
                    ingredients.Add(ingredient);
                }
            });

            CopyInformation copyinformation = null;

            if (ingredients.Any())
            {
                copyinformation = new CopyInformation {ClipboardData = ingredients};
                copyinformation.CopyProjectDetail.CopiedModelType = CopyModelType.Ingredient;
            }

            return copyinformation;
        }

        /// <summary>
        /// Unsubscribes the service tokens, releases rows without forgetting the group, and
        /// detaches from the localization singleton.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var token in subscriptionTokens)
                {
                    mRecipeService?.EventHandler?.Unsubscribe(token);
                }

                subscriptionTokens.Clear();

                CleanUp();
                LocalizeDictionary.Instance.PropertyChanged -= UILocalization_Changed;
            }
        }

        /// <summary>
        /// Finds a row by ingredient name alone and returns the first match, or -1 when none
        /// matches.
        /// </summary>
        private int GetItemViewModelIndex(IIngredient ingredient)
        {
            for (var i = 0; i < mRecipeIngredients.Count; i++)
            {
                if (mRecipeIngredients[i].Name == ingredient.Name)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Null input and any service index at or below 0 both give 0. For example, a service
        /// result of -1 becomes 0.
        /// </summary>
        private int GetIngredientIndex(IIngredient ingredient)
        {
            var index = 0;
            if (ingredient != null)
            {
                index = mRecipeService.GetIngredientIndex(ingredient);
            }

            return index > 0 ? index : 0;
        }

        /// <summary>
        /// The undo models refer to ingredients by family, group and name, so commands look them up
        /// again instead of holding the objects.
        /// </summary>
        private object GetUndoRedoModel(IEnumerable<IIngredient> recipeIngredient)
        {
            var models = new List<RecipeIngredientUndoRedoModel>();
            foreach (var item in recipeIngredient)
            {
                models.Add(new RecipeIngredientUndoRedoModel
                {
                    RecipeFamilyID = item.FamilyID,
                    RecipeGroupID = item.GroupID,
                    RecipeIngredientName = item.Name
                });
            }

            return models;
        }

        /// <summary>
        /// Group variant of the undo model, identified by family and group ID.
        /// </summary>
        private object GetUndoRedoModel(IEnumerable<IRecipeGroup> recipeGroup)
        {
            var models = new List<RecipeGroupUndoRedoModel>();
            foreach (var item in recipeGroup)
            {
                models.Add(new RecipeGroupUndoRedoModel
                {
                    RecipeFamilyID = item.FamilyID,
                    RecipeGroupID = item.ID
                });
            }

            return models;
        }

        /// <summary>
        /// The event carries the ingredient name, family ID, group ID and modified field, in that
        /// order.
        /// </summary>
        private void InitializeEvents()
        {
            mEventAggregator.GetEvent<RecipeIngredientPropertyChanged>().Subscribe(x =>
            {
                OnRecipeItemUpdated(x.Item1, x.Item2, x.Item3, x.Item4);
            });
        }

        /// <summary>
        /// Five subscriptions on the service's event handler. When the service or its EventHandler
        /// is null, the corresponding entries are null.
        /// </summary>
        private void InitializeTokens()
        {
            subscriptionTokens = new List<IEventSubscriptionToken>
            {
                mRecipeService?.EventHandler?.Subscribe<RecipeIngredientsUpdateEvent>(e => UpdateIngredients(e.EventArgs)),
                mRecipeService?.EventHandler?.Subscribe<RecipeUpdateMoveUpDownEvent>(e => UpdateMoveUpDown(e.EventArgs)),
                mRecipeService?.EventHandler?.Subscribe<RecipeValueUpdateEvent>(e => OnRecipesValueUndoRedoUpdate(e.EventArgs)),
                mRecipeService?.EventHandler?.Subscribe<IngredientVariableChangedEvent>(e => OnVariableChanged(e.EventArgs)),
                mRecipeService?.EventHandler?.Subscribe<ReplacingRecipeValuesEvent>(e => OnReplacingRecipeValues(e.EventArgs)),
            };
        }

        /// <summary>
        /// Creates row view models for the given ingredients. A null index appends them; otherwise
        /// they are inserted consecutively from that index, so A and B at index 2 land at 2 and 3.
        /// The new rows are returned in input order for selection.
        /// </summary>
        private IList<RecipeIngredientItemViewModel> InsertIngredient(IList<IIngredient> ingredients,
            int? index)
        {
            var newIngredients = new List<RecipeIngredientItemViewModel>(ingredients.Count);
            var currentIndex = 0;
            if (index.HasValue)
            {
                currentIndex = index.Value;
            }

            foreach (var ingredient in ingredients)
            {
                var ingredientItem =
                    new RecipeIngredientItemViewModel(ingredient, _unityContainer, mEventAggregator,
                        UndoRedoStack, mRecipeService);
                if (!index.HasValue)
                {
                    mRecipeIngredients.Add(ingredientItem);
                }
                else
                {
                    mRecipeIngredients.Insert(currentIndex, ingredientItem);
                    currentIndex++;
                }

                newIngredients.Add(ingredientItem);
            }

            return newIngredients;
        }

        /// <summary>
        /// Inserts the clipboard's ingredients into the service at index. It returns null when the
        /// clipboard has no ingredient CopyInformation, when the payload is not a list, or when the
        /// limit refuses; in the last case the limit message is created first.
        /// </summary>
        private IEnumerable<IIngredient> InsertStoredData(int index)
        {
            IEnumerable<IIngredient> insertedIngredients = null;

            var dataObject = Clipboard.GetDataObject();
            CopyInformation info = null;
            if (dataObject != null)
            {
                info = dataObject.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
            }

            if (info?.CopyProjectDetail is {CopiedModelType: CopyModelType.Ingredient})
            {
                var clipBoardData = JsonHelper.Deserialize(info.ClipboardData as string) as List<object>;

                if (clipBoardData != null)
                {
                    var ingredientsData = new List<IDictionary<string, object>>();

                    // The limit is checked against every clipboard entry, before non-dictionary
                    // entries are filtered out.
                    if (!mRecipeService.RecipeApplicationLimit.CanAddIngredients(SelectedRecipeGroup.FamilyID,
                           SelectedRecipeGroup.ID, clipBoardData.Count))
                    {
                        mRecipeService.RecipeApplicationLimit.CreateIngredientsMaxLimitInfo();
                        return null;
                    }

                    foreach (var clipboardEntry in clipBoardData)
                    {
                        if (clipboardEntry is IDictionary<string, object> ingredient)
                        {
                            ingredientsData.Add(ingredient);
                        }
                    }

                    insertedIngredients = mRecipeService.InsertIngredients(ingredientsData, CopyPasteActionType.Copy,
                        SelectedRecipeGroup.FamilyID, SelectedRecipeGroup.ID, index);
                }
            }

            return insertedIngredients;
        }

        /// <summary>
        /// Records the reorder the service has already done, keyed by the selected row's Order,
        /// together with the positions and the row name needed to replay it.
        /// </summary>
        private void Move(bool isMoveUp, int currentOrder, int nextOrder)
        {
            var firstItem = SelectedItems.First();
            if (firstItem != null)
            {
                var ids = new Dictionary<int, RecipeRemoveIds>();
                RecipeRemoveIds agr = new RecipeRemoveIds()
                    {FamilyID = firstItem.Model.FamilyID, GroupID = firstItem.Model.GroupID};
                ids.Add(firstItem.Order, agr);

                UndoRedoStack.Push(new ReorderUndoableCommand(SelectedRecipeGroup.FamilyID,
                    SelectedRecipeGroup.ID, currentOrder, nextOrder,
                    firstItem.Name, mRecipeService, isMoveUp, ids));
            }
        }

        /// <summary>
        /// Selects the row matching name, family and group, and names the modified field. Rows in
        /// other groups are ignored.
        /// </summary>
        private void OnRecipeItemUpdated(string ingredientName, int familyId, int groupId, string modifiedField)
        {
            var item =
                mRecipeIngredients?.FirstOrDefault(
                    x => x.Name == ingredientName && x.Model.FamilyID == familyId && x.Model.GroupID == groupId);

            if (item == null)
            {
                return;
            }

            // ModifiedColumn passes through an empty string before taking the field name, so a
            // listener comparing values sees a change even when the same field is modified twice
            // in a row.
            ModifiedColumn = "";
            var itemSelected = new List<RecipeIngredientItemViewModel>(1) {item};
            SelectedItems = itemSelected;
            ModifiedColumn = modifiedField;
        }

        /// <summary>
        /// Asks the view to rename a column only when the rename is in the shown group and a shown
        /// column's recipe already carries the new name.
        /// </summary>
        private void OnRecipeNameChanged(RecipeNameChangedArgs obj)
        {
            if (SelectedRecipeGroup != null && SelectedRecipeGroup.FamilyID == obj.familyId &&
                SelectedRecipeGroup.ID == obj.GroupId && columnRecipes.FirstOrDefault(x => x.Name == obj.NewName) !=
                null)
            {
                var refresh = new RefreshGridArgs(RefreshAction.RecipeRename, null, obj.OldName, obj.NewName);
                RefreshPageInvoke(refresh);
            }
        }

        /// <summary>
        /// The tuple holds family ID, group ID, recipe ID and ingredient name. A recipe ID of 0
        /// reloads all of that row's values; otherwise only that recipe's value reloads, and its
        /// column is reported as modified.
        /// </summary>
        private void OnRecipesValueUndoRedoUpdate(Tuple<int, int, int, string> eventArgs)
        {
            if (SelectedRecipeGroup != null &&
                eventArgs.Item1 == SelectedRecipeGroup.FamilyID && eventArgs.Item2 == SelectedRecipeGroup.ID)
            {
                var item = mRecipeIngredients.FirstOrDefault(x =>
                    x.Model.FamilyID == eventArgs.Item1 &&
                    x.Model.GroupID == eventArgs.Item2 && x.Name == eventArgs.Item4);

                if (item != null)
                {
                    if (eventArgs.Item3 == 0)
                    {
                        item.LoadValues(RecipeUpdateType.ReloadAll, 0);
                    }
                    else
                    {
                        item.LoadValues(RecipeUpdateType.Update, eventArgs.Item3);
                        var recipeValue =
                            item.RecipeValues.Keys.FirstOrDefault(x => x.ID == eventArgs.Item3);
                        if (recipeValue != null)
                        {
                            OnRecipeItemUpdated(item.Name, item.Model.FamilyID, item.Model.GroupID, recipeValue.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns an edited value cell into a RecipeValueUndoableCommand that carries both the new
        /// text and the current text.
        /// </summary>
        private void OnRecipeValueChanged(RecipeValueChangedChangeEventArgs obj)
        {
            var ingredient = mRecipeService.FindIngredientByName(obj.IngredientName, obj.FamilyID, obj.GroupID);
            var value = ingredient.RecipeValues.FirstOrDefault(x => x.Recipe.ID == obj.RecipeID);


            if (value != null)
            {
                var agr = new Dictionary<int, RecipeRemoveIds>();
                RecipeRemoveIds removeIds = new RecipeRemoveIds() {GroupID = obj.GroupID, FamilyID = obj.FamilyID};
                agr.Add(ingredient.Order, removeIds);
                // The old text is read from value before the assignment at the end of this block,
                // so the command holds the pre-edit text.
                var cmd = new RecipeValueUndoableCommand(obj.FamilyID, obj.GroupID, obj.RecipeID, obj.IngredientName,
                    obj.RecipeValue, value.RecipeValueText, mRecipeService, agr);

                // The description reads as ingredient name, recipe name, the localized value
                // label, the localized "changed to" text, and the new value, separated by spaces.
                var stringBuilder = new StringBuilder();
                stringBuilder.Append(ingredient.Name);
                stringBuilder.Append(" ");
                stringBuilder.Append(value.Recipe.Name);
                stringBuilder.Append(" ");
                stringBuilder.Append(LocExtension.GetLocalizedValue<string>(
                    Constants.Localization.MainLocalizationAssembly + Constants.Localization.RecipeValue));
                stringBuilder.Append(" ");
                stringBuilder.Append(LocExtension.GetLocalizedValue<string>(
                    Constants.Localization.MainLocalizationAssembly + Constants.Localization.ChangedTo));
                stringBuilder.Append(" ");
                stringBuilder.Append(obj.RecipeValue);

                cmd.Description = stringBuilder.ToString();

                UndoRedoStack.Push(cmd);
                value.RecipeValueText = obj.RecipeValue;
            }
        }

        /// <summary>
        /// When the service replaces values in the shown group, every row reloads all its values
        /// and the view is fully refreshed.
        /// </summary>
        private void OnReplacingRecipeValues(IRecipeGroup eventArgs)
        {
            if (SelectedRecipeGroup != null &&
                eventArgs.FamilyID == SelectedRecipeGroup.FamilyID &&
                eventArgs.ID == SelectedRecipeGroup.ID)
            {
                foreach (var _ingredient in RecipeIngredients)
                {
                    _ingredient.LoadValues(RecipeUpdateType.ReloadAll, 0);
                }

                var refresh = new RefreshGridArgs(RefreshAction.ReloadAll);
                RefreshPageInvoke(refresh);
            }
        }

        /// <summary>
        /// Grid selection handler. It keeps only row view models from the control's list, takes
        /// focus when something is selected, updates the inspector and notifies the buttons. A null
        /// list just empties the selection.
        /// </summary>
        private void OnSelectionChanged(IList selectedItems)
        {
            if (SelectedItems == null)
            {
                _selectedItems = new List<RecipeIngredientItemViewModel>();
            }

            if (selectedItems == null)
            {
                _selectedItems.Clear();
                return;
            }

            // The list is replaced through the field, so no SelectedItems change notification is
            // raised here.
            _selectedItems = selectedItems.OfType<RecipeIngredientItemViewModel>().ToList();
            if (SelectedItems != null && SelectedItems.Any())
            {
                TryFocusMe();
            }

            SetSelectedObjectModels();
            mEventAggregator.GetEvent<UpdateRecipeButtonsPropertyEvent>()?.Publish(null);
        }

        /// <summary>
        /// The argument is an ingredient name. RefreshPage is raised even when no row has that
        /// name.
        /// </summary>
        private void OnVariableChanged(string eventArgs)
        {
            if (RecipeIngredients != null && RecipeIngredients.Count > 0)
            {
                RecipeIngredients.FirstOrDefault(x => x.Name == eventArgs)?.LoadValues(RecipeUpdateType.ReloadAll
                    , 0);
            }

            var refresh = new RefreshGridArgs(RefreshAction.VariableChange);
            RefreshPageInvoke(refresh);
        }

        /// <summary>
        /// Disposes the old rows before rebuilding. Without a selected group, the grid is left
        /// empty.
        /// </summary>
        private void SetIngredients()
        {
            try
            {
                IsGridRefreshing = true;
                mRecipeIngredients.ForEach(x =>
                {
                    x.Dispose();
                });

                mRecipeIngredients.Clear();
                if (SelectedRecipeGroup != null)
                {
                    mRecipeIngredients.AddRange(SelectedRecipeGroup.Ingredients.Select(x =>
                        new RecipeIngredientItemViewModel(x, _unityContainer, mEventAggregator, UndoRedoStack,
                            mRecipeService)));
                }
            }
            finally
            {
                IsGridRefreshing = false;
            }
        }

        /// <summary>
        /// True when the inspector shows exactly one object equal to this ingredient, by
        /// object.Equals on that object.
        /// </summary>
        private bool IsSameIngredientInPi(IIngredient ingredient)
        {
            return mSelectedObjectViewModel.SelectedObjectModels?.Count == 1 &&
                   Equals(mSelectedObjectViewModel.SelectedObjectModels.FirstOrDefault(), ingredient);
        }

        /// <summary>
        /// With no selection, the inspector shows the group and routes edits to the universe view
        /// model. Otherwise it shows only the first selected ingredient, looked up by name, and
        /// routes edits to this class.
        /// </summary>
        private void SetSelectedObjectModels()
        {
            if (SelectedItems == null || SelectedItems.Count < 1)
            {
                if (SelectedRecipeGroup != null)
                {
                    mSelectedObjectViewModel.CategoryInfo =
                        propertyInspectorMetadataFactory?.CreateCategorizationMetadata(SelectedRecipeGroup,
                            RecipeObjectTypes.RecipeGroup, mRecipeService);
                    mSelectedObjectViewModel.SelectedObjectModels =
                        new ObservableCollection<IPropertyObject> {SelectedRecipeGroup};
                    mSelectedObjectViewModel.UpdateUndoStack = universe.UpdateUndoStackForGroup;
                }
            }
            else
            {
                var selectedItemViewModel = SelectedItems.First();
                if (selectedItemViewModel != null)
                {
                    var selectedItem = mRecipeService.FindIngredientByName(selectedItemViewModel.Name,
                        SelectedRecipeGroup.FamilyID, SelectedRecipeGroup.ID);
                    // The inspector is not rebuilt when it already shows this single ingredient.
                    if (selectedItem != null && !IsSameIngredientInPi(selectedItem))
                    {
                        mSelectedObjectViewModel.PresentationProperties = null;
                        mSelectedObjectViewModel.CategoryInfo =
                            propertyInspectorMetadataFactory?.CreateCategorizationMetadata(selectedItem,
                                RecipeObjectTypes.Ingredient,
                                mRecipeService);
                        // Set to null before the new collection, so the inspector goes through an
                        // empty state between two ingredients.
                        mSelectedObjectViewModel.SelectedObjectModels = null;
                        mSelectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject>
                            {selectedItem};
                        mSelectedObjectViewModel.UpdateUndoStack = UpdateUndoStackForIngredientItem;
                        mSelectedObjectViewModel.UpdateUndoStackForDependedProperties = UpdateUndoCommand;
                    }
                }
            }
        }

        /// <summary>
        /// Called for dependent properties. When the top undo command is a RecipeUndoableCommand
        /// for the same property ("Value" or "OverwriteInputRange"), its dependent items take their
        /// new values from the ingredient as it is now.
        /// </summary>
        private void UpdateUndoCommand(string propertyName)
        {
            if (propertyName == "Value" || propertyName == "OverwriteInputRange")
            {
                var peekCommand = UndoRedoStack.UndoStack.Peek() as RecipeUndoableCommand;
                if (peekCommand != null && peekCommand.RecipeUndoableCommandArgs.PropertyName == propertyName)
                {
                    var commandModel = peekCommand.RecipeUndoableCommandArgs.RecipeIngredientModels.FirstOrDefault();
                    if (commandModel != null)
                    {
                        var ingredient =
                            mRecipeService.FindIngredientByName(commandModel.RecipeIngredientName,
                            commandModel.RecipeFamilyID,
                            commandModel.RecipeGroupID);
                        if (ingredient != null)
                        {
                            RecipeUndoRedoHelper.UpdateNewValues(ingredient,
                            peekCommand.RecipeUndoableCommandArgs.RecipeUndoDependedItems);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes one Remove command for all given ingredients, in the order received. Keys in ids
        /// run 0, -1, -2, one per ingredient.
        /// </summary>
        private void
            UndoRedoOnDelete(IOrderedEnumerable<IIngredient> _ingredients)
        {
            var ids = new Dictionary<int, RecipeRemoveIds>();
            var count = 0;
            var ingredients = _ingredients?.ToList();
            if (ingredients == null)
            {
                return;
            }

            foreach (var ingredient in ingredients)
            {
                RecipeRemoveIds agr = new RecipeRemoveIds()
                    {FamilyID = ingredient.FamilyID, GroupID = ingredient.GroupID};
                ids.Add(count--, agr);
            }

            var cmd = new RecipeUndoableCommand(new
                RecipeUndoableCommandArgs(UndoableAction.Remove, mRecipeService,
                mEventAggregator, GetUndoRedoModel(ingredients), RecipeObjectTypes.Ingredient, ids));

            // A single removal is described by its name. Several are described by the localized
            // ingredients label with false and no count, unlike the paste descriptions.
            if (ingredients.Count == 1)
            {
                cmd.Description = GetDescriptionHelper.GetDescription(
                        LocExtension.GetLocalizedValue<string>(
                            Constants.Localization.MainLocalizationAssembly +
                            Constants.Localization.Button_RemoveLabel), ingredients.First().Name)
                    .ToString();
            }
            else if (ingredients.Count > 1)
            {
                cmd.Description = GetDescriptionHelper
                    .GetDescription(
                        LocExtension.GetLocalizedValue<string>(
                            Constants.Localization.MainLocalizationAssembly +
                            Constants.Localization.Button_RemoveLabel),
                        LocExtension.GetLocalizedValue<string>(
                            Constants.Localization.RecipeLocalizationAssembly +
                            Constants.Localization.RecipeIngredients), false)
                    .ToString();
            }

            UndoRedoStack.Push(cmd);
        }

        /// <summary>
        /// Applies ingredient changes raised by the service, but only for the group shown here.
        /// Item4 is the insert position, and it is used only for InsertIngredients.
        /// </summary>
        private void UpdateIngredients(Tuple
            <IRecipeGroup, IngredientUpdateType, IList<IIngredient>, int> eventArgs)
        {
            // A null ingredient list is ignored.
            if (eventArgs.Item3 == null)
            {
                return;
            }

            if (SelectedRecipeGroup == null)
            {
                return;
            }

            var recipeGroup = eventArgs.Item1;
            // The service event is shared by every group, so changes to any group other than the
            // shown one are ignored.
            if (recipeGroup.ID != SelectedRecipeGroup.ID || recipeGroup.FamilyID != SelectedRecipeGroup.FamilyID)
            {
                return;
            }

            IList<RecipeIngredientItemViewModel> itemTobeSelected = new List<RecipeIngredientItemViewModel>();

            try
            {
                IsGridRefreshing = true;
                switch (eventArgs.Item2)
                {
                    // Rows are found by name and disposed before removal; names with no row are
                    // skipped.
                    case IngredientUpdateType.Removed:
                        foreach (var ingredient in eventArgs.Item3)
                        {
                            var index = GetItemViewModelIndex(ingredient);
                            if (index >= 0)
                            {
                                mRecipeIngredients[index].Dispose();
                                mRecipeIngredients.RemoveAt(index);
                            }
                        }

                        break;

                    // Redo appends the rows at the end, whatever their earlier positions.
                    case IngredientUpdateType.InsertIngredientsRedo:
                        foreach (var ingredient in eventArgs.Item3)
                        {
                            var ingredientItem = new RecipeIngredientItemViewModel(ingredient, _unityContainer,
                                mEventAggregator, UndoRedoStack, mRecipeService);
                            mRecipeIngredients.Add(ingredientItem);
                            itemTobeSelected.Add(ingredientItem);
                        }

                        break;

                    case IngredientUpdateType.InsertIngredients:
                        itemTobeSelected = InsertIngredient(eventArgs.Item3, eventArgs.Item4);
                        break;

                    case IngredientUpdateType.AddIngredients:
                        itemTobeSelected = InsertIngredient(eventArgs.Item3, null);
                        break;
                }

                // Selection is updated while the flag is still raised.
                UpdateSelectedItems(eventArgs.Item2, itemTobeSelected);
            }
            finally
            {
                IsGridRefreshing = false;
            }
        }

        /// <summary>
        /// Inserted rows become the selection. After a removal, the last remaining row, or nothing,
        /// is selected and the inspector is updated explicitly. The buttons are notified in every
        /// case.
        /// </summary>
        private void UpdateSelectedItems(IngredientUpdateType item2,
            IList<RecipeIngredientItemViewModel> itemTobeSelected)
        {
            if (item2 == IngredientUpdateType.InsertIngredients ||
                item2 == IngredientUpdateType.AddIngredients ||
                item2 == IngredientUpdateType.InsertIngredientsRedo)
            {
                SelectedItems = itemTobeSelected;
            }

            if (item2 == IngredientUpdateType.Removed)
            {
                var item = new List<RecipeIngredientItemViewModel>();
                if (mRecipeIngredients.Count > 0)
                {
                    item.Add(mRecipeIngredients.Last());
                }

                SelectedItems = item;
                SetSelectedObjectModels();
            }
            mEventAggregator.GetEvent<UpdateRecipeButtonsPropertyEvent>()?.Publish(null);
        }

        /// <summary>
        /// Turns an inspector edit into a Set command. The command holds the old and new value
        /// data, plus the dependent items captured now for the property.
        /// </summary>
        private void UpdateUndoStack(string propertyName, object oldValue, object newValue,
            IIngredient ingredientDuringUndoableCommandCreation)
        {
            var ids = new Dictionary<int, RecipeRemoveIds>();
            RecipeRemoveIds agr = new RecipeRemoveIds()
            {
                FamilyID = ingredientDuringUndoableCommandCreation.FamilyID,
                GroupID = ingredientDuringUndoableCommandCreation.GroupID
            };
            // Keyed by the ingredient's Order.
            ids.Add(ingredientDuringUndoableCommandCreation.Order, agr);

            var recipeUndoableCommandArgs = new RecipeUndoableCommandArgs(UndoableAction.Set, mRecipeService,
                mEventAggregator,
                GetUndoRedoModel(new List<IIngredient> {ingredientDuringUndoableCommandCreation}),
                RecipeObjectTypes.Ingredient, ids);

            recipeUndoableCommandArgs.PropertyName = propertyName;

            var undoData = oldValue.GetValueData();
            var redoData = newValue.GetValueData();
            object messageValues = ingredientDuringUndoableCommandCreation.Name;
            recipeUndoableCommandArgs.oldValue = undoData;
            recipeUndoableCommandArgs.newValue = redoData;
            recipeUndoableCommandArgs.RecipeUndoDependedItems =
                RecipeUndoRedoHelper.GetRecipeUndoDependedItems(ingredientDuringUndoableCommandCreation, propertyName);

            RecipeUndoableCommand cmd = new RecipeUndoableCommand(recipeUndoableCommandArgs);

            // For a rename the description shows the old value; for other properties, the
            // ingredient name.
            if (propertyName == "Name")
            {
                messageValues = undoData;
            }

            // When the localized format is missing, the fallback is used; editing "Value" on
            // ingredient "Flour" gives "Change Value Flour [Value]".
            cmd.Description = string.Format(CultureInfo.InvariantCulture,
            LocExtension.GetLocalizedValue<string>(
                Constants.Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT")
                                             ?? "Change Value {0} [{1}]", messageValues, propertyName);

            UndoRedoStack.Push(cmd);
        }

        /// <summary>
        /// Edit callback given to the inspector; objects that are not ingredients are ignored.
        /// </summary>
        private void UpdateUndoStackForIngredientItem(IPropertyObject propertyObject, string propertyName,
            object oldValue, object newValue)
        {
            if (propertyObject is IIngredient ingredientDuringUndoableCommandCreation)
            {
                UpdateUndoStack(propertyName, oldValue, newValue, ingredientDuringUndoableCommandCreation);
            }
        }

        /// <summary>
        /// Any property change on the localization dictionary makes both bool labels refresh.
        /// </summary>
        private void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
        {
            RecipeBoolValues.ForEach(x => x.OnLanguageChange());
        }

        /// <summary>
        /// Two entries whose values come from bool.ToString(), "True" and "False", each with its
        /// localization key.
        /// </summary>
        private IList<RecipeBoolValue> GetBoolRecipeBoolValues()
        {
            return new List<RecipeBoolValue>
            {
                new RecipeBoolValue(true.ToString(), "TXT_BOOL_ON"),
                new RecipeBoolValue(false.ToString(), "TXT_BOOL_OFF"),
            };
        }

        /// <summary>
        /// Re-sends the current selection to the inspector when the tab regains focus.
        /// </summary>
        public void Focus()
        {
            SetSelectedObjectModels();
        }
    }
}
