using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.BindingManagement;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.DataVirtualization;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Events;
using Bellero.Core.ImportExport;
using Bellero.Core.PropertyInspector;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.RecipeManagement.Helpers;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.BindingSystem;
using Domain.Core.ImportExport;
using Domain.Core.PropertySystem;
using Domain.Core.RecipeManagement;
using Domain.Core.Serialization;
using Bellero.ThemesShared.Controls;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    using Recipe = Domain.Core.RecipeManagement.Recipe;

    /// <summary>
    /// ViewModel for the IngredientEditor
    /// </summary>
    internal sealed class IngredientEditorViewModel : DataGridViewModelBaseWithStateSave<Ingredient, IRecipeService>, IEditorContext, ISupportsInsertAsPaste
    {

        #region Data members

        private readonly IServiceClientFactory _serviceClientFactory;
        private const int DefaultSelectRecipeCount = 64;
        private readonly IApplicationLimits _applicationLimits;
        private readonly IPatchFactory _patchFactory;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IPropertyObjectSerializer _propertyObjectSerializer;
        private readonly IRecipeService _service;
        private List<NameIdPair> _allDataHeaders;
        private bool _canMoveDown;
        private bool _canMoveUp;
        private bool _isImporting;
        private Guid? _selectedGroup;
        private Guid? _selectedFamily;
        private ContainerViewModelBase _parentContainerViewModel;
        private readonly IBindingSelectorDialogManager _bindingSelectorDialogManager;

        #endregion Data members

        #region Initialization methods

        /// <summary>
        /// Initializes a new instance of the <see cref="IngredientEditorViewModel"/> class.
        /// </summary>
        /// <param name="uiServiceProvider"> The UI service provider.</param>
        /// <param name="serviceClientFactory"> An instance of Service Client Factory.</param>
        public IngredientEditorViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory) : base(uiServiceProvider)
        {
            SelectedRecipes = new ObservableCollection<NameIdPair>();
            _serviceClientFactory = serviceClientFactory ?? throw Exceptions.ArgumentNull(nameof(serviceClientFactory));
            _service = serviceClientFactory.GetInstance<IRecipeService>();
            if (_service == null)
            {
                throw Exceptions.InvalidOperation("RecipeService is not initialized.");
            }
            _propertyObjectFactory = serviceClientFactory.GetInstance<IPropertyObjectFactory>();
            if (_propertyObjectFactory == null)
            {
                throw Exceptions.InvalidOperation("PropertyObjectFactory is not initialized.");
            }
            _propertyObjectSerializer = serviceClientFactory.GetInstance<IPropertyObjectSerializer>();
            if (_propertyObjectSerializer == null)
            {
                throw Exceptions.InvalidOperation("PropertyObjectSerializer is not initialized.");
            }
            _applicationLimits = serviceClientFactory.GetInstance<IApplicationLimits>();
            if (_applicationLimits == null)
            {
                throw Exceptions.InvalidOperation("ApplicationLimits is not initialized.");
            }
            _patchFactory = serviceClientFactory.GetInstance<IPatchFactory>();
            if (_patchFactory == null)
            {
                throw Exceptions.InvalidOperation("PatchFactory is not initialized.");
            }
            _bindingSelectorDialogManager = uiServiceProvider.Resolve<IBindingSelectorDialogManager>();
            if (_bindingSelectorDialogManager == null)
            {
                throw Exceptions.InvalidOperation("BindingSelectorDialogManager is not initialized.");
            }
            var statusBarService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            PageSource = new ItemsSourceProvider<Ingredient, IRecipeService>(StoreInfo, serviceClientFactory, statusBarService, CreateIngredientItem) { IsParentFilterRequired = true };

            ImportCommand = new DelegateCommand(Import);

            ExportCommand = new DelegateCommand(Export);

            #region Insert commands

            InsertAboveCommand = new DelegateCommand(InsertAbove, CanInsert);

            InsertBelowCommand = new DelegateCommand(InsertBelow, CanInsert);

            MoveDownCommand = new DelegateCommand(MoveDownAsync, _ => CanMoveDown);

            MoveUpCommand = new DelegateCommand(MoveUpAsync, _ => CanMoveUp);

            #endregion

            #region Paste commands

            PasteAboveCommand = new DelegateCommand(PasteAboveAsync, CanPasteAbove);

            PasteBelowCommand = new DelegateCommand(PasteBelowAsync, CanPasteBelow);
            #endregion

            ColumnSelector = new IngredientColumnSelectorDialogViewModel(this);
        }

        #endregion

        #region Editor context

        /// <summary>
        /// Gets or sets the parent container view model.
        /// </summary>  
        public ContainerViewModelBase ParentContainerViewModel
        {
            get => _parentContainerViewModel;
            set
            {
                _parentContainerViewModel = value;
                OnPropertyChanged(nameof(ParentContainerViewModel));
            }
        }

        void ISupportsInsertAsPaste.RaiseCanExecuteChanged()
        {
            PasteAboveCommand.InvalidateCanExecute();
            PasteBelowCommand.InvalidateCanExecute();
        }

        #endregion Editor context

        #region Public methods
        protected override string[] PropertyChangesRequireRefresh => new[] { nameof(Ingredient.Value) };

        /// <summary>
        /// Gets the export command.
        /// </summary>
        public DelegateCommand ExportCommand { get; }

        /// <summary>
        /// Gets the import command.
        /// </summary>
        public DelegateCommand ImportCommand { get; }

        #region Insert commands

        /// <summary>
        /// Gets the insert above command.
        /// </summary>
        public DelegateCommand InsertAboveCommand { get; }

        /// <summary>
        /// Gets the insert below command. 
        /// </summary>
        public DelegateCommand InsertBelowCommand { get; }

        /// <summary>
        /// Gets the move down command.
        /// </summary>
        public DelegateCommand MoveDownCommand { get; }

        /// <summary>
        /// Gets the move up command.
        /// </summary>
        public DelegateCommand MoveUpCommand { get; }

        #endregion

        #region Paste commands

        /// <summary>
        /// Gets the paste above command.
        /// </summary>
        public DelegateCommand PasteAboveCommand { get; }

        /// <summary>
        /// Gets the paste below command. 
        /// </summary>
        public DelegateCommand PasteBelowCommand { get; }
        #endregion

        #region ColumnSelector

        /// <summary>
        /// Gets the columnSelector.
        /// </summary>
        public IngredientColumnSelectorDialogViewModel ColumnSelector { get; }
        #endregion

        public IList<NameIdPair> SelectedRecipes { get; }

        /// <summary>
        /// Display name of the current instance
        /// </summary>
        public override string DisplayName => RecipeViewModelHelper.GetLocalizationText("TAB_RECIPE_TITLE", "Bellero.Recipe.Localization");

        public bool CanMoveUp
        {
            get => _canMoveUp;
            set => SetProperty(ref _canMoveUp, value);
        }

        public bool CanMoveDown
        {
            get => _canMoveDown;
            set => SetProperty(ref _canMoveDown, value);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Whether the instance of PropertyObject is handled by this editor, it will return false if the
        /// object isn't of type Ingredient.
        /// </summary>
        /// <param name="currentObject"></param>
        /// <returns></returns>
        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is Ingredient;
        }

        /// <summary>
        /// Whether the items is available to copy
        /// </summary>
        /// <returns></returns>
        public override bool CanCopy()
        {
            return SelectedRanges != null && SelectedRanges.Count > 0;
        }

        /// <summary>
        /// Perform deletion
        /// </summary>
        /// <param name="cancellationToken">An instance of cancellation token which can be later used to cancel the operation.</param>
        /// <returns></returns>
        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            if (!_selectedGroup.HasValue)
            {
                throw new InvalidOperationException("Recipe group not set");
            }
            var ids = await _service.GetIdsByRangeAsync<Ingredient>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), true, cancellationToken).ConfigureAwait(true);

            if (!ids.Any())
            {
                return;
            }

            string name = null;

            if (ids.Count == 1)
            {
                var id = ids[0];
                var data = await _service.GetNamesAndIdsAsync<Ingredient>(x => x.UniqueId == id, cancellationToken).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(true);
                if (data == null)
                {
                    return;
                }
                name = data.Name;
            }

            var localizationKey = undoableAction == UndoableAction.Cut ? "BTN_CUT_LABEL" : "BTN_DELETE_LABEL";

            var message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", localizationKey);

            await ExecuteUndoableCommand(new IngredientDeleteCommand(_service, _selectedFamily ?? Guid.Empty, _selectedGroup.Value, new RecipeBackupData(_service, ids, ObjectType.Ingredient), name, undoableAction), true, message).ConfigureAwait(true);
        }


        /// <summary>
        /// Whether the item is available to paste
        /// </summary>
        /// <param name="clipboardInfo">The clipboard info</param>
        /// <returns> A boolean indicating whether the item can be pasted</returns>
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            if (clipboardInfo?.ClipboardData == null)
            {
                return false;
            }
            return clipboardInfo.ClipboardData.ObjectType == ObjectType.Ingredient;
        }

        /// <summary>
        /// Copies the selected instances to clipboard
        /// </summary>
        /// <returns>BackupInfo copied items</returns>
        public override async Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var ids = await _service.GetIdsByRangeAsync<Ingredient>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), false, cancellationToken).ConfigureAwait(true);
            return new RecipeBackupData(_service, ids, ObjectType.Ingredient);
        }


        /// <summary>
        /// Pastes the copied instances into given model
        /// </summary>
        /// <param name="clipboardInfo">The clipboard info</param>
        /// <param name="cancellationToken">An instance of cancellation token which can be later used to cancel the operation.</param>
        /// <returns></returns>
        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            var ingredients = await _propertyObjectSerializer.DeserializeAllNonBlockingAsync<Ingredient>(clipboardInfo.ClipboardFilePath).ToListAsync(cancellationToken).ConfigureAwait(true);
            await PasteAsync(ingredients).ConfigureAwait(true);
        }

        /// <summary>
        /// Gets invoked when user tried to modify a value via UI. Creates the command for the modification.
        /// </summary>
        /// <param name="patchParams">A dictionary containing the parameters.</param>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            return patchParams is ApplyPatchParams setValueParams
                ? CreatePatchCommandCoreAsync(setValueParams)
                : Task.FromResult<UndoCommand>(null);
        }

        /// <summary>
        /// Gets invoked when user tried to modify a value via UI. Creates the command for the modification.
        /// </summary>
        /// <param name="setValueParams">The set value params.</param>
        private Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            if (!(setValueParams.Objects[0] is Ingredient ingredient))
            {
                return Task.FromResult<UndoCommand>(null);
            }

            var propertyName = setValueParams.PropertyFullName;
            var propertyValue = setValueParams.GetValue(ingredient.UniqueId);
            if (propertyValue == null)
            {
                return Task.FromResult<UndoCommand>(null);
            }

            if (propertyName.TryParseToGuidFromDbString(out var recipeId))
            {
                var recipeData = ingredient.RecipeData.FirstOrDefault(x => x.RecipeId == recipeId);
                if (recipeData == null)
                {
                    throw Exceptions.InvalidOperation("Ingredient model does not contain RecipeData with provided RecipeId");
                }

                var recipeIdText = recipeId.ToString();
                var oIngredientPatch = _patchFactory.CreatePatch<Ingredient>(ingredient.UniqueId);
                oIngredientPatch.Replace(recipeIdText, PrimitiveValueConverter.ConvertToString(propertyValue));

                var oRecipeDataPatch = _patchFactory.CreatePatch<Ingredient>(ingredient.UniqueId);
                oRecipeDataPatch.Replace(recipeIdText, PrimitiveValueConverter.ConvertToString(recipeData.Value));

                return Task.FromResult<UndoCommand>(new UpdateRecipeDataCommand(_service, _selectedFamily ?? Guid.Empty, _selectedGroup ?? Guid.Empty, ingredient.Name, SelectedRecipes.FirstOrDefault(x => x.UniqueId == recipeId)?.Name, oIngredientPatch, oRecipeDataPatch));
            }

            return Task.FromResult(RecipeViewModelHelper.GetRecipePatchCommand(_service, _patchFactory, ingredient, propertyName, propertyValue, false));
        }

        protected override void InitFilters()
        {
            base.InitFilters();
            if (_selectedGroup != null)
            {
                PageSource.AddAdditionalFilter(new PageFilterItem(nameof(Ingredient.GroupId), new List<Guid> { _selectedGroup.Value }));
            }
        }

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }
            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var propertyObjects = new List<PropertyObject>();
            foreach (var o in objectInfo.GroupBy(o => o.Type))
            {
                var ids = o.Select(g => g.UniqueId).ToList();
                if (o.Key == ObjectType.Ingredient)
                {
                    await propertyObjects.AddRangeAsync(_service.GetByIdsAsync<Ingredient>(ids, new GetOptions { IncludeAdditionalData = true }, cancellationToken)).ConfigureAwait(true);
                }
            }

            return propertyObjects;
        }

        /// <summary>
        /// Checks whether the delete functionality is available or not
        /// </summary>
        /// <returns>boolean</returns>
        public override bool CanDelete()
        {
            if (SelectedRanges == null)
            {
                return false;
            }
            return SelectedRanges.Count > 0;
        }

        /// <summary>
        /// Handler before paste to check if we can paste
        /// </summary>
        /// <param name="clipboardInfo"></param>
        /// <returns></returns>
        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return true;
        }

        /// <summary>
        /// Get the property editor provider for the IngredientEditor
        /// </summary>
        /// <returns>IPropertyEditorProvider</returns>
        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<RecipeManagementPropertyEditorProvider>();
        }

        /// <summary>
        /// Triggered when an object being modified. This is called even when the modification is
        /// not done in the current instance of Bellero.
        /// </summary>
        /// <param name="args"></param>
        public void OnObjectModifiedEvent(ObjectModifiedEventArgs args)
        {
            if (_isImporting)
            {
                return;
            }
            if (!args.ObjectTypes.Contains(ObjectType.Ingredient) || IsFocusedView)
            {
                return;
            }

            PageSource.RequestRefresh(null, true);
        }

        /// <summary>
        /// OpenAsync an editor/viewer based on selected explorer item
        /// </summary>
        /// <param name="selectedExplorerItem"></param>
        /// <param name="arg">Event arg from Navigation</param>
        /// <param name="selectionRequired">Flag to specify if selection required</param>
        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            var previousSelectedRecipeGroupId = _selectedGroup;
            if (!(selectedExplorerItem is IRecipeExplorerItem explorerItem) || explorerItem.ObjectType != ObjectType.RecipeGroup)
            {
                return Task.CompletedTask;
            }
            // Explicitly reset IsPageSourceEnabled for loading data again for the newly selected instance.
            IsPageSourceEnabled = false;
            IsPageSourceEnabled = true;
            _selectedGroup = explorerItem.ObjectId;
            _selectedFamily = explorerItem.ParentId;
            var objectInfoToNavigate = arg?.ObjectsToNavigate.FirstOrDefault(x => x.ObjectType == ObjectType.Ingredient);
            PendingSelectionId = objectInfoToNavigate;
            var recipeIdToNavigate = Guid.Empty;

            if (objectInfoToNavigate != null && !string.IsNullOrEmpty(objectInfoToNavigate.PropertyFullName) && objectInfoToNavigate.PropertyFullName.TryParseToGuidFromDbString(out Guid propertyId))
            {
                recipeIdToNavigate = propertyId;
            }

            if (previousSelectedRecipeGroupId != _selectedGroup)
            {
                ClearSelectedItems();
            }

            RefreshEditor(() =>
            {
                if (!selectionRequired)
                {
                    return;
                }

                if (objectInfoToNavigate == null)
                {
                    if (previousSelectedRecipeGroupId == _selectedGroup)
                    {
                        return;
                    }

                    ClearSelectedItems();
                    return;
                }

                var columnName = objectInfoToNavigate.PropertyFullName;
                if (recipeIdToNavigate != Guid.Empty)
                {
                    columnName = _allDataHeaders?.FirstOrDefault(x => x.UniqueId == recipeIdToNavigate)?.Name ?? columnName;
                }

                var recipeColumnName = GetRecipeColumnName(recipeIdToNavigate);

                var columnIndex = BaseGrid.GetColumnIndex(recipeColumnName);
                if (columnIndex == -1)
                {
                    AddSpecificRecipeColumn(columnName);
                    columnIndex = BaseGrid.GetColumnIndex(recipeColumnName);
                }

                SelectRowByUniqueId(objectInfoToNavigate.UniqueId, columnIndex, false, columnName, null);
            });

            return Task.CompletedTask;
        }

        private static string GetRecipeColumnName(Guid recipeId)
        {
            return "Item[" + recipeId.ToString().ToUpperInvariant() + "]";
        }

        private void RefreshEditor(Action action = null)
        {
            using (EnterBusy())
            {
                PageSource.ClearAdditionalFilters();
                if (_selectedGroup != null)
                {
                    PageSource.AddAdditionalFilter(new PageFilterItem(nameof(Ingredient.GroupId), new List<Guid> { _selectedGroup.Value }));
                }

                SelectDefaultColumnsAsync();
                PageSource.RequestRefresh(action, true);
            }
        }

        private async void SelectDefaultColumnsAsync()
        {
            var recipes = await _service.GetByFilterAsync<Recipe>(x => x.GroupId == _selectedGroup.Value).ToListAsync().ConfigureAwait(true);
            var existingItems = _allDataHeaders;
            var newItems = recipes.OrderBy(x => x.Id).Select(x => new NameIdPair(x.UniqueId, x.Name)).ToList();

            if (existingItems != null && existingItems.SequenceEqual(newItems))
            {
                return;
            }
            _allDataHeaders = newItems;

            SelectedRecipes.Clear();
            SelectedRecipes.AddRange(_allDataHeaders.Take(DefaultSelectRecipeCount));
        }

        protected override void OnDeactivate(bool close)
        {
            if (close)
            {
                _selectedGroup = null;
            }
            base.OnDeactivate(close);
        }

        public override void ClearSelectedItems()
        {
            base.ClearSelectedItems();
            RaiseCanExecuteChanged();
        }

        private bool CanPasteBelow(object arg)
        {
            return CanInsertPasteItems();
        }

        private bool CanInsertPasteItems()
        {
            if (SelectedRanges == null)
            {
                return false;
            }

            if (SelectedRanges.Count == 1)
            {
                if (SelectedRanges.First().Count == 1)
                {
                    return CanPaste(ApplicationService.ClipboardService.GetClipboardInfo());
                }
            }

            return false;
        }

        private bool CanPasteAbove(object arg)
        {
            return CanInsertPasteItems();
        }

        private async void NotifyCanMoveUp()
        {
            if (SelectedRanges.Sum(x => x.Count) > 1)
            {
                _canMoveUp = false;
                MoveUpCommand.InvalidateCanExecute();
                return;
            }

            if (await GetSelectedItem().ConfigureAwait(true) == null)
            {
                _canMoveUp = false;
            }

            var item = await GetNextItemAsync(false).ConfigureAwait(true);
            _canMoveUp = item != null;
            MoveUpCommand.InvalidateCanExecute();
        }

        private async void NotifyCanMoveDown()
        {
            if (SelectedRanges.Sum(x => x.Count) > 1)
            {
                _canMoveDown = false;
                MoveDownCommand.InvalidateCanExecute();
                return;
            }

            if (await GetSelectedItem().ConfigureAwait(true) == null)
            {
                _canMoveDown = false;
            }

            var item = await GetNextItemAsync(true).ConfigureAwait(true);
            _canMoveDown = item != null;
            MoveDownCommand.InvalidateCanExecute();
        }

        #region Insert commands
        private bool CanInsert(object arg)
        {
            if (SelectedRanges == null)
            {
                return false;
            }

            if (SelectedRanges.Count == 1)
            {
                return SelectedRanges.First().Count == 1;
            }

            return false;
        }

        private async void InsertBelow(object obj)
        {
            var currentItem = await GetSelectedItem().ConfigureAwait(true);
            if (currentItem == null)
            {
                return;
            }

            var items = await CreateItems().ConfigureAwait(true);

            if (items.Count < 1)
            {
                // Either none are selected or has cancelled the Binding selector dialog.
                return;
            }

            if (_selectedGroup == null)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            await ExecuteUndoableCommand(new InsertIngredientsWithBackupCommand(_service, items, _selectedFamily ?? Guid.Empty, _selectedGroup.Value, currentItem.Order + 1, new RecipeBackupData(_service, null, ObjectType.Ingredient))).ConfigureAwait(true);
        }

        private async Task<IList<Ingredient>> CreateItems()
        {
            var options = await PrepareBindingOptions().ConfigureAwait(true);

            var selectBindingDialogContext = _bindingSelectorDialogManager.ShowDialog(options);
            if (selectBindingDialogContext?.DialogResult != true || selectBindingDialogContext.BindingValues == null || selectBindingDialogContext.BindingValues.Count < 1)
            {
                return Array.Empty<Ingredient>();
            }

            var newIngredients = new List<Ingredient>(selectBindingDialogContext.BindingValues.Count);
            newIngredients.AddRange(selectBindingDialogContext.BindingValues.Select(CreateNewItemToAdd));

            return newIngredients;
        }

        private async void InsertAbove(object obj)
        {
            var currentItem = await GetSelectedItem().ConfigureAwait(true);
            if (currentItem == null)
            {
                return;
            }

            var items = await CreateItems().ConfigureAwait(true);

            if (items.Count < 1)
            {
                // Either none are selected or has cancelled the Binding selector dialog.
                return;
            }

            await ExecuteUndoableCommand(new InsertIngredientsWithBackupCommand(_service, items, _selectedFamily ?? Guid.Empty, _selectedGroup.GetValueOrDefault(), currentItem.Order, new RecipeBackupData(_service, null, ObjectType.Ingredient))).ConfigureAwait(true);
        }

        private async void PasteBelowAsync(object obj)
        {
            await InsertCopiedItemsAsync(true).ConfigureAwait(true);
        }

        private async void PasteAboveAsync(object obj)
        {
            await InsertCopiedItemsAsync(false).ConfigureAwait(true);
        }

        private async Task InsertCopiedItemsAsync(bool isInsertBelow, CancellationToken cancellationToken = default)
        {
            var currentItem = await GetSelectedItem().ConfigureAwait(true);
            if (currentItem == null)
            {
                return;
            }

            var clipboardInfo = ApplicationService.ClipboardService.GetClipboardInfo();

            if (clipboardInfo == null)
            {
                return;
            }

            var startingOrderForInsert = isInsertBelow ? currentItem.Order + 1 : currentItem.Order;

            var ingredients = await _propertyObjectSerializer.DeserializeAllNonBlockingAsync<Ingredient>(clipboardInfo.ClipboardFilePath).ToListAsync(cancellationToken).ConfigureAwait(true);
            PrepareForAdd(ingredients);

            if (_selectedGroup == null)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            await ExecuteUndoableCommand(new InsertIngredientsWithBackupCommand(_service, ingredients, _selectedFamily ?? Guid.Empty, _selectedGroup.Value, startingOrderForInsert, new RecipeBackupData(_service, null, ObjectType.Ingredient), UndoableAction.Paste)).ConfigureAwait(true);
        }

        private async void MoveUpAsync(object obj)
        {
            if (!CanMoveUp)
            {
                return;
            }

            DisableMoveOptions();
            var currentItem = await GetSelectedItem().ConfigureAwait(true);
            if (currentItem == null)
            {
                return;
            }

            var nextIngredient = await GetNextItemAsync(false).ConfigureAwait(true);
            if (nextIngredient == null)
            {
                return;
            }

            await ExecuteMoveUpdateCommandAsync(currentItem, nextIngredient, false).ConfigureAwait(true);
        }

        private async void MoveDownAsync(object obj)
        {
            if (!CanMoveDown)
            {
                return;
            }

            DisableMoveOptions();
            var currentItem = await GetSelectedItem().ConfigureAwait(true);
            if (currentItem == null)
            {
                return;
            }

            var nextIngredient = await GetNextItemAsync(true).ConfigureAwait(true);
            if (nextIngredient == null)
            {
                return;
            }

            await ExecuteMoveUpdateCommandAsync(currentItem, nextIngredient, true).ConfigureAwait(true);
        }

        private void DisableMoveOptions()
        {
            CanMoveUp = false;
            CanMoveDown = false;
        }

        private async void Export(object obj)
        {
            if (_selectedGroup == null)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            var group = await _service.GetByIdAsync<RecipeGroup>(_selectedGroup.Value).ConfigureAwait(true);
            if (group == null)
            {
                throw Exceptions.InvalidOperation("selected group can not be null");
            }

            var suggestedName = FormattableString.Invariant($"{group.Id:D5}_{group.Name}");

            var exportDialogContext = ApplicationService.DialogService.ShowExportFileDialog(RecipeViewModelHelper.GetLocalizationText("TXT_RECIPEGROUP_EXPORT", "Bellero.Recipe.Localization"), suggestedName, true);

            if (exportDialogContext.DialogResult != true)
            {
                return;
            }

            try
            {
                var exportProgressTitle = RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_EXPORT_PROGRESS_TITLE", "Bellero.Recipe.Localization");
                var exportProgressMessage = RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_EXPORT_PROGRESS_MESSAGE", "Bellero.Recipe.Localization");

                var progressReporter = new ProgressReporter(ImportExportReportProgress);
                ApplicationService.ProgressService.StartProgress(exportProgressTitle, exportProgressMessage, false, false, false);

                if (_selectedGroup == null)
                {
                    throw new InvalidOperationException("Recipe group is not set");
                }

                var exportGroupInfo = new ExportGroupInfo(exportDialogContext.Destination, _selectedGroup.Value, exportDialogContext.Delimiter, progressReporter);
                var exportResult = await _service.ExportGroupAsync(exportGroupInfo).ConfigureAwait(true);
                string message = exportResult.InformationKey;
                if (!exportResult.HasError)
                {
                    message = "ERROR_MESSAGE_EXPORT_GROUP";
                }

                ApplicationService.StatusNotificationService.ShowNotification(message);
            }
            finally
            {
                ApplicationService.ProgressService.EndProgress();
            }
        }

        internal void ImportExportReportProgress(ProgressEventArgs progressEventArgs)
        {
            var progressMessage = RecipeViewModelHelper.GetLocalizationText(progressEventArgs.Message, "Bellero.Variable.Localization") ?? progressEventArgs.Message;
            if (progressEventArgs.IsIndeterminate)
            {
                ApplicationService.ProgressService.ToggleProgressState(progressEventArgs.IsIndeterminate);
                ApplicationService.ProgressService.UpdateProgressMessage(progressMessage);
                return;
            }

            ApplicationService.ProgressService.ToggleProgressState(false);
            ApplicationService.ProgressService.UpdateProgress(progressEventArgs.Value, progressMessage);
        }

        private async void Import(object obj)
        {
            var successDialog = ApplicationService.DialogService.ShowImportFileDialog(RecipeViewModelHelper.GetLocalizationText("BTN_IMPORT", "Bellero.Recipe.Localization"), new ImportInfoParams(ImportOption.ImportGroup, ObjectType.RecipeGroup));

            if (successDialog is not { DialogResult: true })
            {
                return;
            }

            try
            {
                _isImporting = true;
                var source = successDialog.Destination;

                var impExpOptions = new ImportOptions
                {
                    Progress = new Progress<ProgressEventArgs>(ImportExportReportProgress),
                    Delimiter = successDialog.Delimiter,
                };

                var importResult = await _service.ImportFileIntoGroupsAsync(source, impExpOptions).ConfigureAwait(true);

                if (!importResult.HasError)
                {
                    RecipeViewModelHelper.ShowMessageBoxOnImport((RecipeImportResultStatus)importResult.Status, _applicationLimits, ApplicationService.MessageDialogService);
                }
                else
                {
                    HandleImportErrors(importResult);
                }
            }
            catch (CouldNotFindFileException e)
            {
#if DEBUG  //Only for development debug message to see the content in Visual Studio Debugger
                var message = "File not exist for import: " + e.FileName;
                System.Diagnostics.Debug.WriteLine(message);
                Bellero.Logging.Services.LogService.LogError(message);
#endif
            }
            finally
            {
                _isImporting = false;
            }
        }

        internal Task PasteAsync(IList<Ingredient> ingredients)
        {
            PrepareForAdd(ingredients);
            if (_selectedGroup == null || _selectedFamily == null)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            var message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "PASTE");

            return ExecuteUndoableCommand(new AddIngredientsWithBackupCommand(_service, _selectedFamily.Value, _selectedGroup.Value, ingredients, new RecipeBackupData(_service, null, ObjectType.Ingredient), UndoableAction.Paste), true, message);
        }

        private void PrepareForAdd(ICollection<Ingredient> ingredients)
        {
            if (_selectedGroup == null)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            foreach (var ingredient in ingredients)
            {
                ingredient.UniqueId = Guid.Empty;
                ingredient.Order = 0;
                ingredient.GroupId = _selectedGroup.Value;
            }
        }

        private void RaiseCanExecuteChanged()
        {
            NotifyCanMoveUp();
            NotifyCanMoveDown();

            InsertAboveCommand.InvalidateCanExecute();
            InsertBelowCommand.InvalidateCanExecute();
            MoveDownCommand.InvalidateCanExecute();
            MoveUpCommand.InvalidateCanExecute();

            PasteAboveCommand.InvalidateCanExecute();
            PasteBelowCommand.InvalidateCanExecute();
        }

        private static GridViewItem CreateIngredientItem(Ingredient ingredient)
        {
            return new IngredientItem(ingredient);
        }

        private async Task<Ingredient> GetSelectedItem()
        {
            if (SelectedRanges == null)
            {
                return null;
            }

            var count = SelectedRanges.Sum(x => x.Count);

            if (count != 1)
            {
                return null;
            }

            return await GetSelectedModel().ConfigureAwait(true);
        }

        private async Task<Ingredient> GetNextItemAsync(bool isMoveDown)
        {
            if (!IsStoreOpened())
            {
                return null;
            }

            var currentItem = await GetSelectedItem().ConfigureAwait(true);
            if (currentItem == null)
            {
                return null;
            }

            if (_selectedGroup == null)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            var pageRequest = new PageRequest(0, 1, null, new List<PageFilterItem>
            {
                new PageFilterItem(nameof(Ingredient.GroupId), new List<Guid> {_selectedGroup.Value}),
            });

            var index = await _service.GetIndexByIdAsync<Ingredient>(pageRequest, currentItem.UniqueId).ConfigureAwait(true);
            if (!index.HasValue)
            {
                return null;
            }

            var nextIndex = index.Value;
            if (isMoveDown)
            {
                nextIndex++;
            }
            else
            {
                --nextIndex;
                if (nextIndex < 0)
                {
                    return null;
                }
            }
            return await _service.GetByIndexAsync<Ingredient>(pageRequest, nextIndex).ConfigureAwait(true);
        }

        private async Task ExecuteMoveUpdateCommandAsync(Ingredient currentItem, Ingredient nextIngredient, bool isMoveDown)
        {
            var command = new IngredientSwapOrderCommand(_selectedFamily ?? Guid.Empty, currentItem.GroupId, currentItem.UniqueId, nextIngredient.UniqueId, currentItem.Name, isMoveDown, _service);
            await AppContextProvider.CurrentContext.AddToUndoStack(command).ConfigureAwait(true);
        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // All objects are available as parent.
            return true;
        }

        protected override async Task SelectedItemsChangedAsync(RangeCollection selectedItems)
        {
            RaiseCanExecuteChanged();

            NotifyCanMoveDown();

            NotifyCanMoveUp();

            await base.SelectedItemsChangedAsync(selectedItems).ConfigureAwait(true);
        }

        protected override Ingredient CreateNewItemToAdd()
        {
            throw new NotSupportedException();
        }

        private Ingredient CreateNewItemToAdd(BindingValue bindingValue)
        {
            var newRow = (Ingredient)_propertyObjectFactory.CreatePropertyObject(ObjectType.Ingredient);
            PrepareForAdd(new List<Ingredient> { newRow });

            newRow.Value = bindingValue;
            return newRow;
        }

        protected override IServiceBase GetService()
        {
            return _service;
        }

        protected override async void OnAdd(object context)
        {
            await AddItems().ConfigureAwait(true);
        }

        private async Task<BindingSelectorDialogOptions> PrepareBindingOptions()
        {
            if (_selectedGroup == null)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }
            var filters = await GetVariableNamesFilterAsync(_selectedGroup.Value).ConfigureAwait(true);

            return new BindingSelectorDialogOptions(BindingType.Simple, ObjectType.Ingredient, null, nameof(Ingredient.Value), StoreInfo)
            {
                AllowMultiSelection = true,
                Filters = filters
            };
        }

        private async Task AddItems()
        {
            var itemsToAdd = await CreateItems().ConfigureAwait(true);

            if (itemsToAdd.Count < 1)
            {
                // Either none are selected or has cancelled the Binding selector dialog.
                return;
            }

            if (_selectedGroup == null || _selectedFamily == null)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            var message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "BTN_ADD_LABEL");

            await ExecuteUndoableCommand(new AddIngredientsWithBackupCommand(_service, _selectedFamily.Value, _selectedGroup.Value, itemsToAdd, new RecipeBackupData(_service, null, ObjectType.Ingredient)), true, message).ConfigureAwait(true);
        }

        private async Task ExecuteUndoableCommand(UndoCommand command, bool showProgress = false, string progressMessage = null)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(command, showProgress, progressMessage).ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException applicationLimitExceededException)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(ApplicationService.MessageDialogService, applicationLimitExceededException.Key, applicationLimitExceededException.MaxCount, "Bellero.Project.Localization");
            }
        }

        protected override bool CanAdd(object context)
        {
            return true;
        }

        public List<NameIdPair> GetAllDataHeaders()
        {
            return _allDataHeaders;
        }
        private void AddSpecificRecipeColumn(string recipeName)
        {
            if (string.IsNullOrEmpty(recipeName))
            {
                return;
            }

            if (SelectedRecipes.Any(x => string.Equals(x.Name, recipeName, StringComparison.Ordinal)))
            {
                return;
            }

            var column = _allDataHeaders?.FirstOrDefault(x => string.Equals(x.Name, recipeName, StringComparison.Ordinal));
            if (column == null)
            {
                return;
            }

            var index = SelectedRecipes.Count;
            if (index >= DefaultSelectRecipeCount)
            {
                SelectedRecipes.RemoveAt(index - 1);
            }

            SelectedRecipes.Add(column);
        }

        #endregion

        #endregion

        #region Private methods BindingFilters
        private async Task<List<PageFilterItem>> GetVariableNamesFilterAsync(Guid parentId)
        {
            var filters = new List<PageFilterItem>();

            var bindingService = _serviceClientFactory.GetInstance<IBindingService>(StoreInfo);
            var simpleBindings = await bindingService.GetByTargetFilterAsync<string>(t => t.ObjectType == ObjectType.Ingredient && t.ParentIds.Contains(parentId),
                b => b.Type == BindingType.Simple, b => b.BindingSources[0].ObjectFullName).ConfigureAwait(true);

            // Since we show ingredients only with variable as binding
            var boundedVariable = new HashSet<string>(simpleBindings);

            if (boundedVariable.Any())
            {
                filters.Add(new PageFilterItem(nameof(PropertyObject.FullName), boundedVariable.ToList(), FilterConditionType.One, true));
            }

            return filters;
        }

        #endregion

        /// <summary>Tells the user why the import of the group's file failed.</summary>
        private void HandleImportErrors(ImportResult importResult) =>
            ApplicationService.StatusNotificationService.ShowNotification(importResult.InformationKey ?? RecipeViewModelHelper.OnImportCompleted((RecipeImportResultStatus)importResult.Status, false).Item2?.ErrorMessageKey);
    }
}
