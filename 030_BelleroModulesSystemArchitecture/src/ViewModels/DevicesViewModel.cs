/*
 * Backs an editor grid that lists drivers and their equipment rows, keeping two row collections in
 * step with the driver service: Devices holds equipment rows, and DriverViewModels holds driver
 * rows whose Children hold equipment rows. LoadData fills them for a chosen item type, and target
 * changes rebuild the driver rows. Grid selection enters through OnSelectionChanged, which finds
 * the owning driver, loads the selected model into the shared selected-object view model and hands
 * it a callback that records property edits. Adds, removes and edits become
 * SystemArchitectureUndoableCommand entries on an undo/redo stack, while the service's added and
 * removed events keep both collections current. Removed drivers have their commands stripped from
 * both the undo and redo stacks.
 */
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Device.FrontEnd;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.SystemArchitecture;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Modules.SystemArchitecture.Events;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Bellero.Modules.SystemArchitecture.SystemArchitectureUndoableCommands;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.BRASANOCore.Interfaces;
using BRASANO.BRASANOCore.Interfaces.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
    /// <summary>
    /// Acts as the delete, focus and activation target of the editor tab: Delete runs the confirmed
    /// removal in RemoveEquipment, and Active replays the current selection through Focus.
    /// </summary>
    public class DevicesViewModel : FocusableBindableBase, ISystemArchitectureTabViewModel, IDelete, IDevicesViewModel, IUndoable, IFocusableView, IActive
    {
        private readonly ILocalizationFactory _localizationFactory;
        private readonly IUndoRedoGroup undoRedoGroup;
        /// <summary>
        /// Shows the yes/no confirmation that RemoveEquipment needs before it deletes anything.
        /// </summary>
        private IMessageBoxService _messageService;

        /// <summary>
        /// Handed to every undo command argument object this class creates, together with the
        /// driver service.
        /// </summary>
        private IUnityContainer container;
        /// <summary>
        /// Notified after adds and removes so that delete actions grouped with this view query
        /// CanDelete again.
        /// </summary>
        private IDeleteGroup deleteGroup;
        private DriverViewModel highlightDriver;
        private EquipmentViewModel hightlightEquipment;
        /// <summary>
        /// Backing list of Devices; holds the flat list of equipment rows shown in the grid.
        /// </summary>
        private ObservableCollection<EquipmentViewModel> mDevices;

        /// <summary>
        /// The driver that owns the current selection or the most recent addition or removal;
        /// AddEquipment and RemoveSelectedEquipment act on it, and DriverID reports -1 while it is
        /// null.
        /// </summary>
        private IDriver mDriver;

        private IDriverService mDriverService;
        private ObservableCollection<DriverViewModel> mDriverViewModels;
        /// <summary>
        /// Kept so UnsubscribeEquipmentAddition can detach the handler that
        /// SubscribeEquipmentAddition attached.
        /// </summary>
        private IEventSubscriptionToken mEquipmentAddedSubscriptionToken;
        private IEventAggregator mEventAggregator;

        /// <summary>
        /// Mode of the editor; Driver mode makes CanRemoveEquipment false and sends RemoveEquipment
        /// down its driver branch.
        /// </summary>
        private SystemArchitectureItemType mItemType;

        private string modifiedColumn;

        /// <summary>
        /// Shared property inspector state; this class writes its objects, metadata and undo
        /// callback whenever the selection changes.
        /// </summary>
        private ISelectedObjectViewModel mSelectedObjectViewModel;
        private IRowViewModel mSelectedRow;
        private ITargetService mTargetService;
        private IUndoRedoFactory mUndoRedoFactory;
        private IPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;
        /// <summary>
        /// Driver picked through DriverChangedEvent, or 0 when that event carries null;
        /// OnEquipmentAdded ignores additions made to any other driver.
        /// </summary>
        private int selectedDriverId;
        /// <summary>
        /// Current grid selection as row view models; OnSelectionChanged replaces it with a new
        /// list, while additions and removals edit it in place.
        /// </summary>
        private List<IRowViewModel> selectedRows;
        /// <summary>
        /// Raised only while UpdateSelectedItemsProperty notifies, so a selection that the grid
        /// pushes back at that moment is ignored.
        /// </summary>
        private bool suppressSelectedItemsChangedNotification;

        /// <summary>
        /// Decides whether RemoveEquipmentCommand and CanDelete are enabled. With 3 devices and 3
        /// rows selected it gives false; with 3 devices, 2 rows selected and Equipment mode it
        /// gives true.
        /// </summary>
        public bool CanRemoveEquipment
        {
            get
            {
                // Nothing can be removed before a selection list exists.
                if (selectedRows == null)
                {
                    return false;
                }

                // Prevent from delete all entries in the equipments tree
                if (mDevices.Count == 1 || selectedRows.Count == mDevices.Count)
                {
                    // At least one equipment row must remain, so a single device, or a selection
                    // that covers every device, blocks removal.
                    return false;
                }

                if (ItemType.Equals(SystemArchitectureItemType.Driver))
                {
                    // Removal is disabled for drivers, although Delete still reaches the driver
                    // branch of RemoveEquipment because it calls that method directly.
                    return false;
                }

                // An empty selection leaves nothing to remove.
                return selectedRows.Any();
            }
        }

        /// <summary>
        /// Gets or sets the driver view models.
        /// </summary>
        /// <value>The driver view models.</value>
        public ObservableCollection<DriverViewModel> DriverViewModels
        {
            get
            {
                return mDriverViewModels;
            }
            set
            {
                mDriverViewModels = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected items.
        /// </summary>
        /// <value>The selected items.</value>
        public List<object> SelectedItems { get; set; }

        /// <summary>
        /// Gets or sets the selection changed command.
        /// </summary>
        /// <value>The selection changed command.</value>
        public DelegateCommand<IEnumerable> SelectionChangedCommand { get; set; }

        /// <summary>
        /// Gets the current undo stack being used.
        /// </summary>
        /// <value>The type of the undo stack.</value>
        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                // Asks the factory on each access for the SystemArchitecture Editor stack; unlike
                // UpdateUndoStackForDriver, it does not look at SelectedUndoStackType.
                return mUndoRedoFactory.GetUndoRedoStack(UndoableModule.SystemArchitecture, UndoRedoStackType.Editor);
            }
        }

        /// <summary>
        /// Determines whether this instance [can add equipment].
        /// </summary>
        /// <returns></returns>
        public bool CanAddEquipment()
        {
            // Adding needs a current driver and the service's consent for that driver's ID.
            return mDriver != null && mDriverService.CanAddEquipments(mDriver.ID);
        }

        #region ISystemArchitectureTabViewModel Members

        /// <summary>
        /// Value that SetCancelEdit flips to tell the grid to drop an open row edit.
        /// </summary>
        private bool _cancelRowEdit;
        /// <summary>
        /// Set to false while rows are being inserted or rebuilt, and back to true once that is
        /// done.
        /// </summary>
        private bool isGridEditingRequired = true;
        /// <summary>
        /// Property name held over from target feedback; the next selection change that resolves a
        /// driver publishes it once and then clears it.
        /// </summary>
        private string _errorPropertyName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicesViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="driverService">The driver service.</param>
        /// <param name="targetService">The target service.</param>
        /// <param name="selectedObjectViewModel">The selected object view model.</param>
        /// <param name="undoRedoFactory">The undo redo factory.</param>
        /// <param name="localizationFactory">The localization factory.</param>
        /// <param name="messageService">The message service.</param>
        public DevicesViewModel(IEventAggregator eventAggregator, IDriverService driverService, ITargetService targetService,
            ISelectedObjectViewModel selectedObjectViewModel, IUndoRedoFactory undoRedoFactory, ILocalizationFactory localizationFactory,
            IMessageBoxService messageService)
        {
            mDriverService = driverService;
            mTargetService = targetService;
            mEventAggregator = eventAggregator;
            mUndoRedoFactory = undoRedoFactory;
            _messageService = messageService;
            _localizationFactory = localizationFactory;

            mSelectedObjectViewModel = selectedObjectViewModel;
            // The container comes from the application resource "IocContainer" and is used to
            // resolve the delete group, the undo group and the metadata factory.
            var iocContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;

            deleteGroup = iocContainer.Resolve<IDeleteGroup>();
            undoRedoGroup = iocContainer.Resolve<IUndoRedoGroup>();

            // Resolves the metadata factory registered under that name; every later use goes
            // through ?. and copes with null.
            propertyInspectorMetadataFactory =
                iocContainer?.Resolve<IPropertyInspectorMetadataFactory>("DevicesPropertyInspectorMetadataFactory");
            container = iocContainer;

            //Initialize collection properties
            SelectedItems = new List<object>();
            // Collections are created before any subscription below is made, because the handlers
            // read them.
            selectedRows = new List<IRowViewModel>();
            mDevices = new ObservableCollection<EquipmentViewModel>();
            DriverViewModels = new ObservableCollection<DriverViewModel>();

            // Stays None until LoadData picks a mode, so CanRemoveEquipment is not blocked by
            // Driver mode at startup.
            ItemType = SystemArchitectureItemType.None;

            // Created before any subscription, because the added and removed handlers and the
            // DriverChangedEvent handler call RaiseCanExecuteChanged on it.
            AddEquipmentCommand = new DelegateCommand(AddEquipment, CanAddEquipment);
            // Lets equipment rows report an edit, so the edited row becomes selected and the grid
            // learns which column changed.
            mEventAggregator.GetEvent<EquipmentPropertyChangedEvent>()?.Subscribe(x =>
            {
                OnEquipmentPropertyChanged(x.SelectedRowItem, x.ModifiedColumn);
            });

            // Subscribed through a method so the handler can be detached and reattached later with
            // the stored token.
            SubscribeEquipmentAddition();
            // Mirrors service-side equipment removal in Devices and in the driver rows' Children.
            mDriverService.EventHandler.Subscribe<EquipmentRemovedEvent>(e =>
            {
                OnEquipmentRemoved(e.EventArgs);
            });

            // When drivers go away, their undo and redo entries are dropped as well.
            mDriverService.EventHandler.Subscribe<DriverRemovedEvent>(e =>
            {
                OnDriverRemoved(e);
            });

            RemoveEquipmentCommand = new DelegateCommand(RemoveEquipment, () => CanRemoveEquipment);

            // The command is always enabled and passes the grid's selected items on unchanged.
            SelectionChangedCommand = new DelegateCommand<IEnumerable>(list => OnSelectionChanged(list), _ => true);

            PrepareViewModels();

            // A new target device means the driver rows have to be rebuilt.
            eventAggregator.GetEvent<TargetDeviceChangedEvent>().Subscribe(OnTargetChange);

            // Subscribes to DriverChangedEvent, which sets selectedDriverId.
            InitializeEvents();
        }

        /// <summary>
        /// Gets the view model for a given device or equipment id on request.
        /// </summary>
        /// <param name="driverId">The driver identifier.</param>
        /// <param name="equipmentId">The equipment identifier.</param>
        /// <param name="isDriver">if set to <c>true</c> [is driver].</param>
        /// <returns>
        /// </returns>
        public IRowViewModel GetRowViewModel(int driverId, int equipmentId, bool isDriver)
        {
            // Returns null when no row matches.
            IRowViewModel rowViewModel = null;

            if (isDriver)
            {
                // Driver rows are found by driver ID alone.
                rowViewModel = DriverViewModels?.FirstOrDefault(x => x.ID == driverId);
            }
            else
            {
                // Equipment rows match on both driver ID and equipment ID, because Devices can
                // hold equipment from several drivers.
                rowViewModel = Devices.FirstOrDefault(x => driverId == x.DriverId && x.ID == equipmentId);
            }

            return rowViewModel;
        }

        /// <summary>
        /// Called when [equipment added].
        /// </summary>
        /// <param name="args">The <see cref="Bellero.DomainLayer.Interface.EventHandlers.EquipmentAddedEvent"/> instance containing the event data.</param>
        /// <param name="viewModels">The view models.</param>
        public void OnEquipmentAdded(EquipmentAddedEvent args, List<EquipmentViewModel> viewModels = null)
        {
            // Grid editing stays off while rows are added and is turned back on at the end.
            isGridEditingRequired = false;
            if (args == null)
            {
                return;
            }

            // EventArgs is a tuple: Item1 is the driver ID and Item2 the IDs of the new equipment.
            var driver = mDriverService.Drivers.FirstOrDefault(x => args.EventArgs.Item1 == x.ID);

            if (driver == null)
            {
                return;
            }

            var counter = 0;

            // Additions for drivers other than the one chosen through DriverChangedEvent leave the
            // grid untouched.
            if (selectedDriverId != driver.ID)
            {
                return;
            }

            // Without supplied view models each ID gets a new row; with them, rows are used in
            // order, so the first ID takes viewModels[0] and the next takes viewModels[1].
            foreach (var equipmentId in args.EventArgs.Item2)
            {
                EquipmentViewModel created = null;
                var equipment = driver.Equipments.FirstOrDefault(z => z.ID == equipmentId);
                if (viewModels == null)
                {
                    created = new EquipmentViewModel(equipment, driver.ID, mDriverService, mEventAggregator,
                        UndoRedoStack, this);
                    // Only single additions push an undo entry here; its Ids map the new equipment
                    // ID to its driver ID.
                    if (args.EquipmentType == AddedEquipmentType.Single)
                    {
                        var addEquipmentUndoCommandArgs =
                            new SystemArchitectureUndoableCommands.SystemArchitectureUndoableCommandArgs(UndoableAction.Add,
                                this.mDriverService,
                                new Dictionary<int, int>
                                {
                                    { equipmentId, driver.ID }
                                }, container)
                            { DriverId = driver.ID, DevicesViewModel = this };
                        var addEquipmentUndoCommand =
                            new SystemArchitectureUndoableCommands.SystemArchitectureUndoableCommand(addEquipmentUndoCommandArgs);

                        // The description is the localized add label followed by the equipment
                        // name, or empty when the equipment was not found.
                        var addLabel = LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "BTN_ADD_LABEL");
                        var description = equipment != null ? addLabel + " " + equipment.Name : string.Empty;

                        addEquipmentUndoCommand.Description = description;
                        this.UndoRedoStack.Push(addEquipmentUndoCommand, false, false);
                    }
                }
                else
                {
                    // A supplied row takes the fresh model instance in place of its old one and is
                    // then reused.
                    viewModels[counter].ReplaceWithNewModelInstance(equipment);
                    created = viewModels[counter];
                    counter++;
                }

                // The same row object goes into the flat Devices list and into its driver's
                // Children.
                Devices.Add(created);
                DriverViewModels.FirstOrDefault(x => x.ID == created.DriverId)?.Children.Add(created);
                // A single added ID becomes the selected row; with several IDs each new row is
                // appended to the existing selectedRows and is published as a group afterwards.
                if (args.EventArgs.Item2.Count() == 1)
                {
                    SelectedItemViewModel = created;
                }
                else
                {
                    selectedRows.Add(created);
                }
            }

            // Publishes the grown selection to the grid while grid callbacks are suppressed.
            UpdateSelectedItemsProperty();

            // The driver that received the equipment becomes the target of the next AddEquipment.
            mDriver = driver;
            isGridEditingRequired = true;
            AddEquipmentCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called when [equipment property changed].
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="modifiedField">The modified field.</param>
        public void OnEquipmentPropertyChanged(object viewModel, object modifiedField)
        {
            // Cleared first, so an edit from anything other than an equipment row leaves no column
            // marked.
            ModifiedColumn = string.Empty;
            if (viewModel is EquipmentViewModel viewModelEq)
            {
                // Selection is reassigned only when it changes, which avoids a needless change
                // notification.
                if (!viewModelEq.Equals(SelectedItemViewModel))
                {
                    SelectedItemViewModel = viewModelEq;
                }

                ModifiedColumn = modifiedField?.ToString();
            }
        }

        /// <summary>
        /// Selects the item on remove.
        /// </summary>
        /// <param name="driverId">The driver identifier.</param>
        public void SelectItemOnRemove(int driverId)
        {
            var parent = DriverViewModels.FirstOrDefault(x => x.ID == driverId);

            // An unknown driver ID clears the selection, while a known driver must have at least
            // one child, since Last throws on an empty list.
            SelectedItemViewModel = parent?.Children.Last();
        }

        /// <summary>
        /// Subscribes the equipment addition.
        /// </summary>
        public void SubscribeEquipmentAddition()
        {
            // The returned token is stored so the handler can be removed again.
            mEquipmentAddedSubscriptionToken = mDriverService.EventHandler.Subscribe<EquipmentAddedEvent>(e =>
            {
                OnEquipmentAdded(e);
            });
        }

        /// <summary>
        /// Unsubscribes the equipment addition.
        /// </summary>
        public void UnsubscribeEquipmentAddition()
        {
            // Does nothing when no token is held, so repeated calls have no effect; otherwise it
            // unsubscribes, disposes the token and forgets it.
            if (mEquipmentAddedSubscriptionToken != null)
            {
                mDriverService.EventHandler.Unsubscribe(mEquipmentAddedSubscriptionToken);
                mEquipmentAddedSubscriptionToken.Dispose();
                mEquipmentAddedSubscriptionToken = null;
            }
        }

        /// <summary>
        /// Updates the undo stack for driver.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public void UpdateUndoStackForDriver(IPropertyObject propertyObject, string propertyName, object oldValue, object newValue)
        {
            // Installed as the inspector's UpdateUndoStack callback while a driver is shown, and
            // turns each property edit into a Modify entry.
            if (propertyObject != null)
            {
                if (propertyObject is IDriver driver)
                {
                    // Picks the Editor or Universe stack from SelectedUndoStackType and makes it
                    // the active stack of the group before pushing.
                    var undoStack = this.mUndoRedoFactory.GetUndoRedoStack(UndoableModule.SystemArchitecture, SelectedUndoStackType);
                    undoRedoGroup.SetActive(undoStack);
                    var driverID = driver.ID;
                    // A driver entry maps the driver ID to itself, so RemoveUndoableCommands still
                    // finds it by driver ID.
                    var command = new SystemArchitectureUndoableCommands.SystemArchitectureUndoableCommandArgs(UndoableAction.Modify, this.mDriverService, new Dictionary<int, int>
                    {
                                { driverID, driverID }
                    }, container)
                    {
                        // For "SelectedPort" the flags are view-model-only true and
                        // property-collection false; for "Name" both are false; for any other name
                        // they are false and true.
                        PropertyName = propertyName,
                        DevicesViewModel = this,
                        IsOnlyViewModelChange = propertyName.Equals("SelectedPort", StringComparison.Ordinal),
                        IsDrivers = true
                    };

                    // Both values are stored as produced by UndoRedoHelper.GetValueData, never as
                    // the raw objects.
                    var oldValueData = UndoRedoHelper.GetValueData(oldValue);
                    var newValueData = UndoRedoHelper.GetValueData(newValue);
                    command.OldValue = oldValueData;
                    command.NewValue = newValueData;
                    command.IsUnderPropertyCollection = !propertyName.Equals("SelectedPort", StringComparison.Ordinal) && !propertyName.Equals("Name", StringComparison.Ordinal);
                    command.ViewModelPropertyName = propertyName;

                    var updateundoableCommand = new SystemArchitectureUndoableCommands.SystemArchitectureUndoableCommand(command);
                    undoStack.Push(updateundoableCommand, false, false);
                }
            }
        }

        /// <summary>
        /// Updates the undo stack for equipment.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public void UpdateUndoStackForEquipment(IPropertyObject propertyObject, string propertyName, object oldValue,
            object newValue)
        {
            // Installed as the inspector callback while an equipment row is shown; it always
            // pushes to the Editor stack through UndoRedoStack and does not touch the active
            // group.
            if (propertyObject != null && propertyObject is IEquipment)
            {
                var equipment = propertyObject as IEquipment;
                int driverID = 0;
                // Equipment whose parent is not a driver is recorded under driver ID 0.
                if (equipment?.Parent != null && equipment.Parent is IDriver)
                {
                    driverID = (equipment.Parent as IDriver).ID;
                }

                var command = new SystemArchitectureUndoableCommandArgs(UndoableAction.Modify, this.mDriverService, new Dictionary<int, int>
                {
                    { equipment.ID, driverID }
                }, container)
                {
                    DriverId = driverID,
                    DevicesViewModel = this,
                    PropertyName = propertyName,
                };

                var oldValueData = UndoRedoHelper.GetValueData(oldValue);
                var newValueData = UndoRedoHelper.GetValueData(newValue);
                command.OldValue = oldValueData;
                command.NewValue = newValueData;
                // Every property except "Name" is marked as belonging to the property collection.
                command.IsUnderPropertyCollection = propertyName != "Name";
                command.ViewModelPropertyName = propertyName;

                var updateundoableCommand = new SystemArchitectureUndoableCommands.SystemArchitectureUndoableCommand(command);
                this.UndoRedoStack.Push(updateundoableCommand, false, false);
            }
        }

        /// <summary>
        /// Removes the undoable commands.
        /// </summary>
        /// <param name="groupIds">The group ids.</param>
        /// <param name="observableStack">The observable stack.</param>
        private static void RemoveUndoableCommands(List<int> groupIds, IObservableStack observableStack)
        {
            // Matches on Ids values, which hold driver IDs in both equipment and driver entries;
            // commands are gathered first and removed afterwards, so the scan's indices never
            // shift.
            IList<SystemArchitectureUndoableCommand> undoCommandsToRemove = new List<SystemArchitectureUndoableCommand>();
            for (int i = observableStack.Count - 1; i >= 0; i--)
            {
                object undoObject = observableStack[i];

                foreach (var groupId in groupIds)
                {
                    // A command that matches several group IDs is added once per match.
                    if (undoObject is SystemArchitectureUndoableCommand &&
                        (undoObject as SystemArchitectureUndoableCommand).SystemArchitectureUndoableCommandArgs.Ids.Values.Contains(groupId))
                    {
                        undoCommandsToRemove.Add(undoObject as SystemArchitectureUndoableCommand);
                    }
                }
            }

            foreach (var undoCommand in undoCommandsToRemove)
            {
                observableStack.Remove(undoCommand);
            }
        }

        /// <summary>
        /// Clears the popertyInspectorItems.
        /// </summary>
        private void ClearPopertyInspectorItems()
        {
            // Resets the inspector before new content is loaded, so an earlier object's metadata
            // and undo callback are not kept for the next one.
            this.TryFocusMe();
            if (this.mSelectedObjectViewModel.SelectedObjectModels == null)
            {
                // Makes sure a collection exists so that later Add calls on it work.
                this.mSelectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject>();
            }

            this.mSelectedObjectViewModel.SelectedObjectModels.Clear();
            this.mSelectedObjectViewModel.PresentationProperties = null;
            this.mSelectedObjectViewModel.CategoryInfo = null;
            this.mSelectedObjectViewModel.UpdateUndoStack = null;
        }

        /// <summary>
        /// Determines whether [is same driver in pi] [the specified user].
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <returns>
        /// <c>true</c> if [is same driver in pi] [the specified user]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSameDriverInPi(IDriver driver)
        {
            // True only when the inspector shows exactly one object and that object is this
            // driver; it lets a repeated selection skip rebuilding the inspector.
            return mSelectedObjectViewModel.SelectedObjectModels?.Count == 1 &&
                   Equals(mSelectedObjectViewModel.SelectedObjectModels.FirstOrDefault(), driver);
        }

        /// <summary>
        /// Determines whether [is same equipment in pi] [the specified driver].
        /// </summary>
        /// <param name="equipmentViewModel">The equipment view model.</param>
        /// <returns>
        /// <c>true</c> if [is same equipment in pi] [the specified driver]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSameEquipmentInPi(EquipmentViewModel equipmentViewModel)
        {
            // Equipment version of the same check, comparing against the row's underlying
            // Equipment model.
            return mSelectedObjectViewModel.SelectedObjectModels?.Count == 1 &&
                   Equals(mSelectedObjectViewModel.SelectedObjectModels.FirstOrDefault(), equipmentViewModel.Equipment);
        }

        private void OnDriverRemoved(DriverRemovedEvent e)
        {
            // Strips every entry that mentions the removed driver IDs from both stacks of the
            // Editor stack.
            RemoveUndoableCommandsFromEditorStack(e.EventArgs.ToList());
        }

        private void OnEquipmentRemoved(Tuple<int, IEnumerable<int>> eventArgs)
        {
            // Item1 is the driver ID and Item2 the removed equipment IDs; the driver row may be
            // missing, and every use of it goes through ?.
            var driverViewModel = DriverViewModels.FirstOrDefault(x => x.ID == eventArgs.Item1);
            // Cancels any open row edit before the rows disappear.
            SetCancelEdit(eventArgs.Item2);
            foreach (var id in eventArgs.Item2)
            {
                // Devices is searched by ID together with the driver ID.
                var eqViewModel = Devices.FirstOrDefault(x => x.ID == id && x.DriverId == eventArgs.Item1);
                if (eqViewModel != null)
                {
                    Devices.Remove(eqViewModel);
                }

                // The driver row's child is removed and disposed; a null match is allowed because
                // using skips Dispose for null.
                using (var eqChild = driverViewModel?.Children.FirstOrDefault(x => x.ID == id))
                {
                    driverViewModel?.Children.Remove(eqChild);
                }
            }

            // Reloads the current driver from the service after the removal.
            this.mDriver =
                this.mDriverService.Drivers.FirstOrDefault(x => x.ID == eventArgs.Item1);

            // Moves selection to the last remaining device, or to null when none is left.
            SelectedItemViewModel = Devices?.LastOrDefault();
            AddEquipmentCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Called when [selection changed].
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <param name="isUniverseEditor">if set to <c>true</c> [is universe editor].</param>
        private void OnSelectionChanged(IEnumerable selectedItems, bool isUniverseEditor = false)
        {
            // isUniverseEditor is true only for equipment target feedback, and it selects the
            // Universe stack for later driver edits.
            try
            {
                // Set before the suppression check, so a suppressed call still changes the stack
                // type.
                SelectedUndoStackType = isUniverseEditor
                    ? UndoRedoStackType.Universe
                    : UndoRedoStackType.Editor;
                // Ignores the grid's echo while UpdateSelectedItemsProperty is raising its
                // notification.
                if (suppressSelectedItemsChangedNotification)
                {
                    return;
                }

                if (selectedItems == null)
                {
                    // A null selection empties selectedRows; the finally block still refreshes
                    // both commands.
                    selectedRows = new List<IRowViewModel>();
                    return;
                }

                // Keeps only row view models and drops any other item the grid sends.
                selectedRows = selectedItems.OfType<IRowViewModel>().ToList();

                IRowViewModel firstSelectedRow = selectedRows.FirstOrDefault();
                if (firstSelectedRow != null)
                {
                    if (firstSelectedRow is EquipmentViewModel equipmentViewModel)
                    {
                        // An equipment row resolves its driver through DriverId and a driver row
                        // through its own ID; an empty selection clears mDriver.
                        mDriver = this.mDriverService.Drivers.LastOrDefault(x => x.ID == equipmentViewModel.DriverId);
                    }
                    else if (firstSelectedRow is DriverViewModel)
                    {
                        mDriver = this.mDriverService.Drivers.FirstOrDefault(x => x.ID == firstSelectedRow.ID);
                    }
                }
                else
                {
                    mDriver = null;
                }

                if (mDriver != null)
                {
                    if (firstSelectedRow is EquipmentViewModel equipment)
                    {
                        // If the inspector already shows this equipment, the method stops here;
                        // the finally block still runs.
                        if (IsSameEquipmentInPi(equipment))
                        {
                            return;
                        }
                        else
                        {
                            // The inspector gets the equipment model, its metadata, and a callback
                            // that records equipment edits.
                            ClearPopertyInspectorItems();
                            mSelectedObjectViewModel.SelectedObjectModels.Add(equipment.Equipment);
                            mSelectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(equipment.Equipment);
                            mSelectedObjectViewModel.PresentationProperties = propertyInspectorMetadataFactory?.GetPresentationProperties(equipment.Equipment);
                            mSelectedObjectViewModel.UpdateUndoStack = this.UpdateUndoStackForEquipment;
                        }
                    }
                    else if (firstSelectedRow is DriverViewModel)
                    {
                        if (IsSameDriverInPi(mDriver))
                        {
                            return;
                        }
                        else
                        {
                            // The driver version: the inspector gets the driver, its metadata, and
                            // a callback that records driver edits.
                            ClearPopertyInspectorItems();
                            mSelectedObjectViewModel.SelectedObjectModels.Add(mDriver);
                            mSelectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(mDriver);
                            mSelectedObjectViewModel.PresentationProperties = propertyInspectorMetadataFactory?.GetPresentationProperties(mDriver);
                            mSelectedObjectViewModel.UpdateUndoStack = this.UpdateUndoStackForDriver;
                        }
                    }

                    // A pending property name from target feedback is published once so the
                    // inspector can jump to it, and is then cleared.
                    if (!string.IsNullOrEmpty(_errorPropertyName))
                    {
                        this.mEventAggregator.GetEvent<NavigateToPropertyInspectorEvent>().Publish(_errorPropertyName);
                        _errorPropertyName = string.Empty;
                    }
                }
            }
            finally
            {
                // Runs on every path, early returns included, so both commands reflect the new
                // selection.
                RemoveEquipmentCommand.RaiseCanExecuteChanged();
                AddEquipmentCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion ISystemArchitectureTabViewModel Members

        /// <summary>
        /// Both the undo and redo sides are cleaned, so that redo cannot bring back an entry for a
        /// removed driver.
        /// </summary>
        private void RemoveUndoableCommandsFromEditorStack(List<int> groupIDs)
        {
            RemoveUndoableCommands(groupIDs, this.UndoRedoStack.UndoStack);
            RemoveUndoableCommands(groupIDs, this.UndoRedoStack.RedoStack);
        }

        #region IFipViewModel Members

        public DelegateCommand AddEquipmentCommand { get; set; }

        /// <summary>
        /// Notifies only on a real change, which is why SetCancelEdit flips the value instead of
        /// setting it to true.
        /// </summary>
        public bool CancelRowEdit
        {
            get
            {
                return _cancelRowEdit;
            }
            set
            {
                if (_cancelRowEdit.Equals(value))
                {
                    return;
                }

                _cancelRowEdit = value;
                this.OnPropertyChanged(() => CancelRowEdit);
            }
        }

        /// <summary>
        /// Delete support shares the equipment removal rule.
        /// </summary>
        public bool CanDelete => CanRemoveEquipment;
        public ObservableCollection<EquipmentViewModel> Devices
        {
            get
            {
                return mDevices;
            }
        }

        /// <summary>
        /// Returns -1 when no driver is current.
        /// </summary>
        public int DriverID
        {
            get
            {
                if (mDriver != null)
                {
                    return mDriver.ID;
                }

                return -1;
            }
        }

        /// <summary>
        /// Notifies on every assignment, even when the value is the same; target feedback sets it
        /// to null and then to the row.
        /// </summary>
        public DriverViewModel HighlightDriver
        {
            get
            {
                return highlightDriver;
            }
            set
            {
                highlightDriver = value;
                this.OnPropertyChanged(() => HighlightDriver);
            }
        }

        public EquipmentViewModel HighlightEquipment
        {
            get
            {
                return hightlightEquipment;
            }
            set
            {
                hightlightEquipment = value;
                this.OnPropertyChanged(() => HighlightEquipment);
            }
        }

        /// <summary>
        /// Read-only; false while OnEquipmentAdded or UpdateDrivesAndEquipements are changing rows.
        /// </summary>
        public bool IsGridEditingRequired
        {
            get
            {
                return isGridEditingRequired;
            }
        }

        public SystemArchitectureItemType ItemType
        {
            get
            {
                return mItemType;
            }
            set
            {
                mItemType = value;
            }
        }

        /// <summary>
        /// Notifies on every assignment, so the grid hears about the same column again.
        /// </summary>
        public string ModifiedColumn
        {
            get
            {
                return modifiedColumn;
            }
            set
            {
                modifiedColumn = value;
                this.OnPropertyChanged(() => ModifiedColumn);
            }
        }

        public string Name { get; set; }
        public DelegateCommand RemoveEquipmentCommand { get; set; }
        /// <summary>
        /// Setting it changes neither selectedRows nor the inspector; those change only through
        /// OnSelectionChanged or the removal code.
        /// </summary>
        public IRowViewModel SelectedItemViewModel
        {
            get
            {
                return mSelectedRow;
            }
            set
            {
                mSelectedRow = value;

                this.OnPropertyChanged(() => SelectedItemViewModel);
            }
        }

        /// <summary>
        /// Gets or sets the type of the selected undo stack.
        /// </summary>
        /// <value>The type of the selected undo stack.</value>
        public UndoRedoStackType SelectedUndoStackType { get; set; }

        /// <summary>
        /// Updates the selected items property.
        /// </summary>
        private void UpdateSelectedItemsProperty()
        {
            // Copies selectedRows and raises the change with suppression on; only a grid callback
            // that arrives during the notification itself is ignored.
            SelectedItems = selectedRows.ToList<object>();
            suppressSelectedItemsChangedNotification = true;
            OnPropertyChanged(() => SelectedItems);
            suppressSelectedItemsChangedNotification = false;
        }

        /// <summary>
        /// Removes the selected equipment rows as one undoable step and selects the neighbouring
        /// row.
        /// </summary>
        public void RemoveSelectedEquipment()
        {
            if (SelectedItemViewModel == null && selectedRows.Count == 0)
            {
                return;
            }

            EquipmentViewModel itemToSelectAfterDelete = null;

            // Position just after the last selected equipment row. With Devices [A,B,C,D] and B
            // and C selected, the maximum index is 2, which gives 3 and row D; if D is selected,
            // the 4 that results is out of range.
            var indexOfLastSelectedItem = selectedRows.OfType<EquipmentViewModel>().Max(x => Devices.IndexOf(x)) + 1;

            if (indexOfLastSelectedItem <= Devices.Count - 1)
            {
                itemToSelectAfterDelete = Devices[indexOfLastSelectedItem];
            }

            // A deferred query over selectedRows; it is read below before selectedRows is cleared.
            var ids = selectedRows.Select(x => x.ID);
            IDictionary<int, int> driversAndEquipments = new Dictionary<int, int>();
            // Maps each equipment ID to its driver ID, so the equipment IDs in the selection must
            // be distinct, since Dictionary.Add throws on a repeated key.
            foreach (var equipment in selectedRows)
            {
                driversAndEquipments.Add(equipment.ID, ((EquipmentViewModel)equipment).DriverId);
            }

            // The command records the current driver, so mDriver must be set when this method
            // runs.
            var removeEquipmentCommand =
                new SystemArchitectureUndoableCommands.SystemArchitectureUndoableCommand(
                    new SystemArchitectureUndoableCommands.SystemArchitectureUndoableCommandArgs(UndoableAction.Remove, this.mDriverService, driversAndEquipments, container)
                    { DriverId = mDriver.ID, DevicesViewModel = this });

            // One row gives "Remove" plus its name and publishes EquipmentAdded with an empty
            // payload; three rows give "Remove 3 Equipments".
            if (ids.Count() == 1)
            {
                removeEquipmentCommand.Description = "Remove " +
                    this.Devices.FirstOrDefault(x => x.ID == ids.First()).Name;
                this.mEventAggregator.GetEvent<EquipmentAdded>().Publish(string.Empty);
            }
            else
            {
                removeEquipmentCommand.Description = "Remove " + ids.Count() + " Equipments";
            }

            // The undo entry is pushed before the service removes anything.
            this.UndoRedoStack.Push(removeEquipmentCommand, false, false);

            mDriverService.RemoveEquipment(mDriver.ID, selectedRows.Select(x => x.ID));

            // With no row after the selection, the last row still in Devices is chosen.
            if (itemToSelectAfterDelete == null)
            {
                itemToSelectAfterDelete = Devices.LastOrDefault();
            }

            // The old selection is dropped, and the chosen row becomes the single selected row.
            selectedRows.Clear();

            SelectedItemViewModel = null;
            if (itemToSelectAfterDelete != null)
            {
                selectedRows.Add(itemToSelectAfterDelete);
                SelectedItemViewModel = itemToSelectAfterDelete;
                // Only SelectedObjectModels is replaced here; CategoryInfo, PresentationProperties
                // and UpdateUndoStack keep their earlier values.
                mSelectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject> { itemToSelectAfterDelete.Equipment };
            }
            else
            {
                mSelectedObjectViewModel.SelectedObjectModels = null;
            }

            RemoveEquipmentCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Adds the equipment.
        /// </summary>
        private void AddEquipment()
        {
            // Asks the service for one new equipment on the current driver; no rows are built
            // here, because OnEquipmentAdded builds them from EquipmentAddedEvent.
            if (mDriver != null)
            {
                var equipment = mDriverService.AddEquipment(mDriver.ID, 1);

                if (equipment != null)
                {
                    // Runs only when the service returned equipment, then refreshes the delete
                    // group and the add command.
                    this.mEventAggregator.GetEvent<EquipmentAdded>().Publish(string.Empty);
                    deleteGroup?.CanExecuteChanged();
                    AddEquipmentCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets the next item to select.
        /// </summary>
        /// <param name="indexOfLastSelectedItem">The index of last selected item.</param>
        /// <returns></returns>
        private IRowViewModel GetNextItemToSelect(int indexOfLastSelectedItem)
        {
            // Looks forward from the given index for a row that is not selected, then backward,
            // and falls back to the first device.
            var nextIndexToSelect = -1;

            // The forward scan stops before the last index. With [A,B,C,D], B and C selected and a
            // start of 1, it checks B and C, finds nothing, and the backward scan then returns A.
            for (var i = indexOfLastSelectedItem; i < Devices.Count - 1; i++)
            {
                if (!selectedRows.OfType<EquipmentViewModel>().Contains(Devices[i]))
                {
                    nextIndexToSelect = i;
                    break;
                }
            }

            if (nextIndexToSelect < 0)
            {
                for (var i = indexOfLastSelectedItem; i >= 0; i--)
                {
                    if (!selectedRows.OfType<EquipmentViewModel>().Contains(Devices[i]))
                    {
                        nextIndexToSelect = i;
                        break;
                    }
                }
            }

            return nextIndexToSelect >= 0 ? Devices[nextIndexToSelect] : Devices.First();
        }

        /// <summary>
        /// Initialize all event subscription.
        /// </summary>
        private void InitializeEvents()
        {
            this.mEventAggregator.GetEvent<DriverChangedEvent>().Subscribe(x =>
            {
                // Remembers the chosen driver for OnEquipmentAdded's filter, using 0 when the
                // payload is null, and refreshes the add command.
                selectedDriverId = x == null ? 0 : x.DriverId;
                AddEquipmentCommand.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// Called when [target change].
        /// </summary>
        /// <param name="targetDeviceInfo">The target device information.</param>
        private void OnTargetChange(ITargetDeviceInfo targetDeviceInfo)
        {
            // Rebuilds the driver rows from the service, then tells each new row about the change
            // with a null argument.
            PopulateDriverViewModels();
            foreach (var driverViewModel in DriverViewModels)
            {
                driverViewModel.OnTargetChange(null);
            }
        }

        private void PopulateDriverViewModels()
        {
            // Creates one driver row per service driver in service order, each given the Editor
            // stack and this view model.
            DriverViewModels.Clear();
            foreach (var driver in mDriverService.Drivers)
            {
                var driverViewModel = new DriverViewModel(driver, mTargetService, mDriverService, mEventAggregator, UndoRedoStack, _localizationFactory, this);
                DriverViewModels.Add(driverViewModel);
            }
        }

        /// <summary>
        /// Prepares view models.
        /// </summary>
        private void PrepareViewModels()
        {
        }

        [CoverageExcludeAttribute]
        private void RemoveEquipment()
        {
            // Nothing is deleted unless the confirmation returns true; null or false cancels.
            var isConfirmed = _messageService.ShowMessage(LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "MSG_DELETE_LABEL"),
                LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL"), MessageType.QUESTION, DialogButtons.YesNo,
                DefaultMessageActionButton.NO);

            if (isConfirmed != null && (bool)isConfirmed)
            {
                // In Driver mode the selected driver rows are disposed and their IDs are published
                // as a removal request, instead of being removed here.
                if (ItemType.Equals(SystemArchitectureItemType.Driver))
                {
                    var driverIds = new List<int>();
                    foreach (var selectedObjects in selectedRows)
                    {
                        if (selectedObjects is DriverViewModel driverVM)
                        {
                            driverIds.Add(driverVM.ID);
                            driverVM.Dispose();
                        }
                    }

                    this.mEventAggregator.GetEvent<RemoveDriverRequestedFromEditor>().Publish(driverIds);
                }
                else
                {
                    // Every other mode removes the selected equipment with undo support.
                    RemoveSelectedEquipment();
                }
            }

            // Runs even after a cancel, so both commands and the delete group are refreshed.
            deleteGroup?.CanExecuteChanged();
            AddEquipmentCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Updates the selected item viewmodel.
        /// </summary>
        private void UpdateSelectedItemViewModel()
        {
            // Puts the current driver into the inspector once equipment has loaded; it clears
            // selectedRows, so a later Focus empties the inspector until the user selects a row.
            if (Devices.Count > 0 && mDriver != null)
            {
                selectedRows?.Clear();
                mSelectedObjectViewModel.SelectedObjectModels?.Clear();
                mSelectedObjectViewModel.SelectedObjectModels?.Add(mDriver);
                if (mSelectedObjectViewModel.SelectedObjectModels != null &&
                    mSelectedObjectViewModel.SelectedObjectModels.Count > 0)
                {
                    // Metadata is loaded only when the Add above succeeded, since
                    // SelectedObjectModels may be null.
                    mSelectedObjectViewModel.PresentationProperties =
                        propertyInspectorMetadataFactory?.GetPresentationProperties(
                            mSelectedObjectViewModel.SelectedObjectModels[0]);
                    mSelectedObjectViewModel.CategoryInfo =
                        propertyInspectorMetadataFactory?.CreateCategorizationMetadata(
                        mSelectedObjectViewModel.SelectedObjectModels[0]);
                }

                mSelectedObjectViewModel.UpdateUndoStack = this.UpdateUndoStackForDriver;
            }
        }

        #endregion IFipViewModel Members

        /// <summary>
        /// Disposes and empties the selection, equipment rows and driver rows, in that order.
        /// </summary>
        public void CleanUp()
        {
            if (selectedRows != null)
            {
                foreach (var selectedRow in selectedRows)
                {
                    selectedRow.Dispose();
                }
                selectedRows.Clear();
            }

            if (mDevices != null)
            {
                foreach (var device in mDevices)
                {
                    device.Dispose();
                }
                mDevices.Clear();
            }

            if (mDriverViewModels != null)
            {
                foreach (var driverViewModel in mDriverViewModels)
                {
                    driverViewModel.Dispose();
                }
                mDriverViewModels.Clear();
            }
        }

        /// <summary>
        /// Deactivates this instance.
        /// </summary>
        public void Deactivate()
        {
            // Leaving the tab drops the inspector's objects.
            mSelectedObjectViewModel.SelectedObjectModels = null;
        }
        #region IDelete Members

        /// <summary>
        /// Deletes selected items.
        /// </summary>
        public void Delete()
        {
            // Runs the same confirmed removal as RemoveEquipmentCommand, without checking
            // CanRemoveEquipment.
            RemoveEquipment();
        }

        #endregion IDelete Members

        /// <summary>
        /// Used to load specific universe item into editor.
        /// </summary>
        public void LoadData(SystemArchitectureItemType universeItemType, int driverID)
        {
            // Loads the rows for the given mode and driver.
            UpdateDrivesAndEquipements(universeItemType, driverID);
        }

        /// <summary>
        /// Update equipments/driver viewModel errors and select in grid.
        /// </summary>
        public void UpdateErrors(TargetFeedbackSelectedEventArgs obj)
        {
            // Selects and highlights the row named by the feedback.
            HandleTargetFeedbackSelectedEvent(obj);
        }

        /// <summary>
        /// Handle target feedback selected event.
        /// </summary>
        /// <param name="obj">Target feedback selected event arguments.</param>
        private void HandleTargetFeedbackSelectedEvent(TargetFeedbackSelectedEventArgs obj)
        {
            // Records the property to show, clears the old highlight, finds the row, then selects
            // and highlights it; if no row is found, the name stays pending for the next selection
            // change.
            if (obj.Type == SystemArchitectureItemType.Equipment)
            {
                _errorPropertyName = obj.PropertyName;
                this.HighlightEquipment = null;
                EquipmentViewModel eqViewModel = this.mDevices.FirstOrDefault(e => e.DriverId == obj.DriverID && e.Equipment.ID == obj.EquipmentID);
                if (eqViewModel != null)
                {
                    this.SelectedItemViewModel = eqViewModel;
                    this.HighlightEquipment = eqViewModel;
                    // Equipment feedback replays the selection as a universe edit, which switches
                    // later driver edits to the Universe stack.
                    OnSelectionChanged(new ArrayList() { eqViewModel }, true);
                }
            }
            else if (obj.Type == SystemArchitectureItemType.Driver)
            {
                _errorPropertyName = obj.PropertyName;

                this.HighlightDriver = null;
                DriverViewModel driverViewModel = this.DriverViewModels.FirstOrDefault(e => e.ID == obj.DriverID);
                if (driverViewModel != null)
                {
                    this.SelectedItemViewModel = driverViewModel;
                    this.HighlightDriver = driverViewModel;
                    // Driver feedback replays the selection with the Editor stack.
                    OnSelectionChanged(new ArrayList() { driverViewModel });
                }
            }
        }

        /// <summary>
        /// Updates the drives and equipements.
        /// </summary>
        /// <param name="sourceType">Type of the source.</param>
        /// <param name="driverID">The driver identifier.</param>
        private void UpdateDrivesAndEquipements(SystemArchitectureItemType sourceType, int driverID)
        {
            // Grid editing is off while rows are rebuilt; the default branch does not turn it back
            // on.
            isGridEditingRequired = false;

            switch (sourceType)
            {
                case SystemArchitectureItemType.Driver:
                    // Driver mode empties the inspector, rebuilds the driver rows, uses the Editor
                    // stack and re-announces Devices to the binding.
                    ItemType = SystemArchitectureItemType.Driver;
                    this.mSelectedObjectViewModel.SelectedObjectModels = null;
                    PopulateDriverViewModels();
                    this.SelectedUndoStackType = UndoRedoStackType.Editor;
                    OnPropertyChanged(() => Devices);
                    isGridEditingRequired = true;
                    break;

                case SystemArchitectureItemType.Equipment:
                    // Equipment mode appends a row for each equipment of the requested driver to
                    // mDevices, or clears mDriver when the driver is unknown.
                    var driver = mDriverService.Drivers.FirstOrDefault(z => z.ID == driverID);
                    ItemType = SystemArchitectureItemType.Equipment;
                    if (driver != null)
                    {
                        mDriver = driver;
                        foreach (var equipment in driver.Equipments)
                        {
                            mDevices.Add(new EquipmentViewModel(equipment, driver.ID, this.mDriverService, this.mEventAggregator, this.UndoRedoStack, this));
                        }
                    }
                    else
                    {
                        mDriver = null;
                    }

                    // Equipment mode uses the Universe stack and shows the driver in the
                    // inspector.
                    this.SelectedUndoStackType = UndoRedoStackType.Universe;
                    UpdateSelectedItemViewModel();
                    isGridEditingRequired = true;
                    break;

                default:
                    // Any other type switches to Both and shows the target service's Target in the
                    // inspector, with no undo callback.
                    ItemType = SystemArchitectureItemType.Both;
                    this.mSelectedObjectViewModel.SelectedObjectModels?.Clear();
                    this.mSelectedObjectViewModel.PresentationProperties = this.propertyInspectorMetadataFactory?.GetPresentationProperties(this.mTargetService.Target);
                    this.mSelectedObjectViewModel.PresentationProperties = null;
                    this.mSelectedObjectViewModel.PresentationProperties = this.propertyInspectorMetadataFactory?.GetPresentationProperties(this.mTargetService.Target);
                    this.mSelectedObjectViewModel.CategoryInfo = null;
                    this.mSelectedObjectViewModel.UpdateUndoStack = null;
                    this.mSelectedObjectViewModel.SelectedObjectModels?.Add(mTargetService.Target);
                    break;
            }
        }

        /// <summary>
        /// Activates this instance.
        /// </summary>
        public void Active()
        {
            // Activation shares the focus logic.
            this.Focus();
        }

        public void Focus()
        {
            // With nothing selected, the inspector is emptied instead of keeping stale content.
            if (selectedRows == null || !selectedRows.Any())
            {
                this.mSelectedObjectViewModel.CategoryInfo = null;
                this.mSelectedObjectViewModel.SelectedObjectModels = null;
                return;
            }

            // Replays the current selection; that call resets the stack type to Editor, and the
            // same-object checks skip any rebuild that is not needed.
            this.OnSelectionChanged(selectedRows);
        }

        private void SetCancelEdit(IEnumerable<int> ids)
        {
            // Flips the flag only for a non-empty ID list, so every removal raises one change
            // notification; for example, false becomes true, and the next removal turns it back to
            // false.
            if (ids != null && ids.Count() > 0)
            {
                CancelRowEdit = !CancelRowEdit;
            }

            return;
        }
    }
}
