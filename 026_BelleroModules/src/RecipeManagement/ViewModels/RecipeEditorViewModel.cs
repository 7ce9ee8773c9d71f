/*
 * Drives a paged grid editor for the recipes of one selected recipe group. The constructor
 * resolves every service it needs and fails at once if any is missing. InitializeViewAsync records
 * the group and family from an explorer item, and RefreshEditor then filters the page source by
 * that GroupId. Add, paste, delete and cut are built as undoable commands and handed to the
 * current context's undo stack through ExecuteUndoableCommand, while import and export run under
 * the progress service. Most group-dependent operations throw InvalidOperationException until a
 * group has been selected, so InitializeViewAsync has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.DataVirtualization;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Events;
using Bellero.Core.ImportExport;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Modules.RecipeManagement.Helpers;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.ImportExport;
using Domain.Core.PropertySystem;
using Domain.Core.RecipeManagement;
using Domain.Core.Serialization;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    using Recipe = Domain.Core.RecipeManagement.Recipe;

    internal sealed class RecipeEditorViewModel
        : DataGridViewModelBaseWithStateSave<Recipe, IRecipeService>, IEditorContext
    {
        private readonly IApplicationLimits _applicationLimits;
        private readonly IPatchFactory _patchFactory;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IPropertyObjectSerializer _propertyObjectSerializer;
        private readonly IRecipeService _service;
        /// <summary>
        /// True only while Import is running; OnObjectModifiedEvent skips refreshing while it is
        /// set, which covers the modification event Import publishes itself.
        /// </summary>
        private bool _isImporting;
        /// <summary>
        /// Null until InitializeViewAsync receives a recipe-group item; filtering, adding, pasting,
        /// deleting and exporting all depend on it.
        /// </summary>
        private Guid? _selectedGroup;
        /// <summary>
        /// Parent id of the selected group item; commands receive it via GetValueOrDefault, so they
        /// get Guid.Empty when it was never set.
        /// </summary>
        private Guid? _selectedFamily;
        /// <summary>
        /// Backing field for ParentContainerViewModel, whose setter raises a change notification.
        /// </summary>
        private ContainerViewModelBase _parentContainerViewModel;

        /// <summary>
        /// Each service is fetched from serviceClientFactory and checked right away, so
        /// construction throws instead of leaving a field null for later calls to trip over.
        /// </summary>
        public RecipeEditorViewModel(Bellero.UI.Shared.Common.IUIServiceProvider uiServiceProvider,
            [NotNull] IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            if (serviceClientFactory == null)
            {
                throw new ArgumentNullException(nameof(serviceClientFactory));
            }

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

            var applicationServiceProvider = uiServiceProvider.Resolve<IDomainServiceProvider>();
            
            var appEnvService = applicationServiceProvider.GetService<IAppEnvService>();
            // CreateRecipeItem is the row factory, so every Recipe the page source loads is
            // wrapped in a RecipeItem.
            PageSource = new ItemsSourceProvider<Recipe, IRecipeService>(StoreInfo, serviceClientFactory,
                appEnvService, CreateRecipeItem) { IsParentFilterRequired = true };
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

            ImportCommand = new DelegateCommand(Import);
            ExportCommand = new DelegateCommand(Export);
        }

        public override string DisplayName => LocalizationTextProvider.Default
            .GetLocalizedText("Bellero.Recipe.Localization", "TAB_RECIPE_TITLE");

        public DelegateCommand ImportCommand { get; }
        public DelegateCommand ExportCommand { get; }

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is Recipe;
        }

        /// <summary>
        /// Copying is allowed once at least one range is selected; a null SelectedRanges also
        /// yields false.
        /// </summary>
        public override bool CanCopy()
        {
            return SelectedRanges != null && SelectedRanges.Count > 0;
        }

        /// <summary>
        /// Resolves the selected grid ranges to recipe ids through the service and returns quietly
        /// when none are found. For exactly one id, that recipe's name is looked up so it can be
        /// passed to the command; if the recipe no longer exists, nothing is deleted. With several
        /// ids the name stays null.
        /// </summary>
        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            if (!_selectedGroup.HasValue)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            var ids = await _service.GetIdsByRangeAsync<Recipe>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), true, cancellationToken).ConfigureAwait(true);
            if (!ids.Any())
            {
                return;
            }

            string name = null;
            if (ids.Count == 1)
            {
                var id = ids[0];
                var firstOrDefaultAsync = await _service.GetNamesAndIdsAsync<Recipe>(x => x.UniqueId == id, cancellationToken).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(true);
                if (firstOrDefaultAsync == null)
                {
                    return;
                }

                name = firstOrDefaultAsync.Name;
            }

            // The progress label depends on the action: a cut shows the cut label, and every other
            // action shows the delete label.
            var operationMessage = LocalizationTextProvider.Default
                .GetLocalizedText("Bellero.Main.Localization",
                    undoableAction == UndoableAction.Cut ? "BTN_CUT_LABEL" : "BTN_DELETE_LABEL");
            // The backup data is built from the same ids that are deleted, and the command also
            // receives the family, the group and the action.
            await ExecuteUndoableCommand(new RecipeDeleteCommand(_service, _selectedFamily.GetValueOrDefault(), _selectedGroup.Value,
                new RecipeBackupData(_service, ids, ObjectType.Recipe), name, undoableAction), true, operationMessage).ConfigureAwait(true);
        }

        /// <summary>
        /// Only clipboard content tagged as recipes can be pasted; a null clipboard info or null
        /// data returns false.
        /// </summary>
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            if (clipboardInfo?.ClipboardData == null)
            {
                return false;
            }

            return clipboardInfo.ClipboardData.ObjectType == ObjectType.Recipe;
        }

        /// <summary>
        /// Reads no recipe contents; it returns backup data holding only the ids of the selected
        /// ranges.
        /// </summary>
        public override async Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var ids = await _service.GetIdsByRangeAsync<Recipe>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), false, cancellationToken).ConfigureAwait(true);
            return new RecipeBackupData(_service, ids, ObjectType.Recipe);
        }

        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            // Every recipe in the clipboard file is deserialized into a list before any paste work
            // begins.
            var pasteObjects =
                await SerializationHelper.DeserializeAllNonBlockingAsync<Recipe>(_propertyObjectSerializer, clipboardInfo.ClipboardFilePath).ToListAsync(cancellationToken).ConfigureAwait(true);
            await PasteAsync(pasteObjects).ConfigureAwait(true);
        }

        public override bool CanDelete()
        {
            if (SelectedRanges == null)
            {
                return false;
            }

            return SelectedRanges.Count > 0;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return true;
        }

        /// <summary>
        /// Only ApplyPatchParams produces a command; any other parameter type yields a null
        /// command.
        /// </summary>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            return patchParams is ApplyPatchParams setValueParams ? CreatePatchCommandCoreAsync(setValueParams) : Task.FromResult((UndoCommand)null);
        }

        /// <summary>
        /// Only the first object and its old value are used. For example, when two recipes are
        /// patched together, the command is built from Objects[0] alone. If the first object is not
        /// a Recipe, the result is null.
        /// </summary>
        private Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            var firstPropertyObject = setValueParams.Objects[0];
            var firstOldValue = setValueParams.GetValue(firstPropertyObject.UniqueId);
            var parameter = setValueParams;
            var propertyFullName = parameter.PropertyFullName;
            var oldValue = firstOldValue;
            if (!(firstPropertyObject is Recipe recipe))
            {
                return Task.FromResult((UndoCommand)null);
            }

            return Task.FromResult(RecipeViewModelHelper.GetRecipePatchCommand(_service, _patchFactory, recipe,
                propertyFullName, oldValue));
        }

        /// <summary>
        /// The null check sits in this non-async wrapper, so ArgumentNullException is thrown
        /// directly to the caller rather than being stored in the returned task.
        /// </summary>
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        /// <summary>
        /// Groups the requested objects by type and makes one service call per type; only Recipe is
        /// handled, and other types are dropped. For example, three recipe entries and one group
        /// entry give a single call and up to three results.
        /// </summary>
        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var result = new List<PropertyObject>();
            foreach (var group in objectInfo.GroupBy(o => o.Type))
            {
                var ids = group.Select(g => g.UniqueId);
                switch (group.Key)
                {
                    case ObjectType.Recipe:
                        {
                            var objects = await _service.GetByIdsAsync<Recipe>(ids.ToList(), cancellationToken: cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true);
                            result.AddRange(objects);
                            break;
                        }
                }
            }

            return result;
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<RecipeManagementPropertyEditorProvider>();
        }

        /// <summary>
        /// Adds the GroupId filter on top of the base filters, but only when a group is already
        /// known.
        /// </summary>
        protected override void InitFilters()
        {
            base.InitFilters();
            if (_selectedGroup.HasValue)
            {
                PageSource.AddAdditionalFilter(new PageFilterItem("GroupId", new List<Guid> { _selectedGroup.Value }));
            }
        }

        /// <summary>
        /// Does nothing when the picker dialog is cancelled or returns no result, since
        /// GetValueOrDefault treats null as false. The finally block clears _isImporting and ends
        /// progress even if the import throws.
        /// </summary>
        private async void Import(object obj)
        {
            var context =RecipeViewModelHelper.PopulateImportChildContext(ApplicationService.DialogService, "RECIPE_PICKER_TITLE");
            if (!context.DialogResult.GetValueOrDefault())
            {
                return;
            }

            _isImporting = true;
            try
            {
                string progressTitle = RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_IMPORT_PROGRESS_TITLE", "Bellero.Recipe.Localization");
                string progressMessage = RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_IMPORT_PROGRESS_MESSAGE", "Bellero.Recipe.Localization");
                var reporter = new ProgressReporter(ImportExportReportProgress);
                // Falls back to empty strings when a localized title or message is missing.
                ApplicationService.ProgressService.StartProgress(progressTitle ?? "", progressMessage ?? "", false);
                // Fails early if the dialog returned no delimiter, because the value is checked
                // for null before the import call.
                var importRecipeAssemblyOperation = _service.ImportRecipeAssemblyAsync(new ImportRecipeAssemblyInfo(context.Destination, context.Delimiter.CheckNotNull(nameof(context.Delimiter)), reporter), CancellationToken.None).ConfigureAwait(true);
                var result = await importRecipeAssemblyOperation;
                string errorKey;
                // On failure, the notification shows the key returned by the service. On success,
                // a Recipe modification event is published first and a fixed success key is shown.
                if (result.Status == ImportSoftwareResultStatus.Failed)
                {
                    errorKey = result.InformationKey;
                }
                else
                {
                    ObjectModifiedEvent.Publish(this, new ObjectModifiedEventArgs(ObjectType.Recipe));
                    errorKey = "INFO_RECIPE_IMPORT_SUCCESSFUL";
                }

                ApplicationService.StatusNotificationService.ShowNotification(errorKey);
            }
            finally
            {
                _isImporting = false;
                ApplicationService.ProgressService.EndProgress();
            }
        }

        /// <summary>
        /// Refreshes the page only when all three hold: no import is running, the event includes
        /// the Recipe type, and this view is not the focused one.
        /// </summary>
        public void OnObjectModifiedEvent(ObjectModifiedEventArgs args)
        {
            if (_isImporting)
            {
                return;
            }

            if (args.ObjectTypes.All(x=> x != ObjectType.Recipe) || IsFocusedView)
            {
                return;
            }

            PageSource.RequestRefresh();
        }

        public ContainerViewModelBase ParentContainerViewModel
        { 
            get { return _parentContainerViewModel; }
            set
            {
                _parentContainerViewModel = value;
                OnPropertyChanged(nameof(ParentContainerViewModel));
            }
        }

        /// <summary>
        /// Ignores any explorer item that is not a recipe explorer item of type RecipeGroup, which
        /// leaves the previous group and filter untouched.
        /// </summary>
        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            if (!(selectedExplorerItem is IRecipeExplorerItem recipeExplorerItem))
            {
                return Task.CompletedTask;
            }

            if (recipeExplorerItem.ObjectType != ObjectType.RecipeGroup)
            {
                return Task.CompletedTask;
            }

            // The page source is switched off and back on before the new group and family are
            // stored.
            IsPageSourceEnabled = false;
            IsPageSourceEnabled = true;
            _selectedGroup = recipeExplorerItem.ObjectId;
            _selectedFamily = recipeExplorerItem.ParentId;

            // Picks the first Recipe target to navigate to; when arg is null this is null and no
            // selection follows.
            NavigationObjectIdentifier objectInfoToNavigate = arg?.ObjectsToNavigate.FirstOrDefault(x => x.ObjectType == ObjectType.Recipe);
            PendingSelectionId = objectInfoToNavigate;

            // The callback handed to RefreshEditor selects the target row only when
            // selectionRequired is set and a target exists; it finds the column by the target's
            // property name.
            RefreshEditor(() =>
                {
                    if (!selectionRequired || objectInfoToNavigate == null)
                    {
                        return;
                    }

                    var propertyFullName = objectInfoToNavigate.PropertyFullName;
                    var columnIndex = BaseGrid.GetColumnIndex(propertyFullName);
                    SelectRowByUniqueId(objectInfoToNavigate.UniqueId, columnIndex, false, propertyFullName);
                });
            return Task.CompletedTask;
        }

        /// <summary>
        /// Inside a busy scope, it clears all additional filters and then re-adds only the GroupId
        /// filter, so filters left over from an earlier group cannot linger. The optional action is
        /// passed on to RequestRefresh.
        /// </summary>
        public void RefreshEditor(Action action = null)
        {
            using (EnterBusy())
            {
                PageSource.ClearAdditionalFilters();
                if (_selectedGroup.HasValue)
                {
                    PageSource.AddAdditionalFilter(new PageFilterItem("GroupId", new List<Guid> { _selectedGroup.Value }));
                }

                PageSource.RequestRefresh(action);
            }
        }

        /// <summary>
        /// PrepareForPaste changes the given recipe instances in place before the command is built,
        /// and it also throws when no group is set.
        /// </summary>
        internal Task PasteAsync(IList<Recipe> recipes)
        {
            PrepareForPaste(recipes);
            if (!_selectedGroup.HasValue)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            var operationMessage = LocalizationTextProvider.Default
                .GetLocalizedText("Bellero.Main.Localization", "PASTE");
            return ExecuteUndoableCommand(new AddRecipesWithBackupCommand(_service, _selectedFamily.GetValueOrDefault(), _selectedGroup.Value, recipes,
                new RecipeBackupData(_service, null, ObjectType.Recipe),
                UndoableAction.Paste), true, operationMessage);
        }

        /// <summary>
        /// Resets each recipe so it can be stored as a new one in the current group: UniqueId
        /// becomes Guid.Empty, GroupId becomes the selected group, and Order becomes 0. For
        /// example, a recipe copied from group A and pasted into group B carries B's id.
        /// </summary>
        private void PrepareForPaste(ICollection<Recipe> recipes)
        {
            if (!_selectedGroup.HasValue)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            foreach (var recipe in recipes)
            {
                recipe.UniqueId = Guid.Empty;
                recipe.GroupId = _selectedGroup.Value;
                recipe.Order = 0;
            }
        }

        /// <summary>
        /// The message is looked up as a localization key and the raw text is used when no
        /// translation is found. Indeterminate reports switch the bar to indeterminate and update
        /// only the text; determinate reports switch back and also pass the numeric value.
        /// </summary>
        internal void ImportExportReportProgress(ProgressEventArgs progressEventArgs)
        {
            string localizedMessage = RecipeViewModelHelper.GetLocalizationText(progressEventArgs.Message, "Bellero.Variable.Localization") ??
                                      progressEventArgs.Message;
            if (progressEventArgs.IsIndeterminate)
            {
                ApplicationService.ProgressService.ToggleProgressState(progressEventArgs.IsIndeterminate);
                ApplicationService.ProgressService.UpdateProgressMessage(localizedMessage);
            }
            else
            {
                ApplicationService.ProgressService.ToggleProgressState(false);
                ApplicationService.ProgressService.UpdateProgress(progressEventArgs.Value, localizedMessage);
            }
        }

        /// <summary>
        /// Loads the selected group and throws if the service returns null, then builds the default
        /// file name from the group's Id and Name. If Id is an integer, an Id of 42 and the name
        /// Mix give 00042_Mix, because D5 pads to five digits.
        /// </summary>
        private async void Export(object obj)
        {
            if (!_selectedGroup.HasValue)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            var recipeGroup = await _service.GetByIdAsync<RecipeGroup>(_selectedGroup.Value) ?? throw Exceptions.InvalidOperation("selected group can not be null");
            string defaultExportFileName = FormattableString.Invariant($"{recipeGroup.Id:D5}_{recipeGroup.Name}");

            var context = ApplicationService.DialogService.ShowExportFileDialog(RecipeViewModelHelper.GetLocalizationText("TXT_RECIPEGROUP_EXPORT", "Bellero.Recipe.Localization"),
                defaultExportFileName, true);
            // Export stops here if the dialog is cancelled or returns no result.
            if (!context.DialogResult.GetValueOrDefault())
            {
                return;
            }

            try
            {
                string progressTitle = RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_EXPORT_PROGRESS_TITLE", "Bellero.Recipe.Localization");
                string progressMessage = RecipeViewModelHelper.GetLocalizationText("TXT_RECIPE_EXPORT_PROGRESS_MESSAGE", "Bellero.Recipe.Localization");
                var reporter = new ProgressReporter(ImportExportReportProgress);
                ApplicationService.ProgressService.StartProgress(progressTitle, progressMessage, false);
                var exportData = new ExportGroupInfo(context.Destination, _selectedGroup.Value, context.Delimiter, reporter);
                var result = await _service.ExportGroupAsync(exportData).ConfigureAwait(true);
                var informationKey = result.InformationKey;
                if (!result.HasError)
                {
                    informationKey = "ERROR_MESSAGE_EXPORT_GROUP";
                }

                ApplicationService.StatusNotificationService.ShowNotification(informationKey);
            }
            finally
            {
                // Ends progress even when the export call throws.
                ApplicationService.ProgressService.EndProgress();
            }
        }

        /// <summary>
        /// Hands the command to the current context's undo stack. An
        /// ApplicationLimitExceededException is turned into a limit dialog that shows the exceeded
        /// key and maximum count; any other exception propagates to the caller.
        /// </summary>
        private async Task ExecuteUndoableCommand(UndoCommand command, bool showProgress = false,
            string progressMessage = null)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(command, showProgress, progressMessage).ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException ex)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(ApplicationService.MessageDialogService, ex.Key, ex.MaxCount, "Bellero.Project.Localization");
            }
        }

        /// <summary>
        /// Row factory given to the page source in the constructor.
        /// </summary>
        private static GridViewItem CreateRecipeItem(Recipe recipe)
        {
            return new RecipeItem(recipe);
        }

        /// <summary>
        /// Every object modification is reported as affecting this view.
        /// </summary>
        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            return true;
        }

        /// <summary>
        /// Builds a new recipe for the current group and adds it through the same undoable path
        /// that paste uses.
        /// </summary>
        protected override async void OnAdd(object context)
        {
            await AddItem(CreateNewItemToAdd()).ConfigureAwait(true);
        }

        /// <summary>
        /// Creates the recipe through the property object factory, so it gets that factory's
        /// defaults, then assigns it to the selected group.
        /// </summary>
        protected override Recipe CreateNewItemToAdd()
        {
            if (!_selectedGroup.HasValue)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            var model = (Recipe)_propertyObjectFactory.CreatePropertyObject(ObjectType.Recipe);
            model.GroupId = _selectedGroup.Value;
            return model;
        }

        protected override IServiceBase GetService()
        {
            return _service;
        }

        protected override bool CanAdd(object context)
        {
            return true;
        }

        /// <summary>
        /// Wraps the single new recipe in a one-element list and uses the same add command as
        /// paste, but tagged with UndoableAction.Add.
        /// </summary>
        private async Task AddItem(Recipe model)
        {
            if (!_selectedGroup.HasValue)
            {
                throw new InvalidOperationException("Recipe group is not set");
            }

            var operationMessage = LocalizationTextProvider.Default
                .GetLocalizedText("Bellero.Main.Localization", "BTN_ADD_LABEL");
            await ExecuteUndoableCommand(new AddRecipesWithBackupCommand(_service, _selectedFamily.GetValueOrDefault(), _selectedGroup.Value, new List<Recipe> { model },
                new RecipeBackupData(_service, null, ObjectType.Recipe),
                UndoableAction.Add), true, operationMessage).ConfigureAwait(true);
        }
    }
}
