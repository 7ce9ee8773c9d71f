/*
 * Runs the tabbed grid editor for variables. A VariableItemsProvider loads the variables page by
 * page, and the grid narrows them by a name filter and by the folder chosen in the explorer. Add,
 * delete, cut, copy, paste, duplicate and property edits become undo commands pushed through
 * AppContextProvider's undo stack. The selected folder in _folder is shared state: it feeds the
 * grid filter, is written onto new and pasted variables, and turns import and export off while it
 * is set. Each selection change recomputes cached delete, copy and duplicate flags before commands
 * are re-evaluated. InitializeViewAsync replaces _folder before InitFilters and the refresh, so
 * navigation has to go through it to keep filter and folder in step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.BindingManagement;
using Bellero.Core.Controls;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Duplicate;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.ImportExport;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Logging;
using Bellero.Modules.Variables.PropertyEditors;
using Bellero.Modules.Variables.Views;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Events;

using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.ImportExport;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.ValidationSystem;
using Domain.Core.VariableManagement;

using Prism.Events;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// Rows are Variable objects, and child variables hang under a root variable through ParentId.
    /// The implemented interfaces let the shell call duplicate, document and object-modified
    /// handling on this tab.
    /// </summary>
    public class VariableEditorViewModel : Core.TabManagement.HierarchicalDataGridViewModelBase<Variable, IVariableService>, Core.TabManagement.IDuplicate, Core.TabManagement.IDocumentViewModel, IVariableComponent,
        Core.TabManagement.IRequiresObjectModifiedNotification
    {
        /// <summary>
        /// The Dimension text written when IsArray is patched to true. A patch to false writes null
        /// instead, as CreateArrayValueUpdateCommand shows.
        /// </summary>
        internal const string DefaultDimension = "3";
        private readonly IBindingSelectorDialogManager _bindingSelectorDialog;
        private readonly IDomainServiceProvider _domainServiceProvider;
        private readonly VariableTypeProvider _variableTypeProvider;
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IPropertyObjectSerializer _propertyObjectSerializer;
        private readonly IEventManager _eventManager;
        private readonly IPropertyDefinitionStore _propertyDefinitionStore;
        private readonly IProgressService _progressService;
        /// <summary>
        /// Set from the explorer item in InitializeViewCoreAsync. While it is true, CanPaste
        /// refuses every clipboard.
        /// </summary>
        private bool _isSymbolFolderView;
        /// <summary>
        /// Cached by InvalidateToolBarButtons. It is true when the selection holds at least one
        /// root variable (ParentId null), and it backs both CanDelete and CanCopy.
        /// </summary>
        private bool _isAnyParentItemsSelected;
        /// <summary>
        /// True only when root variables are selected and the service counts none of them as a
        /// symbol variable. It is read by CanDuplicate.
        /// </summary>
        private bool _canDuplicate;
        /// <summary>
        /// The data type given to variables created by OnAdd. InitVariableTypes resets it when the
        /// supported list no longer contains it.
        /// </summary>
        private string _selectedVariableType;
        /// <summary>
        /// Null means all variables are shown. Otherwise it holds the explorer folder id plus its
        /// child folder ids, and InitFilters matches variables against all of them.
        /// </summary>
        private FolderIdentifier _folder;
        private readonly IServiceClientFactory _serviceClientFactory;
        /// <summary>
        /// Handle for the selection-context subscription, released and cleared in Dispose.
        /// </summary>
        private IDisposable _selectionToken;
        private readonly IValidationDataProviderService _validationDataProvider;
        private readonly IApplicationLimits _applicationLimits;

        /// <summary>
        /// Resolved through the factory with the current StoreInfo on every access, not stored in a
        /// field, so each call uses whatever StoreInfo is at that moment.
        /// </summary>
        private IVariableService Service => _serviceClientFactory.GetInstance<IVariableService>(StoreInfo);

        public VariableEditorViewModel([NotNull]IUIServiceProvider uiServiceProvider,
            [NotNull] IDomainServiceProvider domainServiceProvider,
            [NotNull] VariableTypeProvider variableTypeProvider) : base(uiServiceProvider)
        {
            // This check runs after the base constructor has already been handed the argument.
            if (uiServiceProvider == null)
            {
                throw new ArgumentNullException(nameof(uiServiceProvider));
            }
            _domainServiceProvider = domainServiceProvider ?? throw new ArgumentNullException(nameof(domainServiceProvider));
            _variableTypeProvider = variableTypeProvider ?? throw new ArgumentNullException(nameof(variableTypeProvider));

            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
            _propertyObjectSerializer = _domainServiceProvider.GetService<IPropertyObjectSerializer>();
            _propertyObjectFactory = _domainServiceProvider.GetService<IPropertyObjectFactory>();
            _bindingSelectorDialog = uiServiceProvider.Resolve<IBindingSelectorDialogManager>();
            _progressService = uiServiceProvider.Resolve<IProgressService>();
            _eventManager = uiServiceProvider.Resolve<IEventManager>();
            // These two services are taken from the UI provider's own IDomainServiceProvider, not
            // from the domainServiceProvider argument used for the serializer and factory above.
            _propertyDefinitionStore = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IPropertyDefinitionStore>();
            _applicationLimits = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IApplicationLimits>();

            // Quick reference search can run only while a grid item is selected. Export and import
            // below are enabled only while _folder is null, that is, in the all-variables view.
            QuickReferenceSearchCommand = new Core.DelegateCommand(ExecuteReferenceSearch, IsAnyItemSelected);
            ExpandAllCommand = new Core.DelegateCommand(ExecuteExpandAll);
            CollapseAllCommand = new Core.DelegateCommand(ExecuteCollapseAll);
            ExportCommand = new Core.DelegateCommand(ExportAsync, CanExport);
            ImportCommand = new Core.DelegateCommand(OnImport, arg => CanImport());

            // Every selection-context change re-evaluates CanExecute for the search, export and
            // import commands.
            _selectionToken = _eventManager.Subscribe<SelectionContextChangedEventArgs>(SelectionContext_SelectionChanged);

            var storeService = domainServiceProvider.GetService<IAppEnvService>();
            _validationDataProvider = domainServiceProvider.GetService<IValidationDataProviderService>();
            PageSource = new VariableItemsProvider(StoreInfo, _serviceClientFactory, storeService, true);

            // The toolbar event is reached through the type name and is unsubscribed in Dispose,
            // together with the type-list event on the line after.
            VariableToolBarViewModel.OnAddFolder += VariableToolBarViewModel_OnAddFolder;
            _variableTypeProvider.VariableTypesModified += InitVariableTypes;
            // Called once directly, so SupportedVariableTypes and a default SelectedVariableType
            // exist before the provider raises any change event.
            InitVariableTypes(null, null);
            SupportMultiSelectUpdate = true;
        }

        #region Properties

        public Core.DelegateCommand ExportCommand { get; }

        public Core.DelegateCommand ImportCommand { get; }

        public Core.DelegateCommand QuickReferenceSearchCommand { get; }

        public Core.DelegateCommand ExpandAllCommand { get; }

        public Core.DelegateCommand CollapseAllCommand { get; }

        /// <summary>
        /// Passed to the base grid: the selected folder id when a folder is open, otherwise an
        /// empty array.
        /// </summary>
        protected override Guid[] InvisibleParentIds
        {
            get
            {
                if (_folder != null)
                    return new[] { _folder.FolderId };
                else
                    return Array.Empty<Guid>();
            }
        }

        /// <summary>
        /// Edits to IsArray or Dimension are the ones reported to the base grid as affecting row
        /// expansion.
        /// </summary>
        protected override string[] PropertyNamesAffectExpandRow
        {
            get
            {
                return new string[] { PropertyNames.Variable.IsArray, PropertyNames.Variable.Dimension };
            }
        }

        public bool IsSymbolFolderView
        {
            get => _isSymbolFolderView;
            set
            {
                _isSymbolFolderView = value;
                OnPropertyChanged(nameof(IsSymbolFolderView));
            }
        }
        #endregion

        #region Command Functions
        private bool CanExport(object arg)
        {
            return _folder == null;
        }

        private bool CanImport()
        {
            return _folder == null;
        }

        /// <summary>
        /// DelegateCommand takes a synchronous handler, so this async void wrapper awaits
        /// ImportAsync. The expected file errors are caught inside ImportAsync.
        /// </summary>
        private async void OnImport(object args)
        {
            await ImportAsync().ConfigureAwait(continueOnCapturedContext: true);
        }

        private async System.Threading.Tasks.Task ImportAsync()
        {
            try
            {
                // Progress raised by the service during import is routed to
                // ImportExportReportProgress, which updates the shared progress service.
                var importProgress = new ProgressReporter(ImportExportReportProgress);
                string dialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_VARIABLE_IMPORT_PROGRESS_TITLE");
                var importInfo = new ImportInfoParams(ImportOption.Import, objectType: ObjectType.Variable);
                var importDialogContext = ApplicationService.DialogService.ShowImportFileDialog(dialogTitle, importInfo);

                // DialogResult is nullable, so a cancelled or closed dialog (false or null) ends
                // the import here.
                if (importDialogContext.DialogResult != true)
                {
                    return;
                }

                // The path is checked before the undo stack is touched, so a missing file leaves
                // undo history as it was.
                if (!File.Exists(importDialogContext.Destination))
                {
                    MessageDialogHelper.ShowErrorMessageDialog(ApplicationService.MessageDialogService, VariableUiHelper.GetLocalizedText("MSG_INVALID_FILENAME", "Bellero.Project.Localization"));
                    return;
                }

                // The import is not pushed as an undo command. The undo/redo stack for this store
                // is cleared before the service changes the data.
                AppContextProvider.CurrentContext.ClearUndoRedoStack(StoreInfo);

                ImportResult importResult;
                // The progress window is disposed when the using block ends, whether Import
                // returns or throws.
                using (ShowProgress(titleKey: "TXT_VARIABLE_IMPORT_PROGRESS_TITLE"))
                {
                    importResult = await Service.Import(new ImportParams(importDialogContext.Destination, ImportFileType.CsvImport,
                        StoreInfo, importProgress) { ImportOption = importDialogContext.ImportOption }).ConfigureAwait(continueOnCapturedContext: true);
                }

                // The grid reloads first, then the summary dialog and any failure notice are shown
                // from the same result.
                PageSource.RequestRefresh(postAction: null);
                ShowImportResultDialog(importResult);
                ShowStatusNotificationOnError(importResult);
            }
            catch (FileCompatibilityException)
            {
                MessageDialogHelper.ShowErrorMessageDialog(ApplicationService.MessageDialogService, VariableUiHelper.GetLocalizedText("MSG_ERROR_FILEVERSION_NOT_COMPATIBLE", "Bellero.Project.Localization"));
            }
            catch (CorruptedFileException)
            {
                 ApplicationService.StatusNotificationService.ShowNotification("ERROR_MESSAGE_UNSUCCESS_IMPORT");
            }
            catch (IOException)
            {
                ApplicationService.StatusNotificationService.ShowNotification("ERROR_MESSAGE_FILE_IOERROR");
            }
        }

        /// <summary>
        /// The notification appears only when nothing was imported and the result carries an
        /// information key. A null parameter list becomes an empty array.
        /// </summary>
        private void ShowStatusNotificationOnError(ImportResult importResult)
        {
            if (!importResult.Imported && !string.IsNullOrEmpty(importResult.InformationKey))
            {
                ApplicationService.StatusNotificationService.ShowNotification(new StatusNotificationInfo(importResult.InformationKey)
                {
                    MessageParameters = importResult.InformationParams?.ToArray() ?? Array.Empty<object>()
                });
            }
        }

        /// <summary>
        /// The title key is always localized from the variable resource file. The message is
        /// localized only when localizeMessage is true, otherwise it is shown as given. Disposing
        /// the returned object ends the progress.
        /// </summary>
        private IDisposable ShowProgress(string titleKey, string message = null, bool localizeMessage = false)
        {
            return _progressService.StartProgress(
                                VariableUiHelper.GetLocalizedText(titleKey, resourceFileKey: "Bellero.Variable.Localization"),
                                (localizeMessage) ? VariableUiHelper.GetLocalizedText(message, resourceFileKey: "Bellero.Variable.Localization") : message,
                                canClose: true);
        }

        /// <summary>
        /// The summary dialog appears only for a successful import with a non-empty summary. It has
        /// no OK or Cancel buttons, sizes to its content and is owned by the main window.
        /// </summary>
        private void ShowImportResultDialog(ImportResult result)
        {
            if (!result.Imported || !result.ImportSummary.Any())
            {
                return;
            }
            var viewModel = new VariableImportMessageModel();
            ApplicationService.DialogService.ShowDialog(new DialogViewInfo(new VariableImportMessageView(),
                new VariableImportMessageViewModel(viewModel, result),
                new DialogOptions
                {
                    DialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TBL_IMPORT_LABEL") + " " +
                                  LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_SUMMARY"),
                    ShowOkButton = false,
                    ShowCancelButton = false,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ResizeMode = ResizeMode.NoResize
                }), Application.Current.MainWindow);
        }

        /// <summary>
        /// Export starts determinate progress through ApplicationService.ProgressService, and the
        /// finally block ends it on success and on every failure path. IOException gives a status
        /// notice; any other exception shows its message in an error dialog.
        /// </summary>
        private async void ExportAsync(object obj)
        {
            var exportTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "EXPORT_VARIABLES_TO");
            var progress = new ProgressReporter(ImportExportReportProgress);
            var exportDialogContext = ApplicationService.DialogService.ShowExportFileDialog(exportTitle, "Variable");

            if (exportDialogContext.DialogResult == true)
            {
                try
                {
                    ApplicationService.ProgressService.StartProgress(exportTitle, indeterminate: false);

                    var result = await Service.Export(new ExportParams(exportDialogContext.Destination) { Separator = exportDialogContext.Delimiter }, progress).ConfigureAwait(continueOnCapturedContext: true);

                    // A result that reports an error is shown by its information key. Otherwise
                    // the export completes with no message.
                    if (result.HasError)
                    {
                        ApplicationService.StatusNotificationService.ShowNotification(result.InformationKey);
                    }
                }
                catch (IOException)
                {
                    ApplicationService.StatusNotificationService.ShowNotification("ERROR_MESSAGE_FILE_IOERROR");
                }
                catch (Exception ex)
                {
                    MessageDialogHelper.ShowErrorMessageDialog(ApplicationService.MessageDialogService, ex.Message);
                }
                finally
                {
                    ApplicationService.ProgressService.EndProgress();
                }
            }
        }

        /// <summary>
        /// The message key is looked up in the variable resource file, and the raw text is used
        /// when the lookup returns null. Indeterminate reports only change the message; determinate
        /// reports also pass the numeric value.
        /// </summary>
        private void ImportExportReportProgress(ProgressEventArgs progressEventArgs)
        {
            var progressMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", progressEventArgs.Message) ?? progressEventArgs.Message;
            if (progressEventArgs.IsIndeterminate)
            {
                ApplicationService.ProgressService.ToggleProgressState(progressEventArgs.IsIndeterminate);
                ApplicationService.ProgressService.UpdateProgressMessage(progressMessage);
            }
            else
            {
                ApplicationService.ProgressService.ToggleProgressState(false);
                ApplicationService.ProgressService.UpdateProgress(progressEventArgs.Value, progressMessage);
            }
        }

        /// <summary>
        /// The toolbar's add-folder action creates a nameless VariableFolder with no parent set and
        /// pushes it as an undoable Add through FolderPasteCommand.
        /// </summary>
        private void VariableToolBarViewModel_OnAddFolder()
        {
            var folderToAdd = CreateNewFolderToAdd();
            ExecuteUndoableCommand(new FolderPasteCommand(Service, new[] { folderToAdd }, new VariableFolderBackupData(Service, null), UndoableAction.Add));
        }

        /// <summary>
        /// The search text is the variable's full name from GetFullName, for example
        /// "Motors.Speed", or null when no model is selected.
        /// </summary>
        private async void ExecuteReferenceSearch(object arg)
        {
            var model = await GetSelectedModel().ConfigureAwait(true);

            var referenceSearchEvent = new QuickReferenceSearchEventArgs
            {
                SearchText = GetFullName(model),
                QuickReferenceSearchSourceType = QuickReferenceSearchSourceType.Variable
            };
            _eventManager?.Publish(referenceSearchEvent);
        }

        private void InvalidateCommands()
        {
            QuickReferenceSearchCommand.InvalidateCanExecute();
            ExportCommand.InvalidateCanExecute();
            ImportCommand.InvalidateCanExecute();
        }
        #endregion

        #region Methods
        private void SelectionContext_SelectionChanged(SelectionContextChangedEventArgs arg)
        {
            InvalidateCommands();
        }

        /// <summary>
        /// Base filters run first and the search text is then cleared. The name is matched as a
        /// Like filter on the trimmed Filter with wildcards converted. The folder filter is a
        /// Contains over the folder id plus its children: opening folder A with child folders B and
        /// C lists variables whose FolderId is A, B or C.
        /// </summary>
        protected override void InitFilters()
        {
            base.InitFilters();
            PageSource.SearchText = null;
            if (!string.IsNullOrWhiteSpace(Filter))
            {
                PageSource.AddAdditionalFilter(new PageFilterItem(PropertyNames.Variable.Name, new[] { Filter.Trim().ToWildCharFilterString() }, FilterConditionType.Like, true));
            }

            if (_folder != null)
            {
                var folderIds = new System.Collections.Generic.List<Guid> { _folder.FolderId };
                // ChildIds may be null, and then only the folder itself is matched.
                if (_folder.ChildIds != null)
                    folderIds.AddRange(_folder.ChildIds);

                PageSource.AddAdditionalFilter(new PageFilterItem(PropertyNames.Variable.FolderId, folderIds.ToList(), FilterConditionType.Contains, false));
            }
        }

        public sealed override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_VARIABLES_UNIVERSE");

        public System.Collections.Generic.IList<string> SupportedVariableTypes { get; private set; }

        public string SelectedVariableType
        {
            get => _selectedVariableType;
            set { _selectedVariableType = value; OnPropertyChanged(nameof(SelectedVariableType)); }
        }

        /// <summary>
        /// Keeps the current selection while it is still supported. If it is null or no longer
        /// listed, it becomes DINT when that type is listed, otherwise null. If the list itself is
        /// null, a non-null selection is kept.
        /// </summary>
        private void InitVariableTypes(object sender, EventArgs args)
        {
            SupportedVariableTypes = _variableTypeProvider.SupportedVariableTypes;

            OnPropertyChanged(nameof(SupportedVariableTypes));

            if (SelectedVariableType == null || (SupportedVariableTypes != null && SupportedVariableTypes.All(variableType => variableType != SelectedVariableType)))
            {
                SelectedVariableType = SupportedVariableTypes?.FirstOrDefault(v => v == VariableTypes.DINT.ToString());
            }
        }


        /// <summary>
        /// Property edits to these names need a grid refresh after the change.
        /// </summary>
        protected override string[] PropertyChangesRequireRefresh
        {
            get
            {
                return new[]
                {
                    PropertyNames.Variable.Name,
                    PropertyNames.Variable.Source,
                    PropertyNames.Variable.DeviceAddress,
                    PropertyNames.Variable.ScanRate,
                    PropertyNames.Variable.DataType,
                    PropertyNames.Variable.BaseAddress,
                    PropertyNames.Variable.DataSharing,
                    PropertyNames.Variable.IsArray,
                    PropertyNames.Variable.Dimension
                };
            }
        }

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is Variable;
        }

        protected override void Dispose(bool disposing)
        {
            // The selection subscription and the type-change and add-folder event handlers are
            // released.
            _selectionToken?.Dispose();
            _selectionToken = null;
            VariableToolBarViewModel.OnAddFolder -= VariableToolBarViewModel_OnAddFolder;
            _variableTypeProvider.VariableTypesModified -= InitVariableTypes;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Null arguments give false through the null-conditional comparison. Only Variable changes
        /// count here; folder-only changes do not.
        /// </summary>
        public override bool IsViewImpactedByChange([NotNull] ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            return objectModifiedEventArgs?.ObjectTypes.Any(x => x == ObjectType.Variable) == true;
        }

        protected sealed override IServiceBase GetService()
        {
            return Service;
        }

        /// <summary>
        /// Static and internal so other types can push variable commands.
        /// HandleApplicationLimitAsync wraps the call that hands the command and its progress
        /// options to the current context's undo stack.
        /// </summary>
        internal static async System.Threading.Tasks.Task ExecuteUndoableCommand(UndoCommand command, bool showProgress = false, string progressMessage = null)
        {
            await VariableUiHelper.HandleApplicationLimitAsync(async () =>
                                    await AppContextProvider.CurrentContext.AddToUndoStack(command, showProgress, progressMessage).ConfigureAwait(true)
                                    ).ConfigureAwait(true);
        }

        protected override bool CanAdd(object context)
        {
            return true;
        }

        /// <summary>
        /// A string context, such as a type picked from a menu, becomes the selected type before
        /// the item is built. Any other context uses the current SelectedVariableType. The command
        /// selects the new row after adding it.
        /// </summary>
        protected override async void OnAdd(object context)
        {
            if (context is string variableType)
            {
                SelectedVariableType = variableType;
            }

            var itemToAdd = CreateNewItemToAdd();

            string progressMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "BTN_ADD_LABEL");
            await ExecuteUndoableCommand(new VariablePasteCommand(Service, new[] { itemToAdd }, new VariableBackupData(Service, null, false), _folder, UndoableAction.Add, updateSelectionAfterAdd: true),
                showProgress: true, progressMessage).ConfigureAwait(true);
        }

        /// <summary>
        /// The new variable starts with an empty name, the selected type, the open folder (null in
        /// the all-variables view) and the default initial value for that type. A factory result
        /// that is not a Variable throws.
        /// </summary>
        protected override Variable CreateNewItemToAdd()
        {
            var newItem = _propertyObjectFactory.CreatePropertyObject(ObjectType.Variable) as Variable;
            if (newItem == null)
            {
                throw new InvalidOperationException("Unable to create property object : Variable");
            }

            newItem.Name = string.Empty;
            newItem.DataType = SelectedVariableType;
            newItem.FolderId = _folder?.FolderId;
            newItem.InitialValue = VariableHelper.GetDefaultInitialValue(SelectedVariableType);

            return newItem;
        }

        private VariableFolder CreateNewFolderToAdd()
        {
            var newItem = _propertyObjectFactory.CreatePropertyObject(ObjectType.VariableFolder) as VariableFolder;
            if (newItem == null)
            {
                throw new InvalidOperationException("Unable to create property object : VariableFolder");
            }
            newItem.Name = string.Empty;

            return newItem;
        }

        /// <summary>
        /// Adapter that gives the parameterless check the object-argument signature DelegateCommand
        /// needs.
        /// </summary>
        private bool IsAnyItemSelected(object arg)
        {
            return IsAnyItemSelected();
        }

        /// <summary>
        /// Delete and copy are allowed only while the cached flag says at least one root variable
        /// is selected.
        /// </summary>
        public override bool CanDelete()
        {
            return _isAnyParentItemsSelected;
        }

        /// <summary>
        /// Toolbar flags are recomputed before the base class handles the selection change.
        /// </summary>
        protected override async System.Threading.Tasks.Task SelectedItemsChangedAsync(ThemesShared.Controls.RangeCollection selectedItems)
        {
            await InvalidateToolBarButtons().ConfigureAwait(true);
            await base.SelectedItemsChangedAsync(selectedItems).ConfigureAwait(true);
        }

        /// <summary>
        /// With no selection or no open store, both flags are cleared. Otherwise root ids come from
        /// the loaded grid rows, with the service as fallback, and duplicate is allowed only when
        /// none of them is a symbol variable. Global and local commands are re-evaluated at the end
        /// in every case.
        /// </summary>
        private async System.Threading.Tasks.Task InvalidateToolBarButtons()
        {
            if (SelectedRanges == null || SelectedRanges.Count == 0 || !IsStoreOpened())
            {
                _isAnyParentItemsSelected = _canDuplicate = false;
            }
            else
            {
                var parentIds = GetParentIdsFromDataGrid();

                //Long press Ctrl + A on 30K dataset, parent IDs not loaded. For this scenario we are requesting to service.
                if (parentIds.Count == 0)
                {
                    var ids = await Service.GetIdsByRangeAsync<Variable>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges)).ConfigureAwait(true);
                    parentIds = ids;
                }

                _isAnyParentItemsSelected = parentIds.Any();
                _canDuplicate = false;
                // The store is checked again because it may have closed during the awaited service
                // call above.
                if (parentIds.Any() && IsStoreOpened())
                {
                    var duplicateVarCount = await Service.GetCountAsync<Variable>(x => parentIds.Contains(x.UniqueId) && x.IsSymbolVariable, GetCountOptions.Optimized()).ConfigureAwait(true);
                    _canDuplicate = duplicateVarCount <= 0;
                }

            }
            AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
            InvalidateCommands();
        }

        /// <summary>
        /// Collects the ids of selected root variables only, skipping rows whose variable has a
        /// ParentId. If any selected index has no loaded GridViewItem, an empty array is returned
        /// at once, which makes the caller ask the service instead. For example, selected rows
        /// root, child, root give two ids.
        /// </summary>
        private IList<Guid> GetParentIdsFromDataGrid()
        {
            var parentIds = new System.Collections.Generic.List<Guid>();
            foreach (var selectedIndex in SelectedRanges.Enumerate())
            {
                var gridItem = GetItemByIndex(selectedIndex) as GridViewItem;
                if (gridItem == null)
                    return Array.Empty<Guid>();
                if (gridItem.GetItem() is Variable variable)
                {
                    if (variable.ParentId == null)
                    {
                        parentIds.Add(gridItem.UniqueId);
                    }
                }
            }
            return parentIds;
        }

        /// <summary>
        /// Resets the cached flags, the type and the folder directly through their fields, so no
        /// property-change notifications are raised.
        /// </summary>
        protected override void OnProjectClosedOverride()
        {
            _isAnyParentItemsSelected = false;
            _canDuplicate = false;
            _selectedVariableType = null;
            _isSymbolFolderView = false;

            _folder = null;
        }

        /// <summary>
        /// Nothing happens when the selected range resolves to no ids. For a single id, its name is
        /// looked up and passed to the delete command; if that lookup finds nothing, the delete is
        /// abandoned. The progress label depends on whether the action is a cut or a delete.
        /// </summary>
        public override async System.Threading.Tasks.Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var ids = await Service.GetIdsByRangeAsync<Variable>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges),
                                        cancellationToken: cancellationToken).ConfigureAwait(true);

            string poutParameterName = null;
            if (!ids.Any())
            {
                return;
            }

            if (ids.Count == 1)
            {
                var id = ids[0];
                var nameIdPair = await Service.GetNamesAndIdsAsync<Variable>(x => x.UniqueId == id, cancellationToken).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(true);
                if (nameIdPair == null)
                {
                    return;
                }
                poutParameterName = nameIdPair.Name;
            }

            string progressMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization",
                undoableAction == UndoableAction.Cut ? "BTN_CUT_LABEL" : "BTN_DELETE_LABEL");

            await ExecuteUndoableCommand(new VariableDeleteCommand(Service, new VariableBackupData(Service, ids, false), poutParameterName, _folder, undoableAction),
                    showProgress: true, progressMessage).ConfigureAwait(true);
        }

        [SuppressMessage("Microsoft.Design", "CA1502: AvoidExcessiveComplexity", Justification = "Complexity is due to the type(s) being operated on.")]
        private UndoCommand GetPatchCommand(ApplyPatchParams setValueParams)
        {
            // Each property name picks how the patch is built. Some properties patch several
            // related properties together, some use a backup-based command, and others use a
            // patch-based command tied to the open folder.
            UndoCommand patchCommand = null;

            var pathInfos = new List<PatchInfo>();

            switch (setValueParams.PropertyFullName)
            {
                // Turning IsArray on or off also sets Dimension for each object.
                case PropertyNames.Variable.IsArray:
                    patchCommand = CreateArrayValueUpdateCommand(setValueParams, pathInfos);
                    break;

                case PropertyNames.Variable.InputRange:
                    patchCommand = CreateInputRangeValueUpdateCommand(setValueParams, pathInfos);
                    break;

                case PropertyNames.Variable.BaseAddress:
                case PropertyNames.Variable.DeviceAddress:
                case PropertyNames.Variable.Dimension:
                    patchCommand = CreateUpdateByBackupCommand(setValueParams, CreatePatchInfoList(setValueParams));
                    break;

                case PropertyNames.Variable.ScanRate:
                // ScanRate and Value edits need the first object's parent id. When it has none,
                // the switch exits with a null command.
                case PropertyNames.Variable.Value:
#pragma warning disable CA1508
                    // warning CA1508: '_folder' is always 'null'.Remove the unnecessary null check.
                    var parentId = setValueParams.Objects[0].ParentIds?.FirstOrDefault();
                    if (parentId == null)
                        break;

                    patchCommand = new VariableUpdateByPatchCommand(setValueParams.Objects[0].Name, setValueParams.PropertyFullName,
                        Service, GetPatchFactory(), CreatePatchInfoList(setValueParams), _folder, parentId);
#pragma warning restore CA1508
                    break;

                case PropertyNames.Variable.DataType:
                    // A DataType change also resets the initial value and the size for each
                    // variable, through CreateDataTypePatch.
                    pathInfos.AddRange(setValueParams.Objects.Select(model => PatchInfo.Create(model, CreateDataTypePatch((Variable)model, setValueParams.GetValue(model.UniqueId)))));
                    patchCommand = CreateUpdateByBackupCommand(setValueParams, pathInfos);
                    break;

                case PropertyNames.Variable.Source:
                    patchCommand = CreateSourceValueUpdateCommand(setValueParams, pathInfos);
                    break;

                default:
                    patchCommand = new VariableUpdateByPatchCommand(setValueParams.Objects[0].Name, setValueParams.PropertyFullName,
                        Service, GetPatchFactory(), CreatePatchInfoList(setValueParams), _folder);
                    break;
            }

            return patchCommand;
        }

        /// <summary>
        /// Builds one PatchInfo per object holding only the edited property. The value goes through
        /// GetBindingValueOrValue, so ScanRate and Source text become binding values.
        /// </summary>
        private static IList<PatchInfo> CreatePatchInfoList(ApplyPatchParams setValueParams)
        {
            return setValueParams.Objects.Select(model => new
            {
                model,
                patchProps = new List<PatchPropertyInfo> { PatchPropertyInfo.Create(model, setValueParams.PropertyFullName, GetBindingValueOrValue(setValueParams.PropertyFullName, setValueParams.GetValue(model.UniqueId))) }
            })
                .Select(a => PatchInfo.Create(a.model, a.patchProps)).ToList();
        }

        /// <summary>
        /// Each object gets its IsArray value plus Dimension: DefaultDimension when the value is
        /// true, null when false. The value must be a bool for the cast to succeed.
        /// </summary>
        private UndoCommand CreateArrayValueUpdateCommand(ApplyPatchParams setValueParams, IList<PatchInfo> pathInfos)
        {
            pathInfos.AddRange(setValueParams.Objects.Select(model => new
            {
                model,
                patchProps = new List<PatchPropertyInfo> { PatchPropertyInfo.Create(model, setValueParams.PropertyFullName, setValueParams.GetValue(model.UniqueId)),
                    PatchPropertyInfo.Create(model, PropertyNames.Variable.Dimension, (bool)setValueParams.GetValue(model.UniqueId) ? DefaultDimension : null) }
            })
                .Select(a => PatchInfo.Create(a.model, a.patchProps)));

            return CreateUpdateByBackupCommand(setValueParams, pathInfos);

        }
        /// <summary>
        /// Min and Max are patched along with InputRange. When the first object has no ParentIds,
        /// no command is built and null is returned.
        /// </summary>
        private UndoCommand CreateInputRangeValueUpdateCommand(ApplyPatchParams setValueParams, IList<PatchInfo> pathInfos)
        {
            UndoCommand patchCommand = null;
            pathInfos.AddRange(setValueParams.Objects.Select(model => PatchInfo.Create(model, CreateInputRangePatch((Variable)model, setValueParams.GetValue(model.UniqueId)))));
            if (setValueParams.Objects[0].ParentIds != null)
            {
#pragma warning disable CA1508
                // warning CA1508: '_folder' is always 'null'.Remove the unnecessary null check.
                patchCommand = new VariableUpdateByPatchCommand(setValueParams.Objects[0].Name, setValueParams.PropertyFullName,
                Service, GetPatchFactory(), pathInfos, _folder, setValueParams.Objects[0].ParentIds.FirstOrDefault());
#pragma warning restore CA1508
            }

            return patchCommand;
        }

        /// <summary>
        /// Walks each edited variable. A variable is skipped when its existing binding text equals
        /// the new one under ordinal comparison. For example, changing Source from Internal to a
        /// device binding while ScanRate holds a plain value also writes a DefaultScanRate binding
        /// to ScanRate, clears DeviceAddress and resets InitialValue.
        /// </summary>
        private UndoCommand CreateSourceValueUpdateCommand(ApplyPatchParams setValueParams, IList<PatchInfo> pathInfos)
        {
            foreach (Variable model in setValueParams.Objects)
            {
                var bindingValueToSet = GetBindingValueOrValue(setValueParams.PropertyFullName, setValueParams.GetValue(model.UniqueId));
                var newBinding = bindingValueToSet as BindingValue;
                var existingBinding = model.Source as BindingValue;

                // When the new value is the plain "Internal" text, newBinding is null, so Equals
                // is false and the variable is still patched.
                if (existingBinding != null && existingBinding.BindingText.Equals(newBinding?.BindingText, StringComparison.Ordinal))
                {
                    continue;
                }

                var patchValueProperties = new List<PatchPropertyInfo> { PatchPropertyInfo.Create(model, setValueParams.PropertyFullName, bindingValueToSet) };

                var scanRateToUpdate = model.ScanRate;
                // A device-bound source needs a bound scan rate, so a plain scan rate is replaced
                // by the explicit DefaultScanRate binding.
                if (bindingValueToSet is BindingValue && !(scanRateToUpdate is BindingValue))
                {
                    scanRateToUpdate = new BindingValue(bindingType: BindingType.Explicit, bindingText: "DefaultScanRate",
                                                              bindingMode: BindingMode.OneWay);
                }

                // Switching back to Internal clears a bound scan rate. The ReferenceEquals test
                // below adds the ScanRate patch only when one of these two rules changed it.
                if (bindingValueToSet?.ToString() == "Internal" && model.ScanRate is BindingValue)
                    scanRateToUpdate = null;

                if (!ReferenceEquals(model.ScanRate, scanRateToUpdate))
                    patchValueProperties.Add(PatchPropertyInfo.Create(model, PropertyNames.Variable.ScanRate, scanRateToUpdate));

                patchValueProperties.Add(PatchPropertyInfo.Create(model, PropertyNames.Variable.DeviceAddress, null));
                var initialvalue = VariableHelper.GetDefaultInitialValue(model.DataType);
                patchValueProperties.Add(PatchPropertyInfo.Create(model, PropertyNames.Variable.InitialValue, initialvalue));

                pathInfos.Add(PatchInfo.Create(model, patchValueProperties));
            }

            return CreateUpdateByBackupCommand(setValueParams, pathInfos);
        }

        /// <summary>
        /// Joins folder and name with a dot when a folder name is present, for example FolderName
        /// "Motors" and Name "Speed" give "Motors.Speed". Otherwise the bare name is returned.
        /// </summary>
        private static string GetFullName(Variable variable)
        {
            if (variable == null) { return null; }

            return string.IsNullOrEmpty(variable.FolderName) ? variable.Name : variable.FolderName + "." + variable.Name;
        }

        /// <summary>
        /// The backup covers every edited object's id, so the backup-based command has data for all
        /// of them.
        /// </summary>
        private VariableUpdateByBackupCommand CreateUpdateByBackupCommand(ApplyPatchParams setValueParams, IList<PatchInfo> patchInfos)
        {
            var backupData = new VariableBackupData(Service, setValueParams.Objects.Select(x => x.UniqueId).ToList(), false);
            return new VariableUpdateByBackupCommand(setValueParams, GetPatchFactory(), patchInfos, Service, backupData, _folder, _propertyDefinitionStore);
        }

        /// <summary>
        /// The new type also sets the default initial value for that type and a Size: 32 for
        /// STRING, 5 for WSTRING, and 0 for every other type.
        /// </summary>
        private static IList<PatchPropertyInfo> CreateDataTypePatch(Variable model, object newDataTypeValue)
        {
            var patch = new List<PatchPropertyInfo>
            {
                PatchPropertyInfo.Create(model, PropertyNames.Variable.DataType, newDataTypeValue),
                PatchPropertyInfo.Create(model, PropertyNames.Variable.InitialValue, VariableHelper.GetDefaultInitialValue(newDataTypeValue.ToString()))
            };

            if (newDataTypeValue.ToString() == VariableTypes.STRING.ToString())
            {
                patch.Add(PatchPropertyInfo.Create(model, PropertyNames.Variable.Size, 32));
            }
            else if (newDataTypeValue.ToString() == VariableTypes.WSTRING.ToString())
            {
                patch.Add(PatchPropertyInfo.Create(model, PropertyNames.Variable.Size, 5));
            }
            else
            {
                patch.Add(PatchPropertyInfo.Create(model, PropertyNames.Variable.Size, 0));
            }

            return patch;
        }

        /// <summary>
        /// When InputRange turns on and DataType parses as a VariableTypes value, Min and Max get
        /// that type's limits. Turning it off, or an unparsed type, writes null to both.
        /// </summary>
        private static IList<PatchPropertyInfo> CreateInputRangePatch(Variable model, object inputRangeVal)
        {
            var patch = new List<PatchPropertyInfo>
            {
                PatchPropertyInfo.Create(model, PropertyNames.Variable.InputRange, inputRangeVal)
            };

            object minValue = null;
            object maxValue = null;
            VariableTypes variableType = default;
            if ((bool)inputRangeVal && model.DataType.TryParseToEnum<VariableTypes>(out variableType))
            {
                minValue = VariableHelper.GetMinValue(variableType);
                maxValue = VariableHelper.GetMaxValue(variableType);
            }

            patch.Add(PatchPropertyInfo.Create(model, PropertyNames.Variable.Min, minValue));
            patch.Add(PatchPropertyInfo.Create(model, PropertyNames.Variable.Max, maxValue));

            return patch;
        }
        /// <summary>
        /// Looked up from the domain service provider on every call, not stored in a field.
        /// </summary>
        private IPatchFactory GetPatchFactory()
        {
            return _domainServiceProvider.GetService<IPatchFactory>();
        }

        public override bool CanCopy()
        {
            return _isAnyParentItemsSelected;
        }

        /// <summary>
        /// The backup lists the selected ids. Defined bindings of type Variable are gathered from
        /// every bound property of each selected variable and handed, with the backup, to
        /// CreateManifoldBackupData. Its file data is bundled with the backup into
        /// ManifoldBackupData.
        /// </summary>
        public override async System.Threading.Tasks.Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var selectedIds = await Service.GetIdsByRangeAsync<Variable>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges),
                cancellationToken: cancellationToken).ConfigureAwait(true);

            var bkpData = new VariableBackupData(Service, selectedIds, true)
            {
                Metadata = new Dictionary<string, string>()
            };

            var globalBindings = new List<BindingValue>();
            await (Service.GetByIdsAsync<Variable>(selectedIds, cancellationToken: cancellationToken)).ForEachAsync(x =>
            {
                var bindingsToCheck = x.EnumerateAllBoundProperties().Select(y => y.Item2).ToList();
                if (bindingsToCheck.Any())
                {
                    globalBindings.AddRange(bindingsToCheck.Where(y => y.BindingType == BindingType.Variable && !y.IsUndefined));
                }
            }, cancellationToken: cancellationToken).ConfigureAwait(true);


            var manifoldFilesData = await CopyPasteWithBindingHelper.CreateManifoldBackupData(bkpData, null, globalBindings, Service, null, cancellationToken).ConfigureAwait(true);

            return new ManifoldBackupData(bkpData, manifoldFilesData);
        }

        /// <summary>
        /// Accepts clipboard data of Variable or Folder type, and never while a symbol folder is
        /// shown.
        /// </summary>
        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            return clipboardInfo?.ClipboardData != null &&
                   (clipboardInfo.ClipboardData.ObjectType == ObjectType.Variable || clipboardInfo.ClipboardData.ObjectType == ObjectType.Folder)
                   && !IsSymbolFolderView;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return true;
        }

        /// <summary>
        /// Clipboard variables are read and reset for the open folder. Extra variables and folders
        /// come from the manifold files. When there are extras, a dialog asks how to paste;
        /// cancelling stops everything, and choosing bindings pastes the combined set through
        /// BindingCopyPasteCommand. Otherwise only the clipboard variables are pasted plainly.
        /// </summary>
        public override async System.Threading.Tasks.Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            if (clipboardInfo == null)
            {
                return;
            }
            var variables = await _propertyObjectSerializer.DeserializeAllNonBlockingAsync<Variable>(clipboardInfo.ClipboardFilePath,
                    new PropertyObjectDeserializationOptions { ChangeType = true, TypeName = ObjectType.Variable.ToString(), UseSameOptionsForChildren = true }).ToListAsync(cancellationToken).ConfigureAwait(true);

            if (!variables.Any())
            {
                return;
            }
            PrepareForPaste(variables, pastToCurrentFolder: true);
            var combinedVarModels = new VariableCopyPasteInfo();
            var combinedFolderModels = new FolderCopyPasteInfo();

            // Only Variable and VariableFolder manifold entries are read. If a type appears more
            // than once, a later entry replaces the earlier result.
            foreach (var patchInfo in clipboardInfo.ManifoldClipboardFilePaths)
            {
                switch (patchInfo.Key)
                {
                    case ObjectType.Variable:
                        combinedVarModels = await CopyPasteWithBindingHelper.GetVariableToCreate(patchInfo.Value, _propertyObjectSerializer, Service, cancellationToken).ConfigureAwait(true);
                        break;
                    case ObjectType.VariableFolder:
                        combinedFolderModels = await CopyPasteWithBindingHelper.GetVariableFolderToCreate(
                            patchInfo.Value, _propertyObjectSerializer, Service, cancellationToken).ConfigureAwait(true);
                        break;
                }
            }
            var folderPostMappingInfo = CopyPasteWithBindingHelper.UpdateFolderAndVariableToCreate(combinedVarModels.VariablesWithFolder, combinedFolderModels.NewFoldersToCreate, combinedFolderModels.ExistingFolderMapping);
            combinedVarModels.Variables.AddRange(folderPostMappingInfo.FolderVariables);
            // The dialog lists names from the manifold variables plus those added by the folder
            // mapping.
            var variableNames = combinedVarModels.Names.Union(folderPostMappingInfo.VariablesNamesToAdd);

            if (combinedVarModels.Variables.Any() || combinedFolderModels.NewFoldersToCreate.Any())
            {
                var paramRequestContext = new CopyPasteBindingsDialogManager().ShowDialog(variableNames) as CopyPasteBindingsDailogContext;
                // A null context or a result other than true ends the paste with nothing written.
                if (!(paramRequestContext?.DialogResult ?? false))
                {
                    return;
                }

                if (paramRequestContext.PasteWithBindings)
                {
                    // Union keeps the first element of each name-and-folder match, so clipboard
                    // variables win over manifold variables with the same name in the same folder.
                    var combinedVariableModels = variables.Union(combinedVarModels.Variables, new VariableNameFolderIdComparer()).ToList();
                    CopyPasteWithBindingHelper.UpdateBindings(combinedFolderModels.RenamedFolderNames, combinedVariableModels);

                    await ExecuteUndoableCommand(new BindingCopyPasteCommand(Service, StoreInfo,
                        combinedVariableModels,
                        new VariableBackupData(Service, combinedVariableModels.Select(s => s.UniqueId).ToList(), false), combinedFolderModels.NewFoldersToCreate)

                        ).ConfigureAwait(true);

                    return;
                }
            }

            var progressMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "PASTE");
            await ExecuteUndoableCommand(new VariablePasteCommand(Service, variables, new VariableBackupData(Service, null, false), _folder, UndoableAction.Paste, updateSelectionAfterAdd: false),
                            showProgress: true, progressMessage).ConfigureAwait(true);

        }


        /// <summary>
        /// Used by Duplicate with pastToCurrentFolder false, so duplicated variables keep the
        /// folder ids they came with.
        /// </summary>
        private System.Threading.Tasks.Task PasteAsync(IList<Variable> variables, bool pastToCurrentFolder,
                                   bool showProgress = false, string progressMessage = null)
        {
            PrepareForPaste(variables, pastToCurrentFolder);

            return ExecuteUndoableCommand(new VariablePasteCommand(Service, variables, new VariableBackupData(Service, null, false), _folder, UndoableAction.Paste, updateSelectionAfterAdd: false),
                            showProgress, progressMessage);
        }

        /// <summary>
        /// Clears UniqueId to Guid.Empty and Order to 0 and unmarks symbol variables, so every
        /// pasted item counts as new. Property-binding values fall back to their FallbackValue.
        /// Children are handled recursively and, when pasting into the current folder, also get its
        /// id.
        /// </summary>
        private void PrepareForPaste(ICollection<Variable> variables, bool pastToCurrentFolder)
        {
            foreach (var model in variables)
            {
                model.UniqueId = Guid.Empty;
                model.Order = 0;
                model.IsSymbolVariable = false;

                if (pastToCurrentFolder)
                    model.FolderId = _folder?.FolderId;
                var bindingValueToSet = model.Value as BindingValue;
                if (bindingValueToSet?.BindingType == BindingType.PropertyBinding || bindingValueToSet?.BindingType == BindingType.PropertyBindingSource)
                {
                    model.Value = bindingValueToSet.FallbackValue;
                }

                if (model.Children.Count > 0)
                    PrepareForPaste(model.Children, pastToCurrentFolder);
            }
        }
        #endregion

        #region IDuplicate Members

        public bool CanDuplicate()
        {
            return _canDuplicate;
        }

        /// <summary>
        /// The dialog first gets a context built from the selected range. Its commit callback
        /// pastes the context's VariablesToCreate without moving them to the open folder. The
        /// dialog is never shown when the pre-check fails.
        /// </summary>
        public async System.Threading.Tasks.Task Duplicate(CancellationToken cancellationToken = default)
        {
            if (!await CanContinueDuplicateAsync(cancellationToken).ConfigureAwait(true)) return;

            var duplicateDialogManager = new DuplicateDialogManager();
            await duplicateDialogManager.ShowDuplicateDialog(
                DuplicateHelper.GetDialogOption(),
                DuplicateHelper.GetDuplicatePageViews(),
#pragma warning disable UseAsyncSuffix // Name the method with '-Async' as a suffix
                async () =>
                {
                    return await DuplicateHelper.CreateContextAsync(Service,
                        PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), StoreInfo, cancellationToken).ConfigureAwait(true);
                },
                context =>
                {
                    return PasteAsync(context.VariablesToCreate.ToArray(), pastToCurrentFolder: false, showProgress: true, progressMessage:
                        VariableUiHelper.GetLocalizedText("DLG_TEXT_DUPLICATE_PROGRESS", "Bellero.Variable.Localization"));
                }
#pragma warning restore UseAsyncSuffix // Name the method with '-Async' as a suffix
                ).ConfigureAwait(true);
        }

        /// <summary>
        /// Counts the non-array root variables of a primitive type (any mapper key except NONE)
        /// plus every descendant of any selected root. More than 10000 stops with an error. If
        /// validation data references any selected root or descendant, the user must press OK to go
        /// on.
        /// </summary>
        private async Task<bool> CanContinueDuplicateAsync(CancellationToken cancellationToken)
        {
            var selectedIds = await Service.GetIdsByRangeAsync<Variable>(PageSource.GetPageRequest(), ConvertToDomainObject(SelectedRanges), false, CancellationToken.None).ConfigureAwait(true);

            var primitiveTypes = Bellero.Utilities.VariableDataTypeMapper.Mapper.Keys.Where(k => k != "NONE").ToList();
            var variableToDup = await Service
                           .GetByFilterAsync<Variable, Guid>(v => v.ParentId == null && !v.IsArray && selectedIds.Contains(v.UniqueId) && primitiveTypes.Contains(v.DataType),
                            v => v.UniqueId, cancellationToken).ToHashSetAsync(cancellationToken).ConfigureAwait(true);

            var childs = await Service.GetByFilterAsync<Variable, Guid>(v => v.RootParentId != null && selectedIds.Contains(v.RootParentId.Value), v => v.UniqueId, cancellationToken).ToHashSetAsync(cancellationToken).ConfigureAwait(true);

            variableToDup.AddRange(childs);
            // For example, a single array root with 20000 descendants passes the primitive filter
            // with nothing, but its descendants alone push the count past 10000.
            if (variableToDup.Count > 10000)
            {
                string lclError = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_ERROR");
                string lclInvalidMaxcount = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_DUPLICATE_MAX_LIMIT_VARIABLE");

                ApplicationService.MessageDialogService.ShowMessageDialog(new MessageDialogInfo
                {
                    Caption = lclInvalidMaxcount,
                    Title = lclError,
                    Image = MessageDialogImage.Error,
                    DialogButtons = MessageDialogButtonGroup.Ok,
                    DefaultButton = MessageDialogResult.Ok,
                });

                return false;
            }

            // Unlike the count above, the usage check takes every selected root, whatever its type
            // or array state.
            var allVariableIds = await Service.GetByFilterAsync<Variable, Guid>(v => v.ParentId == null && selectedIds.Contains(v.UniqueId),
                            v => v.UniqueId, cancellationToken).ToHashSetAsync(cancellationToken).ConfigureAwait(true);

            allVariableIds.AddRange(childs);

            var usageCount = await _validationDataProvider.GetCountAsync(v => allVariableIds.Contains(v.ObjectUniqueId.Value), StoreInfo, cancellationToken).ConfigureAwait(true);

            if (usageCount > 0)
            {
                var lclWarning = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_DUPLICATE_EXISTING_ERROR_TITLE");
                var lclWarningCaption = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_DUPLICATE_EXISTING_ERROR_CAPTION");

                // Any answer other than OK stops the duplicate, so OK is the choice that
                // continues despite existing usages.
                if (ApplicationService.MessageDialogService.ShowMessageDialog(new MessageDialogInfo
                {
                    Caption = lclWarningCaption,
                    Title = lclWarning,
                    Image = MessageDialogImage.Error,
                    DialogButtons = MessageDialogButtonGroup.OkCancel,
                    DefaultButton = MessageDialogResult.Cancel,
                }) != MessageDialogResult.Ok)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// The base call starts at once, and the local async function then edits its result: the
        /// description row is hidden, and Name is editable only when the first selected object is a
        /// root variable.
        /// </summary>
        protected override Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(IList<PropertyObject> selectedObjects)
        {
            return ContinueAfterBaseWorkAsync(base.PrepareSelectedObjectArgsAsync(selectedObjects));
            async Task<SelectedObjectArgs> ContinueAfterBaseWorkAsync(Task<SelectedObjectArgs> task)
            {
                var selectedObjectArgs = await task.ConfigureAwait(true);
                selectedObjectArgs.PropertyDisplayOptions.ShowDescriptionProperty = false;

                selectedObjectArgs.PropertyDisplayOptions.IsNamePropertyEditable = selectedObjects?.FirstOrDefault() is Variable variable && variable.ParentId == null;

                return selectedObjectArgs;
            }
        }

        /// <summary>
        /// Only ApplyPatchParams produce a command. Other patch parameters yield a null command.
        /// </summary>
        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            if (patchParams is ApplyPatchParams setValueParams)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }

            return Task.FromResult<UndoCommand>(null);
        }

        /// <summary>
        /// For a variable, a command is built only if it still exists in the store. Application
        /// objects get the value set directly, with no undo command. Every other path returns null.
        /// </summary>
        private async System.Threading.Tasks.Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            var selectedObject = setValueParams.Objects[0];
            var propertyName = setValueParams.PropertyFullName;
            var patchValue = setValueParams.GetValue(selectedObject.UniqueId);
            if (selectedObject is Variable variable)
            {

                var isAny = await Service.GetByFilterAsync<Variable, Guid?>(x => x.UniqueId == variable.UniqueId,
                    x => x.UniqueId, cancellationToken: CancellationToken.None).AnyAsync(cancellationToken: CancellationToken.None).ConfigureAwait(true);
                if (!isAny)
                    return null;
                return await VariableSetValue(setValueParams).ConfigureAwait(true);
            }
            else if (selectedObject.Type == ObjectType.Application)
            {
                selectedObject.SetValue(propertyName, patchValue);
            }
            return null;
        }

        /// <summary>
        /// ScanRate text becomes an explicit one-way binding, for example 500 becomes an Explicit
        /// binding with text "500", while empty text and existing bindings pass through. Source
        /// becomes a VariableDevice binding carrying its text, except the plain "Internal" text,
        /// which stays as it is.
        /// </summary>
        private static object GetBindingValueOrValue(string propertyName, object value)
        {
            switch (propertyName)
            {
                case PropertyNames.Variable.ScanRate:
                    return string.IsNullOrEmpty(value?.ToString()) || value is BindingValue ? value : GetSpecificBindingValue(BindingType.Explicit, value);

                case PropertyNames.Variable.Source:
                    if (value?.ToString() == "Internal")
                    {
                        return value;
                    }

                    return GetSpecificBindingValue(BindingType.VariableDevice, value is BindingValue v ? v.BindingText : value?.ToString());
            }
            return value;
        }

        private static object GetSpecificBindingValue(BindingType bindingType, object value)
        {
            return new BindingValue(bindingType, value?.ToString(), bindingMode: BindingMode.OneWay);
        }

        /// <summary>
        /// Only the first object's value is converted and validated. A failed validation returns a
        /// null command, so no change is made.
        /// </summary>
        private Task<UndoCommand> VariableSetValue(ApplyPatchParams setValueParams)
        {
            var value = GetBindingValueOrValue(setValueParams.PropertyFullName, setValueParams.GetValue(setValueParams.Objects[0].UniqueId));
            if (!ValidateSetValue(setValueParams.PropertyFullName, value))
                return Task.FromResult<UndoCommand>(null);

            return Task.FromResult(GetPatchCommand(setValueParams));
        }

        /// <summary>
        /// Dimension text is checked against the application's MaxArrayElements limit. Every other
        /// property passes.
        /// </summary>
        private bool ValidateSetValue(string propertyFullName, object value)
        {
            bool result;
            switch (propertyFullName)
            {
                case PropertyNames.Variable.Dimension:
                    result = VariableHelper.ValidateDimension(value.ToString(), _applicationLimits.MaxArrayElements, isForImport: false);
                    break;
                default:
                    result = true;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The null check sits outside the async part, so the exception is thrown when the method
        /// is called, not stored in the returned task.
        /// </summary>
        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null)
                throw new ArgumentNullException(nameof(objectInfo));
            return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
        }

        /// <summary>
        /// Ids are grouped by object type, and only the Variable group is fetched. Other types add
        /// nothing to the result.
        /// </summary>
        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var propertyObjects = new List<PropertyObject>();

            // Variable
            foreach (var objectGroup in objectInfo.GroupBy(o => o.Type))
            {
                var uniqueIds = objectGroup.Select(g => g.UniqueId).ToList();

                switch (objectGroup.Key)
                {
                    case ObjectType.Variable:
                        await propertyObjects.AddRangeAsync(Service.GetByIdsAsync<Variable>(uniqueIds, cancellationToken: cancellationToken)).ConfigureAwait(true);
                        break;
                }
            }

            return propertyObjects;
        }

        public override IPropertyEditorProvider GetPropertyEditorProvider() => PropertyEditorProvider.Default<VariablePropertyEditorInfoProvider>();

        #region Collapse/Expand 

        private void ExecuteExpandAll(object arg)
        {
            // The returned task is not awaited. ExecuteExpandAllAsync runs up to its first await
            // before this handler returns.
            ExecuteExpandAllAsync();
        }

        /// <summary>
        /// Every parent id that has a child variable is marked expanded; the list may repeat a
        /// parent once per child. After that the row that was selected before is selected again
        /// with column -1.
        /// </summary>
        private async System.Threading.Tasks.Task ExecuteExpandAllAsync()
        {
            var selectedId = SelectedObjectId;
            var parentIds = await Service.GetByFilterAsync<Variable, Guid>(v => v.ParentId != null, v => v.ParentId.Value).ToListAsync().ConfigureAwait(true);

            PageSource.MarkItemsExpanded(parentIds, async () =>
            {
                if (selectedId.HasValue)
                {
                    await SelectRowByUniqueId(selectedId.Value, -1, false, null).ConfigureAwait(true);
                }
            }, false, true);
        }

        private void ExecuteCollapseAll(object arg)
        {
            Guid? selectedId = null;

            // Traverse to top most parent info
            if (GetSelectedGridViewItem() is VariableItem variableItem)
            {
                // The id passed on is the row's ParentId when it has one, otherwise its own
                // UniqueId. With no VariableItem selected, null is passed.
                var parentId = variableItem.ParentId;
                selectedId = parentId ?? variableItem.UniqueId;
            }

            MarkAllItemsCollapsed(selectedId);
        }

        #endregion


        public Task OnObjectModifiedAsync([NotNull] ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(objectModifiedEventArgs));
            }

            // Changes with no Variable or VariableFolder entries are ignored.
            if (!objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.VariableFolder) && !objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.Variable))
            {
                return Task.CompletedTask;  
            }

            // An unfocused view, or one behind an open binding selector dialog, reloads on any
            // variable or folder change. A focused view reloads only for the folder additions and
            // deletions below.
            if (_bindingSelectorDialog.IsDialogOpen || !IsFocusedView)
            {
                PageSource.RequestRefresh(postAction: null);
                return Task.CompletedTask;
            }

            // A deleted or added (as by a file import) folder changes which rows belong here, so the grid is
            // reloaded.
            if (objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Deleted)?.Any(c => c.ObjectType == ObjectType.VariableFolder) == true)
            {
                PageSource.RequestRefresh(postAction: null);
                return Task.CompletedTask;
            }

            if (objectModifiedEventArgs.ChangeInfo.GetChanges(ChangeType.Added)?.Any(c => c.ObjectType == ObjectType.VariableFolder) == true)
            {
                PageSource.RequestRefresh(postAction: null);
            }

            return Task.CompletedTask;

        }

        /// <summary>
        /// The null check throws when the method is called. The async work is in
        /// InitializeViewCoreAsync.
        /// </summary>
        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, [NotNull] NavigateToViewEventArgs arg, bool selectionRequired)
        {
            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }

            return InitializeViewCoreAsync(selectedExplorerItem, arg, selectionRequired);
        }

        /// <summary>
        /// A folder explorer item sets the symbol flag and the folder with its child ids. Any other
        /// item means the all-variables view. When the folder changes, selection is cleared and
        /// toolbar flags recomputed while _folder still holds the old value. The new folder is then
        /// applied and filters rebuilt, and navigation raised by undo skips the refresh.
        /// </summary>
        private async Task InitializeViewCoreAsync(ExplorerItemBase selectedExplorerItem, [NotNull] NavigateToViewEventArgs arg, bool selectionRequired)
        {
            IsSymbolFolderView = false;
            PendingSelectionId = null;
            FolderIdentifier newlySelectedFolder = null;
            if (selectedExplorerItem is VariableFolderExplorerItem explorerItem)
            {
                IsSymbolFolderView = explorerItem.IsSymbolFolder;
                newlySelectedFolder = new FolderIdentifier(explorerItem.FolderId, explorerItem.ChildIds);
            }

            if (_folder?.FolderId != newlySelectedFolder?.FolderId)
            {
                ClearSelectedItems();
                await InvalidateToolBarButtons().ConfigureAwait(true);
            }

            _folder = newlySelectedFolder;
            InitFilters();

            if (!arg.IsFromUndoCommand)
            {
                RefreshAndSelectItem(arg, selectionRequired);
            }

            InvalidateCommands();
        }

        /// <summary>
        /// The last object in the navigation list is the target. Its first parent is queued for
        /// expansion unless it is Guid.Empty, and it is kept as the pending selection. After
        /// refresh, its row is selected at the column of its property, but only when
        /// selectionRequired is true. With no usable target, the grid just refreshes.
        /// </summary>
        private void RefreshAndSelectItem(NavigateToViewEventArgs arg, bool selectionRequired)
        {
            var itemToSelect = arg.ObjectsToNavigate?.LastOrDefault();

            if (itemToSelect != null && itemToSelect.UniqueId != Guid.Empty)
            {
                var parentId = itemToSelect.ParentIds.FirstOrDefault();
                if (parentId != Guid.Empty)
                    PageSource.AddItemToExpand(parentId);
                PendingSelectionId = itemToSelect;

                PageSource.RequestRefresh(async () =>
                {
                    if (!selectionRequired)
                    {
                        return;
                    }

                    var columnIndex = BaseGrid.GetColumnIndex(itemToSelect.PropertyFullName);
                    await SelectRowByUniqueId(itemToSelect.UniqueId, columnIndex, false, itemToSelect.PropertyFullName).ConfigureAwait(true);
                });
            }
            else
            {
                PageSource.RequestRefresh(postAction: null);
            }
        }

        internal void Refresh()
        {
            // After the reload, RestoreGridSelection reapplies the current selected ranges.
            PageSource?.RequestRefresh(postAction: RestoreGridSelection);
        }

        /// <summary>
        /// Only the focused view reapplies its ranges, and it does so with ShouldFocus set to
        /// false.
        /// </summary>
        private void RestoreGridSelection()
        {
            if (IsFocusedView)
            {
                DataGridSelectionInfo = new SelectionInfo(SelectedRanges) { ShouldFocus = false };
            }
        }
    }
}
