/*
 * Backs a WPF grid that edits the logging records of one logging group. Each ILoggingRecord is
 * wrapped in a LoggingRecordsItemsViewModel held in LoggingRecords, and the grid selection is
 * mirrored into SelectedItems, SelectedItemIndices, SelectedRecord and SelectedIndex. The first
 * selected record is also pushed to a shared selected-object view model that feeds a property
 * inspector. User edits (add, paste, remove, inspector value changes) go through the logging
 * service and push a LoggingRecordUndoRedoCommand onto the DataLogging undo stack, while the
 * WhileUndoRedo methods replay such changes into the grid without pushing new commands.
 * SetLoggingGroup must run before LoadData, Add, Paste or the replay methods, because they all
 * read the group.
 */
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Modules.DataLogging.UndoRedoCommands;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using WPFLocalizeExtension.Extensions;
using static Bellero.Infrastructure.Constants.Localization;
using static Bellero.Shared.Extensions.CollectionExtensions;
using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public class DataLoggingGridViewModel : FocusableBindableBase, IDataLoggingEditorViewModel, IDisposable, IUndoable, IFocusableView
    {
        #region Private Members

        /// <summary>
        /// -1 means no current row; Add, Remove and the replay methods set it to the last index of
        /// LoggingRecords.
        /// </summary>
        private int _selectedIndex = -1;
        /// <summary>
        /// Grid positions of SelectedItems within LoggingRecords, rebuilt by both SelectRows
        /// overloads; an item not found in LoggingRecords maps to -1.
        /// </summary>
        private List<int> _selectedItemIndices = new List<int>();
        private IBindingService _bindingService;
        private ICopyPasteGroup _copyPasteGroup;
        private IDeleteGroup _deleteGroup;
        private IEventAggregator _eventAggregator;
        private ILocalizationFactory _localizationFactory;
        private ILoggingGroup _loggingGroup;
        private LoggingRecordsItemsViewModel _loggingRecord;
        private ObservableCollection<LoggingRecordsItemsViewModel> _loggingRecords;
        private ILoggingService _loggingService;
        private IUndoRedoFactory _undoRedoFactory;
        private IUnityContainer _unityContainer;
        /// <summary>
        /// Name of the field last reported through OnDataLoggingItemUpdated; it stays empty when
        /// the updated object is not a record row.
        /// </summary>
        private string modifiedColumn;
        /// <summary>
        /// Filled by PasteRecord while a paste is running, so that Paste can select exactly the
        /// rows it created.
        /// </summary>
        private List<IDataLoggingItemViewModel> newlyAddedRowItems;
        private DataLoggingPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;
        private ISelectedObjectViewModel selectedObjectViewModel;
        /// <summary>
        /// Row matched by the last feedback selection event, or null when no row has that id.
        /// </summary>
        private LoggingRecordsItemsViewModel _highlightItem;
        /// <summary>
        /// Property name queued by a feedback selection and consumed once by the public SelectRows,
        /// which publishes it and then resets it to empty.
        /// </summary>
        private string _errorPropertyName = string.Empty;

        #endregion Private Members

        #region Constructors

        public DataLoggingGridViewModel(IEventAggregator eventAggregatorInstance,
                                        IUnityContainer unityContainer,
                                        IUndoRedoFactory undoRedoFactory,
                                        ILocalizationFactory localizationFactory,
                                        ILoggingService loggingService,
                                        ISelectedObjectViewModel _selectedObjectViewModel,
                                        IBindingService bindingFactory,
                                        ITargetService targetService)
        {
            // The delete group, copy/paste group and binding service are resolved from the
            // container here rather than taken from the arguments.
            _eventAggregator = eventAggregatorInstance;
            _unityContainer = unityContainer;
            _deleteGroup = _unityContainer.Resolve<IDeleteGroup>();
            _copyPasteGroup = _unityContainer.Resolve<ICopyPasteGroup>();
            _loggingService = loggingService;
            _bindingService = _unityContainer.Resolve<IBindingService>();
            _undoRedoFactory = undoRedoFactory;
            _localizationFactory = localizationFactory;

            // LoggingRecords and SelectedItems start empty and non-null, so the grid binds to a
            // live collection before LoadData fills it.
            LoggingRecords = new ObservableCollection<LoggingRecordsItemsViewModel>();
            SelectionChangedCommand = new DelegateCommand<IList>(OnSelectionChanged);
            SelectedItems = new List<object>();

            OnPropertyChanged(() => LoggingRecords);

            selectedObjectViewModel = _selectedObjectViewModel;
            // Feedback selections raised elsewhere highlight the matching row here and queue a
            // property name for the inspector.
            _eventAggregator.GetEvent<FeedbackItemSelectedEvent>().Subscribe(FeedbackItemSelection);

            // Resolved by registration name and cast. If the registered object is another type,
            // the field is null and OnSelectionChanged sets CategoryInfo to null.
            propertyInspectorMetadataFactory = _unityContainer?.Resolve<IPropertyInspectorMetadataFactory>("DataLoggingPropertyInspectorMetadataFactory")
                as DataLoggingPropertyInspectorMetadataFactory;
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Raised from OnSelectionChanged with the selected record view models in grid order.
        /// </summary>
        public event EventHandler<IEnumerable<LoggingRecordsItemsViewModel>> SelectionChanged;

        #endregion Events

        #region Properties

        public bool CanAdd { get { return _loggingService.CanCreateLoggingRecord; } }
        /// <summary>
        /// Copy and remove are enabled whenever at least one row is selected, whether or not the
        /// selected rows are child rows.
        /// </summary>
        public bool CanCopy { get { return SelectedItems != null && SelectedItems.Any();  } }
        public bool CanCut { get { return false; } }
        /// <summary>
        /// True only when the clipboard carries project copy information whose object is a
        /// CopyProjectInformation marked as a logging group copy, which is what
        /// CreateClipboardDataObject stores.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                var dataObject = Infrastructure.Helpers.Clipboard.GetDataObject();
                if (dataObject != null && dataObject.GetDataPresent(typeof(ICopyProjectInformation)))
                {
                    var copyInfo = dataObject.GetClipboardData(typeof(ICopyProjectInformation)) as CopyProjectInformation;
                    if (copyInfo != null && copyInfo.CopiedModelType == CopyModelType.LoggingGroup)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool CanRemove { get { return SelectedItems != null && SelectedItems.Any(); } }

        /// <summary>
        /// Gets or sets the highlight item.
        /// </summary>
        /// <value>The highlight item.</value>
        public LoggingRecordsItemsViewModel HighlightItem
        {
            get { return _highlightItem; }
            set
            {
                _highlightItem = value;
                OnPropertyChanged(() => HighlightItem);
            }
        }

        public ILoggingGroup LoggingGroup { get { return _loggingGroup; } }

        public ObservableCollection<LoggingRecordsItemsViewModel> LoggingRecords
        {
            get { return _loggingRecords; }
            set { SetProperty(ref _loggingRecords, value); }
        }

        public string ModifiedColumn
        {
            get { return modifiedColumn; }
            set
            {
                modifiedColumn = value;
                OnPropertyChanged(() => ModifiedColumn);
            }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                SetProperty(ref _selectedIndex, value);
            }
        }

        public List<int> SelectedItemIndices { get { return _selectedItemIndices; } set { SetProperty(ref _selectedItemIndices, value); } }
        public List<object> SelectedItems { get; set; }

        public LoggingRecordsItemsViewModel SelectedRecord
        {
            get { return _loggingRecord; }
            set
            {
                _loggingRecord = value;
                OnPropertyChanged(() => SelectedRecord);
            }
        }

        public DelegateCommand<IList> SelectionChangedCommand { get; set; }

        public IUndoRedoStack UndoRedoStack
        {
            // Fetched from the factory on each access; every command pushed here and every row
            // view model uses the DataLogging default stack.
            get { return _undoRedoFactory.GetUndoRedoStack(UndoableModule.DataLogging, UndoRedoStackType.Default); }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Creates a record in the service for the current group and shows it as the current row
        /// through the overload below. Then it pushes one Add command keyed by record id to group
        /// id.
        /// </summary>
        public void Add()
        {
            var record = _loggingService.CreateLoggingRecord(_loggingGroup);
            Add(record);
            var ids = new Dictionary<int, int>();
            ids.Add(record.Id, _loggingGroup.Id);

            var undoRedoArgs = new UndoRedoRecordArgs(UndoableAction.Add, _unityContainer, ids, _loggingGroup?.Name,
                UndoRedoEditorType.GroupLoggingEditor, _localizationFactory);

            var cmd = new LoggingRecordUndoRedoCommand(undoRedoArgs);
            UndoRedoStack.Push(cmd);
        }

        /// <summary>
        /// Wraps the record, registers it with the service through AddRecordItem and makes it the
        /// current row. For example, with 3 rows the new one gets SelectedIndex 3. PasteRecord also
        /// uses this overload for each pasted record.
        /// </summary>
        public IDataLoggingItemViewModel Add(ILoggingRecord record)
        {
            var viewModel = new LoggingRecordsItemsViewModel(record, _unityContainer, _bindingService, UndoRedoStack, this);

            AddRecordItem(viewModel);
            SelectedRecord = viewModel;
            SelectedIndex = LoggingRecords.Count - 1;

            return viewModel;
        }

        /// <summary>
        /// Add logging records to the editor
        /// </summary>
        /// <param name="records"></param>
        /// <param name="groupID">Optional parameter for undoredo batch</param>
        public void AddWhileUndoRedo(List<ILoggingRecord> records, int groupID = -1)
        {
            // Runs in one of two modes. A groupID equal to this editor's group appends every
            // record and selects them all. A groupID of -1 appends only the records whose
            // LoggingGroupId matches and leaves selection alone. Any other id does nothing. Unlike
            // Add, the records are not registered with the service here.
            if (groupID == _loggingGroup.Id)
            {
                var selectedRows = new List<object>();
                foreach (var record in records)
                {
                    var viewModel = new LoggingRecordsItemsViewModel(record, _unityContainer, _bindingService, UndoRedoStack, this);
                    LoggingRecords.Add(viewModel);
                    selectedRows.Add(viewModel);
                    // After the loop the last appended row is the current one.
                    SelectedRecord = viewModel;
                    SelectedIndex = LoggingRecords.Count - 1;
                }

                // Routes to the public overload because the list is List<object>, so a queued
                // feedback property name is published here as well.
                SelectRows(selectedRows);
            }
            else if (groupID == -1)
            {
                foreach (var record in records)
                {
                    if (LoggingGroup.Id == record.LoggingGroupId)
                    {
                        var viewModel = new LoggingRecordsItemsViewModel(record, _unityContainer, _bindingService, UndoRedoStack, this);
                        LoggingRecords.Add(viewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the selected rows and then every row, and clears both lists. A row that is both
        /// selected and listed receives Dispose twice.
        /// </summary>
        public void CleanUp()
        {
            if (SelectedItems != null)
            {
                foreach (var recordVM in SelectedItems)
                {
                    (recordVM as IDisposable)?.Dispose();
                }

                SelectedItems.Clear();
            }

            if (_loggingRecords != null && _loggingRecords.Count > 0)
            {
                foreach (var recordVM in _loggingRecords)
                {
                    recordVM?.Dispose();
                }
                _loggingRecords.Clear();
            }
        }

        public void Copy()
        {
            // The copy/paste command state is refreshed only when something was actually placed on
            // the clipboard.
            if (CreateClipboardDataObject(CopyPasteActionType.Copy) != null)
            {
                _copyPasteGroup?.CanExecuteChanged();
            }
        }

        public void Cut()
        {
        }

        /// <summary>
        /// Only detaches the SelectionChanged handlers and the selection command; rows are released
        /// by CleanUp.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void ExportLogging()
        {
        }

        /// <summary>
        /// Delegates to the batch overload and returns null when no row carries that id.
        /// </summary>
        public IDataLoggingItemViewModel GetLoggingRecordByID(int recordID)
        {
            var recordsCollection = GetLoggingRecordByID(new List<int> { recordID })?.ToList();

            if (recordsCollection == null || !recordsCollection.Any())
            {
                return null;
            }

            return recordsCollection.First();
        }

        public IEnumerable<IDataLoggingItemViewModel> GetLoggingRecordByID(IEnumerable<int> recordIds)
        {
            // Lazy query over LoggingRecords that is evaluated when enumerated. Results follow
            // grid order, so ids {5, 9} with rows 9 then 5 yield 9 then 5.
            return LoggingRecords.Where(recordViewModel => recordIds.Contains(recordViewModel.Record.Id));
        }

        public void ImportLogging()
        {
        }

        public void LoadData()
        {
            // Without a group this does nothing. Rows are appended without clearing LoggingRecords
            // first.
            if (_loggingGroup != null)
            {
                LoggingRecords.AddRange(GetRecordCollectionViewModel());
            }
        }

        public void OnDataLoggingItemUpdated(object viewModel, object modifiedField)
        {
            // Reset first so that a non-row argument leaves the column empty instead of naming the
            // previous edit.
            ModifiedColumn = string.Empty;
            var changedViewModel = viewModel as LoggingRecordsItemsViewModel;

            if (changedViewModel != null)
            {
                if (!SelectedRecord.Equals(changedViewModel))
                {
                    SelectedRecord = changedViewModel;
                }

                // A null field gives a null column name rather than an empty one.
                ModifiedColumn = modifiedField != null ? modifiedField.ToString() : null;
            }
        }

        public void Paste(string jsonData)
        {
            // Reset per paste, so the selection built afterwards holds only rows from this paste.
            newlyAddedRowItems = new List<IDataLoggingItemViewModel>();
            IJsonLoggingRecordParameter jsonLoggingRecordsParameters = new JsonLoggingRecordParameter(jsonData, _loggingGroup?.Name, true);
            // The service calls PasteRecord once per deserialized record, so each row is already
            // added and collected when this returns.
            var records = _loggingService.JsonDeserializeRecord(jsonLoggingRecordsParameters, _unityContainer.Resolve<ITargetService>(), PasteRecord)?.ToList();
            Dictionary<int, int> ids = new Dictionary<int, int>();
            // When nothing was deserialized, no selection change and no undo command happen.
            if (records != null && records.Any())
            {
                // Every pasted record is keyed to this editor's group; Dictionary.Add throws if
                // two records share an id.
                records.ForEach(record => ids.Add(record.Id, _loggingGroup.Id));
                _deleteGroup?.CanExecuteChanged();
                SelectRows(newlyAddedRowItems);
                var undoRedoArgs = new UndoRedoRecordArgs(UndoableAction.Paste, _unityContainer, ids, _loggingGroup?.Name,
                   UndoRedoEditorType.GroupLoggingEditor, _localizationFactory);

                var cmd = new LoggingRecordUndoRedoCommand(undoRedoArgs);
                // One Paste command covers all pasted records, so a single undo reverts the whole
                // paste.
                UndoRedoStack.Push(cmd);
            }
        }

        public void Remove()
        {
            // Ids map each selected record to its own group id, which is read from the record.
            var ids = new Dictionary<int, int>();
            var records = SelectedItems?.Cast<IDataLoggingItemViewModel>().ToList();
            if (records != null && records.Any())
            {
                foreach (var record in records)
                {
                    ids.Add(record.Record.Id, record.Record.LoggingGroupId);
                }
            }

            var undoRedoArgs = new UndoRedoRecordArgs(UndoableAction.Delete, _unityContainer, ids, _loggingGroup?.Name,
                UndoRedoEditorType.GroupLoggingEditor, _localizationFactory);

            var cmd = new LoggingRecordUndoRedoCommand(undoRedoArgs);
            // The Delete command is pushed before the rows and records are removed below.
            UndoRedoStack.Push(cmd);

            Remove(SelectedItems.Cast<LoggingRecordsItemsViewModel>());
        }

        /// <summary>
        /// For each row, this looks up the stored group and record by id and removes the row from
        /// the grid. It then removes the record from the service and disposes the row. Null items
        /// are skipped.
        /// </summary>
        public void Remove(IEnumerable<IDataLoggingItemViewModel> itemsToDelete)
        {
            foreach (var item in itemsToDelete)
            {
                if (item != null)
                {
                    var viewModel = item as LoggingRecordsItemsViewModel;
                    var group = _loggingService.FindLoggingGroupByID(item.Record.LoggingGroupId);
                    var record = _loggingService.FindLoggingRecordByID(@group, item.Record.Id);
                    // viewModel is null when the item is not a LoggingRecordsItemsViewModel, and
                    // removing null from the collection does nothing.
                    LoggingRecords.Remove(viewModel);
                    _loggingService.RemoveLoggingRecord(@record);
                    viewModel?.Dispose();
                }
            }

            SelectedItems?.Clear();
            SelectedItemIndices?.Clear();
            // Selection collapses to the last remaining row. For example, removing 2 of 5 rows
            // leaves SelectedIndex 2 and SelectedItemIndices [2]. Removing every row leaves -1 and
            // [-1].
            SelectedRecord = LoggingRecords?.Any() == true ? LoggingRecords?.Last() : null;
            SelectedIndex = LoggingRecords != null ? LoggingRecords.Count - 1 : -1;
            SelectedItemIndices?.Add(SelectedIndex);

            _deleteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// Remove logging records from the editor
        /// </summary>
        /// <param name="recordIds"></param>
        /// <param name="groupID">Optional parameter for undoredo batch</param>
        public void RemoveWhileUndoRedo(List<object> recordIds, int groupID = -1)
        {
            // With a matching groupID, entries are boxed ints; rows are removed and selection
            // resets as in Remove, but nothing is removed from the service. With -1, entries are
            // "recordId:groupId" strings. Any other group id does nothing.
            if (groupID == _loggingGroup.Id)
            {
                foreach (var recordID in recordIds)
                {
                    // The cast unboxes, so each entry in this mode must be a boxed int.
                    var viewModel = LoggingRecords.FirstOrDefault(item => item.Record.Id == (int)recordID);
                    if (viewModel != null)
                    {
                        LoggingRecords.Remove(viewModel);
                        viewModel?.Dispose();
                    }
                }

                SelectedItems?.Clear();
                SelectedItemIndices?.Clear();
                SelectedRecord = LoggingRecords?.Any() == true ? LoggingRecords?.Last() : null;
                SelectedIndex = LoggingRecords != null ? LoggingRecords.Count - 1 : -1;
                SelectedItemIndices?.Add(SelectedIndex);

                _deleteGroup?.CanExecuteChanged();
            }
            else if (groupID == -1)
            {
                foreach (object recordIdGroupID in recordIds)
                {
                    // Example: "12:3" removes row 12 only if this editor shows group 3. Entries
                    // that do not split into exactly two fields are skipped.
                    string[] fields = recordIdGroupID.ToString().Split(':');
                    if (fields.Length == 2)
                    {
                        var recordId = fields[0];
                        var loggingGroupID = fields[1];
                        // int.Parse throws FormatException when a field is not a whole number.
                        if (LoggingGroup.Id == int.Parse(loggingGroupID, CultureInfo.InvariantCulture))
                        {
                            var viewModel = LoggingRecords.FirstOrDefault(item => item.Record.Id == int.Parse(recordId, CultureInfo.InvariantCulture));
                            if (viewModel != null)
                            {
                                LoggingRecords.Remove(viewModel);
                                viewModel?.Dispose();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the selection with the given rows and recomputes their grid positions. If a
        /// feedback event queued a property name, it also publishes
        /// NavigateToPropertyInspectorEvent once.
        /// </summary>
        public void SelectRows(IList<object> selectedRow)
        {
            // ToList copies the caller's list, so later changes to that list do not alter the
            // selection.
            SelectedItems = selectedRow.ToList();
            SelectedItemIndices = SelectedItems?.Select(x => LoggingRecords.IndexOf(x as LoggingRecordsItemsViewModel)).ToList();
            // Raised explicitly because SelectedItems is an auto-property that does not notify on
            // its own.
            OnPropertyChanged(() => SelectedItems);

            if (!string.IsNullOrEmpty(_errorPropertyName))
            {
                _eventAggregator.GetEvent<NavigateToPropertyInspectorEvent>().Publish(_errorPropertyName);
                _errorPropertyName = string.Empty;
            }
        }

        public void SetLoggingGroup(ILoggingGroup loggingGroup)
        {
            // The group is only stored; rows are filled by LoadData or the add and paste paths.
            _loggingGroup = loggingGroup;
        }

        public void UpdateProperty(ILoggingRecord record, string propertyName)
        {
        }

        #endregion Public Methods

        #region Private Methods

        private void AddRecordItem(LoggingRecordsItemsViewModel row)
        {
            // The record reaches the service before its row appears in the grid.
            _loggingService.AddLoggingRecord(row.Record, true);
            LoggingRecords.Add(row);
        }

        /// <summary>
        /// Serializes the save dictionary of each selected non-child record into one JSON array. It
        /// returns null and leaves the clipboard untouched when no record qualifies.
        /// </summary>
        private DataObject CreateClipboardDataObject(CopyPasteActionType type)
        {
            List<IDictionary<string, object>> recordDictionary = new List<IDictionary<string, object>>();

            SelectedItems.ForEach(recordsItemViewModel =>
            {
                var recordVM = recordsItemViewModel as LoggingRecordsItemsViewModel;
                if (recordVM != null && !recordVM.IsChild)
                {
                    var record = recordVM.Record;
                    recordDictionary.Add(record.GetSaveDictionary());
                }
            });

            CopyInformation copyData = null;
            if (recordDictionary.Any())
            {
                copyData = new CopyInformation
                {
                    ClipboardData = JsonHelper.Serialize(recordDictionary, false),
                };

                // Marking the copy as a logging group is what lets CanPaste accept it later.
                copyData.CopyProjectDetail.CopiedModelType = CopyModelType.LoggingGroup;
            }

            if (copyData == null)
            {
                return null;
            }

            copyData.CopyPasteAction = type;
            copyData.CopyProjectDetail.CanPasteAcrossApplication = true; // hard coded for now

            var dataObject = new DataObject();
            // The copy information and its project detail are stored under separate type keys, so
            // CanPaste can inspect the detail without reading the full payload.
            dataObject.SetData(typeof(ICopyProjectInformation), copyData.CopyProjectDetail);
            dataObject.SetData(typeof(CopyInformation), copyData);
            Infrastructure.Helpers.Clipboard.SetDataObject(dataObject, true);
            return dataObject;
        }

        private void Dispose(bool disposing)
        { if (disposing) { SelectionChanged = null; SelectionChangedCommand = null; } }

        /// <summary>
        /// Highlights the row whose record id matches the feedback item and keeps the property name
        /// for the next public SelectRows.
        /// </summary>
        private void FeedbackItemSelection(FeedbackItemSelectedEventArgs obj)
        {
            // Clearing first sends null and then the row, so a bound target changes even when the
            // same row is highlighted again.
            HighlightItem = null;
            HighlightItem = LoggingRecords.FirstOrDefault(item => item.Record.Id == obj.ItemID);
            _errorPropertyName = obj.FeedbackPropertyName;
        }

        private ObservableCollection<LoggingRecordsItemsViewModel> GetRecordCollectionViewModel()
        {
            ObservableCollection<LoggingRecordsItemsViewModel> recordCollection = new ObservableCollection<LoggingRecordsItemsViewModel>();
            // Fetches one page that starts at 0 and is sized to the group's record count, which
            // covers all of the group's records.
            _loggingService.QueryProvider
                .GetPaged(_loggingGroup.Id, 0, _loggingService.QueryProvider.GetLoggingRecordCount(_loggingGroup == null ? 0 : _loggingGroup.Id))
                .ForEach(record =>
                {
                    var viewModel = new LoggingRecordsItemsViewModel(record, _unityContainer, _bindingService, UndoRedoStack, this);
                    recordCollection.Add(viewModel);
                });

            return recordCollection;
        }

        private bool IsSameLoggingRecordInPi(ILoggingRecord record)
        {
            // True only when the inspector shows exactly one object and that object equals the
            // given record.
            return selectedObjectViewModel.SelectedObjectModels?.Count == 1 &&
                                                                     object.Equals(selectedObjectViewModel.SelectedObjectModels.FirstOrDefault(), record);
        }

        /// <summary>
        /// Stores the selected rows in grid order with duplicates dropped. If the first of them is
        /// already the inspector's only object, it returns early to keep multi-selection. Otherwise
        /// it focuses the view, raises SelectionChanged and shows the first record in the
        /// inspector. A null or empty selection only clears the inspector and leaves SelectedItems
        /// as it was.
        /// </summary>
        private void OnSelectionChanged(IList selectedItems)
        {
            if (selectedItems != null && selectedItems.Count > 0)
            {
                SelectedItems = new List<object>();
                var selectedLoggingRecordVMs = OrderBasedOnCollection(selectedItems);
                SelectedItems = selectedLoggingRecordVMs.Cast<object>().ToList();
                OrderBasedOnCollection(SelectedItems);

                if (selectedLoggingRecordVMs.Any() && IsSameLoggingRecordInPi(selectedLoggingRecordVMs.First().Record))
                {
                    // the last selected record is still the same after having mutiple selection before for example ctrl-ing variable records - Record
                    //  This has to be done so that mutiple selection is preserved and multiselection property editing works.
                    return;
                }

                TryFocusMe();
                SelectionChanged?.Invoke(this, selectedLoggingRecordVMs);

                // Both properties are cleared before reassignment, so the inspector drops the
                // previous object's presentation first.
                selectedObjectViewModel.PresentationProperties = null;
                selectedObjectViewModel.SelectedObjectModels = null;

                if (selectedLoggingRecordVMs != null && selectedLoggingRecordVMs.Any())
                {
                    selectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(LoggingObjectTypes.Record);
                    selectedObjectViewModel.SelectedObjectModels =
                        new ObservableCollection<IPropertyObject> { selectedLoggingRecordVMs.First().Record };
                    // Routes inspector value edits into undo commands for the shown record.
                    selectedObjectViewModel.UpdateUndoStack = UpdateUndoStackFromPropertyInspectorForLoggingRecord;
                }

                // Refreshes delete availability now that the selection has changed.
                _deleteGroup?.CanExecuteChanged();
            }
            else
            {
                selectedObjectViewModel.PresentationProperties = null;
                selectedObjectViewModel.SelectedObjectModels = null;
            }
        }

        /// <summary>
        /// Keys each row by its grid index and returns the rows sorted by that key. A selection of
        /// [row 4, row 1, row 4] becomes [row 1, row 4]. Rows not in LoggingRecords all share key
        /// -1, so only the first of them is kept. The foreach casts every item, so a non-row item
        /// throws InvalidCastException.
        /// </summary>
        private List<LoggingRecordsItemsViewModel> OrderBasedOnCollection(IList selectedItems)
        {
            var recordsByIndex = new Dictionary<int, LoggingRecordsItemsViewModel>();
            foreach (LoggingRecordsItemsViewModel recordVM in selectedItems)
            {
                if (!recordsByIndex.Keys.Contains(LoggingRecords.IndexOf(recordVM)))
                {
                    recordsByIndex.Add(LoggingRecords.IndexOf(recordVM), recordVM);
                }
            }

            return recordsByIndex.OrderBy(recordVmKeyValue => recordVmKeyValue.Key).Select(recordVmKeyValue => recordVmKeyValue.Value).ToList();
        }

        private void PasteRecord(ILoggingRecord record)
        {
            // Attaches the pasted record to this editor's group before Add registers it with the
            // service.
            record.Parent = _loggingGroup;
            var viewModel = Add(record);
            newlyAddedRowItems.Add(viewModel);
        }

        /// <summary>
        /// Sets selection without raising SelectedItems change and without publishing a queued
        /// inspector property.
        /// </summary>
        private void SelectRows(List<IDataLoggingItemViewModel> newlyAddedRows)
        {
            SelectedItems = newlyAddedRows.Cast<object>().ToList();
            SelectedItemIndices = SelectedItems?.Select(x => LoggingRecords.IndexOf(x as LoggingRecordsItemsViewModel)).ToList();
        }

        /// <summary>
        /// update undo stack from property inspector editor to enable undo redo on every value change
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private void UpdateUndoStackFromPropertyInspectorForLoggingRecord(IPropertyObject target,
            string propertyName, object oldValue, object newValue)
        {
            // Only logging records produce commands; other targets are ignored. The Modify command
            // carries old and new values through UndoRedoHelper and uses the group name looked up
            // by the record's group id. Its description uses the localized format or a fallback;
            // for example, record "Temp" and property "Interval" give "Change Value Temp
            // [Interval]".
            if (target is ILoggingRecord record)
            {
                var localizationFactory = _unityContainer.Resolve<ILocalizationFactory>();
                var ids = new Dictionary<int, int>();
                ids.Add(record.Id, record.LoggingGroupId);
                var loggingGroup = _loggingService.FindLoggingGroupByID(record.LoggingGroupId);

                var undoRedoArgs = new UndoRedoRecordArgs(UndoableAction.Modify, _unityContainer, ids, loggingGroup.Name,
                    UndoRedoEditorType.GroupLoggingEditor, localizationFactory, UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue), propertyName);
                var cmd = new LoggingRecordUndoRedoCommand(undoRedoArgs)
                {
                    Description = string.Format(CultureInfo.InvariantCulture,
                        LocExtension.GetLocalizedValue<string>(MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT", null, null) ?? "Change Value {0} [{1}]",
                        target.Name, propertyName),
                };
                UndoRedoStack.Push(cmd);
            }
        }

        #endregion Private Methods

        public void Focus()
        {
            // With no selection the inspector is cleared. Otherwise the selection is replayed,
            // which exits early when the inspector already shows the first selected record.
            if (SelectedItems == null || !SelectedItems.Any())
            {
                selectedObjectViewModel.CategoryInfo = null;
                selectedObjectViewModel.SelectedObjectModels = null;
            }
            else
            {
                OnSelectionChanged(SelectedItems);
            }
        }
        public void UpdateVariableNameInEditor()
        {
            // Each row is asked to refresh its shown variable name, and null rows are skipped.
            if (LoggingRecords != null)
            {
                foreach (LoggingRecordsItemsViewModel loggingRecordItem in LoggingRecords)
                {
                    loggingRecordItem?.UpdateVariableName();
                }
            }
        }
    }
}
