/*
 * Drives an editable, paged grid in which each row is a language text and each loaded language
 * table supplies a column. On first navigation the tables are loaded into LanguageTables, search
 * filters are built from them, and the row source is refreshed before jumping to the requested
 * text. Adding, pasting, editing and deleting are not done directly: each builds an undo command
 * and hands it to the application undo stack through ExecuteUndoableCommandAsync. Store changes
 * are reported back through OnObjectModifiedAsync, which updates the table columns first and then
 * refreshes or patches the rows. State shared across these paths is LanguageTables, SearchText,
 * the PageSource filters and the _isImporting flag, which mutes change handling during an import.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.BindingManagement;
using Bellero.Core.Controls;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.DataVirtualization;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.ImportExport;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Core.ViewManagement;
using Bellero.Modules.LanguageTable.UndoRedo;
using Bellero.Modules.LanguageTable.Views;
using Bellero.Shared.Extensions;
using Bellero.ThemesShared.Controls;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Helpers;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.ImportExport;
using Domain.Core.LanguageManagement;
using Domain.Core.ProjectManagement;
using Domain.Core.PropertySystem;
using Domain.Core.ValidationSystem;
using Range = Bellero.ThemesShared.Controls.Range;
using RangeCollection = Bellero.ThemesShared.Controls.RangeCollection;

namespace Bellero.Modules.LanguageTable.ViewModels
{
    /// <summary>
    /// Grid rows are LanguageText models wrapped as LanguageTextItem; table selection (IsSelected
    /// on LanguageTableItem) and cell range selection are kept mutually exclusive by
    /// OnPropertyValueChanged and SelectedItemsChangedAsync.
    /// </summary>
    public sealed class LanguageTableViewModel : DataGridViewModelBaseWithStateSave<Domain.Core.LanguageManagement.LanguageText, ILanguageService>,
        ILanguageTableViewModel,
        IDocumentViewModel,
        IRequiresObjectModifiedNotification,
        IObjectEditable,
        ICutCopyPaste,
        IDelete
    {
        private readonly IPatchFactory _patchFactory;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly ILanguageService _service;
        private readonly IValidationDataProviderService _validationDataProviderService;
        private readonly IAppEnvService _appEnvService;
        /// <summary>
        /// Static cache shared by every instance; filled on the first read of Fonts and never
        /// reset.
        /// </summary>
        private static ICollection<EnumValueDefinition> _fonts;
        private readonly IBindingSelectorDialogManager _bindingSelectorDialog;
        /// <summary>
        /// Runs the reset of _isImporting after a delay of 600 at ContextIdle dispatcher priority,
        /// so change notifications that arrive just after an import returns are still ignored.
        /// </summary>
        private readonly DelayedMethodInvoker _delayedMethodInvoker = new DelayedMethodInvoker(600, DispatcherPriority.ContextIdle);
        /// <summary>
        /// Set at the start of Import and cleared only through the delayed invoker; while true,
        /// OnObjectModifiedAsync returns without doing anything.
        /// </summary>
        private bool _isImporting;
        /// <summary>
        /// Null until the first InitializeLanguageTableAsync and again after the view is closed;
        /// CanAddText, OnObjectModifiedAsync and InitializeViewImplAsync treat null as "tables not
        /// loaded".
        /// </summary>
        private ObservableCollection<LanguageTableItem> _languageTables;
        private string _searchText;

        public LanguageTableViewModel([NotNull] IUIServiceProvider uiServiceProvider, [NotNull] IServiceClientFactory serviceClientFactory)
            : base(uiServiceProvider)
        {
            if (serviceClientFactory == null)
            {
                throw new ArgumentNullException("serviceClientFactory");
            }

            if (uiServiceProvider == null)
            {
                throw new ArgumentNullException("uiServiceProvider");
            }

            // The language service is bound to this view's StoreInfo, so every read and command
            // built here targets that store.
            var domainServiceProvider = uiServiceProvider.Resolve<IDomainServiceProvider>();
            _bindingSelectorDialog = uiServiceProvider.Resolve<IBindingSelectorDialogManager>();
            _validationDataProviderService = domainServiceProvider.GetService<IValidationDataProviderService>();
            _service = serviceClientFactory.GetInstance<IServiceFactory>().GetService<ILanguageService>(StoreInfo);
            _patchFactory = domainServiceProvider.GetService<IPatchFactory>();
            // This field is resolved from the UI service provider rather than stored from the
            // constructor argument; it is what PageSource and GetTargetLangIdAsync use.
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
            _appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            // AddText and Export share CanAddText, so both stay disabled until at least one table
            // exists; RefreshView re-queries them whenever the table set changes.
            AddTableCommand = new DelegateCommand(x => AddTableAsync());
            AddTextCommand = new DelegateCommand(x => AddTextAsync(), CanAddText);
            ImportCommand = new DelegateCommand(Import);
            ExportCommand = new DelegateCommand(Export, CanExport);
            // The quality check tool is taken out of the global tools offered while this view is
            // active.
            if (ApplicableGlobalTools.Contains(GlobalView.QualityCheckView))
            {
                ApplicableGlobalTools.Remove(GlobalView.QualityCheckView);
            }

            ColumnSelector = new LanguageTableColumnSelectorDialogViewModel();
        }

        /// <summary>
        /// Lazily reads the "FontNameList" enum definition once and returns the same collection
        /// afterwards.
        /// </summary>
        public static ICollection<EnumValueDefinition> Fonts
        {
            get
            {
                if (_fonts != null)
                {
                    return _fonts;
                }

                // ReSharper disable once RedundantArgumentDefaultValue
                _fonts = UIServiceProvider.Instance.GetDomainService<IEnumDefinitionStore>().GetEnumDefinition("FontNameList").ValueDefinitions;
                return _fonts;
            }
        }

        public ObservableCollection<LanguageTableItem> LanguageTables
        {
            get => _languageTables;

            set => SetProperty(ref _languageTables, value);
        }

        /// <summary>
        /// Only a real change of the text rebuilds the per-table filters and asks the page source
        /// to reload; setting the same value does nothing.
        /// </summary>
        public string SearchText
        {
            get => _searchText;

            set
            {
                if (!SetProperty(ref _searchText, value))
                {
                    return;
                }

                RefreshAdditionalFilters();
                PageSource.RequestRefresh();
            }
        }

        public DelegateCommand AddTextCommand { get; set; }

        public DelegateCommand AddTableCommand { get; }

        public DelegateCommand ExportCommand { get; }

        public DelegateCommand ImportCommand { get; }

        public override bool SupportsPropertyUpdateThroughPi => false;

        public override string DisplayName => GetLocalizationText("TAB_LANGUAGETABLE_TITLE");

        public ColumnSelectorDialogViewModel ColumnSelector { get; }

        /// <summary>
        /// Both arguments are checked eagerly so a null throws at the call rather than inside the
        /// returned task.
        /// </summary>
        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            if (selectedExplorerItem == null)
            {
                throw new ArgumentNullException(nameof(selectedExplorerItem));
            }

            if (arg == null)
            {
                throw new ArgumentNullException(nameof(arg));
            }

            return InitializeViewImplAsync(arg);
        }

        private async Task InitializeViewImplAsync(NavigateToViewEventArgs arg)
        {
            // Remembered so the selection can be applied after loading; it stays null when the
            // navigation carries no LanguageText object.
            PendingSelectionId = arg.ObjectsToNavigate.FirstOrDefault(x => x.ObjectType == ObjectType.LanguageText);
            // On first navigation the jump is passed as a callback so it runs only after the
            // tables exist and the rows have been refreshed; later navigations jump straight away.
            if (LanguageTables == null)
            {
                await InitializeLanguageTableAsync(() => JumpToObject(arg)).ConfigureAwait(true);
            }
            else
            {
                await JumpToObject(arg).ConfigureAwait(true);
            }
        }

        private async Task JumpToObject(NavigateToViewEventArgs navigationParameter)
        {
            // Navigation without a language text, or with an empty id, leaves the selection
            // unchanged.
            var navigationObject = navigationParameter.ObjectsToNavigate.FirstOrDefault(x => x.ObjectType == ObjectType.LanguageText);

            if (navigationObject == null || navigationObject.UniqueId == Guid.Empty)
            {
                return;
            }

            // PropertyFullName is read as the id of the target table; Guid.Parse throws if it is
            // not a Guid string.
            var tableId = Guid.Parse(navigationObject.PropertyFullName);
            var selectedTableIndex = LanguageTables.IndexOf(x => x.UniqueId == tableId);
            var rowIndex = await PageSource.GetIndexByIdAsync(navigationObject.UniqueId).ConfigureAwait(true);
            
            // A null index means the text is not in the current filtered page set, and then no
            // selection is made.
            if (rowIndex != null)
            {
                // The column index is the table's position in LanguageTables plus one, so the
                // first table maps to column 1; editing is enabled on the selected cell.
                DataGridSelectionInfo = new SelectionInfo(rowIndex.Value)
                                        {
                                            ColIndex = selectedTableIndex + 1,
                                            EditEnable = true
                                        };
            }
        }

        protected override void OnInitialize()
        {
            // Rows from the service are turned into LanguageTextItem by CreateLanguageText; UseOr
            // makes the per-table search filters combine so a row matches when any language column
            // matches.
            PageSource = new ItemsSourceProvider<Domain.Core.LanguageManagement.LanguageText, ILanguageService>(
                StoreInfo, 
                _serviceClientFactory, 
                _appEnvService, 
                CreateLanguageText)
                         {
                             UseOr = true
                         };
            base.OnInitialize();
        }

        protected override void OnDeactivate(bool close)
        {
            // Dropping the tables on close forces InitializeViewImplAsync to reload them from the
            // store next time the view opens.
            if (close)
            {
                LanguageTables = null;
            }
            
            base.OnDeactivate(close);
            // Global command availability depends on the active view, so it is re-evaluated once
            // this view is deactivated.
            AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
        }

        private bool CanExport(object arg)
        {
            return CanAddText(null);
        }

        private async void Export(object obj)
        {
            var exportDialogTitle = GetLocalizationText("TXT_EXPORT_TITLE");

            var progressReporter = new ProgressReporter(ImportExportReportProgress);
            // Cancelling the file dialog returns before any progress is shown.
            var exportDialogContext = ApplicationService.DialogService.ShowExportFileDialog(exportDialogTitle, "LanguageExport", true);

            if (exportDialogContext.DialogResult != true)
            {
                return;
            }

            // The finally block ends the progress that was started inside the try, including when
            // Export throws.
            try
            {
                ApplicationService.ProgressService.StartProgress(exportDialogTitle, false, false, false);
                // The delimiter chosen in the dialog is passed as the separator; progress
                // callbacks go through ImportExportReportProgress.
                var result = await _service.Export(
                                 new ExportParams(exportDialogContext.Destination) { Separator = exportDialogContext.Delimiter },
                                 progressReporter)
                             .ConfigureAwait(true);
                // Failures are reported by information key only; success shows no message.
                if (result.HasError)
                {
                    ApplicationService.StatusNotificationService.ShowNotification(result.InformationKey);
                }
            }
            finally
            {
                ApplicationService.ProgressService.EndProgress();
            }
        }

        private async void Import(object obj)
        {
            // Set before the dialog opens; even a cancelled dialog runs the finally block, which
            // clears the flag after the delay.
            _isImporting = true;
            try
            {
                var importDialogTitle = GetLocalizationText("TXT_LANGUAGE_IMPORTDIALOG_TITLE");
                var progressReporter = new ProgressReporter(ImportExportReportProgress);
                // CreateNewOnly is just the option offered to the dialog; the option actually sent
                // is the one the dialog returns.
                var importInfoParams = new ImportInfoParams(ImportOption.CreateNewOnly, ObjectType.LanguageTable);
                var importDialogContext = ApplicationService.DialogService.ShowImportFileDialog(importDialogTitle, importInfoParams);
                if (importDialogContext.DialogResult != true)
                {
                    return;
                }

                // The using block ends the progress when the import finishes or throws.
                using (ApplicationService.ProgressService.StartProgress(importDialogTitle, false, false, false))
                {
                    // The file is always imported as a zipped CSV into this view's store.
                    ImportResult result = await _service.Import(
                                              new ImportParams(
                                                      importDialogContext.Destination,
                                                      ImportFileType.ZippedCsvFile,
                                                      StoreInfo,
                                                      progressReporter)
                                                  {
                                                      ImportOption = importDialogContext.ImportOption
                                                  })
                                          .ConfigureAwait(true);

                    if (!result.Imported)
                    {
                        // When the result carries parameters they are passed as message
                        // parameters; otherwise only the key is shown.
                        if (result.InformationParams != null && result.InformationParams.Any())
                        {
                            ApplicationService.StatusNotificationService.ShowNotification(
                                new StatusNotificationInfo(result.InformationKey)
                                {
                                    MessageParameters = result.InformationParams.Select(x => x).ToArray()
                                });
                            return;
                        }

                        ApplicationService.StatusNotificationService.ShowNotification(result.InformationKey);
                        return;
                    }

                    // The ErrorInfo only carries the success key; just ErrorMessageKey is used.
                    var error = new ErrorInfo() { ErrorLevel = ErrorLevel.Information, ErrorMessageKey = "INFO_SUCCESS_LANGUAGETABLE" };
                    ApplicationService.StatusNotificationService.ShowNotification(error.ErrorMessageKey);
                    
                    // After a successful import the undo/redo history of this store is cleared.
                    AppContextProvider.CurrentContext.ClearUndoRedoStack(StoreInfo);
                }
            }
            catch (FileCompatibilityException)
            {
                string message = LocalizationTextProvider.Default.GetLocalizedText(
                    "Bellero.Project.Localization",
                    ProjectLocalizationKeys.FileVersionNotCompatibleMessage);

                MessageDialogHelper.ShowErrorMessageDialog(
                    ApplicationService.MessageDialogService,
                    message,
                    MessageDialogImage.ErrorImport);

                return;
            }
            catch (CorruptedFileException)
            {
                ApplicationService.StatusNotificationService.ShowNotification(
                    "ERROR_MESSAGE_UNSUCCESS_IMPORT");
                return;
            }
            catch (IOException)
            {
                ApplicationService.StatusNotificationService.ShowNotification("ERROR_MESSAGE_FILE_IOERROR");
                return;
            }
            catch (ApplicationLimitExceededException ale)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(ApplicationService.MessageDialogService, ale.Key, ale.MaxCount, "Bellero.Project.Localization");
                return;
            }
            finally
            {
                // Awaited so the flag is cleared only after the delay, keeping change
                // notifications raised by the import muted until then.
                await _delayedMethodInvoker.InvokeDelayed(() =>
                                                          {
                                                              _isImporting = false;
                                                              return Task.CompletedTask;
                                                          }).ConfigureAwait(true);
            }

        }

        private void ImportExportReportProgress(ProgressEventArgs progressEventArgs)
        {
            // translate the message only if the key is localizable
            var message = GetLocalizationText(progressEventArgs.Message, "Bellero.Variable.Localization") ?? progressEventArgs.Message;
            // Indeterminate reports only update the message; determinate ones switch the bar back
            // to determinate and pass the value together with the message.
            if (progressEventArgs.IsIndeterminate)
            {
                ApplicationService.ProgressService.ToggleProgressState(progressEventArgs.IsIndeterminate);
                ApplicationService.ProgressService.UpdateProgressMessage(message);
            }
            else
            {
                ApplicationService.ProgressService.ToggleProgressState(false);
                ApplicationService.ProgressService.UpdateProgress(progressEventArgs.Value, message);
            }
        }

        /// <summary>
        /// Defaults to the language table localization set; callers pass another set name to look
        /// elsewhere.
        /// </summary>
        private static string GetLocalizationText(string name, string assemblyName = "Bellero.LanguageTable.Localization")
        {
            return LocalizationTextProvider.Default.GetLocalizedText(assemblyName, name);
        }

        /// <summary>
        /// Order matters: imports, unrelated changes and an open binding selector dialog are
        /// filtered out first; table additions, removals and property changes are applied before
        /// text changes, so the column set and filters are current before the rows are refreshed.
        /// </summary>
        public async Task OnObjectModifiedAsync(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (_isImporting)
            {
                return;
            }

            if (!IsViewImpactedByChange(objectModifiedEventArgs))
            {
                return;
            }

            // While the binding selector dialog is open the rows are only reloaded, and column and
            // selection handling is skipped.
            if (_bindingSelectorDialog.IsDialogOpen)
            {
                PageSource.RequestRefresh();
                return;
            }

            // With no tables loaded yet the view has not been initialized, so there is nothing to
            // update.
            if (LanguageTables == null)
            {
                return;
            }


            await OnLanguageTableAddedAsync(objectModifiedEventArgs).ConfigureAwait(true);

            OnLanguageTableRemoved(objectModifiedEventArgs);

            await OnLanguageTablePropertyChangeAsync(objectModifiedEventArgs).ConfigureAwait(true);

            var itemAdded = false;
            var itemDeleted = false;
            Guid? idToSelect = null;

            var addedItemIds = GetChangeIds(objectModifiedEventArgs, ChangeType.Added, ObjectType.LanguageText);

            if (addedItemIds.Any())
            {
                itemAdded = true;
                // When several texts were added in one change, the last id is the one to select.
                idToSelect = addedItemIds.Last();
            }

            var deletedItems = GetChangeIds(objectModifiedEventArgs, ChangeType.Deleted, ObjectType.LanguageText);

            if (deletedItems.Any())
            {
                itemDeleted = true;
            }

            var propertyChanged = GetChangeIds(objectModifiedEventArgs, ChangeType.PropertyModified, ObjectType.LanguageText);

            // When a text property changed and no sort or search is active, only the last changed
            // item is reloaded in place and no page refresh is requested, even if the same event
            // also added or deleted texts.
            if (propertyChanged.Any() && !IsRefreshRequiredForSortFilters())
            {
                idToSelect = propertyChanged.Last();
                await UpdateItemPropertiesAsync(idToSelect.Value).ConfigureAwait(true);
            }
            else
            {
                // Focus is captured now because the callback runs after the refresh, when focus
                // may already have moved.
                var hasFocus = IsKeyboardFocusWithin;
                PageSource.RequestRefresh(() => HandleSelection(itemAdded, itemDeleted, idToSelect, hasFocus));
            }
        }

        /// <summary>
        /// With a sort or a search active an edited row may move or drop out of the filter, so an
        /// in-place update would leave the page wrong and a full refresh is needed.
        /// </summary>
        private bool IsRefreshRequiredForSortFilters()
        {
            // check if the sorting or filtering needs a refresh or not
            return PageSource?.SortDescriptions?.Any() == true || !string.IsNullOrEmpty(SearchText);
        }

        /// <summary>
        /// Finds the row through the page source; a row that is not in the current page set is left
        /// alone.
        /// </summary>
        private async Task UpdateItemPropertiesAsync(Guid updatedId)
        {
            var updatedIndex = await PageSource.GetIndexByIdAsync(updatedId).ConfigureAwait(true);
            if (updatedIndex != null)
            {
                var updatedValue = GetItemByIndex(updatedIndex.Value);

                // Note: PageSource wasn't updated, need to update the model to correctly reflect language text items
                if (updatedValue is LanguageTextItem localItem)
                {
                    // Reloads the text from the store; a null result means it no longer exists,
                    // and the row is left unchanged.
                    var languageText = await _service.GetByIdAsync<Domain.Core.LanguageManagement.LanguageText>(localItem.UniqueId).ConfigureAwait(true);
                    if (languageText == null)
                    {
                        return;
                    }

                    localItem.UpdateModel(languageText);
                    // Validation data is reloaded too, so error markers follow the new values.
                    localItem.ValidationItems = await _validationDataProviderService.GetValidationDataByObjectIdAsync(localItem.UniqueId, StoreInfo).ConfigureAwait(true);
                }
            }
        }

        private void OnLanguageTableRemoved(ObjectModifiedEventArgs args)
        {
            // Always returns a list (empty when nothing matched), so the null check here is only a
            // guard.
            var removedTableIds = GetChangeIds(args, ChangeType.Deleted, ObjectType.LanguageTable);

            if (removedTableIds == null || !removedTableIds.Any() || LanguageTables == null)
            {
                return;
            }

            // The matches are copied with ToList before removal because the collection cannot be
            // changed while it is being enumerated.
            foreach (var item in LanguageTables.Where(x => removedTableIds.Contains(x.UniqueId)).ToList())
            {
                LanguageTables.Remove(item);
            }

            // Refreshed without deferring so the search filters drop the removed columns at once.
            RefreshView(null, false);
        }

        /// <summary>
        /// Rebuilds the search filters from scratch: one filter per table column keyed "[UNIQUEID]"
        /// in upper case, each with the search text as a wildcard pattern. For example, two tables
        /// and the search "abc" give two filters, and with UseOr a row shows when either column
        /// matches; an empty or blank search leaves no filters.
        /// </summary>
        private void RefreshAdditionalFilters()
        {
            if (!IsStoreOpened())
            {
                return;
            }

            PageSource.ClearAdditionalFilters();
            PageSource.UseOr = true;
            if (!string.IsNullOrWhiteSpace(_searchText))
            {
                LanguageTables.ForEach(x => PageSource.AddAdditionalFilter(new PageFilterItem($"[{x.UniqueId.ToString().ToUpperInvariant()}]", new List<string> { _searchText.ToWildCharFilterString() })));
            }
        }

        /// <summary>
        /// Table add and remove both change the filter set and the result of CanAddText, so
        /// filters, rows and the two commands are refreshed together.
        /// </summary>
        private void RefreshView(Action callBack = null, bool deferInvoke = true)
        {
            RefreshAdditionalFilters();
            PageSource.RequestRefresh(callBack, deferInvoke);
            AddTextCommand.InvalidateCanExecute();
            ExportCommand.InvalidateCanExecute();
        }

        private async Task OnLanguageTableAddedAsync(ObjectModifiedEventArgs args)
        {
            var addedTableIds = GetChangeIds(args, ChangeType.Added, ObjectType.LanguageTable);

            // Added tables are fetched and appended in the order returned, not re-sorted by Order
            // as on initialization.
            if (addedTableIds.Any() && LanguageTables != null)
            {
                var tableModels = await _service.GetByIdsAsync<Domain.Core.LanguageManagement.LanguageTable>(addedTableIds).ToListAsync();
                foreach (var table in tableModels)
                {
                    LanguageTables.Add(CreateLanguageTableItem(table));
                }

                RefreshView(null, false);
            }
        }

        private async Task OnLanguageTablePropertyChangeAsync(ObjectModifiedEventArgs args)
        {
            // Position and property changes are handled the same way: each table is reloaded and
            // its existing item updated.
            var propertyChangedTableIds = GetChangeIds(args, ChangeType.PositionChanged, ObjectType.LanguageTable);
            propertyChangedTableIds.AddRange(GetChangeIds(args, ChangeType.PropertyModified, ObjectType.LanguageTable));

            if (propertyChangedTableIds.Any())
            {
                var tableModels = await _service.GetByIdsAsync<Domain.Core.LanguageManagement.LanguageTable>(propertyChangedTableIds).ToListAsync();
                foreach (var table in tableModels)
                {
                    // Expects every changed table to be in LanguageTables already; First throws
                    // when one is missing.
                    var tableItem = LanguageTables.First(x => x.UniqueId == table.UniqueId);
                    tableItem.UpdateModel(table);

                    tableItem.ValidationItems = await _validationDataProviderService.GetValidationDataByObjectIdAsync(tableItem.UniqueId, StoreInfo).ConfigureAwait(true);
                }
            }
        }

        private static List<Guid> GetChangeIds(ObjectModifiedEventArgs args, ChangeType changeType, ObjectType objectType)
        {
            // Returns a new list of matching object ids, empty when the change info has no entries
            // of that change type.
            return args.ChangeInfo.GetChanges(changeType)?.Where(x => x.ObjectType == objectType).Select(x => x.ObjectId).ToList() ?? new List<Guid>(0);
        }

        /// <summary>
        /// Pushing the command onto the undo stack executes it; only the application limit
        /// exception is turned into a message dialog, other exceptions go to the caller.
        /// </summary>
        private async Task ExecuteUndoableCommandAsync(UndoCommand command, bool showProgress = false, string progressMessage = null)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(command, showProgress, progressMessage).ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException ex)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(
                    ApplicationService.MessageDialogService,
                    ex.Key,
                    ex.MaxCount,
                    "Bellero.Project.Localization");
            }
        }
        private async Task InitializeLanguageTableAsync(Action afterRefreshCallback)
        {
            // The view reports busy for the whole load, including the per-table validation
            // lookups.
            using (EnterBusy())
            {
                var tables = await GetAllTablesAsync().ConfigureAwait(true);
                // Tables are ordered by their Order value, which fixes the column order used by
                // JumpToObject.
                LanguageTables = new ObservableCollection<LanguageTableItem>(tables.Select(CreateLanguageTableItem).OrderBy(t => t.Order));
                await LanguageTables.ForEachAsync(async x => x.ValidationItems = await _validationDataProviderService.GetValidationDataByObjectIdAsync(x.UniqueId, StoreInfo).ConfigureAwait(true)).ConfigureAwait(true);
                // Not deferred, so the callback (the pending jump) runs as part of this refresh.
                RefreshView(afterRefreshCallback, false);
            }
        }

        private async Task<List<Domain.Core.LanguageManagement.LanguageTable>> GetAllTablesAsync()
        {
            return await _service.GetByFilterAsync<Domain.Core.LanguageManagement.LanguageTable>().ToListAsync();
        }

        private async Task AddTextAsync()
        {
            var addTextTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "BTN_ADD_LABEL");

            // Adds a single empty LanguageText through an undoable add command, with the localized
            // add label as the progress message.
            await ExecuteUndoableCommandAsync(
                new AddCommand<Domain.Core.LanguageManagement.LanguageText>(
                    _service,
                    new LanguageTableBackupData<Domain.Core.LanguageManagement.LanguageText>(_service),
                    new List<Domain.Core.LanguageManagement.LanguageText> { new Domain.Core.LanguageManagement.LanguageText() },
                    UndoableAction.Add),
                showProgress: true,
                progressMessage: addTextTitle).ConfigureAwait(true);
            AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
        }

        /// <summary>
        /// Shared by CanExport and CanDelete: all three need at least one loaded table.
        /// </summary>
        internal bool CanAddText(object obj)
        {
            return LanguageTables?.Any() == true;
        }

        public override bool CanDelete()
        {
            return CanAddText(null);
        }

        /// <summary>
        /// Static so it can be handed to ItemsSourceProvider as the row factory.
        /// </summary>
        public static GridViewItem CreateLanguageText(Domain.Core.LanguageManagement.LanguageText languageText)
        {
            return new LanguageTextItem(languageText);
        }

        private LanguageTableItem CreateLanguageTableItem(Domain.Core.LanguageManagement.LanguageTable model)
        {
            var languageTableItem = new LanguageTableItem(model);

            // Registered through the WPF weak event manager for IsSelected only, so the table
            // items do not keep this view model alive.
            PropertyChangedEventManager.AddHandler(
                languageTableItem,
                OnPropertyValueChanged,
                nameof(LanguageTableItem.IsSelected));

            return languageTableItem;
        }

        private void OnPropertyValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a table becoming selected matters; deselection is ignored.
            if (!(sender is LanguageTableItem languageTable) || !languageTable.IsSelected)
            {
                return;
            }

            AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
            // Selecting a table clears any cell ranges and ends an open cell edit, so copy and
            // delete act on the table rather than on cells.
            SelectedRanges.Clear();
            BaseGrid.EndEdit();
        }

        private async Task AddTableAsync()
        {
            await ExecuteUndoableCommandAsync(
                new AddCommand<Domain.Core.LanguageManagement.LanguageTable>(
                    _service,
                    new LanguageTableBackupData<Domain.Core.LanguageManagement.LanguageTable>(_service),
                    new List<Domain.Core.LanguageManagement.LanguageTable> { new Domain.Core.LanguageManagement.LanguageTable() },
                    UndoableAction.Add)).ConfigureAwait(true);

            AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
        }

        protected override Task SelectedItemsChangedAsync(RangeCollection selectedItems)
        {
            // The reverse of OnPropertyValueChanged: a non-empty cell selection deselects every
            // table.
            if (selectedItems != null && selectedItems.Any())
            {
                LanguageTables?.ForEach(table => table.IsSelected = false);
            }

            AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
            AppContextProvider.CurrentContext.SelectionContext.Clear();
            return Task.CompletedTask;
        }

        public override bool CanCopy()
        {
            // Copy is possible with a selected table or with at least one selected cell range.
            return LanguageTables?.Any(x => x.IsSelected) == true || SelectedRanges?.Any() == true;
        }

        public override async Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            var tableIds = LanguageTables.Where(x => x.IsSelected).Select(x => x.UniqueId).ToList();
            // Selected tables take priority; cell ranges are copied only when no table is
            // selected.
            if (LanguageTables.Any(x => x.IsSelected))
            {
                return new LanguageTableBackupData<Domain.Core.LanguageManagement.LanguageTable>(_service, tableIds);
            }

            // The store resolves the selected ranges to text ids using the current page request,
            // so sort and filter decide which rows the ranges cover.
            var ids = await _service.GetIdsByRangeAsync<Domain.Core.LanguageManagement.LanguageText>(
                                        PageSource.GetPageRequest(),
                                        ConvertToDomainObject(SelectedRanges),
                                        false,
                                        cancellationToken)
                                    .ConfigureAwait(true);
            // Metadata maps each table's UniqueId string to its Id string; Paste uses it to move
            // copied texts onto the matching tables of the target store.
            var metaData = await _service.GetByFilterAsync<Domain.Core.LanguageManagement.LanguageTable>(null, null, cancellationToken)
                                         .ToDictionaryAsync(x => x.UniqueId.ToString(), y => y.Id.ToString(), cancellationToken)
                                         .ConfigureAwait(true);
            return new LanguageTableBackupData<Domain.Core.LanguageManagement.LanguageText>(_service, ids) { Metadata = metaData };
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            // Only language tables and language texts can be pasted here; a null clipboard or
            // clipboard data gives false.
            return clipboardInfo?.ClipboardData != null &&
                   (clipboardInfo.ClipboardData.ObjectType == ObjectType.LanguageTable ||
                    clipboardInfo.ClipboardData.ObjectType == ObjectType.LanguageText);
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return true;
        }

        /// <summary>
        /// Each case reads the serialized list from the clipboard file, clears UniqueId and Order
        /// so the items are stored as new objects, and adds them through an undoable paste command.
        /// </summary>
        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            if (clipboardInfo?.ClipboardData == null)
            {
                return;
            }

            var fileName = clipboardInfo.ClipboardFilePath;
            switch (clipboardInfo.ClipboardData.ObjectType)
            {
                case ObjectType.LanguageText:
                {
                    var languageTexts = fileName.DeserializeFromFile<List<Domain.Core.LanguageManagement.LanguageText>>();
                    languageTexts.ForEach(x =>
                                          {
                                              x.UniqueId = Guid.Empty;
                                              x.Order = 0;
                                          });

                    // Maps each current table's Id string to its UniqueId; with no tables there is
                    // no column to paste into, so nothing is added.
                    var tablesId = await _service.GetByFilterAsync<Domain.Core.LanguageManagement.LanguageTable>(null, null, cancellationToken)
                                                 .ToDictionaryAsync(x => x.Id.ToString(), y => y.UniqueId, cancellationToken)
                                                 .ConfigureAwait(true);
                    if (tablesId.Count == 0)
                    {
                        break;
                    }

                    var metaData = clipboardInfo.ClipboardData.Metadata;
                    // Text entries are keyed by the UniqueId of the source table; the copied
                    // metadata gives that table's Id, and the Id gives the local table. For
                    // example, an entry keyed U1 with metadata U1→"3" and a local table with Id 3
                    // and UniqueId U9 is rekeyed to U9; entries with no matching table are
                    // dropped.
                    foreach (var texts in languageTexts.Select(x => x.Texts))
                    {
                        var newValues = new Dictionary<Guid, string>();
                        texts.ForEach(oldValue =>
                                      {
                                          if (metaData.TryGetValue(oldValue.Key.ToString(), out var tableId) &&
                                              tablesId.TryGetValue(tableId, out var newTableId))
                                          {
                                              newValues.Add(newTableId, oldValue.Value);
                                          }
                                      });
                        texts.Clear();
                        texts.AddRange(newValues);
                    }

                    await ExecuteUndoableCommandAsync(
                        new AddCommand<Domain.Core.LanguageManagement.LanguageText>(
                            _service,
                            new LanguageTableBackupData<Domain.Core.LanguageManagement.LanguageText>(_service),
                            languageTexts,
                            UndoableAction.Paste)).ConfigureAwait(true);
                    break;
                }

                case ObjectType.LanguageTable:
                {
                    var languageTables = fileName.DeserializeFromFile<List<Domain.Core.LanguageManagement.LanguageTable>>();
                    // Pasted tables keep their other values but get cleared identities; the paste
                    // shows progress with the localized paste label.
                    languageTables.ForEach(x =>
                    {
                        x.UniqueId = Guid.Empty;
                        x.Order = 0;
                    });

                    var pasteText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "PASTE");

                    await ExecuteUndoableCommandAsync(
                        new AddCommand<Domain.Core.LanguageManagement.LanguageTable>(
                            _service,
                            new LanguageTableBackupData<Domain.Core.LanguageManagement.LanguageTable>(_service),
                            languageTables,
                            UndoableAction.Paste), true, pasteText).ConfigureAwait(true);
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the undo command for a single cell edit instead of writing the value directly; a
        /// null result means the edit is rejected.
        /// </summary>
        Task<UndoCommand> IObjectEditable.SetValue(object model, string propertyFullName, object value)
        {
            if (model is LanguageTextItem item)
            {
                string oldText = null;
                var languageId = default(Guid);
                // For a text item the property name holds the language id; when it parses, the old
                // text of that language is kept for undo, otherwise the old value is null.
                if (StringExtensions.TryParseToGuidFromDbString(propertyFullName, out languageId))
                {
                    oldText = item.GetTextById(languageId);
                }

                return Task.FromResult<UndoCommand>(
                    new UpdateCommand<Domain.Core.LanguageManagement.LanguageText>(
                        ObjectType.LanguageText,
                        _service,
                        item.UniqueId,
                        new PropertyValueChangedEventArgs(propertyFullName, oldText, value),
                        _patchFactory,
                        GetLocalizationText(LanguageLocalizationKeys.AddText),
                        item.Id.ToString(CultureInfo.InvariantCulture)));
            }

            // Only text and table items can be edited; any other model throws.
            if (!(model is LanguageTableItem lti))
            {
                throw new NotSupportedException();
            }

            object currentValue;
            // Name and FontType are the only editable table properties; their current values
            // become the old values of the update.
            switch (propertyFullName)
            {
                case "Name":
                    currentValue = lti.Model.Name;
                    break;
                case "FontType":
                    currentValue = lti.Model.FontType;
                    break;
                default:
                    throw new NotSupportedException();
            }

            if (propertyFullName == "Name")
            {
                // A name that fails validation produces no command, so the edit is dropped.
                var errors = NameValidationHelper.ValidateName(ObjectType.LanguageTable, value?.ToString());
                if (errors.Any())
                {
                    return Task.FromResult<UndoCommand>(null); //user is not allowed to do this change,
                }
            }

            return Task.FromResult<UndoCommand>(
                new UpdateCommand<Domain.Core.LanguageManagement.LanguageTable>(
                    ObjectType.LanguageTable,
                    _service,
                    lti.UniqueId,
                    new PropertyValueChangedEventArgs(propertyFullName, currentValue, value),
                    _patchFactory,
                    propertyFullName,
                    lti.Name));
        }

        protected override IServiceBase GetService()
        {
            return _service;
        }

        protected override Domain.Core.LanguageManagement.LanguageText CreateNewItemToAdd()
        {
            return new Domain.Core.LanguageManagement.LanguageText();
        }

        /// <summary>
        /// The base-class add path is disabled; rows are added through AddTextCommand and
        /// AddTableCommand.
        /// </summary>
        protected override bool CanAdd(object context)
        {
            return false;
        }

        protected override void OnAdd(object context)
        {
            throw new NotSupportedException();
        }

        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // A cut with a selected table and non-null SelectedRanges deletes the selected tables,
            // labelled with the first selected table's name; otherwise the selected text ranges
            // are cut.
            if (undoableAction == UndoableAction.Cut)
            {
                var tableIds = LanguageTables.Where(x => x.IsSelected).Select(x => x.UniqueId).ToList();
                var selectedLanguageTable = LanguageTables.FirstOrDefault(x => x.IsSelected);

                if (selectedLanguageTable != null && this.SelectedRanges != null)
                {
                    var target = await GetTargetLangIdAsync().ConfigureAwait(true);
                    var addTextTitle = selectedLanguageTable.Name;
                    await ExecuteUndoableCommandAsync(
                            new DeleteCommand<Domain.Core.LanguageManagement.LanguageTable>(
                                tableIds,
                                _service,
                                new LanguageTableBackupData<Domain.Core.LanguageManagement.LanguageTable>(_service, tableIds),
                                selectedLanguageTable.Name,
                                _serviceClientFactory,
                                target,
                                undoableAction),
                            showProgress: true,
                            progressMessage: addTextTitle)
                        .ConfigureAwait(true);
                }
                else
                {
                    await DeleteSelectedRegions(undoableAction, cancellationToken).ConfigureAwait(true);
                }
            }
            else
            {
                // A plain delete first asks for confirmation; cancelling the dialog, or a null
                // context, deletes nothing.
                var languageDeleteOperationContextContext = GetLanguageDeleteOperationContext();

                if (languageDeleteOperationContextContext?.DataContext.DialogResult == true)
                {
                    // With the dialog's IsCheckedRemoveSelectedRegions set, the tables checked in
                    // the dialog are deleted; otherwise the selected text ranges are deleted.
                    if (languageDeleteOperationContextContext.DataContext.IsCheckedRemoveSelectedRegions)
                    {
                        var selectedTables = languageDeleteOperationContextContext.DataContext.LanguageTables.Where(x => x.IsSelected).ToList();
                        var tableIds = selectedTables.Select(x => x.UniqueId).ToList();
                        if (!selectedTables.Any())
                        {
                            return;
                        }

                        var target = await GetTargetLangIdAsync().ConfigureAwait(true);
                        var addTextTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "BTN_DELETE_LABEL");
                        await ExecuteUndoableCommandAsync(
                                new DeleteCommand<Domain.Core.LanguageManagement.LanguageTable>(
                                    tableIds,
                                    _service,
                                    new LanguageTableBackupData<Domain.Core.LanguageManagement.LanguageTable>(_service, tableIds),
                                    selectedTables.Skip(1).Any()
                                        ? GetLocalizationText("TAB_LANGUAGETABLES_TITLE")
                                        : selectedTables.First().Name,
                                    _serviceClientFactory,
                                    target,
                                    undoableAction),
                                showProgress: true,
                                progressMessage: addTextTitle)
                            .ConfigureAwait(true);
                    }
                    else
                    {
                        await DeleteSelectedRegions(undoableAction, cancellationToken).ConfigureAwait(true);
                    }
                }
            }
        }

        private LanguageDeleteOperationContext GetLanguageDeleteOperationContext()
        {
            var dataDialogOptions = new DialogOptions
                                    {
                                        DialogTitle = GetLocalizationText("MSG_TABLE_REMOVECOLUMN_TITLE"),
                                        ResizeMode = ResizeMode.NoResize
                                    };

            // Shown modally over the main window, and its data context is cast to
            // RemoveConfirmDialogDataContext.
            var dialogContext = (RemoveConfirmDialogDataContext)ApplicationService.DialogService.ShowDialog(
                LanguageTableScreenController.Instance.RemoveConfirmDialogViewKey,
                Application.Current.MainWindow,
                dataDialogOptions);

            return new LanguageDeleteOperationContext(dialogContext);
        }

        /// <summary>
        /// The current target of the store is passed to every delete command built here.
        /// </summary>
        private async Task<Domain.Core.SystemArchitecture.Target> GetTargetLangIdAsync()
        {
            return await _serviceClientFactory.GetInstance<IServiceFactory>()
                                              .GetService<Domain.Core.TargetManagement.ITargetService>(StoreInfo)
                                              .GetCurrentTargetAsync().ConfigureAwait(true);
        }

        private async Task DeleteSelectedRegions(UndoableAction undoableAction, CancellationToken cancellationToken)
        {
            // Without selected ranges there is nothing to delete.
            if (SelectedRanges?.Any() != true)
            {
                return;
            }

            var textName = string.Empty;
            // Ranges are resolved to ids by the store using the current page request, matching
            // what the user sees.
            var ids = await _service.GetIdsByRangeAsync<Domain.Core.LanguageManagement.LanguageText>(
                                        PageSource.GetPageRequest(),
                                        ConvertToDomainObject(SelectedRanges),
                                        false,
                                        cancellationToken)
                                    .ConfigureAwait(true);
            if (!ids.Any())
            {
                return;
            }

            // For a single text the command is named after that row's Id, read from the grid item
            // at the start of the first range; for several texts the name stays empty.
            if (ids.Count == 1 && SelectedRanges != null)
            {
                textName = ((LanguageTextItem)BaseGrid.GetItemByIndex(SelectedRanges.First().StartIndex)).Id.ToString(CultureInfo.InvariantCulture);
            }

            var target = await GetTargetLangIdAsync().ConfigureAwait(true);
            // The progress label follows the action: cut or delete.
            var addTextTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", undoableAction == UndoableAction.Cut ? "BTN_CUT_LABEL" : "BTN_DELETE_LABEL");
            await ExecuteUndoableCommandAsync(
                    new DeleteCommand<Domain.Core.LanguageManagement.LanguageText>(
                        ids,
                        _service,
                        new LanguageTableBackupData<Domain.Core.LanguageManagement.LanguageText>(_service, ids),
                        textName,
                        _serviceClientFactory,
                        target,
                        undoableAction),
                    showProgress: true,
                    progressMessage: addTextTitle)
                .ConfigureAwait(true);
        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // Changes touching language tables or texts affect this view; null arguments count as
            // not impacting it.
            return objectModifiedEventArgs?.ObjectTypes.Any(x =>
                    x == ObjectType.LanguageTable || x == ObjectType.LanguageText)
                   == true;
        }

        protected override Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(IList<Domain.Core.PropertySystem.PropertyObject> selectedObjects)
        {
            // Returns no selected-object arguments.
            return Task.FromResult<SelectedObjectArgs>(null);
        }

        public override bool IsObjectHandled(Domain.Core.PropertySystem.PropertyObject currentObject)
        {
            // No property object is reported as handled by this view.
            return false;
        }
    }
}
