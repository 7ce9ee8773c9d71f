/*
 * Implements the shared view model behind the data logging grid editors, which list logging
 * records for either one logging group or all groups. Navigation from the explorer sets
 * GroupDetails. GroupDetails then drives the page filter, the paste target and the group stamped
 * on new records. Add, delete, paste and property edits are wrapped in undoable commands and go
 * through ExecuteUndoableCommandAsync onto the application undo stack. Import and export call the
 * logging service directly and report through one shared progress handler. Derived classes supply
 * the row factory, the view key and the flags that enable import, export and adding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Events;
using Bellero.Core.Annotations;
using Bellero.Core.BindingManagement;
using Bellero.Core.Controls;
using Bellero.Core.DataVirtualization;
using Bellero.Core.ImportExport;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.ApplicationServices;
using Bellero.UI.Shared.Common;
using Bellero.Core.UndoRedo;
using Bellero.Core.CutCopyPaste;
using Bellero.Modules.DataLogging.UndoCommands;
using Domain.Core;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.DataLoggingManagement;
using Domain.Core.ImportExport;
using Domain.Core.ProjectManagement;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.ValidationSystem;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.Modules.DataLogging.ViewModels.Explorer;

namespace Bellero.Modules.DataLogging.ViewModels.Editors
{
    /// <summary>
    /// Derived classes decide per view whether import, export and adding are allowed and how a
    /// record becomes a grid row. Selection handling, clipboard operations and change notifications
    /// are shared here.
    /// </summary>
    public abstract class LoggingEditorViewModelBase : DataGridViewModelBaseWithStateSave<LoggingRecord, ILoggingService>,
                                                       IDocumentViewModel, IRequiresObjectModifiedNotification
    {
        private readonly IPropertyObjectFactory _propertyObjectFactory;
        private readonly IPropertyObjectSerializer _propertyObjectSerializer;
        private readonly IPatchFactory _patchFactory;
        private readonly IBindingSelectorDialogManager _bindingSelectorDialogManager;
        private readonly IServiceClientFactory _serviceClientFactory;

        /// <summary>
        /// Group whose records are shown. Null means the all-groups view, where no group filter
        /// applies, paste is refused and new records get no group. Only InitializeViewAsync sets
        /// it.
        /// </summary>
        protected NameIdPair GroupDetails;
        /// <summary>
        /// True only in the all-groups view when the explorer item has at least one child group. It
        /// is reset to false whenever a single group is selected.
        /// </summary>
        protected bool HasAnyChild;
        protected abstract bool CanImport { get; }
        protected abstract bool CanExport { get; }
        protected abstract bool CanAddLoggingRecord { get; }
        protected abstract GridViewItem CreateLoggingItem(LoggingRecord loggingRecord);
        protected abstract string ViewKey { get; }

        /// <summary>
        /// Every required service is resolved up front, and a missing one throws InvalidOperation,
        /// so later members use the fields without null checks. The page source receives
        /// CreateLoggingItem as a delegate, which binds to the derived class's override.
        /// </summary>
        protected LoggingEditorViewModelBase(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory) : base(uiServiceProvider)
        {
            if (uiServiceProvider == null)
            {
                throw Exceptions.ArgumentNull(nameof(uiServiceProvider));
            }

            _serviceClientFactory = serviceClientFactory ?? throw Exceptions.ArgumentNull(nameof(serviceClientFactory));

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

            var appEnvService = uiServiceProvider.Resolve<IDomainServiceProvider>().GetService<IAppEnvService>();
            PageSource = new ItemsSourceProvider<LoggingRecord, ILoggingService>(StoreInfo, serviceClientFactory, appEnvService, CreateLoggingItem);

            // CanExecute reads the abstract flags each time it is queried. InitializeViewAsync
            // calls InvalidateCanExecute so the buttons are re-evaluated after each navigation.
            ImportCommand = new DelegateCommand(_ => OnImportAsync(), _ => CanImport);
            ExportCommand = new DelegateCommand(_ => OnExportAsync(), _ => CanExport);

            ColumnSelector = new LoggingColumnSelectorDialogViewModel();
        }

        public DelegateCommand ImportCommand { get; }
        public DelegateCommand ExportCommand { get; }

        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.DataLogging.Localization",
                                                                                                "TXT_DATALOGGING_UNIVERSE");


        public ColumnSelectorDialogViewModel ColumnSelector { get; }

        /// <summary>
        /// Fetched from the factory for the current StoreInfo on every access rather than kept in a
        /// field.
        /// </summary>
        protected ILoggingService LoggingService => _serviceClientFactory.GetInstance<ILoggingService>(StoreInfo);

        /// <summary>
        /// Only edits to VariableName are listed as needing a page refresh.
        /// </summary>
        protected override string[] PropertyChangesRequireRefresh => new[] { nameof(LoggingRecord.VariableName) };

        public override bool IsObjectHandled(PropertyObject currentObject)
        {
            return currentObject is LoggingRecord;
        }

        public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            // A null argument or a null type list yields false, because the null-propagated result
            // is compared with true.
            return objectModifiedEventArgs?.ObjectTypes?.Any(obj => obj == ObjectType.LoggingRecord) == true;
        }

        /// <summary>
        /// Enabled as soon as any range is selected; the ranges are resolved to ids only when
        /// Delete runs.
        /// </summary>
        public override bool CanDelete()
        {
            return SelectedRanges != null && SelectedRanges.Count > 0;
        }

        public override async Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // The selected grid ranges are converted to domain ranges and resolved to record ids
            // using the page source's current page request.
            var ids = await LoggingService.GetIdsByRangeAsync<LoggingRecord>(PageSource.GetPageRequest(),
                                                                          ConvertToDomainObject(SelectedRanges), true, cancellationToken).ConfigureAwait(true);

            // An empty result ends the call without creating a command or touching the undo stack.
            if (!ids.Any())
            {
                return;
            }

            string name = null;

            // delete commands need item name to be displayed in info Toast
            if (ids.Count == 1)
            {
                // With exactly one id, the record name is looked up for the toast, and the delete
                // is abandoned if that record can no longer be found. With two or more ids the
                // name stays null.
                var id = ids[0];
                //Get logging name from selected range item
                var namedId = await LoggingService.GetNamesAndIdsAsync<LoggingRecord>(x => x.UniqueId == id, cancellationToken)
                                                  .FirstOrDefaultAsync(cancellationToken).ConfigureAwait(true);
                if (namedId == null)
                {
                    return;
                }

                name = namedId.Name;
            }

            // Cut and delete share one command, and only the progress label differs, chosen from
            // the undoable action.
            var progressMessage = LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.Main.Localization",
                undoableAction == UndoableAction.ActionCut
                    ? "BTN_CUT_LABEL"
                    : "BTN_DELETE_LABEL");

            // The resolved ids are packed into backup data for the command. The command also
            // receives the view key and the current group id, which is null in the all-groups
            // view.
            await ExecuteUndoableCommandAsync(new DeleteLoggingRecordCommandWithBackup(
                                                  ViewKey,
                                                  GroupDetails?.UniqueId,
                                                  name,
                                                  LoggingService,
                                                  new LoggingBackupData(LoggingService, ids, ObjectType.LoggingRecord),
                                                  undoableAction),
                                              true, progressMessage).ConfigureAwait(true);
        }

        public override bool CanCopy()
        {
            return SelectedRanges != null && SelectedRanges.Count > 0;
        }

        public override async Task<BackupData> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
        {
            // Copy only resolves the selection to ids and returns them wrapped in backup data;
            // nothing is written or removed here.
            var ids = await LoggingService.GetIdsByRangeAsync<LoggingRecord>(PageSource.GetPageRequest(),
                                                                          ConvertToDomainObject(SelectedRanges), false, cancellationToken).ConfigureAwait(true);

            return new LoggingBackupData(LoggingService, ids, ObjectType.LoggingRecord);
        }

        public override bool CanPaste(ClipboardInfo clipboardInfo)
        {
            // Paste is refused in the all-groups view because Paste reads GroupDetails for the
            // target group. Only clipboard content typed as logging records is accepted.
            return GroupDetails != null && clipboardInfo != null && clipboardInfo.ClipboardData.ObjectType == ObjectType.LoggingRecord;
        }

        public override bool BeforePaste(ClipboardInfo clipboardInfo)
        {
            return true;
        }

        public override async Task Paste(ClipboardInfo clipboardInfo, CancellationToken cancellationToken = default)
        {
            // All records in the clipboard file are deserialized into a list before any of them is
            // changed.
            var pastedRecords = await _propertyObjectSerializer.DeserializeAllNonBlockingAsync<LoggingRecord>(clipboardInfo.ClipboardFilePath).ToListAsync(cancellationToken).ConfigureAwait(true);

            foreach (var loggingRecord in pastedRecords)
            {
                // Clearing UniqueId and restamping the group turn each pasted record into a new
                // entry of the current group, even if it was copied from another group.
                // GroupDetails must be non-null here, which CanPaste requires.
                loggingRecord.UniqueId = Guid.Empty;
                loggingRecord.LoggingGroupId = GroupDetails.UniqueId;
                loggingRecord.LoggingGroupName = GroupDetails.Name;
            }

            var progressMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "PASTE");

            // All pasted records go into one command, so the paste is a single entry on the undo
            // stack; the backup data starts with no ids.
            var cmd = new AddLoggingRecordWithBackupCommand(LoggingService, pastedRecords, GroupDetails.UniqueId,
                                                       new LoggingBackupData(LoggingService, null, ObjectType.LoggingRecord), UndoableAction.ActionPaste);

            await ExecuteUndoableCommandAsync(cmd, true, progressMessage).ConfigureAwait(true);
        }

        protected override Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
        {
            // Only ApplyPatchParams produce a command; any other parameter type yields a null
            // command.
            if (patchParams is ApplyPatchParams setValueParams)
            {
                return CreatePatchCommandCoreAsync(setValueParams);
            }

            return Task.FromResult<UndoCommand>(null);
        }

        private Task<UndoCommand> CreatePatchCommandCoreAsync(ApplyPatchParams setValueParams)
        {
            // Only the first object of the patch is inspected, and no command is built if it is
            // not a logging record.
            if (!(setValueParams.Objects[0] is LoggingRecord loggingRecord))
            {
                return Task.FromResult<UndoCommand>(null);
            }

            var propertyName = setValueParams.PropertyFullName;

            // The value is looked up by the record's id, and without one no command is created.
            // Otherwise it becomes the single PatchPropertyInfo for the property, wrapped in one
            // PatchInfo for this record.
            var clonedValue = setValueParams.GetValue(loggingRecord.UniqueId);
            if (clonedValue == null)
            {
                return Task.FromResult<UndoCommand>(null);
            }

            var oldProperties = new List<PatchPropertyInfo> { PatchPropertyInfo.Create(loggingRecord, propertyName, clonedValue) };

            var patches = new List<PatchInfo> { PatchInfo.Create(loggingRecord, oldProperties) };

            // The group id comes from the record itself rather than GroupDetails, so the
            // all-groups view passes a real group too.
            return Task.FromResult<UndoCommand>(new LoggingRecordUpdateByPatchCommand(loggingRecord.LoggingGroupId, LoggingService, propertyName, patches, _patchFactory, UndoableAction.ActionPatch));
        }

        protected override async Task<SelectedObjectArgs> PrepareSelectedObjectArgsAsync(IList<PropertyObject> selectedObjects)
        {
            var objectArgs = await base.PrepareSelectedObjectArgsAsync(selectedObjects).ConfigureAwait(true);
            // Logging records appear in the property inspector without the Name and Description
            // rows.
            objectArgs.PropertyDisplayOptions.ShowNameProperty = false;
            objectArgs.PropertyDisplayOptions.ShowDescriptionProperty = false;
            return objectArgs;
        }

        protected override Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            if (objectInfo == null)
            {
                throw new ArgumentNullException(nameof(objectInfo));
            }

            // This method is not async, so a null list throws at once rather than faulting the
            // returned task.
            var props = GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);

            return props;
        }

        private async Task<IList<PropertyObject>> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
        {
            var propertyObjects = new List<PropertyObject>();
            // Grouping by type means one service call per type. For example, two records and one
            // setting form two groups and give three property objects. Types other than the two
            // handled here add nothing.
            foreach (var typeGroup in objectInfo.GroupBy(o => o.Type))
            {
                var uniqueIds = typeGroup.Select(g => g.UniqueId).ToList();
                ObjectType objectType = typeGroup.Key;
                switch (objectType)
                {
                    case ObjectType.AllLoggingSetting:
                        // The all-logging settings object is fetched once per group, however many
                        // ids the group holds.
                        propertyObjects.Add(await LoggingService.GetAllLoggingAsync(cancellationToken).ConfigureAwait(true));
                        break;
                    case ObjectType.LoggingRecord:
                        await propertyObjects.AddRangeAsync(LoggingService.GetByIdsAsync<LoggingRecord>(uniqueIds, cancellationToken: cancellationToken)).ConfigureAwait(true);
                        break;
                }
            }

            return propertyObjects;
        }


        public override IPropertyEditorProvider GetPropertyEditorProvider()
        {
            return PropertyEditorProvider.Default<DataLoggingPropertyEditorProvider>();
        }

        protected override IServiceBase GetService()
        {
            return LoggingService;
        }

        /// <summary>
        /// The base class's parameterless factory is not supported; new records are created only in
        /// OnAdd from the chosen binding values.
        /// </summary>
        protected override LoggingRecord CreateNewItemToAdd()
        {
            throw Exceptions.NotSupported("CreateNewItemToAdd operation not supported.");
        }

        /// <summary>
        /// Builds one record per binding value chosen in the dialog. With no group selected, the
        /// factory's object is returned as it is, without a new id, group or variable name.
        /// </summary>
        private LoggingRecord CreateNewItemToAdd(BindingValue bindingValue)            
        {
            var entry = _propertyObjectFactory.CreatePropertyObject(ObjectType.LoggingRecord) as LoggingRecord;

            if (entry == null)
            {
                throw Exceptions.InvalidOperation("Logging Record cannot be created");
            }

            if (GroupDetails == null)
            {
                return entry;
            }

            // A fresh id is assigned here, unlike Paste, which clears the id to Guid.Empty.
            entry.UniqueId = Guid.NewGuid();
            entry.LoggingGroupId = GroupDetails.UniqueId;
            entry.LoggingGroupName = GroupDetails.Name;
            entry.VariableName = bindingValue;

            return entry;
        }

        protected override bool CanAdd(object context)
        {
            return CanAddLoggingRecord;
        }

        /// <summary>
        /// Requires a selected group. The dialog allows several selections and hides variables
        /// already logged in the group. Each chosen binding value becomes one new record, and all
        /// of them are added by one undoable command.
        /// </summary>
        protected override async void OnAdd(object context)
        {
            if (GroupDetails == null)
            {
                throw new InvalidOperationException("Logging group is not selected");
            }

            // Filters are computed before the dialog opens, so they reflect the bindings at that
            // moment.
            var filters = await GetVariableNamesFilterAsync(GroupDetails.UniqueId).ConfigureAwait(true);

            var bindingSelectorDialogOptions = new BindingSelectorDialogOptions(BindingType.Source,               // this dialog always gets source
                                                                                ObjectType.LoggingRecord,              // only variables
                                                                                null,                                  // no specific formula
                                                                                $"{nameof(LoggingRecord.VariableName)}",            // binding name
                                                                                StoreInfo,
                                                                                null)
                {
                    ShowBindingText = false, // make sure not text can be entered, only binding can be selected
                    ShowAddOption = true,
                    ShowConverter = false,
                    ShowBindingMode = false,
                    AllowMultiSelection = true,
                    Filters = filters
                };

            var result = _bindingSelectorDialogManager.ShowDialog(bindingSelectorDialogOptions);

            // A null result, or a DialogResult other than true, adds nothing.
            if (result?.DialogResult == true)
            {
                var entriesToAdd = result.BindingValues
                                         .Select(CreateNewItemToAdd)
                                         .ToList();

                var progressMessage = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "BTN_ADD_LABEL");

                var cmd = new AddLoggingRecordWithBackupCommand(LoggingService,
                                                           entriesToAdd,
                                                           GroupDetails.UniqueId,
                                                           new LoggingBackupData(LoggingService, null, ObjectType.LoggingRecord),
                                                           UndoableAction.ActionAdd);
                await ExecuteUndoableCommandAsync(cmd, true, progressMessage).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Builds the filter that hides variables already bound as sources to logging records under
        /// parentId. Each matching binding contributes the full name of its first source. The set
        /// removes duplicates, so two records bound to one variable give one entry. With no
        /// bindings the returned list is empty.
        /// </summary>
        public async Task<List<PageFilterItem>> GetVariableNamesFilterAsync(Guid parentId)
        {
            var filters = new List<PageFilterItem>();

            var bindings = await _serviceClientFactory.GetInstance<IBindingService>(StoreInfo)
                .GetByTargetFilterAsync<string>(t => t.ObjectType == ObjectType.LoggingRecord && t.ParentIds.Contains(parentId),
                                                b => b.BindingType == BindingType.Source,
                                                b => b.BindingSources[0].ObjectFullName).ConfigureAwait(true);

            var variableNames = bindings.ToHashedSet();

            if (variableNames.Any())
            {
                // this filter will assure those properties are selected that are already not in binding
                filters.Add(new PageFilterItem($"{nameof(LoggingRecord.FullName)}", variableNames.ToList(),
                                               FilterConditionType.NotIn, true));
            }

            return filters;
        }

        /// <summary>
        /// Adds the command to the current context's undo stack, optionally with a progress
        /// message. An application limit error is shown as a dialog with its key and maximum count
        /// instead of propagating; any other exception reaches the caller.
        /// </summary>
        private async Task ExecuteUndoableCommandAsync(UndoCommand undoCommand, bool showProgress = false, string progressMessage = null)
        {
            try
            {
                await AppContextProvider.CurrentContext.AddToUndoStack(undoCommand, showProgress, progressMessage).ConfigureAwait(true);
            }
            catch (ApplicationLimitExceededException ex)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(ApplicationService.MessageDialogService, ex.Key, ex.MaxCount, "Bellero.Project.Localization");
            }
        }

        /// <summary>
        /// Exports to the path and delimiter chosen in the export dialog, whose suggested name is
        /// LoggingExport; cancelling exports nothing. Errors surface only as a status notification
        /// with the result's information key.
        /// </summary>
        private async Task OnExportAsync()
        {
            var progressReporter = new ProgressReporter(ImportExportReportProgress);

            var destinationPathDialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.DataLogging.Localization",
                                                                                      "EXPORT_LOGGING_TO");

            var exportDialogContext = ApplicationService.DialogService.ShowExportFileDialog(destinationPathDialogTitle, "LoggingExport", false);
            if (exportDialogContext.DialogResult != true)
            {
                return;
            }

            var result = await LoggingService.ExportAsync(new ExportParams(exportDialogContext.Destination)
            {
                Separator = exportDialogContext.Delimiter
            }, progressReporter).ConfigureAwait(true);

            if (result.HasError)
            {
                ApplicationService.StatusNotificationService.ShowNotification(result.InformationKey);
            }
        }

        /// <summary>
        /// Used by both import and export. The message is treated as a localization key and used
        /// unchanged when no text is found. An indeterminate report switches the progress display
        /// into indeterminate mode and updates only the text. A determinate report switches that
        /// mode off and passes the numeric value along.
        /// </summary>
        private void ImportExportReportProgress(ProgressEventArgs progressEventArgs)
        {
            var message = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization",
                                                                            progressEventArgs.Message) ?? progressEventArgs.Message;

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
        /// Imports from the chosen file with append-or-update as the dialog's starting option, then
        /// forces a server refresh of the page. Only incompatible-version, corrupted-file and I/O
        /// exceptions are caught and reported; any other exception propagates.
        /// </summary>
        private async Task OnImportAsync()
        {
            try
            {
                var progressReporter = new ProgressReporter(ImportExportReportProgress);

                var destinationPathDialogTitle = LocalizationTextProvider.Default.GetLocalizedText("Bellero.DataLogging.Localization",
                                                                        "TITLE_IMPORT_ALL_LOGGING");

                var importInfoParams = new ImportInfoParams(ImportOption.AppendOrUpdate, ObjectType.LoggingGroup);
                var importDialogContext = ApplicationService.DialogService.ShowImportFileDialog(destinationPathDialogTitle, importInfoParams);

                if (importDialogContext.DialogResult != true)
                {
                    return;
                }

                // The undo/redo history of this store is cleared before the import starts, so it
                // is gone even if the import then fails.
                AppContextProvider.CurrentContext.ClearUndoRedoStack(StoreInfo);
                var result = await LoggingService.ImportAsync(new ImportParams(importDialogContext.Destination, ImportFileType.Text, StoreInfo, progressReporter)
                    { ImportOption = importDialogContext.ImportOption }).ConfigureAwait(true);

                // The refresh is forced to query the server, so the page is rebuilt from the
                // service after the import.
                PageSource.RequestRefresh(forceQueryServer: true);

                ShowImportResultNotification(result);
            }
            catch (FileCompatibilityException)
            {
                var informationMessage =
                    LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization",
                                                                      ProjectLocalizationKeys.FileVersionNotCompatibleMessage);
                MessageDialogHelper.ShowErrorMessageDialog(ApplicationService.MessageDialogService, informationMessage, MessageDialogImage.Error);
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
        /// Maps import status flags to notifications. HasFail replaces the default message key with
        /// FILE_IMPORT_FAILED, and that key is shown only when the result has an error. With the
        /// Import flag and some information parameters, a separate notice lists them comma-joined,
        /// so A and B become A,B.
        /// </summary>
        private void ShowImportResultNotification(ImportResult result)
        {
            var errorInfo = new ErrorInfo
            {
                ErrorLevel = ErrorLevel.Warning,
                ErrorMessageKey = "ERROR_MESSAGE_IMPORT_GROUP"
            };

            // The generic result stores status as a number, which is read here as logging flags so
            // that several can be set at once.
            var status = (LoggingImportResultStatus)result.Status;
            if (status.HasFlag(LoggingImportResultStatus.HasFail))
            {
                errorInfo.ErrorMessageKey = "FILE_IMPORT_FAILED";
            }

            var informationParams = result.InformationParams;
            if (status.HasFlag(LoggingImportResultStatus.Import) && informationParams != null && informationParams.Any())
            {
                ApplicationService.StatusNotificationService.ShowNotification(new StatusNotificationInfo("INFO_LOGGING_NOTIMPORTED")
                {
                    MessageParameters = new object[] { string.Join(",", informationParams.ToArray()) }
                });
            }

            if (result.HasError)
            {
                ApplicationService.StatusNotificationService.ShowNotification(errorInfo.ErrorMessageKey);
            }
        }

        /// <summary>
        /// Runs on navigation. A group item sets GroupDetails, the all-logging item clears it and
        /// records whether any child exists, and any other item leaves both fields unchanged.
        /// Selection is cleared only when the group id changes, for example from a group to the all
        /// view. The commands are then re-evaluated and the filter is rebuilt before the refresh.
        /// </summary>
        public Task InitializeViewAsync(ExplorerItemBase selectedExplorerItem, NavigateToViewEventArgs arg, bool selectionRequired)
        {
            var previousGroupId = GroupDetails?.UniqueId;
            switch (selectedExplorerItem)
            {
                case LoggingGroupExplorerItem seItem:
                    //specific group is selected
                    GroupDetails = new NameIdPair(seItem.ObjectId, seItem.ObjectName);
                    HasAnyChild = false;
                    break;
                case AllLoggingExplorerItem allItem:
                    //All LoggingGroup is selected
                    GroupDetails = null;
                    HasAnyChild = allItem.Children.Any();
                    break;
            }
            
            if (previousGroupId != GroupDetails?.UniqueId)
            {
                ClearSelectedItems();
            }

            ImportCommand.InvalidateCanExecute();
            ExportCommand.InvalidateCanExecute();
            UpdateFilter();

            // The first navigation target of type logging record, if any, becomes the pending
            // selection. After the refresh, the callback selects its row and its property's
            // column, but only when selectionRequired is true.
            var objectInfoToNavigate = arg?.ObjectsToNavigate.FirstOrDefault(x => x.ObjectType == ObjectType.LoggingRecord);
            PendingSelectionId = objectInfoToNavigate;
            PageSource.RequestRefresh(() =>
            {
                if (!selectionRequired || objectInfoToNavigate == null)
                {
                    return;
                }

                var columnIndex = BaseGrid.GetColumnIndex(objectInfoToNavigate.PropertyFullName);
                SelectRowByUniqueId(objectInfoToNavigate.UniqueId, columnIndex, false, objectInfoToNavigate.PropertyFullName);
            }, true);

            return Task.CompletedTask;
        }

        private void UpdateFilter()
        {
            // The filter is rebuilt from scratch so that switching groups never stacks two group
            // conditions. The all-groups view gets no filter and lists every record.
            PageSource.ClearAdditionalFilters();
            if (GroupDetails != null)
            {
                PageSource.AddAdditionalFilter(new PageFilterItem(nameof(LoggingRecord.LoggingGroupId), new[] { GroupDetails.UniqueId }, FilterConditionType.Equal, false));
            }
        }

        public Task OnObjectModifiedAsync([NotNull] ObjectModifiedEventArgs objectModifiedEventArgs)
        {
            if (objectModifiedEventArgs == null)
            {
                throw new ArgumentNullException(nameof(objectModifiedEventArgs));
            }

            // A focused view skips the refresh when the change concerns logging records without
            // view variables. For example, a focused view with LoggingRecord alone returns here.
            // The same change in an unfocused view, or one that also includes ViewVariable, falls
            // through to the refresh.
            if (IsFocusedView
                && objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.LoggingRecord)
                && !objectModifiedEventArgs.ObjectTypes.Contains(ObjectType.ViewVariable))
            {
                return Task.CompletedTask;
            }

            // Variable (viewvariable) can be deleted from another tab replaced by logging record direct
            if (objectModifiedEventArgs.ObjectTypes.Any(x => x == ObjectType.ViewVariable || x == ObjectType.LoggingGroup || x == ObjectType.LoggingRecord))
            {
                PageSource.RequestRefresh(forceQueryServer: true);
            }

            return Task.CompletedTask;
        }
    }
}
