#region using
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Modules.Alarm.UndoableCommands;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using Localization = Bellero.Infrastructure.Constants.Localization;
using WPFLocalizeExtension.Extensions;
using Clipboard = Bellero.Infrastructure.Helpers.Clipboard;
#endregion using

namespace Bellero.Modules.Alarm.ViewModels
{
    public abstract class AbstractAlarmGridViewModel<T> : FocusableBindableBase, IFocusableView, IAlarmGridViewModel, IDisposable, ICopyPaste
            where T : class, IAlarmGridItemViewModel
    {
        #region Fields

        /// <summary>
        /// The selected alarm group
        /// </summary>
        protected IAlarmGroup selectedAlarmGroup;

        /// <summary>
        /// The subscriptionTokens list
        /// </summary>
        protected List<IEventSubscriptionToken> subscriptionTokens;

        /// <summary>
        /// The target service
        /// </summary>
        protected ITargetService targetService;

        /// <summary>
        /// The event aggregator
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// A bool weter to cansl the edit or not.
        /// </summary>
        private bool _cancelRowEdit;

        private IProgressService _progressBarService;

        /// <summary>
        /// A weter to check the flag to add is action
        /// </summary>
        private bool canAdd;

        /// <summary>
        /// IUnityContainer variable
        /// </summary>
        private IUnityContainer container;

        /// <summary>
        /// ICopyPasteGroup variable
        /// </summary>
        private ICopyPasteGroup copyPasteGroup;

        /// <summary>
        /// The modified column
        /// </summary>
        private string modifiedColumn;

        /// <summary>
        /// The property inspector metadata factory
        /// </summary>
        private AlarmPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;

        /// <summary>
        /// The selected alarms
        /// </summary>
        private List<IAlarm> selectedAlarms;

        /// <summary>
        /// The selected item view model
        /// </summary>
        private IAlarmGridItemViewModel selectedItemViewModel;

        /// <summary>
        /// The selected object view model
        /// </summary>
        private ISelectedObjectViewModel selectedObjectViewModel;

        /// <summary>
        /// The suppress selected items changed notification
        /// </summary>
        private bool suppressSelectedItemsChangedNotification;

        /// <summary>
        /// The highlight alarm
        /// </summary>
        private T highlightAlarm;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractAlarmGridViewModel{T}" /> class.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="eventAggregatorInstance">The event aggregator instance.</param>
        /// <param name="factory">The factory.</param>
        /// <param name="selectedObjViewModel">The selected object view model.</param>
        /// <param name="undoRedoFactory">The undo redo factory.</param>
        protected AbstractAlarmGridViewModel(ITargetService service, IEventAggregator eventAggregatorInstance, IAlarmGridViewModelFactory factory,
            ISelectedObjectViewModel selectedObjViewModel, IUndoRedoFactory undoRedoFactory)
        {
            targetService = service;
            this.undoRedoFactory = undoRedoFactory;
            eventAggregator = eventAggregatorInstance;
            // The Unity container is taken from application resources under "IocContainer". The
            // next line resolves from it without a null check, so construction throws if the
            // resource is missing.
            container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            copyPasteGroup = container.Resolve<ICopyPasteGroup>();
            _progressBarService = container?.Resolve<IProgressService>();
            selectedObjectViewModel = selectedObjViewModel;
            selectedAlarms = new List<IAlarm>();
            Alarms = new ObservableCollection<T>();

            // Subscribe for RegionIdChangedEvent
            EventAggregator.GetEvent<RegionIDChangedEvent>()?.
                                            Subscribe((regionId) => UpdateAlarms());

            EventAggregator.GetEvent<AlarmPropertyChanged>()?.
                Subscribe((x) => { OnAlarmPropertyChanged(x.SelectedRowItem, x.ModifiedColumn); });

            SelectionChangedCommand = new DelegateCommand<IList>((list) => OnSelectionChanged(list),
                                                                (list) => true);
            subscriptionTokens = new List<IEventSubscriptionToken>();

            // Subscription tokens are kept so Dispose can unsubscribe them from the target
            // service's event handler. A token may be null when the service has no event handler.
            subscriptionTokens.Add(targetService.EventHandler?.
                                Subscribe<AlarmGroupsRemovedEvent>(e => OnAlarmGroupsRemoved(e.EventArgs)));

            subscriptionTokens.Add(targetService.EventHandler?.
                                Subscribe<CopyPasteProgressUpdated>(e => AlarmCopyPasteProgressUpdated(e.EventArgs)));

            ItemFactory = factory;
            propertyInspectorMetadataFactory = container?.Resolve<IPropertyInspectorMetadataFactory>("AlarmPropertyInspectorMetadataFactory") as AlarmPropertyInspectorMetadataFactory;
        }

        /// <summary>
        /// Occurs when [selected alarm changed].
        /// </summary>
        public event EventHandler SelectedAlarmChanged;

        #endregion Constructor

        #region Protected Properties

        /// <summary>
        /// Gets the event aggregator.
        /// </summary>
        /// <value>The event aggregator.</value>
        protected IEventAggregator EventAggregator => eventAggregator;

        /// <summary>
        /// Gets the item factory.
        /// </summary>
        /// <value>The item factory.</value>
        protected IAlarmGridViewModelFactory ItemFactory { get; private set; }

        /// <summary>
        /// Gets the resource service.
        /// </summary>
        /// <value>The resource service.</value>
        protected ITargetService ResService => targetService;

        #endregion Protected Properties

        #region Public Properties

        /// <summary>
        /// Gets the alarms.
        /// </summary>
        /// <value>The alarms.</value>
        public ObservableCollection<T> Alarms { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether [can add].
        /// </summary>
        /// <value><c>true</c> if [can add]; otherwise, <c>false</c>.</value>
        public bool CanAdd
        {
            // Adding is allowed only when the alarm service permits creation and the CanAdd flag
            // is also set.
            get { return targetService.AlarmService.CanCreateAlarm && canAdd; }
            set { canAdd = value; }
        }

        /// <summary>
        /// Gets or sets a value that is toggled to cancel the current row edit.
        /// </summary>
        public bool CancelRowEdit
        {
            get { return _cancelRowEdit; }
            set
            {
                SetProperty(ref _cancelRowEdit, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can copy.
        /// </summary>
        /// <value><c>true</c> if this instance can copy; otherwise, <c>false</c>.</value>
        public bool CanCopy
        {
            get
            {
                if (selectedAlarmGroup != null && selectedAlarms != null
                    && selectedAlarms.Any())
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can cut.
        /// </summary>
        /// <value><c>true</c> if this instance can cut; otherwise, <c>false</c>.</value>
        public bool CanCut
        {
            get
            {
                return selectedAlarms != null && selectedAlarms.Any();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can paste.
        /// </summary>
        /// <value><c>true</c> if this instance can paste; otherwise, <c>false</c>.</value>
        public bool CanPaste
        {
            get
            {
                if (selectedAlarmGroup != null && CanPasteAlarm())
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can remove.
        /// </summary>
        /// <value><c>true</c> if this instance can remove; otherwise, <c>false</c>.</value>
        public bool CanRemove
        {
            get { return selectedAlarms != null && selectedAlarms.Any(); }
        }

        /// <summary>
        /// Gets or sets the highlight alarm in case of problem.
        /// </summary>
        /// <value>The highlight alarm.</value>
        public T HighlightAlarm
        {
            get { return highlightAlarm; }
            set
            {
                highlightAlarm = value;
                OnPropertyChanged(() => HighlightAlarm);
            }
        }

        /// <summary>
        /// Gets or sets the id of modified property.
        /// </summary>
        /// <value>The modified column.</value>
        public string ModifiedColumn
        {
            get { return modifiedColumn; }
            set
            {
                modifiedColumn = value;
                OnPropertyChanged(() => ModifiedColumn);
            }
        }

        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        /// <value>The group.</value>
        public IAlarmGroup SelectedGroup
        {
            get { return selectedAlarmGroup; }
            set
            {
                if (!SetProperty(ref selectedAlarmGroup, value))
                {
                    return;
                }

                OnPropertyChanged(() => SeverityList);
            }
        }

        public List<object> SelectedItems { get; set; }

        /// <summary>
        /// Gets or sets the selected item view model.
        /// </summary>
        /// <value>The selected alarm.</value>
        public IAlarmGridItemViewModel SelectedItemViewModel
        {
            get { return selectedItemViewModel; }
            set
            {
                SetProperty(ref selectedItemViewModel, value);
                OnSelectedAlarmChanged(SelectedItemViewModel);
            }
        }

        /// <summary>
        /// Gets the selection changed command.
        /// </summary>
        /// <value>The selection changed command.</value>
        public DelegateCommand<IList> SelectionChangedCommand { get; private set; }

        /// <summary>
        /// Gets the list of selected severities
        /// To identify which icons to display for the severities
        /// </summary>
        public IList<int> SeverityList
        {
            get
            {
                List<int> severityList = new List<int>();

                foreach (T alarm in Alarms)
                {
                    severityList.Add(alarm.Severity);
                }

                return severityList;
            }
        }

        /// <summary>
        /// Gets the undo redo stack.
        /// </summary>
        /// <value>The undo redo stack.</value>
        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                return undoRedoFactory.GetUndoRedoStack(UndoableModule.AlarmEditor, UndoRedoStackType.Undo);
            }
        }

        /// <summary>
        /// Gets the undo redo factory.
        /// </summary>
        private IUndoRedoFactory undoRedoFactory { get; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Adds this instance.
        /// </summary>
        public void Add()
        {
            // With no selected group, the limit check is skipped and the alarm is created
            // directly.
            if (SelectedGroup != null
                && !targetService.AlarmService.AlarmApplicationLimit.CanAddAlarm(SelectedGroup.Name, 1))
            {
                targetService.AlarmService.AlarmApplicationLimit.CreateAlarmMaxLimitInfo();
                return;
            }

            CreateAlarm();
        }

        /// <summary>
        /// Copies this instance.
        /// </summary>
        public void Copy()
        {
            PerformCutCopy(CopyPasteActionType.Copy);
        }

        /// <summary>
        /// Cuts this instance.
        /// </summary>
        public void Cut()
        {
            PerformCutCopy(CopyPasteActionType.Cut);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // The cast always succeeds because this class implements IDisposable, so Dispose(true)
            // always runs.
            var disposableItem = this as IDisposable;
            if (disposableItem == null)
            {
                return;
            }

            Dispose(true);
            GC.SuppressFinalize(disposableItem);
        }

        /// <summary>
        /// Gets the item view model.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>AbstractAlarmGridItemViewModel.</returns>
        public AbstractAlarmGridItemViewModel GetItemViewModel(int id)
        {
            // The match is on ModelId, not on Id, and rows without a model are ignored.
            return Alarms.FirstOrDefault(x => x.AlarmModel != null && x.AlarmModel.ModelId == id) as AbstractAlarmGridItemViewModel;
        }

        /// <summary>
        /// Called when [alarm property changed].
        /// </summary>
        /// <param name="selectedRowItem">The selected row item.</param>
        /// <param name="modifiedField">The modified field.</param>
        public void OnAlarmPropertyChanged(object selectedRowItem, object modifiedField)
        {
            ModifiedColumn = "";
            var selectedVM = selectedRowItem as IAlarmGridItemViewModel;
            // modifiedField must not be null; ToString is called on it before any check.
            string record = modifiedField.ToString();
            if (selectedVM != null)
            {
                // The selection is changed only when the edited row differs, so editing the
                // current row does not rebuild the inspector.
                if (!selectedVM.Equals(SelectedItemViewModel))
                {
                    SelectedItemViewModel = selectedVM;
                }

                ModifiedColumn = record;
            }
        }

        /// <summary>
        /// Updates the variable name In Editor.
        /// </summary>
        public void UpdateVariableNameInEditor()
        {
            if (Alarms != null)
            {
                foreach (var alarm in Alarms)
                {
                    (alarm as AbstractAlarmGridItemViewModel)?.UpdateVariableName();
                }
            }
        }

        /// <summary>
        /// Called when [add alarm].
        /// </summary>
        /// <param name="args">The alarm.</param>
        public void OnAlarmsAdded(AlarmsAddedEvent args)
        {
            eventAggregator.GetEvent<UpdateAlarmUniverseItem>()?.
                Publish(new Tuple<IEnumerable<string>, AlarmConditionType, string>(args.EventArgs.Item1,
                AlarmConditionType.Both, string.Empty));

            // Only copied (pasted) and new alarms are pushed as one undoable command, so one undo
            // step reverts the whole batch; other added types only refresh the grid.
            if (args.AlarmType == AddedAlarmType.PastedAlarms || args.AlarmType == AddedAlarmType.NewAlarms)
            {
                // The map goes from alarm id to its group id, so alarms with duplicate ids make
                // Dictionary.Add throw.
                IDictionary<int, int> ids = new Dictionary<int, int>();
                foreach (var alarm in args.EventArgs.Item2)
                {
                    ids.Add(alarm.Id, alarm.AlarmGroupId);
                }

                AlarmUndoableCommandArgs argument;
                if (args.AlarmType == AddedAlarmType.NewAlarms)
                {
                    argument = new AlarmUndoableCommandArgs(UndoableAction.Create, ResService.AlarmService, ids);
                }
                else
                {
                    argument = new AlarmUndoableCommandArgs(UndoableAction.Paste, targetService.AlarmService, ids);
                }

                argument.AlarmGridViewModel = this;
                var editorUndoableCommand = new AlarmEditorUndoableCommand(argument);
                UndoRedoStack.Push(editorUndoableCommand);
            }

            var result = RefreshAlarms(args.EventArgs.Item2);
            OnPropertyChanged(() => SeverityList);
            // The first refreshed item is selected at once so the property inspector follows the
            // new or pasted alarm.
            SelectedItemViewModel = result.FirstOrDefault();
            // For a single item, the selection is cleared and set again so the grid moves its
            // selection into the refreshed list even when the same view model was already
            // selected; for several items the grid's multi-selection is replaced as well.
            if (result.Count == 1) //move selection to updated list
            {
                SelectedItemViewModel = null;
                SelectedItemViewModel = result.FirstOrDefault();
            }
            else
            {
                UpdateSelectedItemsProperty(result);
            }
        }

        /// <summary>
        /// Called when [alarms removed].
        /// </summary>
        /// <param name="alarms">The alarms.</param>
        public void OnAlarmsRemoved(Tuple<IEnumerable<string>, IEnumerable<int>> alarms)
        {
            eventAggregator.GetEvent<UpdateAlarmUniverseItem>()?.
                Publish(new Tuple<IEnumerable<string>, AlarmConditionType, string>(alarms.Item1,
                AlarmConditionType.Both, string.Empty));

            // Toggling CancelRowEdit, not setting it, is what signals the grid to abandon a
            // pending row edit; it is toggled only when at least one id is to be removed.
            SetCancelEdit(alarms.Item2.Any());
            foreach (int id in alarms.Item2)
            {
                var item = Alarms.FirstOrDefault(x => x.AlarmModel.Id == id);
                if (item == null)
                {
                    continue;
                }

                // The index is taken before the item is disposed so RemoveAt removes the exact row
                // found by id.
                var index = Alarms.IndexOf(item);
                (item as IDisposable)?.Dispose();
                item = null;
                Alarms.RemoveAt(index);
            }

            // After removal the last remaining row is selected, or nothing when the grid is empty.
            SelectedItemViewModel = Alarms.Count > 0 ? Alarms.LastOrDefault() : null;

            OnPropertyChanged(() => SeverityList);
        }

        /// <summary>
        /// Called when [severity changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The System.EventArgs instance containing the event data.</param>
        public void OnSeverityChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(() => SeverityList);
        }

        /// <summary>
        /// Pastes this instance.
        /// </summary>
        public void Paste()
        {
            List<string> parentGroup = new List<string>();
            List<IAlarm> alarms = new List<IAlarm>();

            IDataObject clipboardDataObject = Clipboard.GetDataObject();
            CopyInformation copyInformation = null;

            if (CanPaste)
            {
                IAlarm alarmData = null;

                if (clipboardDataObject != null)
                {
                    copyInformation = clipboardDataObject.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
                }

                if (copyInformation != null && copyInformation.CopyProjectDetail?.CopiedModelType == CopyModelType.Alarm)
                {
                    var rawCopiedAlarms = JsonHelper.Deserialize(copyInformation.ClipboardData as string) as List<object>;

                    if (rawCopiedAlarms != null)
                    {
                        int loop = 1;
                        int total = rawCopiedAlarms.Count;

                        // The whole batch is checked against the application alarm limit before
                        // anything is created, so a paste that would go over the limit adds no
                        // alarms at all. SelectedGroup is non-null here because CanPaste already
                        // required a selected group.
                        if (!targetService.AlarmService.AlarmApplicationLimit.CanAddAlarm(SelectedGroup.Name, total))
                        {
                            targetService.AlarmService.AlarmApplicationLimit.CreateAlarmMaxLimitInfo();
                            return;
                        }

                        foreach (var item in rawCopiedAlarms)
                        {
                            var dict = item as IDictionary<string, object>;
                            // Progress is the share of items handled so far, as a percentage. For
                            // example, with 4 items the values published are 25, 50, 75 and 100.
                            // The cast to double keeps the division from truncating to zero.
                            var processPercentage = ((double)loop / total) * 100;
                            loop++;
                            alarmData = targetService?.AlarmService?.CreateAlarmFromData(dict, selectedAlarmGroup, true);

                            if (alarmData != null)
                            {
                                // The selected group is preferred; the lookup by the alarm's group
                                // id only applies when no group is selected.
                                var group = selectedAlarmGroup ?? targetService?.AlarmService?.AlarmGroups?.FirstOrDefault(x => x.ModelId == alarmData.AlarmGroupId);
                                if (group != null)
                                {
                                    parentGroup.Add(group.Name);
                                }

                                alarms.Add(alarmData);
                                (alarmData as IModelValidate)?.ValidatePropertiesCollection(alarmData.Properties);
                            }

                            eventAggregator.GetEvent<CopyPasteProgressValueUpdated>()?.Publish((int)processPercentage);
                        }
                    }
                }
            }

            // An empty group list means nothing was pasted, whether paste was not allowed, the
            // clipboard held no alarm data or every item failed to create, so no event, undo entry
            // or refresh follows.
            if (parentGroup.Count == 0)
            {
                return;
            }

            // Pasted alarms are reported as a Copy addition, which puts one Paste command on the
            // undo stack covering all of them.
            AlarmsAddedEvent eventArgs = new AlarmsAddedEvent(new Tuple<IEnumerable<string>, IEnumerable<IAlarm>>(parentGroup, alarms), AddedAlarmType.PastedAlarms);

            OnAlarmsAdded(eventArgs);
        }

        /// <summary>
        /// Removes this instance.
        /// </summary>
        public void Remove()
        {
            var selectedIDs = GetSelectedIDs();
            IDictionary<int, int> ids = new Dictionary<int, int>();
            // Ids with no matching row in the grid are skipped, so the undo command and the
            // removal cover only alarms that are shown.
            foreach (var id in selectedIDs)
            {
                T alarm = Alarms.FirstOrDefault(x => x.AlarmModel.Id == id);
                if (alarm == null)
                {
                    continue;
                }

                ids.Add(alarm.AlarmModel.Id, alarm.AlarmModel.AlarmGroupId);
            }

            // The undo command is pushed before the service removes the alarms, while the alarms
            // still exist for it to capture.
            var editorUndoableCommand = new AlarmEditorUndoableCommand(new AlarmUndoableCommandArgs(UndoableAction.Remove, ResService.AlarmService, ids) { AlarmGridViewModel = this });
            UndoRedoStack.Push(editorUndoableCommand);
            ResService.AlarmService.Remove(ids);
            SetAlarmSelectedObjectViewModel();
        }

        /// <summary>
        /// Sets the alarm selected object view model.
        /// </summary>
        public void SetAlarmSelectedObjectViewModel()
        {
            if (!Alarms.Any())
            {
                selectedObjectViewModel.SelectedObjectModels = null;
            }
        }

        /// <summary>
        /// Sets the error alarm.
        /// </summary>
        /// <param name="alarmID">The alarm identifier.</param>
        /// <param name="propertyName">Name of the property.</param>
        public void SetErrorAlarm(int alarmID, string propertyName)
        {
            HighlightAlarm = null;
            var alarm = Alarms.FirstOrDefault(a => a.AlarmModel.Id == alarmID);
            if (alarm != null)
            {
                HighlightAlarm = alarm;
                alarm.HighlightProperty = propertyName;
            }
        }

        /// <summary>
        /// Clean Up Method.
        /// </summary>
        public virtual void CleanUp()
        {
            selectedAlarms.Clear();

            if (SelectedItems?.Count > 0)
            {
                // Pending row edits are cancelled by toggling CancelRowEdit before the items are
                // disposed. The SeverityChanged handler is detached first so disposed items stay
                // unreferenced.
                CancelRowEdit = !CancelRowEdit;

                foreach (var item in SelectedItems)
                {
                    var alarm = item as AbstractAlarmGridItemViewModel;
                    if (alarm != null)
                    {
                        alarm.SeverityChanged -= OnSeverityChanged;
                    }

                    (item as IDisposable)?.Dispose();
                }

                SelectedItems.Clear();
            }

            if (Alarms != null && Alarms.Any())
            {
                // The toggle is repeated for the alarm rows, since the selected items may have
                // been empty while rows still exist.
                CancelRowEdit = !CancelRowEdit;

                foreach (var item in Alarms)
                {
                    var alarm = item as AbstractAlarmGridItemViewModel;
                    if (alarm != null)
                    {
                        alarm.SeverityChanged -= OnSeverityChanged;
                    }

                    (item as IDisposable)?.Dispose();
                }

                Alarms.Clear();
            }

            // A fresh, empty filter list is assigned so stale filter items from the cleared rows
            // are not kept.
            FilterChangeAction.FilterItems = new List<object>();
        }

        /// <summary>
        /// Focuses this view and shows the selected alarm in the property inspector.
        /// </summary>
        public void Focus()
        {
            if (SelectedItemViewModel == null)
            {
                selectedObjectViewModel.CategoryInfo = null;
                selectedObjectViewModel.SelectedObjectModels = null;
            }
            else
            {
                OnSelectedAlarmChanged(SelectedItemViewModel);
            }
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        public virtual void LoadData()
        {
            if (Alarms == null)
            {
                Alarms = new ObservableCollection<T>();
            }

            UpdateAlarms();
        }

        /// <summary>
        /// Sets the alarm group.
        /// </summary>
        /// <param name="alarmGroup">The alarm group.</param>
        public virtual void SetAlarmGroup(IAlarmGroup alarmGroup)
        {
            selectedAlarmGroup = alarmGroup;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Determines whether this instance can paste alarm.
        /// </summary>
        /// <returns><c>true</c> if this instance can paste alarm; otherwise, <c>false</c>.</returns>
        protected abstract bool CanPasteAlarm();

        /// <summary>
        /// Creates the alarm.
        /// </summary>
        /// <returns>AbstractAlarmGridItemViewModel.</returns>
        protected abstract T CreateAlarm();

        /// <summary>
        /// Releases the event subscriptions.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var token in subscriptionTokens)
                {
                    targetService?.EventHandler?.Unsubscribe(token);
                }
            }
        }

        /// <summary>
        /// Called when [alarm groups removed] gets updated when the parenet folder gets deleted.
        /// </summary>
        /// <param name="eventArgs">The event arguments.</param>
        protected void OnAlarmGroupsRemoved(Tuple<IEnumerable<string>, IEnumerable<int>> eventArgs)
        {
            // Undo and redo entries that refer to alarms of deleted groups are dropped, so an undo
            // cannot act on alarms whose group no longer exists.
            RemoveUndoableCommandsFromEditorStack(eventArgs.Item2.ToList());
        }

        private void AlarmCopyPasteProgressUpdated(object eventArgs)
        {
            _progressBarService?.ChangeProgress(Convert.ToInt32(eventArgs, CultureInfo.InvariantCulture));
        }

        private void RemoveUndoableCommands(List<int> folderIDs, IObservableStack observableStack)
        {
            IList<UndoableCommand> undoCommmandsTobeRemoved = new List<UndoableCommand>();
            // Matching commands are collected first and removed after the scan, because removing
            // entries while indexing the stack would shift later positions.
            for (int i = observableStack.Count - 1; i >= 0; i--)
            {
                var undoableCommand = observableStack[i];
                // Each command is checked against every removed group id. An alarm command is
                // taken once any of its alarms belonged to a removed group; a property change is
                // taken when its alarm's group id matches.
                foreach (int id in folderIDs)
                {
                    if (undoableCommand is AlarmEditorUndoableCommand alarmUndoCmd)
                    {
                        if (alarmUndoCmd.AlarmUndoableCommandArgs.Ids.Values.Contains(id))
                        {
                            undoCommmandsTobeRemoved.Add(alarmUndoCmd);
                            break;
                        }
                    }
                    else if (undoableCommand is UpdatePropertyCommand updatePropertyCommand)
                    {
                        if ((updatePropertyCommand.PropertyObject as IAlarm)?.AlarmGroupId == id)
                        {
                            undoCommmandsTobeRemoved.Add(updatePropertyCommand);
                        }
                    }
                }
            }

            foreach (UndoableCommand item in undoCommmandsTobeRemoved)
            {
                observableStack.Remove(item);
            }
        }

        private void RemoveUndoableCommandsFromEditorStack(List<int> folderIDs)
        {
            // Both stacks are purged, so a later redo cannot bring back a command for a deleted
            // group either.
            RemoveUndoableCommands(folderIDs, UndoRedoStack.UndoStack);
            RemoveUndoableCommands(folderIDs, UndoRedoStack.RedoStack);
        }

        /// <summary>
        /// Refreshes the alarms.
        /// </summary>
        /// <param name="chosenAlarmsToBeUpdated">The choosen alarms to be updated.</param>
        /// <returns>List&lt;AbstractAlarmGridItemViewModel&gt;.</returns>
        protected abstract List<T> RefreshAlarms(IEnumerable<IAlarm> chosenAlarmsToBeUpdated = null);

        /// <summary>
        /// Updates the alarms.
        /// </summary>
        protected void UpdateAlarms()
        {
            RefreshAlarms();
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Gets the selected i ds.
        /// </summary>
        /// <returns>List&lt;System.Int32&gt;.</returns>
        private List<int> GetSelectedIDs()
        {
            List<int> ids = new List<int>();

            foreach (var alarmType in selectedAlarms)
            {
                ids.Add(alarmType.Id);
            }

            return ids;
        }

        /// <summary>
        /// Determines whether [is same alarm in pi] [the specified variable type].
        /// </summary>
        /// <param name="variableType">Type of the variable.</param>
        /// <returns><c>true</c> if [is same alarm in pi] [the specified variable type]; otherwise, <c>false</c>.</returns>
        private bool IsSameAlarmInPi(IAlarm variableType)
        {
            return selectedObjectViewModel.SelectedObjectModels?.Count == 1 &&
                   object.Equals(selectedObjectViewModel.SelectedObjectModels.FirstOrDefault(), variableType);
        }

        /// <summary>
        /// Occurs when [selected alarm changed].
        /// </summary>
        /// <param name="target">The target.</param>
        private void OnSelectedAlarmChanged(IAlarmGridItemViewModel target)
        {
            // Nothing is republished when the property inspector already shows exactly this alarm,
            // which avoids clearing and rebuilding it on repeated selection of the same row.
            if (target == null || IsSameAlarmInPi(target.AlarmModel))
            {
                return;
            }

            TryFocusMe();
            // Other editors are told to drop their selection, and the inspector is cleared before
            // the new alarm is set, so no category information from a previous object stays with
            // the new one.
            eventAggregator.GetEvent<UnselectObjectEvent>().Publish(null);
            selectedObjectViewModel.CategoryInfo = null;
            selectedObjectViewModel.SelectedObjectModels = null;
            SetSelectedObjectViewModle(target);
        }

        /// <summary>
        /// Called when [selection changed].
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        private void OnSelectionChanged(IList selectedItems)
        {
            if (suppressSelectedItemsChangedNotification)
            {
                return;
            }

            // The finally block always notifies listeners and refreshes the cut, copy and paste
            // command states, even if building the selection throws.
            try
            {
                if (selectedItems == null)
                {
                    selectedAlarms = new List<IAlarm>();
                }
                else
                {
                    // Selected alarms are kept in grid order, not click order, so copied data and
                    // removals follow the list's row order.
                    selectedAlarms = OrderBasedOnCollection(selectedItems.OfType<T>()).Select(x => x.AlarmModel).ToList();
                }
            }
            finally
            {
                SelectedAlarmChanged?.Invoke(this, EventArgs.Empty);
                copyPasteGroup?.CanExecuteChanged();
            }
        }

        /// <summary>
        /// Orders the based on collection.
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <returns></returns>
        private IEnumerable<T> OrderBasedOnCollection(IEnumerable<T> selectedItems)
        {
            return selectedItems.OrderBy(x => Alarms.IndexOf(x));
        }

        /// <summary>
        /// Performs the cut / copy.
        /// </summary>
        /// <param name="type">The type.</param>
        private void PerformCutCopy(CopyPasteActionType type)
        {
            try
            {
                // This static flag only affects how GetSaveDictionary serializes while a cut or
                // copy runs; the finally block always resets it to false, even when serialization
                // throws.
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;
                var count = selectedAlarms.Count;
                bool hasLevelAlarms = false;
                bool hasBoolAlarms = false;
                List<IDictionary<string, object>> alarmData = new List<IDictionary<string, object>>();
                if (selectedAlarms != null && selectedAlarms.Count > 0)
                {
                    selectedAlarms.ForEach((alarm) =>
                    {
                        alarmData.Add(alarm.GetSaveDictionary());
                        if (!hasBoolAlarms)
                        {
                            hasBoolAlarms = alarm is IBoolAlarm;
                        }

                        if (!hasLevelAlarms)
                        {
                            hasLevelAlarms = alarm is ILevelAlarm;
                        }
                    });
                }

                if (alarmData.Any())
                {
                    var copyInformation = new CopyInformation
                    {
                        ClipboardData = JsonHelper.Serialize(alarmData, false)
                    };

                    if (copyInformation == null)
                    {
                        return;
                    }

                    copyInformation.CopyProjectDetail.CopiedModelType = CopyModelType.Alarm;
                    // Only a copy may be pasted into another application; a cut may not.
                    copyInformation.CopyProjectDetail.CanPasteAcrossApplication = type == CopyPasteActionType.Copy;
                    copyInformation.CopyPasteAction = type;
                    // Marks the clipboard content as "Both" when level and bool alarms are mixed,
                    // "Level" for level only, and "Bool" otherwise.
                    copyInformation.CopyProjectDetail.SpecialModelTypeCheck = hasBoolAlarms & hasLevelAlarms ? "Both" : hasLevelAlarms ? "Level" : "Bool";
                    var dataObject = new DataObject();
                    dataObject.SetData(typeof(ICopyProjectInformation), copyInformation.CopyProjectDetail);
                    dataObject.SetData(typeof(CopyInformation), copyInformation);
                    // The data is written to the clipboard before a cut removes the alarms, so the
                    // alarms are already captured when they disappear from the grid.
                    Clipboard.SetDataObject(dataObject, true);
                    if (type == CopyPasteActionType.Cut)
                    {
                        // A cut is a copy followed by a normal Remove, so it gets its own Remove
                        // undo entry.
                        Remove();
                    }

                    copyPasteGroup?.CanExecuteChanged();
                }
            }
            finally
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
            }
        }

        private void SetCancelEdit(bool hasItems)
        {
            if (hasItems)
            {
                CancelRowEdit = !CancelRowEdit;
            }
        }

        /// <summary>
        /// Sets the property inspector metadata factory.
        /// </summary>
        /// <param name="target">The target.</param>
        private void SetPropertyInspectorMetadataFactory(IAlarmGridItemViewModel target)
        {
            if (target.AlarmModel is IBoolAlarm boolAlarm)
            {
                selectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(boolAlarm, AlarmConditionType.BoolClassic);
            }
            else if (target.AlarmModel is ILevelAlarm levelAlarm)
            {
                selectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(levelAlarm, AlarmConditionType.LevelClassic);
            }
        }

        /// <summary>
        /// Selects the given item only when the grid still has rows or when no next index exists
        /// (negative index); with an empty grid and a non-negative index the selection is left
        /// unchanged.
        /// </summary>
        private void SetSelectedItemViewModel(IAlarmGridItemViewModel selectedItem, int indexOfNextItem)
        {
            if (Alarms.Any() || indexOfNextItem < 0)
            {
                SelectedItemViewModel = selectedItem;
            }
        }

        /// <summary>
        /// Sets the selected object view modle.
        /// </summary>
        /// <param name="target">The target.</param>
        private void SetSelectedObjectViewModle(IAlarmGridItemViewModel target)
        {
            // An inspector entry is shown only while the grid has rows.
            if (Alarms.Any())
            {
                SetPropertyInspectorMetadataFactory(target);
                selectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject> { target.AlarmModel };
                // Edits made in the property inspector are routed back here so they land on the
                // alarm editor's undo stack.
                selectedObjectViewModel.UpdateUndoStack = UpdateUndoStackFromPropertyInspector;
            }
        }

        private void UpdateSelectedItemsProperty(IEnumerable<IAlarmGridItemViewModel> newItems)
        {
            var listItems = newItems?.ToList<object>();
            // Runs only for two or more items; a single item is selected through
            // SelectedItemViewModel alone by the caller.
            if (listItems != null && listItems.Count > 1)
            {
                try
                {
                    SelectedItemViewModel = (IAlarmGridItemViewModel)listItems.First();
                    SelectedItems = listItems;
                    selectedAlarms = OrderBasedOnCollection(listItems.OfType<T>()).Select(x => x.AlarmModel).ToList();
                    // The suppress flag is raised before the SelectedItems notification so the
                    // grid's resulting selection callback does not rebuild selectedAlarms from the
                    // same list; the finally block always lowers it again, even if a handler
                    // throws.
                    suppressSelectedItemsChangedNotification = true;
                    OnPropertyChanged(() => SelectedItems);
                }
                finally
                {
                    suppressSelectedItemsChangedNotification = false;
                }
            }
        }

        /// <summary>
        /// Updates the undo stack from property inspector.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private void UpdateUndoStackFromPropertyInspector(IPropertyObject target, string propertyName, object oldValue, object newValue)
        {
            if (target is IAlarm alarmType)
            {
                IDictionary<int, int> ids = new Dictionary<int, int>();
                // Property changes are recorded one alarm at a time, keyed by alarm id with its
                // group id, so group removal can find them in the stack.
                ids.Add(alarmType.Id, alarmType.AlarmGroupId);

                var dict = new AlarmEditorUndoableCommand(new AlarmUndoableCommandArgs(UndoableAction.PropertyChange, targetService.AlarmService, ids)
                {
                    AlarmGridViewModel = this,
                    PropertyName = propertyName,
                    OldValue = UndoRedoHelper.GetValueData(oldValue),
                    NewValue = UndoRedoHelper.GetValueData(newValue),
                    IsUnderPropertyCollection = true
                })
                {
                    // When no localized format is found, the fallback text names the object and
                    // the property.
                    Description = string.Format(
                    CultureInfo.InvariantCulture,
                                       LocExtension.GetLocalizedValue<string>($"{Localization.MainLocalizationAssembly}UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]",
                                       target.Name,
                                       propertyName)
                };

                UndoRedoStack.Push(dict);
            }
        }

        #endregion Private Methods
    }
}
