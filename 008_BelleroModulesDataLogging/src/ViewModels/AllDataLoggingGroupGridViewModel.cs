namespace Bellero.Modules.DataLogging.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using Bellero.CommonControls.Interfaces;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.DataLogging;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.DataLogging;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Dialogs;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.Dialogs;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
    using Bellero.Infrastructure.ProgressBar;
    using Bellero.Modules.DataLogging.UndoRedoCommands;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;
    using Clipboard = Bellero.Infrastructure.Helpers.Clipboard;
    using DialogResult = System.Windows.Forms.DialogResult;
    using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;
    using Localization = Bellero.Infrastructure.Constants.Localization;

    /// <summary>
    /// The all data logging group grid view model.
    /// </summary>
    public class AllDataLoggingGroupGridViewModel : FocusableBindableBase, IDataLoggingEditorViewModel
    {
        /// <summary>
        /// The selected rows.
        /// </summary>
        public List<AllLoggingGroupItemViewModel> SelectedRows;

        /// <summary>
        /// The copy paste group.
        /// </summary>
        private ICopyPasteGroup _copyPasteGroup;

        /// <summary>
        /// The delete variable group.
        /// </summary>
        private IDeleteGroup _deleteGroup;

        /// <summary>
        /// The dialog factory.
        /// </summary>
        private IDialogFactory _dialogFactory;

        /// <summary>
        /// The dialog service.
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// The event provider.
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// The export variable dialog.
        /// </summary>
        private IFileDialog _exportVariableDialog;

        /// <summary>
        /// The groups.
        /// </summary>
        private ObservableCollection<AllLoggingGroupItemViewModel> _groups;

        /// <summary>
        /// The variable indices.
        /// </summary>
        private List<int> _indices;

        /// <summary>
        /// The localization factory.
        /// </summary>
        private ILocalizationFactory _localizationFactory;

        /// <summary>
        /// The logging service.
        /// </summary>
        private ILoggingService _loggingService;

        /// <summary>
        /// The selected index.
        /// </summary>
        private int _selectedIndex = -1;

        /// <summary>
        /// The selected item.
        /// </summary>
        private AllLoggingGroupItemViewModel _selectedItem;

        /// <summary>
        /// The selected object view model.
        /// </summary>
        private ISelectedObjectViewModel _selectedObjectViewModel;

        /// <summary>
        /// The target service.
        /// </summary>
        private ITargetService _targetService;

        /// <summary>
        /// The undo redo factory.
        /// </summary>
        private IUndoRedoFactory _undoRedoFactory;

        /// <summary>
        /// The unity container.
        /// </summary>
        private IUnityContainer _unityContainer;

        /// <summary>
        /// The progress bar view model.
        /// </summary>
        private ProgressBarViewModel progressBarViewModel;

        /// <summary>
        /// The property inspector metadata factory.
        /// </summary>
        private DataLoggingPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="AllDataLoggingGroupGridViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregatorInstance">
        /// The event aggregator instance.
        /// </param>
        /// <param name="unityContainer">
        /// The unity container.
        /// </param>
        /// <param name="undoRedoFactory">
        /// The undo redo factory instance
        /// </param>
        /// <param name="localizationFactory">
        /// The localization Factory.
        /// </param>
        /// <param name="loggingService"> The logging service</param>
        /// <param name="dialogFactory">dialog Factory</param>
        /// <param name="selectedObjectViewModel">view model of the selected object</param>
        public AllDataLoggingGroupGridViewModel(
            IEventAggregator eventAggregatorInstance,
            IUnityContainer unityContainer,
            IUndoRedoFactory undoRedoFactory,
            ILocalizationFactory localizationFactory,
            ILoggingService loggingService,
            IDialogFactory dialogFactory,
            ISelectedObjectViewModel selectedObjectViewModel)
        {
            _eventAggregator = eventAggregatorInstance;

            _unityContainer = unityContainer;
            _loggingService = loggingService;

            _deleteGroup = _unityContainer.Resolve<IDeleteGroup>();
            _copyPasteGroup = _unityContainer.Resolve<ICopyPasteGroup>();
            _targetService = _unityContainer.Resolve<ITargetService>();
            _undoRedoFactory = undoRedoFactory;

            _selectedObjectViewModel = selectedObjectViewModel;
            _localizationFactory = localizationFactory;
            SelectedRows = new List<AllLoggingGroupItemViewModel>();
            Groups = new ObservableCollection<AllLoggingGroupItemViewModel>();
            SelectedRowIndices = new List<int>();
            SelectionChangedCommand = new DelegateCommand<System.Collections.IList>(OnSelectionChanged);
            _dialogService = _unityContainer.Resolve<IDialogService>();
            // The metadata factory is resolved by name and cast. If the registration is of another
            // type, the result is null, and the inspector then gets null category info.
            propertyInspectorMetadataFactory =
                 _unityContainer?.Resolve<IPropertyInspectorMetadataFactory>("DataLoggingPropertyInspectorMetadataFactory")
                    as DataLoggingPropertyInspectorMetadataFactory;

            // The subscription uses a lambda that is never removed, so progress events keep
            // reaching this instance for as long as the event handler lives.
            _loggingService?.EventHandler?.Subscribe<ImportLoggingProgressValueEvent>(e => this.OnPercentageUpdated(e.EventArgs));
            _dialogFactory = dialogFactory;
        }

        /// <summary>
        /// Selection changed event.
        /// </summary>
        public event EventHandler<IEnumerable<LoggingRecordsItemsViewModel>> SelectionChanged;

        /// <summary>
        /// Gets a value indicating whether can add.
        /// </summary>
        /// <value>
        /// A value indicating whether can add.
        /// </value>
        public bool CanAdd => false;

        /// <summary>
        /// Gets a value indicating whether can copy.
        /// </summary>
        /// <value>
        /// A value indicating whether can copy.
        /// </value>
        public bool CanCopy => false;

        /// <summary>
        /// Gets a value indicating whether can cut.
        /// </summary>
        /// <value>
        /// A value indicating whether can cut.
        /// </value>
        public bool CanCut => this.SelectedRows != null && this.SelectedRows.Any();

        /// <summary>
        /// Gets a value indicating whether can delete.
        /// </summary>
        /// <value>
        /// A value indicating whether can delete.
        /// </value>
        public bool CanDelete => this.SelectedRows != null && this.SelectedRows.Any();

        /// <summary>
        /// Gets a value indicating whether can paste.
        /// </summary>
        /// <value>
        /// A value indicating whether can paste.
        /// </value>
        public bool CanPaste => false;

        /// <summary>
        /// Gets a value indicating whether can remove.
        /// </summary>
        /// <value>
        /// A value indicating whether can remove.
        /// </value>
        public bool CanRemove => this.SelectedRows != null && this.SelectedRows.Any();

        /// <summary>
        /// Gets the logging group.
        /// </summary>
        /// <value>
        /// The logging group.
        /// </value>
        public ILoggingGroup LoggingGroup => null;

        /// <summary>
        /// Gets or sets the groups.
        /// </summary>
        /// <value>
        /// The groups.
        /// </value>
        public ObservableCollection<AllLoggingGroupItemViewModel> Groups
        {
            get
            {
                return this._groups;
            }

            set
            {
                SetProperty(ref this._groups, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected index.
        /// </summary>
        /// <value>
        /// The selected index.
        /// </value>
        public int SelectedIndex
        {
            get
            {
                return this._selectedIndex;
            }

            set
            {
                SetProperty(ref this._selectedIndex, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>
        /// The selected item.
        /// </value>
        public AllLoggingGroupItemViewModel SelectedItem
        {
            get
            {
                return this._selectedItem;
            }

            set
            {
                SetProperty(ref this._selectedItem, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected row indices
        /// </summary>
        public List<int> SelectedRowIndices
        {
            get
            {
                return this._indices;
            }

            set
            {
                SetProperty(ref this._indices, value);
            }
        }

        /// <summary>
        /// Gets the undo redo stack.
        /// </summary>
        public IUndoRedoStack UndoRedoStack => this._undoRedoFactory.GetUndoRedoStack(UndoableModule.DataLogging, UndoRedoStackType.MultipleSelect);

        /// <summary>
        /// Gets or sets the selection changed command.
        /// </summary>
        public DelegateCommand<System.Collections.IList> SelectionChangedCommand { get; set; }

        /// <summary>
        /// The new.
        /// </summary>
        public void Add()
        {
            // not implemented.
        }

        /// <summary>
        /// The add.
        /// </summary>
        /// <param name="record">
        /// The record.
        /// </param>
        /// <returns>
        /// The <see cref="IDataLoggingItemViewModel"/>.
        /// </returns>
        public IDataLoggingItemViewModel Add(ILoggingRecord record)
        {
            // The parent is cast to ILoggingGroup. A parent of another type gives a null group to
            // the row.
            var variableAddress = new AllLoggingGroupItemViewModel(record.Parent as ILoggingGroup, record, _targetService);

            this._loggingService.AddLoggingRecord(variableAddress.Record, true);

            this.Groups.Add(variableAddress);

            return variableAddress;
        }

        /// <summary>
        /// The add when undo redo collection
        /// </summary>
        /// <param name="records">
        /// The records.
        /// </param>
        /// <param name="groupID">The group id</param>
        public void AddWhileUndoRedo(List<ILoggingRecord> records, int groupID = -1)
        {
            // A value of -1 marks an all-groups undo or redo, and only then are the restored rows
            // reselected. In the group-specific case the rows are only appended.
            if (groupID == -1)
            {
                var selectedItems = new List<object>();

                foreach (var record in records)
                {
                    var recordViewModel = new AllLoggingGroupItemViewModel(record.Parent as ILoggingGroup, record, _targetService);
                    this.Groups.Add(recordViewModel);
                    selectedItems.Add(recordViewModel);
                }

                this.SelectRows(selectedItems);
            }
            else
            {
                foreach (var record in records)
                {
                    var recordViewModel = new AllLoggingGroupItemViewModel(record.Parent as ILoggingGroup, record, _targetService);

                    this.Groups.Add(recordViewModel);
                }
            }
        }

        /// <summary>
        /// The clean up.
        /// </summary>
        public void CleanUp()
        {
            // Selected rows are also members of Groups, so they may be disposed twice here. The
            // rows are disposed before the collections are cleared.
            if (this.SelectedRows != null && this.SelectedRows.Count > 0)
            {
                foreach (var selectedRow in this.SelectedRows)
                {
                    selectedRow.Dispose();
                }

                this.SelectedRows.Clear();
            }

            if (this._groups != null && this._groups.Count > 0)
            {
                foreach (var group in this._groups)
                {
                    group.Dispose();
                }

                this._groups.Clear();
            }
        }

        /// <summary>
        /// The copy.
        /// </summary>
        public void Copy()
        {
            // Only rows with a record go into the clipboard. When nothing is selected, no
            // clipboard data is set and null is returned.
            var clipboardData = this.CreateClipboardDataObject(CopyPasteActionType.Copy);

            if (clipboardData != null)
            {
                this._copyPasteGroup?.CanExecuteChanged();
            }

            this._deleteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// The cut.
        /// </summary>
        public void Cut()
        {
            // not implemented.
        }

        /// <summary>
        /// The delete.
        /// </summary>
        public void Delete()
        {
            this.Remove();
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Dispose(true) only detaches SelectionChanged. The grid rows are released by CleanUp.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The export logging.
        /// </summary>
        public void ExportLogging()
        {
            this.ExportLoggingData();
        }

        /// <summary>
        /// The export logging data.
        /// </summary>
        /// <returns>
        /// The <see>
        ///         <cref>bool</cref>
        ///     </see> .
        /// </returns>
        public bool ExportLoggingData()
        {
            try
            {
                var exportFiletypes = "CSV Files(*.csv)|*.csv|Text Files(*.txt)|*.txt";

                this._exportVariableDialog = this._dialogFactory.GetExportDataLoggingFileDialog(exportFiletypes);

                // Only OK exports. A cancel that flags IsFailed reports an invalid path, and any
                // other cancel does nothing.
                if (this._exportVariableDialog.ShowDialog() == DialogResult.OK)
                {
                    this._loggingService.ExportLoggingRecords(this._exportVariableDialog.File, this._exportVariableDialog.Delimiter);
                }
                else if (this._exportVariableDialog.IsFailed)
                {
                    this._loggingService.CreateFeedbackInformation(Localization.Message_Invalid_Path);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The get variable data source by id.
        /// </summary>
        /// <param name="recordID">
        /// The variable id.
        /// </param>
        /// <returns>
        /// The <see cref="IDataLoggingItemViewModel"/>.
        /// </returns>
        public IDataLoggingItemViewModel GetLoggingRecordByID(int recordID)
        {
            // A list is wrapped so that the single-id lookup shares the multi-id path, and null is
            // returned when nothing matches.
            var item = this.GetLoggingRecordByID(new List<int> { recordID })?.ToList();
            if (item == null || item.Count == 0)
            {
                return null;
            }

            return item.First();
        }

        /// <summary>
        /// The method is to get all variables by variable ids
        /// </summary>
        /// <param name="recordIds"></param>
        /// <returns></returns>
        public IEnumerable<IDataLoggingItemViewModel> GetLoggingRecordByID(IEnumerable<int> recordIds)
        {
            // Returns a lazy query over Groups, so the result reflects the collection at the time
            // it is enumerated.
            return this.Groups.Where(recordVm => recordIds.Contains(recordVm.Record.Id));
        }

        /// <summary>
        ///  The import logging.
        /// </summary>
        public void ImportLogging()
        {
            this.ImportLoggingData();
        }

        /// <summary>
        ///  The import logging data.
        /// </summary>
        /// <returns>
        ///  The <see>
        ///          <cref>bool</cref>
        ///      </see>
        ///      .
        /// </returns>
        public bool ImportLoggingData()
        {
            try
            {
                var importVariableDialog = _dialogFactory.GetImportDataLoggingFileDialog("CSV Files(*.csv)|*.csv|Text Files(*.txt)|*.txt");

                if (importVariableDialog.ShowDialog() == DialogResult.OK)
                {
                    // import and show progressbar
                    var dialogTitle = WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(Localization.DataLoggingLocalizationAssembly + "TXT_VARIABLE_IMPORT_PROGRESS_TITLE");
                    var dialogMessage = WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(Localization.DataLoggingLocalizationAssembly + "TXT_VARIABLE_IMPORT_PROGRESS_MESSAGE");
                    this.ShowProgressBar(dialogTitle, dialogMessage);
                    // The import runs later on the dispatcher at background priority, so the
                    // progress bar shown above gets a chance to render before the import starts.
                    // Because the work is queued, this method returns true before the import has
                    // finished, and exceptions thrown inside the queued work are not caught by the
                    // catch below.
                    Application.Current.Dispatcher.InvokeAsync(
                        () =>
                            {
                                this._loggingService.ImportLoggingRecords(importVariableDialog.File, importVariableDialog.Delimiter,
                                    importVariableDialog.Replace);

                                // Rebuilds the grid from the service after the import, so that
                                // imported and replaced records appear.
                                this.LoadGroups();

                                // close the progressbar
                                this.CloseProgressBar();
                                // The stack is cleared after the reload, because commands recorded
                                // before the import refer to records that the import may have
                                // replaced.
                                this.ClearUndoRedoStack();
                            }, System.Windows.Threading.DispatcherPriority.Background);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The load the data.
        /// </summary>
        public void LoadData()
        {
            this.LoadGroups();
        }

        /// <summary>
        /// The load groups.
        /// </summary>
        public void LoadGroups()
        {
            // Clearing first means a reload never duplicates rows; any existing item view models
            // are dropped here without being disposed.
            this.Groups.Clear();
            // Loads every record in one page: the page size is the total count, so the grid always
            // shows all records from all groups, starting at offset 0.
            var records = this._loggingService.QueryProvider.GetPaged(0, this._loggingService.QueryProvider.GetTotalLoggingRecordCount());
            var targetService = this._unityContainer.Resolve<ITargetService>();

            foreach (var record in records)
            {
                var recordViewModel = new AllLoggingGroupItemViewModel(record.Parent as ILoggingGroup, record, targetService);
                this.Groups.Add(recordViewModel);
            }

            this._deleteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// Pastes the supplied variable.
        /// </summary>
        /// <param name="jsonData">The variable data to paste.</param>
        public void Paste(string jsonData)
        {
            var parameter = new JsonLoggingRecordParameter(jsonData);
            var records = this._loggingService.JsonDeserializeRecord(parameter, this._targetService)?.ToList();
            if (records?.Any() == true)
            {
                var pasteItemViewModel = new List<IDataLoggingItemViewModel>();
                Dictionary<int, int> ids = new Dictionary<int, int>();
                records.ForEach(
                    record =>
                        {
                            // Add also registers each record with the logging service, so pasting
                            // changes the model as well as the grid.
                            var itemViewModel = this.Add(record);

                            pasteItemViewModel.Add(itemViewModel);
                            // Keyed by record id alone, so two pasted records with the same id
                            // would make Add throw.
                            ids.Add(record.Id, record.LoggingGroupId);
                        });

                this.SelectRows(pasteItemViewModel.Cast<object>().ToList());

                var recordCommand = new LoggingRecordUndoRedoCommand(
                    new UndoRedoRecordArgs(
                        UndoableAction.Paste,
                        this._unityContainer,
                        ids,
                        groupName: null,
                        editorType: UndoRedoEditorType.AllDataLogging,
                        localizationFactory: this._localizationFactory));

                // The paste is recorded as a single undo step after all records have been added
                // and selected.
                this.UndoRedoStack.Push(recordCommand, false, false);
            }
        }

        /// <summary>
        /// The remove.
        /// </summary>
        public void Remove()
        {
            if (this.SelectedRows == null || !this.SelectedRows.Any())
            {
                return;
            }

            Dictionary<string, int> ids = new Dictionary<string, int>();
            List<IDataLoggingItemViewModel> selectedRows = this.SelectedRows?.Cast<IDataLoggingItemViewModel>().ToList();
            if (selectedRows != null && selectedRows.Any())
            {
                foreach (var item in selectedRows)
                {
                    // The key is "recordId:groupId", for example "12:3" for record 12 in group 3.
                    // The record id alone can repeat across groups, so both parts are needed to
                    // keep keys unique. A duplicate key would make Dictionary.Add throw.
                    ids.Add(item.Record.Id + ":" + item.Record.LoggingGroupId, item.Record.LoggingGroupId);
                }
            }

            var undoRedoTargetService = this._unityContainer.Resolve<ITargetService>();

            var undoRedoAction = new AllLoggingRecordUndoRedoCommand(
                new AllUndoRedoRecordArgs(
                    UndoableAction.Delete,
                    this._unityContainer,
                    recordModelIds: ids,
                    groupName: null,
                    editorType: UndoRedoEditorType.AllDataLogging,
                    localizationFactory: this._localizationFactory));

            // The undo command is pushed before the rows are removed, while the selected records
            // are still present.
            this.UndoRedoStack.Push(undoRedoAction, false, false);

            // SelectedRows is passed directly and is cleared only after the loop, so the
            // enumeration is not disturbed while items are being removed.
            this.Remove(this.SelectedRows);
        }

        /// <summary>
        /// The remove.
        /// </summary>
        /// <param name="itemsToDelete">
        /// The items to delete.
        /// </param>
        public void Remove(IEnumerable<IDataLoggingItemViewModel> itemsToDelete)
        {
            foreach (var item in itemsToDelete)
            {
                this.Groups.Remove(item as AllLoggingGroupItemViewModel);

                // The record is removed from the service as well as from the grid. The view model
                // is disposed last, after both removals.
                this._loggingService.RemoveLoggingRecord(item.Record);
                (item as IDisposable)?.Dispose();
            }

            this.SelectedRows.Clear();
            // After a delete, selection moves to the last remaining row, or to null with index -1
            // when the grid is empty. For example, with 5 rows left, the index becomes 4.
            this.SelectedItem = this.Groups != null && this.Groups.Any() ? this.Groups.Last() : null;
            this.SelectedIndex = this.Groups != null ? this.Groups.Count - 1 : -1;
            // Raised with null arguments. Listeners must not rely on the event payload and should
            // read SelectedRows instead.
            this.SelectionChanged?.Invoke(this, null);
            this._deleteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// The remove while undo redo
        /// </summary>
        /// <param name="recordIds">the variable ids</param>
        /// <param name="groupID">the group id if it is not present -1</param>
        public void RemoveWhileUndoRedo(List<object> recordIds, int groupID = -1)
        {
            if (groupID == -1)
            {
                foreach (var id in recordIds)
                {
                    // Ids arrive in the "recordId:groupId" form built by Remove, for example
                    // "12:3". Entries that do not split into exactly two parts are skipped.
                    // int.Parse throws on a non-numeric part.
                    var keyValues = id.ToString().Split(':');
                    if (keyValues.Length == 2)
                    {
                        var recordId = keyValues[0];
                        var groupId = keyValues[1];

                        // Matching on both group id and record id is needed because record ids
                        // alone are not unique in this all-groups grid. If nothing matches,
                        // Remove(null) simply returns false.
                        var row = this.Groups.FirstOrDefault(item => item.LoggingGroup.Id == int.Parse(groupId, CultureInfo.InvariantCulture) && item.LoggingRecord.Id == int.Parse(recordId, CultureInfo.InvariantCulture));
                        this.Groups.Remove(row);
                        row?.Dispose();
                    }
                }

                this.SelectedRows.Clear();
                this.SelectedItem = this.Groups != null && this.Groups.Any() ? this.Groups.Last() : null;
                this.SelectedIndex = this.Groups != null ? this.Groups.Count - 1 : -1;
                this.SelectionChanged?.Invoke(this, null);
                this._deleteGroup?.CanExecuteChanged();
            }
            else
            {
                // Narrowing to one group first keeps record ids from other groups from matching.
                var groupRows = this.Groups.Where(x => x.LoggingGroup.Id == groupID).ToList();

                foreach (var recordID in recordIds)
                {
                    // In the group-specific path, ids are plain boxed ints rather than
                    // "recordId:groupId" strings. The cast throws if any other type is passed.
                    var row = groupRows.FirstOrDefault(item => item.LoggingRecord.Id == (int)recordID);
                    if (row != null)
                    {
                        this.Groups.Remove(row);
                        row?.Dispose();
                    }
                }
            }
        }

        /// <summary>
        ///   The select the row.
        /// </summary>
        /// <param name="selectedRow">
        ///  The selected row.
        /// </param>
        public void SelectRows(IList<object> selectedRow)
        {
            // The cast throws if any item is not an AllLoggingGroupItemViewModel.
            this.SelectedRows = selectedRow.Cast<AllLoggingGroupItemViewModel>().ToList();
            // Indices come from the current Groups order. A row not found in Groups yields -1.
            this.SelectedRowIndices = this.SelectedRows?.Select(x => this.Groups.IndexOf(x)).ToList();
        }

        /// <summary>
        /// Set the the logging group candidates.
        /// </summary>
        public void SetLoggingGroup(ILoggingGroup loggingGroup)
        {
        }

        /// <summary>
        /// The update logging record in the logging group
        /// </summary>
        /// <param name="record">
        /// The record.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        public void UpdateProperty(ILoggingRecord record, string propertyName)
        {
            // Both the record id and the group id must match, because record ids can repeat across
            // groups.
            var item = this.Groups.FirstOrDefault(groupItem => groupItem.LoggingRecord.Id == record.Id && groupItem.LoggingRecord.LoggingGroupId == record.LoggingGroupId);
            item?.UpdateProperty(propertyName);
        }

        /// <summary>
        ///   The method update the variable name in editor
        /// </summary>
        public void UpdateVariableNameInEditor()
        {
            if (this.Groups != null)
            {
                foreach (var variable in this.Groups)
                {
                    variable?.UpdateVariableName();
                }
            }
        }

        /// <summary>
        /// The clear undo redo stack.
        /// </summary>
        private void ClearUndoRedoStack()
        {
            // clear the undo redo stack in the factory and the command group
            this._undoRedoFactory.ClearUndoRedoStack(UndoableModule.DataLogging, UndoRedoStackType.MultipleSelect);

            var undoRedoGroup = this._unityContainer.Resolve<IUndoRedoGroup>();
            undoRedoGroup?.SetActive(this.UndoRedoStack);
        }

        /// <summary>
        /// The close the progress bar.
        /// </summary>
        private void CloseProgressBar()
        {
            this.progressBarViewModel?.HideProgressBar();
        }

        /// <summary>
        /// The create clipboard data object.
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <returns>
        /// The <see cref="DataObject" />.
        /// </returns>
        private DataObject CreateClipboardDataObject(CopyPasteActionType type)
        {
            List<System.Collections.Generic.IDictionary<string, object>> recordDictionary = new List<System.Collections.Generic.IDictionary<string, object>>();
            this.SelectedRows.ForEach(
                item =>
                    {
                        if (item != null)
                        {
                            var record = item.LoggingRecord;
                            recordDictionary.Add(record.GetSaveDictionary());
                        }
                    });

            CopyInformation copiedInformation = null;
            if (recordDictionary.Any())
            {
                copiedInformation = new CopyInformation { ClipboardData = JsonHelper.Serialize(recordDictionary) };
                // CopyProjectDetail is dereferenced here and below, so CopyInformation is expected
                // to create it.
                copiedInformation.CopyProjectDetail.CopiedModelType = CopyModelType.LoggingGroup;
            }

            if (copiedInformation == null)
            {
                return null;
            }

            copiedInformation.CopyPasteAction = type;
            copiedInformation.CopyProjectDetail.CanPasteAcrossApplication = true;
            var dataObject = new DataObject();
            dataObject.SetData(typeof(ICopyProjectInformation), copiedInformation.CopyProjectDetail);
            dataObject.SetData(typeof(CopyInformation), copiedInformation);

            // The second argument asks for the data to be kept on the clipboard after the
            // application exits, in line with CanPasteAcrossApplication.
            Clipboard.SetDataObject(dataObject, true);

            return dataObject;
        }

        /// <summary>
        /// The create progress bar parameter.
        /// </summary>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="isIndeterminate">
        /// The is Indeterminate.
        /// </param>
        /// <returns>
        /// The <see cref="ProgressBarParameter"/>.
        /// </returns>
        private ProgressBarParameter CreateProgressBarParameter(string title, string message, bool isIndeterminate)
        {
            // The bar starts at 0 with IsOpen false, and ShowProgressBar opens it.
            var progressBarParameter = new ProgressBarParameter { IsIndeterminate = isIndeterminate, IsOpen = false, Title = title, Value = 0, IsValueTextVisible = true, Message = message };

            return progressBarParameter;
        }

        /// <summary>
        /// The method to cleanup the resources.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.SelectionChanged = null;
            }
        }

        /// <summary>
        /// The import logging record.
        /// </summary>
        private void ImportLoggingRecord()
        {
            this.ImportLoggingData();
        }

        /// <summary>
        /// to find when logging element has selected element in PI.
        /// </summary>
        /// <param name="record">the element to check</param>
        /// <returns>true when variable element is selected in the PI</returns>
        private bool IsSameLoggingRecordInPi(ILoggingRecord record)
        {
            // True only when exactly one object is inspected and it equals this record. A null
            // collection compares as not equal to 1, so the result is false.
            return this._selectedObjectViewModel.SelectedObjectModels?.Count == 1
                       && Equals(
                           this._selectedObjectViewModel.SelectedObjectModels.FirstOrDefault(),
                           record);
        }

        /// <summary>
        /// The on percentage updated.
        /// </summary>
        /// <param name="eventArgs">
        /// The event args.
        /// </param>
        private void OnPercentageUpdated(int eventArgs)
        {
            // Progress events can arrive off the UI thread, so the update is marshalled to the
            // dispatcher. Invoke blocks the caller until the update has run.
            Application.Current.Dispatcher.Invoke(
                () =>
                    {
                        this.progressBarViewModel?.UpdateProgress(
                            new ProgressBarParameter { Value = eventArgs });
                        // A value of 100 or more closes the bar here. CloseProgressBar is also
                        // called after the import, and the null-conditional call makes the second
                        // close harmless when no bar was ever shown.
                        if (eventArgs >= 100)
                        {
                            this.CloseProgressBar();
                        }
                    }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// The on selection changed.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        private void OnSelectionChanged(System.Collections.IList obj)
        {
            if (obj != null)
            {
                // A null list keeps the previous selection, which is how Focus can replay
                // SelectedRows.
                this.SelectedRows = obj.Cast<AllLoggingGroupItemViewModel>().ToList();
            }

            this.SelectionChanged?.Invoke(this, null);

            if (this.SelectedRows != null && this.SelectedRows.Any())
            {
                // Only the first selected row is shown in the property inspector.
                var record = this.SelectedRows.First().LoggingRecord;
                // If the property inspector already shows this single record, it is not reset,
                // which avoids needless rebuilding and refocusing.
                if (!this.IsSameLoggingRecordInPi(record))
                {
                    this.TryFocusMe();

                    // The inspector is cleared before the new category info and objects are
                    // assigned, so it never pairs new metadata with the old object.
                    this._selectedObjectViewModel.PresentationProperties = null;
                    this._selectedObjectViewModel.SelectedObjectModels = null;
                    this._selectedObjectViewModel.CategoryInfo =
                        this.propertyInspectorMetadataFactory?.CreateCategorizationMetadata(LoggingObjectTypes.LoggingRecord);

                    this._selectedObjectViewModel.SelectedObjectModels = new System.Collections.ObjectModel.ObservableCollection<IPropertyObject>
                                                     {
                                                         record
                                                     };
                }
            }

            this._deleteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// The method to show data transfer progress bar
        /// </summary>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="isIndeterminate">
        /// The isindeterminate.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="showInstantly">
        /// Is show instantly
        /// </param>
        private void ShowProgressBar(string title, string message, bool isIndeterminate = false, bool showInstantly = false)
        {
            var progressBarParameter = this.CreateProgressBarParameter(title, message, isIndeterminate);

            // A shared instance is fetched from GetInstance and kept, so that progress events and
            // CloseProgressBar reach the same bar.
            this.progressBarViewModel = ProgressBarViewModel.GetInstance(this._dialogService, this._eventAggregator);
            this.progressBarViewModel.ProgressBarParameter = progressBarParameter;
            this.progressBarViewModel.ShowProgressBar(showInstantly);
        }

        #region Focus

        /// <summary>
        /// method called from focus provider when All Logging tab is focused
        /// </summary>
        public void Focus()
        {
            // With no selection, the inspector is emptied, so it does not keep showing an object
            // from another tab.
            if (this.SelectedRows == null || !this.SelectedRows.Any())
            {
                this._selectedObjectViewModel.CategoryInfo = null;
                this._selectedObjectViewModel.PresentationProperties = null;
                this._selectedObjectViewModel.SelectedObjectModels = null;

                return;
            }

            // Replays the current selection, so the inspector is refilled when this tab gains
            // focus.
            this.OnSelectionChanged(this.SelectedRows);
        }

        #endregion Focus
    }
}
