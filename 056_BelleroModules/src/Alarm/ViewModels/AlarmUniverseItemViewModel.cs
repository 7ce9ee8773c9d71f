/*
 * Builds and maintains the alarm branch of the universe tree and turns selections in it into
 * property-inspector content, selection events and undoable edits. The tree is kept in moduleData
 * with an "all alarms" root at index 0 and, when the service has one, an operation log node at
 * index 1. The root holds an optional system error node and one node per alarm group, and each
 * group node has a bool child and a level child. Event handlers call PrepareUniverseData, which
 * either rebuilds the whole tree or patches one group node by name. Click handlers fill
 * selectedItems, and PublishAlarmSelectEvent reads that collection to configure the shared
 * selected-object view model and to publish type-specific events. Create, paste, delete and
 * property edits go through the alarm service and push commands onto the alarm undo/redo stack.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Windows;
using Localization = Bellero.Infrastructure.Constants.Localization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.Alarm.UndoableCommands;
using Bellero.Modules.Alarm.Constants;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Universe;
using Clipboard = Bellero.Infrastructure.Helpers.Clipboard;

namespace Bellero.Modules.Alarm.ViewModels
{
    /// <summary>
    /// Serves one module in the universe view through IUniverseItemViewModel, exposes the alarm
    /// undo/redo stack through IUndoable, and releases tree nodes and target-service subscriptions
    /// through IDisposable.
    /// </summary>
    public class AlarmUniverseItemViewModel : BindableBase, IUniverseItemViewModel, IUndoable, IDisposable
    {
        #region Data Members

        /// <summary>
        /// Serves two purposes: it is the group id that marks the system error group in
        /// CanRemoveAlarmGroups, and it is compared with IndexOf results, which return -1 when a
        /// node is not found.
        /// </summary>
        private const int InvalidID = -1;
        /// <summary>
        /// Resolved from the resource-held container rather than the injected one, so it is null
        /// when that resource is missing; Delete uses it for the confirmation dialog.
        /// </summary>
        private IMessageBoxService _messageService;

        /// <summary>
        /// The _target service
        /// </summary>
        private ITargetService _targetService;

        /// <summary>
        /// The container
        /// </summary>
        private IUnityContainer container;

        /// <summary>
        /// The copy paste group
        /// </summary>
        private ICopyPasteGroup copyPasteGroup;

        /// <summary>
        /// The event aggregator
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// The order identifier
        /// </summary>
        private int orderId;

        /// <summary>
        /// The property inspector metadata factory
        /// </summary>
        private AlarmPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;

        /// <summary>
        /// The selected items
        /// </summary>
        private ObservableCollection<IUniverseItem> selectedItems;
        /// <summary>
        /// Shared view model that the property inspector reads; PublishAlarmSelectEvent sets its
        /// models, category metadata, name-edit flag and undo callback.
        /// </summary>
        private ISelectedObjectViewModel selectedObject;

        /// <summary>
        /// The event subscription tokens
        /// </summary>        
        private List<IEventSubscriptionToken> subscriptionTokens;

        /// <summary>
        /// Supplies the alarm module's undo/redo stack on every access to UndoRedoStack.
        /// </summary>
        private IUndoRedoFactory undoRedoFactory;

        /// <summary>
        /// Top-level tree nodes, with the all-alarms root at index 0 and the operation log node at
        /// index 1 when present; Clear sets this to null, and PrepareUniverseData creates a fresh
        /// collection.
        /// </summary>
        private ObservableCollection<IUniverseItem> moduleData = new ObservableCollection<IUniverseItem>();
        #endregion

        #region Constructor

        /// <summary>
        /// Two containers are used: the injected one resolves the services, and the one stored as
        /// the "IocContainer" resource resolves the copy-paste group and the message box service.
        /// Only the target-service subscriptions are kept in subscriptionTokens, and Dispose
        /// unsubscribes those tokens.
        /// </summary>
        public AlarmUniverseItemViewModel(IEventAggregator eventAggregator, IUnityContainer container,IUndoRedoFactory undoRedoFactory, ISelectedObjectViewModel selectedObj)
        {
            this.eventAggregator = eventAggregator;
            this.container = container;

            // The payload carries group names, the condition type to reselect and a next group
            // name; UpdateAlarmGroup passes each name on to PrepareUniverseData.
            eventAggregator.GetEvent<UpdateAlarmUniverseItem>()?.Subscribe(alarmGroupTuple => { UpdateAlarmGroup(alarmGroupTuple); });

            // If the resource is missing or is not a Unity container, both copyPasteGroup and
            // _messageService stay null, and later calls to them use null-conditional access.
            var currentContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            this.copyPasteGroup = currentContainer?.Resolve<ICopyPasteGroup>();

            this._messageService = currentContainer?.Resolve<IMessageBoxService>();
            
            // Resolved without a null check, so the target service must be registered before this
            // view model is built.
            this._targetService = this.container.Resolve<ITargetService>();
            this.subscriptionTokens = new List<IEventSubscriptionToken>();
            
            // Groups created by a paste are patched into the tree one by one and then selected
            // together.
            this.subscriptionTokens.Add(this._targetService.EventHandler?.Subscribe<AlarmGroupPasteExecuted>((e) => this.AddMultipleAlarmGroups(e.EventArgs)));

            this.SelectedItems = new ObservableCollection<IUniverseItem>();
            this.undoRedoFactory = undoRedoFactory;
            // Removed and added groups both go through the two-item overload, so they use
            // AllAlarms and no next name; the patch step decides whether to remove or add by
            // looking the name up in the alarm service.
            this.subscriptionTokens.Add(this._targetService.EventHandler?.Subscribe<AlarmGroupsRemovedEvent>((e) => this.UpdateAlarmGroup(e.EventArgs)));
            this.subscriptionTokens.Add(this._targetService.EventHandler?.Subscribe<AlarmGroupsAddedEvent>((e) => this.UpdateAlarmGroup(e.EventArgs)));
            // A refresh event discards the whole tree and rebuilds it.
            this.subscriptionTokens.Add(this._targetService.EventHandler?.Subscribe<AlarmsUniverseRefreshEvent>((e) => this.UpdateAlarmUniverseItem()));
            this.subscriptionTokens.Add(this._targetService.EventHandler?.Subscribe<SystemErrorGroupEvent>((e) => this.UpdateSystemErrorEnable(e.EventArgs)));
            // The "as" cast leaves the field null if the named registration is another type, and
            // every later use of it is null-conditional.
            this.propertyInspectorMetadataFactory = this.container?.Resolve<IPropertyInspectorMetadataFactory>("AlarmPropertyInspectorMetadataFactory") as AlarmPropertyInspectorMetadataFactory;
            // On a language change the current selection is published again, which rebuilds the
            // inspector category metadata for it.
            this.eventAggregator.GetEvent<SelectedLanguageChanged>().Subscribe((e) => { PublishAlarmSelectEvent(selectedItems); });
            selectedObject = selectedObj;
            // TryParse sets orderId to 0 when the setting is missing or is not an integer, and no
            // exception is raised.
            Int32.TryParse(
                ConfigurationManager.AppSettings["AlarmsUniverseOrder"],
                out orderId);
            // Reacts to a target change by calling SetDefaultValueForExportImportDataLocation,
            // which has an empty body in this class.
            this.eventAggregator.GetEvent<DomainLayerEventArgs<TargetChangedEvent>>()?.Subscribe(e => SetDefaultValueForExportImportDataLocation());
        }

        /// <summary>
        /// Adapts the two-item event payload to the three-item form, reselecting AllAlarms with no
        /// next group.
        /// </summary>
        private void UpdateAlarmGroup(Tuple<IEnumerable<string>, IEnumerable<int>> eventArgs)
        {
            UpdateAlarmGroup(Tuple.Create(eventArgs.Item1, AlarmConditionType.AllAlarms, ""));
        }

        /// <summary>
        /// Method to update the alarm universe item
        /// </summary>
        private void UpdateAlarmUniverseItem()
        {
            // Called with no group name, PrepareUniverseData skips the patch path and rebuilds
            // everything; the notification that follows makes the view rebind to the new
            // ModuleData.
            this.PrepareUniverseData();
            OnPropertyChanged(() => ModuleData);
        }

        #endregion

        #region Properties

        /********************Methods for command button activation************************/

        /// <summary>
        /// Property to enable/disable copy option
        /// </summary>
        public bool CanCopy
        {
            // Copy is allowed only when the selection is non-empty, no selected alarm node belongs
            // to the operation log or system error group, and the first selected item's
            // UniverseParent is the same object that RootUniverseItem returns.
            get
            {
                if (selectedItems == null || selectedItems.Count <= 0) return false;
                bool isEnable = IsEnable();
                if (!isEnable)
                {
                    return false;
                }

                var item = this.selectedItems.FirstOrDefault();
                return item != null && item.UniverseParent == this.RootUniverseItem;
            }
        }

        /// <summary>
        /// Property to enable/disable alarm group creation option
        /// </summary>
        public bool CanCreateAlarmGroup
        {
            // GetCurrentAlarmConditionType looks at the last selected item and returns
            // BoolAlarmType for an empty selection, so an empty selection does not block creation.
            get
            {
                //Check if the selected item is SystemError/OperationLog. If yes, then disable Add AlarmGroup option
                var conditionType = this.GetCurrentAlarmConditionType();
                if (conditionType == AlarmConditionType.SystemError || conditionType == AlarmConditionType.OperationLog)
                {
                    return false;
                }

                return this.container.Resolve<IAlarmService>().CanCreateAlarmGroup;
            }
        }

        /// <summary>
        /// Property to enable/disable Delete option
        /// </summary>
        public bool CanDelete
        {
            // Uses the same rules as CanCopy: a non-empty selection, no operation log or system
            // error members, and a first item whose parent is the current root.
            get
            {
                if (selectedItems == null || selectedItems.Count <= 0) return false;
                bool isEnable = IsEnable();
                if (!isEnable)
                {
                    return false;
                }

                var item = this.selectedItems.FirstOrDefault();
                return item != null && item.UniverseParent == this.RootUniverseItem;
            }
        }

        /// <summary>
        /// When Alarm Data copied from other project. Paste option should be enabled.
        /// </summary>
        public bool CanPaste
        {
            // The selection rule applies only when something is selected; an empty selection does
            // not block paste. The clipboard must then hold the project detail format, and its
            // copied type must be AlarmGroup.
            get
            {
                if (selectedItems != null && selectedItems.Count > 0)
                {
                    bool isEnable = IsEnable();
                    if (!isEnable)
                    {
                        return false;
                    }
                }

                var imported = Clipboard.GetDataObject();

                if (imported != null && imported.GetDataPresent(typeof(ICopyProjectInformation)))
                {
                    // Copy stores the project detail under the ICopyProjectInformation type key,
                    // and this property reads it back; Paste reads the full CopyInformation
                    // instead.
                    var copyInformation =
                        imported.GetClipboardData(typeof(ICopyProjectInformation)) as CopyProjectInformation;
                    if (copyInformation != null && (copyInformation.CopiedModelType == CopyModelType.AlarmGroup))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Property to enable/disable Remove AlarmGroup option
        /// </summary>
        public bool CanRemoveAlarmGroups
        {
            // Only group nodes, of type Multiple, can be removed. Because an empty or null
            // selection yields BoolAlarmType, this returns false before the loop and never
            // iterates a null collection.
            get
            {
                //Check if the selected item is BoolAlarm/OperationLog/System Error group. If yes, then disable Remove AlarmGroup option
                var conditionType = this.GetCurrentAlarmConditionType();
                if (conditionType != AlarmConditionType.Multiple)
                {
                    return false;
                }

                //Check if the selected item is System Error group. If yes, then disable Remove AlarmGroup option
                foreach (var item in selectedItems)
                {
                    var alarmUniverseItem = item as AlarmUniverseItem;
                    // A selected node whose model group has GroupId -1 is the system error group,
                    // and one such node anywhere in the selection blocks removal.
                    if (alarmUniverseItem != null && alarmUniverseItem.Parent != null && alarmUniverseItem.Parent.GroupId == InvalidID)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// The IUniverseItemViewModel Interface implementation.
        /// The "Alarm" as Module header will be displayed in the UniverseView tree.
        /// </summary>
        public string Header
        {
            // Looked up again on each get, so the PropertyChanged("Header") raised in
            // UILocalization_Changed is enough to refresh the text.
            [CoverageExcludeAttribute]
            get => LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "TXT_ALARMS_UNIVERSE");
        }

        /// <summary>
        /// Gets the item image source.
        /// </summary>
        /// <value>The item image source.</value>
        public string ItemImageSource => PackUri.AlarmIcon;

        /******************* Implementation of IUniverseItemViewModel Properties ***********************************/

        /// <summary>
        /// The property to get \ set Data for the IUniverseItemViewModel data model.
        /// </summary>
        public ObservableCollection<IUniverseItem> ModuleData => this.moduleData;

        /// <summary>
        /// The property to get \ set OrderId for the IUniverseItemViewModel data model.
        /// Used for ordering modules in the tree,
        /// </summary>
        public int OrderID
        {
            // Defaults to the "AlarmsUniverseOrder" app setting read in the constructor.
            get { return this.orderId; }
            set { this.orderId = value; }
        }

        /// <summary>
        /// Resolution order: an operation log selection returns moduleData[1], the operation log
        /// node that PrepareUniverseData places after the root. Otherwise it returns the top-level
        /// node that is selected or has a selected direct child, and otherwise the first top-level
        /// node. For example, selecting a group node returns the all-alarms root, because that
        /// group is a direct child of the root.
        /// </summary>
        public IUniverseItem RootUniverseItem
        {
            get
            {
                if (this.SelectedItems != null && this.SelectedItems.Count > 0)
                {
                    var selectedAlarm = this.SelectedItems.FirstOrDefault() as AlarmUniverseItem;
                    if (selectedAlarm != null && selectedAlarm.Type == AlarmConditionType.OperationLog)
                    {
                        return this.moduleData[1];
                    }
                }

                var selectedUniverseItem = this.GetSelectedUniverseItem();
                return selectedUniverseItem ?? this.moduleData?.FirstOrDefault();
            }
        }

        /// <summary>
        /// The Data object selected in the universe.
        /// </summary>
        public ObservableCollection<IUniverseItem> SelectedItems
        {
            get { return this.selectedItems; }
            // Replacing the collection raises change notification; the constructor sets an empty
            // collection, and the other methods mutate that instance in place.
            set
            {
                this.selectedItems = value;
                OnPropertyChanged(() => this.SelectedItems);
            }
        }

        /// <summary>
        /// This property specifies whether the Search is enabled or not
        /// Will be used by AlarmsViewModel to decide the Search Bar Visibility
        /// </summary>
        public bool SupportsSearch => true;

        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                // Fetched from the factory on each access, so every push in this class goes to the
                // alarm module's stack.
                return this.undoRedoFactory.GetUndoRedoStack(UndoableModule.Alarm,
                    UndoRedoStackType.UndoRedoStack);
            }
        }

        /// <summary>
        /// Looks only one level down, checking each top-level node and its direct children. A
        /// selected bool or level node under a group is therefore not found, and RootUniverseItem
        /// falls back to the first top-level node.
        /// </summary>
        private IUniverseItem GetSelectedUniverseItem()
        {
            if (this.moduleData != null)
            {
                foreach (var child in this.moduleData)
                {
                    if (!child.IsSelected)
                    {
                        if (child.Children == null || !child.Children.Any(x => x.IsSelected))
                        {
                            continue;
                        }
                    }
                    return child;
                }
            }

            return null;
        }

        /******************* Some necessary methods *********************/
        /// <summary>
        /// This method checks whether the selection contains no item of the operation log or system error group.
        /// </summary>
        /// <returns></returns>
        [CoverageExcludeAttribute]
        private bool IsEnable()
        {
            // Indexes element 0, so callers must first make sure the selection is non-empty, as
            // the Can* properties do. If the first item is not an AlarmUniverseItem, the remaining
            // items are not checked and true is returned.
            if (this.selectedItems[0].GetType().Name == "AlarmUniverseItem")
            {
                foreach (var universeItem in this.selectedItems)
                {
                    var alarmUniverseItem = universeItem as AlarmUniverseItem;
                    var parent = alarmUniverseItem?.Parent;

                    if (parent != null &&
                        (parent.GroupType == AlarmGroupType.OperationLog ||
                         parent.GroupType == AlarmGroupType.SystemError))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Event to Update Copy/Edit Buttons Property
        /// </summary>
        public event EventHandler UpdateButtonsEvent;

        #endregion
        #region methods

        /// <summary>
        /// Claims only AlarmUniverseItem nodes, so the universe view routes other modules' items
        /// elsewhere.
        /// </summary>
        public bool CanHandleUniverseItem(IUniverseItem item)
        {
            return item is AlarmUniverseItem;
        }

        /// <summary>
        /// Disposes the selected nodes and every top-level node, then drops moduleData. ModuleData
        /// returns null until PrepareUniverseData builds a new tree.
        /// </summary>
        public void Clear()
        {
            if (this.selectedItems != null) // SelectedItems contains alarmgroup\alarms. Need to clean detail.
            {
                foreach (var item in this.selectedItems)
                {
                    (item as IDisposable)?.Dispose();
                }

                this.selectedItems.Clear();
            }

            // also need to clean up alarm tree
            if (this.moduleData != null)
            {
                foreach (var item in this.moduleData)
                {
                    (item as IDisposable)?.Dispose();
                }

                // Setting this to null is what leads the full rebuild in PrepareUniverseData to
                // allocate a new collection.
                this.moduleData = null;
            }
        }

        public void ClearSearch()
        {
        }

        [CoverageExcludeAttribute]
        public void Copy()
        {
            // Returns null when no selected node carries an alarm group model, and in that case
            // the clipboard is left untouched.
            var copyInformation = this.CreateClipboardData();
            if (copyInformation == null)
            {
                return;
            }

            copyInformation.CopyPasteAction = CopyPasteActionType.Copy;
            copyInformation.CopyProjectDetail.CanPasteAcrossApplication = true;

            var dataObject = new DataObject();
            if (dataObject != null)
            {
                // Two formats are stored: the project detail, which CanPaste inspects, and the
                // full CopyInformation with the serialized groups, which Paste deserializes.
                dataObject.SetData(typeof(ICopyProjectInformation), copyInformation.CopyProjectDetail);
                dataObject.SetData(typeof(CopyInformation), copyInformation);

                Clipboard.SetDataObject(dataObject, true);
            }

            // Lets the copy-paste commands re-query CanPaste now that the clipboard has changed.
            this.copyPasteGroup?.CanExecuteChanged();
        }

        //Conntains dialog which cannot be tested.The method inside RemoveSelectedAlarmGroups is tested already
        [CoverageExcludeAttribute("Conntains dialog which cannot be tested.The method inside RemoveSelectedAlarmGroups is tested already")]
        public void Delete()
        {
            if (this.SelectedItems != null && this.SelectedItems.Count > 0)
            {
                // The second button is the default, so pressing Enter does not delete; only an
                // explicit Yes proceeds.
                var result = this._messageService.ShowMessage(LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "MSG_DELETE_LABEL"), LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL"), MessageType.Question, DialogButtons.YesNo, DefaultMessageActionButton.SecondButton);
                if (result.HasValue && result.Value)
                {
                    this.RemoveSelectedAlarmGroups();
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose method to cleanup the IUniverseItemViewModel object
        /// </summary>
        public void Dispose()
        {
            // Passing true makes the private overload clear the tree and unsubscribe the
            // target-service events.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public void OnDoubleClicked(IUniverseItem item)
        {
            // Replaces the selection with the clicked item. The double-click path publishes false
            // to the editor view event, while OnSingleClicked publishes true; a null item leaves
            // the selection empty and sends null to PublishAlarmSelectEvent.
            this.ClearAllItemsAndSelectItem(item);
            this.eventAggregator.GetEvent<ShowAlarmEditorViewEvent>().Publish(false);
            PublishAlarmSelectEvent(item == null ? null : new List<IUniverseItem> { item });
        }

        /// <summary>
        /// Method to handle single button click
        /// </summary>
        public void OnNewAlarmGroupClicked()
        {
            // The limit is checked for one group before anything is created, and when the limit is
            // reached the service reports it and nothing changes.
            var alarmService = this.container.Resolve<IAlarmService>();

            if (!alarmService.AlarmApplicationLimit.CanAddGroup(1))
            {
                alarmService.AlarmApplicationLimit.CreateAlarmGroupMaxLimitInfo();
                return;
            }

            var alarmGroup = alarmService.CreateAlarmGroup();

            if (alarmGroup != null)
            {
                // Patches the new group into the tree and selects it. The undo command records
                // only the group's model id and name, so undo can find the group again through the
                // service.
                this.AddMultipleAlarmGroups(new List<IAlarmGroup> { alarmGroup });
                this.UpdateButtonsProperty();
                var addAlarmGroup = new AlarmUniverseUndoableCommand(UndoableAction.Added, alarmService, new List<int> { alarmGroup.ModelId }, alarmGroup.Name);
                this.UndoRedoStack.Push(addAlarmGroup, false, false);
            }
        }

        public void OnSingleClicked(IUniverseItem item)
        {
            this.ClearAllItemsAndSelectItem(item);
            this.eventAggregator.GetEvent<ShowAlarmEditorViewEvent>().Publish(true);
            PublishAlarmSelectEvent(item == null ? null : new List<IUniverseItem> { item });
        }

        /// <summary>
        /// Re-checks CanPaste so that a stale clipboard or a blocked selection cannot paste. All
        /// groups are counted against the limit before any is created, so the paste is either fully
        /// refused or attempted for every entry.
        /// </summary>
        public void Paste()
        {
            var alarmIds = new List<int>();
            var imported = Clipboard.GetDataObject();
            CopyInformation copyInformation = null;
            string alarmGroupName = string.Empty;
            var alarm = this.container.Resolve<IAlarmService>();

            if (alarm != null && this.CanPaste)
            {
                IAlarmGroup lastAlarmGroup = null;

                if (imported != null)
                {
                    copyInformation = imported.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
                }

                if (copyInformation?.CopyProjectDetail?.CopiedModelType == CopyModelType.AlarmGroup)
                {
                    if (JsonHelper.Deserialize(copyInformation.ClipboardData as string) is List<object> clipboardData)
                    {
                        int totalCount = 1;
                        int totalGroupCount = clipboardData.Count;

                        if (!alarm.AlarmApplicationLimit.CanAddGroup(totalGroupCount))
                        {
                            alarm.AlarmApplicationLimit.CreateAlarmGroupMaxLimitInfo();
                            return;
                        }

                        foreach (var item in clipboardData)
                        {
                            var groupData = item as IDictionary<string, object>;
                            // The progress percent is computed before the counter moves. For 4
                            // groups the published values are 25, 50, 75 and 100, and a group
                            // whose creation returns null still advances the progress.
                            double value = (((double)totalCount) / totalGroupCount) * 100;

                            totalCount++;

                            lastAlarmGroup = alarm.CreateAlarmGroupFromData(groupData, true);

                            if (lastAlarmGroup != null)
                            {
                                alarmIds.Add(lastAlarmGroup.ModelId);
                            }

                            eventAggregator.GetEvent<CopyPasteProgressValueUpdated>()?.Publish((int)value);
                        }

                        // A group name for the undo description is supplied only when exactly one
                        // group was created; otherwise it stays empty.
                        if (alarmIds.Count == 1)
                        {
                            alarmGroupName = lastAlarmGroup?.Name;
                        }

                        // Validation is run only on the alarms of the last created group.
                        if (lastAlarmGroup != null)
                        {
                            foreach (var alarmItem in lastAlarmGroup.Alarms)
                            {
                                (alarmItem as IModelValidate)?.ValidatePropertiesCollection(alarmItem.Properties);
                            }
                        }

                        // Paste does not modify moduleData itself; the command records the ids of
                        // every group actually created so that undo can remove them.
                        var undoableCommand = new AlarmUniverseUndoableCommand(UndoableAction.Pasted, alarm, alarmIds, alarmGroupName);
                        this.UndoRedoStack.Push(undoableCommand, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the alarm universe tree, or updates only the given alarm group when its name is passed.
        /// </summary>
        /// <param name="args">
        /// The name of the modified alarm group.
        /// </param>
        /// <param name="conditionType">
        /// The condition type of the item to select.
        /// </param>
        /// <param name="nextGroupName">
        /// The name of the alarm group to select next.
        /// </param>
        public void PrepareUniverseData(string args = "", AlarmConditionType conditionType = AlarmConditionType.AllAlarms, string nextGroupName = "")
        {
            // A non-empty group name with an existing tree takes the patch path and returns early;
            // anything else discards and rebuilds the whole tree.
            var manager = this.container.Resolve<IAlarmService>();
            if (PrepareUniverseDataForModifiedAlarmGroup(args, manager, conditionType, nextGroupName))
            {
                return;
            }

            // Clear disposes the old nodes before the rebuild, so no stale node is still selected
            // or subscribed.
            this.Clear();
            var children = new ObservableCollection<IUniverseItem>();
            int count = 0;
            if (this.moduleData != null)
            {
                this.moduleData.Clear();
            }
            else
            {
                this.moduleData = new ObservableCollection<IUniverseItem>();
            }

            if (manager != null)
            {
                // Create diagnostics log groups.
                if (this.moduleData != null)
                {
                    // Added first, then the root is inserted at index 0 below, which leaves the
                    // operation log at index 1 where RootUniverseItem expects it.
                    IUniverseItem universeItem = CreateOperationLogGroup();

                    if (universeItem != null)
                    {
                        this.moduleData.Add(universeItem);
                    }
                }

                var sysErrorItem = manager.SystemErrorGroup;
                var sysErrorGroupItem = sysErrorItem;

                if (sysErrorGroupItem != null)
                {
                    // The system error node is the first child of the root, ahead of the alarm
                    // groups, but its alarms are not added to count.
                    children.Add(this.CreateSysErrorGroup(sysErrorGroupItem));
                }

                // Create alarm groups from the alarm manager.
                foreach (IAlarmGroup item in manager.AlarmGroups)
                {
                    // count is a running total, so ValidateAlarmCount sees the cumulative sum; for
                    // groups with 3 and 5 alarms it is called with 3 and then 8.
                    count += item.AlarmCount;
                    children.Add(this.CreateAlarmGroup(item));

                    manager.ValidateAlarmCount(count, item.ModelId);
                }
            }

            if (this.moduleData != null)
            {
                // The root is created even when the service could not be resolved, and in that
                // case it has no children and a count of 0.
                AlarmUniverseItem allAlarmItems = new AlarmUniverseItem(LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "TXT_ALARM_ALLALARMS"), AlarmConditionType.AllAlarms, children)
                {
                    Count = count,
                    UniverseParent = null
                };

                if (manager != null)
                {
                    // The "as" cast leaves Parent null if the service's all-alarm object is not an
                    // ICommonAlarmGroup, and the inspector then gets no model for the root.
                    allAlarmItems.Parent = manager.GetOrCreateAllAlarm() as ICommonAlarmGroup;
                }

                this.moduleData.Insert(0, allAlarmItems);
            }
        }

        public void RemoveSelectedAlarmGroups()
        {
            // Groups are collected once each, keyed by GroupId, so several selected children of
            // the same group remove it only once; nodes without a model group are skipped.
            var alarmGroups = new List<IAlarmGroup>();
            var indexs = new List<int>();
            var alarmGroupNames = new List<string>();
            var alarmGroupName = string.Empty;

            foreach (var universeItem in this.selectedItems)
            {
                //Check if Alarm has parent alarm group. If yes, add it to delete list
                var alarmGroup = (universeItem as AlarmUniverseItem)?.Parent;
                if (alarmGroup == null) continue;
                if (indexs.Contains(alarmGroup.GroupId)) continue;
                alarmGroups.Add(alarmGroup as IAlarmGroup);
                indexs.Add(alarmGroup.GroupId);
                alarmGroupNames.Add(alarmGroup.GroupName);
            }

            // The group name is set only for a single-item selection, which the undo command uses
            // as its description.
            if (this.selectedItems.Count == 1)
            {
                alarmGroupName = alarmGroupNames[0];
            }

            // Computed while the removed nodes are still in the tree, because it relies on their
            // positions among the root's children.
            var nextAlarmGroup = this.GetNextSelectedAlarmGroup();
            var alarm = this.container.Resolve<IAlarmService>();
            var removeCommand = new AlarmUniverseUndoableCommand(UndoableAction.Deleted, alarm, indexs, alarmGroupName);

            // The command is pushed before the service removes the groups.
            this.UndoRedoStack.Push(removeCommand, false, false);

            alarm.RemoveAlarmGroups(alarmGroups);

            this.UpdateButtonsProperty();
            var nextAlarmGroupName = nextAlarmGroup?.GroupName ?? string.Empty;
            // Each removed name goes through the patch path, which finds the name missing from the
            // service, disposes and removes the node, and selects the root.
            this.UpdateAlarmGroup(Tuple.Create(alarmGroupNames.AsEnumerable(), AlarmConditionType.AllAlarms, nextAlarmGroupName));
        }

        /// <summary>
        /// The method to re-initiate the search from the beginning.
        /// This happens when user modifies querytext after a search completes.
        /// </summary>
        /// <param name="searchText">The search text.</param>
        public void Search(string searchText)
        {
        }

        /// <summary>
        /// This method to set the default values for ExportImportDataFileLocation in ExportImportViewModel
        /// </summary>
        public void SetDefaultValueForExportImportDataLocation()
        {
        }

        /// <summary>
        /// Subscribes to locale change event.
        /// </summary>
        public void SubscribeLocaleChangeEvent()
        {
            // LocalizeDictionary.Instance keeps a reference to this handler until
            // UnsubscribeLocaleChangeEvent removes it, so each subscribe call should be paired
            // with an unsubscribe.
            LocalizeDictionary.Instance.PropertyChanged += this.UILocalization_Changed;
        }

        /// <summary>
        /// Unsubscribes from  locale change event.
        /// </summary>
        public void UnsubscribeLocaleChangeEvent()
        {
            LocalizeDictionary.Instance.PropertyChanged -= this.UILocalization_Changed;
        }

        /// <summary>
        /// Each group is patched separately, which appends or replaces its node. If the tree does
        /// not exist yet, the first call rebuilds it instead. Afterwards all the named nodes are
        /// selected together.
        /// </summary>
        private void AddMultipleAlarmGroups(IEnumerable<IAlarmGroup> alarmGroups)
        {
            List<string> nextGroupNames = new List<string>();
            foreach (IAlarmGroup alarmGroup in alarmGroups)
            {
                this.PrepareUniverseData(alarmGroup.Name);
                nextGroupNames.Add(alarmGroup.Name);
            }

            var allAlarms = this.moduleData?[0];
            this.SelectNextUniverseItem(allAlarms, nextGroupNames);
        }

        /// <summary>
        /// Clears all items and selects item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void ClearAllItemsAndSelectItem(IUniverseItem item)
        {
            // IsSelected is reset only on top-level nodes, and the previous selection is dropped
            // without resetting its nested items. ClearSelectedItems is the variant that resets
            // each item that was in the selection.
            if (this.SelectedItems.Any())
            {
                this.SelectedItems.Clear();
            }

            // Clear all items.
            this.moduleData.ForEach(x => x.IsSelected = false);

            //Select it
            if (item != null)
            {
                item.IsSelected = true;
                this.SelectedItems.Add(item);
            }
        }

        /// <summary>
        /// Clears the and add selected item.
        /// </summary>
        /// <param name="selectedItem">The selected item.</param>
        private void ClearAndAddToSelectedItems(IUniverseItem selectedItem)
        {
            // Used when exactly one node should end up selected, such as a newly added group or
            // the root after a removal.
            this.ClearSelectedItems();
            selectedItem.IsSelected = true;
            this.selectedItems.Add(selectedItem);
            OnPropertyChanged(() => this.SelectedItems);
        }

        /// <summary>
        /// Clears the SelectedItems.
        /// </summary>
        private void ClearSelectedItems()
        {
            // Clear ViewModel selected items list. Due to universe view model is binding to all alarmgroups\alarms. So, need to reset this first.
            foreach (var item in this.selectedItems)
            {
                if (item.IsSelected)
                {
                    item.IsSelected = false;
                }
            }

            this.selectedItems.Clear();
        }

        /// <summary>
        /// Method to create AlarmGroup(ICommonAlarmGroup)
        /// </summary>
        private IUniverseItem CreateAlarmGroup(IAlarmGroup alarm)
        {
            // Counts are taken by runtime interface, so alarms that are neither IBoolAlarm nor
            // ILevelAlarm appear only in the group total.
            int boolAlarmCount = alarm.Alarms.OfType<IBoolAlarm>().Count();
            int levelAlarmCount = alarm.Alarms.OfType<ILevelAlarm>().Count();

            string boolAlarmGroupName = this.GetLocalisedValue("TXT_ALARMGROUPS_BOOLALARM", "Bool Alarm ({0})");
            string levelAlarmGroupName = this.GetLocalisedValue("TXT_ALARMGROUPS_LEVELLALARM", "Level Alarm({0})");
            // The children get fixed labels with no count and no children collection, and
            // CreateClipboardData relies on that null collection to skip them.
            AlarmUniverseItem boolAlarmItem = new AlarmUniverseItem("Bool Alarm", AlarmConditionType.BoolAlarmType, null)
            {
                Count = boolAlarmCount
            };

            AlarmUniverseItem levelAlarmItem = new AlarmUniverseItem("Level Alarm", AlarmConditionType.LevelAlarmType, null)
            {
                Count = levelAlarmCount
            };

            boolAlarmItem.Parent = alarm;
            levelAlarmItem.Parent = alarm;

            ObservableCollection<IUniverseItem> children = new ObservableCollection<IUniverseItem> { boolAlarmItem, levelAlarmItem };
            // Multiple is the type that CanRemoveAlarmGroups, PublishAlarmSelectEvent and
            // UpdateUniverseItemDisplayText treat as an alarm group node.
            AlarmUniverseItem alarmGroup = new AlarmUniverseItem(alarm.Name, AlarmConditionType.Multiple, children)
            {
                Count = alarm.AlarmCount,
                Parent = alarm
            };

            return alarmGroup;
        }

        /// <summary>
        /// Creates the clipboard data.
        /// </summary>
        /// <returns>The alarmgroup whose type is copypasteconfiguation</returns>
        private CopyInformation CreateClipboardData()
        {
            try
            {
                // This static switch changes how GetSaveDictionary serializes, and the finally
                // block resets it even if serialization throws, so other callers never see it left
                // on.
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;
                AlarmUniverseItem selectedAlarm = null;
                var alarmGroupData = new List<IDictionary<string, object>>();

                if (SelectedItems != null && SelectedItems.Count > 0)
                {
                    SelectedItems.ForEach(universeItem =>
                    {
                        selectedAlarm = universeItem as AlarmUniverseItem;
                        // Only nodes that have a children collection and whose model is an
                        // IAlarmGroup contribute, so selected bool and level leaf nodes add
                        // nothing.
                        if (selectedAlarm != null && selectedAlarm.Children != null &&
                            selectedAlarm.Parent != null)
                        {
                            if (selectedAlarm.Parent is IAlarmGroup item)
                            {
                                alarmGroupData.Add(item.GetSaveDictionary());
                            }
                        }
                    });
                }

                CopyInformation copyInformation = null;

                // A null result tells Copy that nothing copyable was selected.
                if (alarmGroupData.Any())
                {
                    copyInformation = new CopyInformation
                    {
                        ClipboardData = JsonHelper.Serialize(alarmGroupData, false),
                    };

                    // This type is the one CanPaste and Paste both require before they accept
                    // clipboard data.
                    copyInformation.CopyProjectDetail.CopiedModelType = CopyModelType.AlarmGroup;
                }

                return copyInformation;
            }
            finally
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
            }
        }

        /// <summary>
        /// Method to create LogGroup container
        /// </summary>
        private IUniverseItem CreateOperationLogGroup()
        {
            // Returns null when the service has no operation log group, and the tree is then built
            // without it.
            var alarm = this.container.Resolve<IAlarmService>();
            var diagnosticLog = alarm.OperationLogGroup;
            if (diagnosticLog == null)
            {
                return null;
            }

            var children = new ObservableCollection<IUniverseItem>();

            AlarmUniverseItem item = new AlarmUniverseItem(diagnosticLog.GroupName, AlarmConditionType.OperationLog, children)
            {
                Parent = diagnosticLog
            };
            return item;
        }

        private IUniverseItem CreateSysErrorGroup(IAlarmGroup alarm)
        {
            // Gets an empty children collection, a count from the group, and its model as Parent.
            var children = new ObservableCollection<IUniverseItem>();

            AlarmUniverseItem item = new AlarmUniverseItem(alarm.Name, AlarmConditionType.SystemError, children)
            {
                Count = alarm.AlarmCount,
                Parent = alarm
            };
            return item;
        }

        /// <summary>
        /// Dispose method to cleanup the IUniverseItemViewModel object
        /// </summary>
        private void Dispose(bool disposing)
        {
            // The false path does nothing, since this class holds no unmanaged state.
            if (disposing)
            {
                // Clear all items in the universe.
                this.Clear();

                foreach (var eventSubscriptionToken in this.subscriptionTokens)
                {
                    this._targetService?.EventHandler?.Unsubscribe(eventSubscriptionToken);
                }
            }
        }

        /// <summary>
        /// The last selected item decides the type; an empty or null selection, or a non-alarm
        /// node, yields BoolAlarmType.
        /// </summary>
        private AlarmConditionType GetCurrentAlarmConditionType()
        {
            if (this.selectedItems != null && this.selectedItems.Count > 0)
            {
                var alarmUniverseItem = this.selectedItems.Last() as AlarmUniverseItem;
                if (alarmUniverseItem != null)
                {
                    return alarmUniverseItem.Type;
                }
            }

            return AlarmConditionType.BoolAlarmType;
        }

        /// <summary>
        /// A null lookup result means the key is missing, and the given fallback text is returned
        /// instead.
        /// </summary>
        private string GetLocalisedValue(string key, string backUpLocalizedValue)
        {
            if (LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + key) != null)
            {
                return LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + key);
            }
            return backUpLocalizedValue;
        }

        /// <summary>
        /// For each selected item this picks a neighbouring root child, and the last selected item
        /// decides the result. With root children [SysErr, G1, G2, G3], selecting G2 gives G3, and
        /// selecting G3 gives G2. A node that is not a direct root child has IndexOf -1, so
        /// ElementAtOrDefault(0) picks the first child.
        /// </summary>
        private ICommonAlarmGroup GetNextSelectedAlarmGroup()
        {
            ICommonAlarmGroup nextAlarmGroup = null;
            foreach (var item in this.selectedItems)
            {
                if (item != null)
                {
                    int index = this.RootUniverseItem.Children.IndexOf(item);

                    var element = this.RootUniverseItem.Children.ElementAtOrDefault(index + 1);
                    if (element != null && element is AlarmUniverseItem)
                    {
                        nextAlarmGroup = (element as AlarmUniverseItem)?.Parent;
                    }
                    else
                    {
                        var previousElement = this.RootUniverseItem.Children.ElementAtOrDefault(index - 1);
                        if (previousElement != null && previousElement is AlarmUniverseItem)
                        {
                            nextAlarmGroup = (previousElement as AlarmUniverseItem)?.Parent;
                        }
                        else
                        {
                            nextAlarmGroup = this.RootUniverseItem.Children.First() as AlarmUniverseItem != null
                                ? (this.RootUniverseItem.Children.First() as AlarmUniverseItem).Parent
                                : (this.RootUniverseItem as AlarmUniverseItem)?.Parent;
                        }
                    }
                }
            }

            return nextAlarmGroup;
        }

        /// <summary>
        /// Returns true whenever a name is given and a tree exists, even if the name matches
        /// nothing; the root count and label are then still refreshed.
        /// </summary>
        private bool PrepareUniverseDataForModifiedAlarmGroup(string alarmGroupName, IAlarmService manager, AlarmConditionType conditionType, string nextGroupName)
        {
            if (!string.IsNullOrEmpty(alarmGroupName) && this.moduleData != null)
            {
                var allAlarm = this.moduleData?[0];
                var alarmGroupUniverseItem = allAlarm?.Children.OfType<AlarmUniverseItem>().FirstOrDefault(x => x.Name == alarmGroupName);
                // Get AlarmUniverseItem containing given Alarm Group
                if (allAlarm != null)
                {
                    // IndexOf returns -1 when no node has this name, which matches InvalidID.
                    int deletedAlarmGroupIndex = allAlarm.Children.IndexOf(alarmGroupUniverseItem);
                    var alarmgroup = manager.AlarmGroups.FirstOrDefault(x => x.Name == alarmGroupName);
                    // The node exists but the service no longer has the group, so it was deleted.
                    // The editor is told first, then the node is disposed and removed, and the
                    // root becomes the selection.
                    if (alarmgroup == null && deletedAlarmGroupIndex != InvalidID)
                    {
                        var item = allAlarm.Children[deletedAlarmGroupIndex];
                        this.eventAggregator.GetEvent<SyncAlarmUniverseAndEditorEvent>()?.Publish(item);
                        (item as IDisposable)?.Dispose();
                        allAlarm.Children.RemoveAt(deletedAlarmGroupIndex);
                        this.ClearAndAddToSelectedItems(allAlarm);
                        this.PublishAlarmSelectEvent(this.selectedItems);
                    }
                    else if (alarmgroup != null)
                    {
                        var universeItem = this.CreateAlarmGroup(alarmgroup);
                        universeItem.UniverseParent = allAlarm;
                        // A group not yet in the tree is appended and selected. An existing one is
                        // replaced at the same index, which keeps its position, and its
                        // condition-type child is reselected.
                        if (deletedAlarmGroupIndex == InvalidID)
                        {
                            allAlarm.Children.Add(universeItem);
                            this.ClearAndAddToSelectedItems(universeItem);
                        }
                        else
                        {
                            allAlarm.Children[deletedAlarmGroupIndex] = universeItem;
                            RefreshSelectedItems(universeItem, conditionType);
                        }
                    }
                }

                // The root count is recomputed from every group in the service, excluding the
                // system error group, in the same way as the full rebuild.
                var alarmGroupsCount = 0;
                foreach (var item in manager.AlarmGroups)
                {
                    alarmGroupsCount += item.AlarmCount;
                }

                var localisedAlarmsName = LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "TXT_ALARM_ALLALARMS") != null ? LocExtension.GetLocalizedValue<string>(Localization.AlarmLocalizationAssembly + "TXT_ALARM_ALLALARMS") : "All Alarms";

                if (allAlarm is AlarmUniverseItem alarmUniverse)
                {
                    alarmUniverse.Name = localisedAlarmsName;
                    alarmUniverse.Count = alarmGroupsCount;
                }

                this.OnPropertyChanged("ModuleData");

                return true;
            }

            return false;
        }

        /// <summary>
        /// Publish alarm select event.
        /// </summary>
        /// <param name="items">The selected items.</param>
        private void PublishAlarmSelectEvent(IEnumerable<IUniverseItem> items)
        {
            // The published parent list is built from selectedItems, not from items, and may
            // contain nulls for nodes whose model is not an IAlarmGroup.
            var universeItem = items?.LastOrDefault();

            if (items != null && this.selectedItems != null)
            {
                var universeItemsParents = new List<IAlarmGroup>();
                this.selectedItems.ForEach(x => universeItemsParents.Add((x as AlarmUniverseItem)?.Parent as IAlarmGroup));

                // An empty selection publishes the all-alarms event with null and returns before
                // the button and copy-paste refresh at the end of this method.
                if (universeItem == null && this.selectedItems.Count == 0)
                {
                    this.eventAggregator.GetEvent<AllAlarmSelectEvent>()?.Publish(null);
                    return;
                }


                if (universeItem is AlarmUniverseItem alarmItem)
                {
                    // The switch first clears CategoryInfo and sets the models and events. The
                    // type checks below then set category metadata for group, system error,
                    // operation log and root nodes, while bool and level nodes keep null metadata.
                    PublishAlarmSelectEventBasedOnSelectedAlarm(alarmItem, universeItemsParents);

                    if (alarmItem.Type == AlarmConditionType.Multiple)
                    {
                        this.selectedObject.CategoryInfo = this.propertyInspectorMetadataFactory?.CreateCategorizationMetadata(alarmItem.Parent as IPropertyObject, AlarmConditionType.Multiple);
                        this.selectedObject.SelectedObjectModels = null;
                        this.selectedObject.SelectedObjectModels = new ObservableCollection<IPropertyObject> { alarmItem.Parent as IPropertyObject };
                        // Only group and operation log selections install an undo callback, so
                        // inspector edits on those two are recorded.
                        this.selectedObject.UpdateUndoStack = this.UpdateUndoStackForAlarmGroupItem;
                        this.selectedObject.IsNameEditEnabled = true;
                    }

                    if (alarmItem.Type == AlarmConditionType.SystemError)
                    {
                        this.selectedObject.CategoryInfo = this.propertyInspectorMetadataFactory?.CreateCategorizationMetadata(alarmItem.Parent as IPropertyObject, AlarmConditionType.SystemError);
                        this.selectedObject.SelectedObjectModels = null;
                        this.selectedObject.SelectedObjectModels = new ObservableCollection<IPropertyObject> { alarmItem.Parent as IPropertyObject };
                        this.selectedObject.IsNameEditEnabled = false;
                    }

                    if (alarmItem.Type == AlarmConditionType.OperationLog)
                    {
                        this.selectedObject.CategoryInfo = this.propertyInspectorMetadataFactory?.CreateCategorizationMetadata(alarmItem.Parent as IPropertyObject, AlarmConditionType.OperationLog);
                        this.selectedObject.SelectedObjectModels = null;
                        this.selectedObject.SelectedObjectModels = new ObservableCollection<IPropertyObject> { alarmItem.Parent as IPropertyObject };
                        this.selectedObject.UpdateUndoStack = this.UpdateUndoStackForOperationLog;
                        this.selectedObject.IsNameEditEnabled = false;
                    }

                    if (alarmItem.Type == AlarmConditionType.AllAlarms)
                    {
                        this.selectedObject.CategoryInfo = this.propertyInspectorMetadataFactory?.CreateCategorizationMetadata(alarmItem.Parent as IPropertyObject, AlarmConditionType.AllAlarms);
                        this.selectedObject.SelectedObjectModels = null;
                        this.selectedObject.SelectedObjectModels = new ObservableCollection<IPropertyObject> { alarmItem.Parent as IPropertyObject };
                        this.selectedObject.IsNameEditEnabled = false;
                    }
                }
            }
            else
            {
                this.eventAggregator.GetEvent<AllAlarmSelectEvent>()?.Publish(null);
            }

            this.copyPasteGroup?.CanExecuteChanged();
            this.UpdateButtonsProperty();
        }

        private void PublishAlarmSelectEventBasedOnSelectedAlarm(AlarmUniverseItem alarmItem, List<IAlarmGroup> universeItemsParents)
        {
            // Each type has its own event: the root publishes null, system error and group nodes
            // publish the parent list on the all-alarms event, and level, operation log and all
            // other types, including bool, use their own events. A model that is not an
            // IPropertyObject only clears the models and publishes nothing.
            this.selectedObject.CategoryInfo = null;
            switch (alarmItem.Type)
            {
                case AlarmConditionType.AllAlarms:
                    if (alarmItem.Parent is IPropertyObject parent)
                    {
                        this.selectedObject.SelectedObjectModels = new ObservableCollection<IPropertyObject> { parent };
                        this.selectedObject.IsNameEditEnabled = false;
                        this.eventAggregator.GetEvent<AllAlarmSelectEvent>()?.Publish(null);
                    }
                    else
                    {
                        this.selectedObject.SelectedObjectModels = null;
                    }

                    break;

                case AlarmConditionType.SystemError:
                    if (alarmItem.Parent is IPropertyObject sysErrorAlarmParent)
                    {
                        this.selectedObject.SelectedObjectModels = new ObservableCollection<IPropertyObject> { sysErrorAlarmParent };
                        this.selectedObject.IsNameEditEnabled = false;
                        this.eventAggregator.GetEvent<AllAlarmSelectEvent>()?.Publish(universeItemsParents);
                    }
                    else
                    {
                        this.selectedObject.SelectedObjectModels = null;
                    }

                    break;

                case AlarmConditionType.Multiple:
                    if (alarmItem.Parent is IPropertyObject multipleTypeParent)
                    {
                        this.selectedObject.SelectedObjectModels = new ObservableCollection<IPropertyObject> { multipleTypeParent };
                        this.selectedObject.IsNameEditEnabled = true;
                        this.selectedObject.UpdateUndoStack = this.UpdateUndoStackForAlarmGroupItem;
                        this.eventAggregator.GetEvent<AllAlarmSelectEvent>()?.Publish(universeItemsParents);
                    }
                    else
                    {
                        this.selectedObject.SelectedObjectModels = null;
                    }

                    break;

                case AlarmConditionType.LevelAlarmType:
                    this.selectedObject.SelectedObjectModels = null;
                    this.eventAggregator.GetEvent<LevelAlarmSelectEvent>()?.Publish(universeItemsParents);
                    break;

                case AlarmConditionType.OperationLog:
                    if (alarmItem.Parent is IPropertyObject operationLogParent)
                    {
                        this.selectedObject.SelectedObjectModels = new ObservableCollection<IPropertyObject> { operationLogParent };
                        this.selectedObject.IsNameEditEnabled = false;
                        this.eventAggregator.GetEvent<OperationLogUniverseItemSelectEvent>()?.Publish(universeItemsParents);
                    }
                    else
                    {
                        this.selectedObject.SelectedObjectModels = null;
                    }

                    break;

                default:
                    this.selectedObject.SelectedObjectModels = null;
                    this.eventAggregator.GetEvent<BoolAlarmSelectEvent>()?.Publish(universeItemsParents);
                    break;
            }
        }

        private void RefreshSelectedItems(IUniverseItem selectedItem, AlarmConditionType conditionType)
        {
            // Selects the first child whose label starts with the condition type's enum name,
            // compared ordinally. If no child matches, the selection stays empty, but the change
            // is still announced.
            this.ClearSelectedItems();
            var conditionTypeUniverse = selectedItem.Children.FirstOrDefault(x => x.DisplayLabel.StartsWith(conditionType.ToString(), StringComparison.Ordinal));
            if (conditionTypeUniverse != null)
            {
                conditionTypeUniverse.IsSelected = true;
                this.selectedItems.Add(conditionTypeUniverse);
            }

            OnPropertyChanged(() => this.SelectedItems);
        }

        private void SelectNextUniverseItem(IUniverseItem allAlarms, IEnumerable<string> nextGroupNames)
        {
            // Each name selects the first root child whose label starts with it, using a
            // case-sensitive ordinal comparison; names with no match are skipped. The result is
            // published, which updates the inspector.
            this.ClearSelectedItems();
            foreach (var groupName in nextGroupNames)
            {
                var selectedUniversityItem = allAlarms.Children.FirstOrDefault(x => x.DisplayLabel.StartsWith(groupName, StringComparison.Ordinal));
                if (selectedUniversityItem != null)
                {
                    selectedUniversityItem.IsSelected = true;
                    this.selectedItems.Add(selectedUniversityItem);
                }
            }

            this.PublishAlarmSelectEvent(this.selectedItems);
            OnPropertyChanged(() => this.SelectedItems);
        }

        private void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
        {
            // Runs on any property change of the localization dictionary and walks each top-level
            // node recursively.
            if (this.moduleData != null)
            {
                foreach (var universeItem in this.moduleData)
                {
                    this.UpdateUniverseItemDisplayText(universeItem);
                }
            }

            this.OnPropertyChanged("Header");
        }

        private void UpdateAlarmGroup(Tuple<IEnumerable<string>, AlarmConditionType, string> alarmGroupTuple)
        {
            // Each name is patched separately with the same condition type and next name.
            foreach (var item in alarmGroupTuple.Item1)
            {
                this.PrepareUniverseData(item, alarmGroupTuple.Item2, alarmGroupTuple.Item3);
            }
        }

        /// <summary>
        /// Updates the buttons property.
        /// </summary>
        private void UpdateButtonsProperty()
        {
            // The view listens to this event to re-query CanCopy, CanDelete and the other Can*
            // properties.
            UpdateButtonsEvent?.Invoke(this, new EventArgs());
        }

        private void UpdateSystemErrorEnable(bool flag)
        {
            // Re-resolves the target service into the same field that Dispose uses to unsubscribe.
            // The flag is set before UpdateSystemErrorGroup so that the update uses the new value.
            this._targetService = container.Resolve<ITargetService>();
            this._targetService.AlarmService.SystemEnable = flag;
            this._targetService.AlarmService.UpdateSystemErrorGroup();
        }

        private void UpdateUndoStackForAlarmGroupItem(IPropertyObject propertyObject, string propertyName, object oldValue, object newValue)
        {
            // Called by the inspector through selectedObject.UpdateUndoStack while a group node is
            // selected; objects that are not alarm groups are ignored. Values are converted with
            // GetValueData before being stored.
            if (propertyObject is IAlarmGroup alarmGroup)
            {
                var alarm = this.container.Resolve<IAlarmService>();
                var updateCommand = new AlarmGroupUniverseItemUpdatePropertyUndoableCommand(alarmGroup.ModelId, alarm, propertyName, UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue));
                // With the fallback format, renaming property "Priority" on group "Motors" gives
                // "Change Value Motors [Priority]"; the invariant culture keeps the formatting
                // independent of locale.
                updateCommand.Description = string.Format(CultureInfo.InvariantCulture,
                                                        LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", alarmGroup.Name,
                                                        propertyName);

                this.UndoRedoStack.Push(updateCommand, false, false);
            }
        }

        private void UpdateUndoStackForOperationLog(IPropertyObject target, string propertyName, object oldValue, object newValue)
        {
            if (target is IOperationLog log)
            {
                // Unlike the alarm group callback, this passes the old and new values as they are,
                // without GetValueData, together with the log object itself.
                var updateCommand = new OperationLoggingUndoRedoCommand(propertyName, log, oldValue, newValue);
                updateCommand.Description = string.Format(CultureInfo.InvariantCulture,
                                                        LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", log.Name,
                                                        propertyName);

                this.UndoRedoStack.Push(updateCommand, false, false);
            }
        }

        private void UpdateUniverseItemDisplayText(IUniverseItem universeItem)
        {
            // Children are handled before their parent, and a null children collection is skipped
            // by the null-conditional call.
            if (universeItem != null)
            {
                var universeItemChildren = universeItem.Children;
                universeItemChildren?.ForEach(this.UpdateUniverseItemDisplayText);
            }

            // Group nodes, of type Multiple, keep their label, and every other alarm node rebuilds
            // its display label.
            if (universeItem is AlarmUniverseItem alarmItem && alarmItem.Type != AlarmConditionType.Multiple)
            {
                alarmItem.UpdateDisplayLabel();
            }
        }
        #endregion
    }
}
