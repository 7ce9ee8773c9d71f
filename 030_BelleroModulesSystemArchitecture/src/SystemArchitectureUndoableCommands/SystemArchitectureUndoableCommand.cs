/*
 * Records one add, delete or property change on drivers, or on one driver's equipments, so that
 * the undo stack can reverse and replay it. Items being deleted are first written as JSON to a
 * numbered temp file. For a Delete this happens at construction; when undoing an Add it happens
 * just before removal. Restoring reads that file back and recreates the items through the service.
 * Redo and undo run the shared Add, Delete and SetProperty routines in opposite directions, and a
 * Set writes the new or old value into the model and the matching row view model. One static
 * counter, shared by all instances, numbers the temp files.
 */
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.SystemArchitecture.Interfaces;
using Bellero.Modules.SystemArchitecture.SystemArchitectureTools;
using Bellero.Modules.SystemArchitecture.ViewModels;
using Bellero.Utilities;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.SystemArchitecture.SystemArchitectureUndoableCommands
{
    public class SystemArchitectureUndoableCommand : ExtendedUndoableCommand
    {
        #region Fields

        /// <summary>
        /// Shared numbering for temp snapshot files across every command. It is raised before each
        /// save and lowered again when a save aborts or when the newest file is consumed.
        /// </summary>
        private static int tempFileId = 0;

        private readonly SystemArchitectureUndoableCommandArgs mArgs;

        /// <summary>
        /// Full path of this command's snapshot file. It stays null until a save reaches the
        /// file-creation step, so before then Add returns without changing anything.
        /// </summary>
        private string mFileName;

        #endregion

        #region Properties

        public SystemArchitectureUndoableCommandArgs SystemArchitectureUndoableCommandArgs => mArgs;
        #endregion

        #region Constructor

        public SystemArchitectureUndoableCommand(SystemArchitectureUndoableCommandArgs args) : base()
        {
            mArgs = args;

            if (mArgs.Action == UndoableAction.Set)
            {
                // Fallback description for changes to several or unnamed items; it is replaced
                // below when exactly one item is affected.
                Description = mArgs.IsDrivers ?
                    "Drivers" :
                    "Equipments " + mArgs.PropertyName + " Changed to " + mArgs.NewValue;
                if (mArgs.Ids.Count() == 1)
                {
                    var deviceType = "Device";
                    var deviceName = string.Empty;

                    if (mArgs.IsDrivers)
                    {
                        deviceName = mArgs.Service.Drivers.FirstOrDefault(x => x.ID == mArgs.Ids.First().Key)?.Name;
                    }
                    else
                    {
                        deviceName = mArgs.Service.Drivers.FirstOrDefault(x => x.ID == mArgs.DriverId)?.Equipments.FirstOrDefault(x => x.ID == mArgs.Ids.First().Key)?.Name;
                    }

                    // For a Name change the old value labels the entry, so renaming A to B reads
                    // "A Name", the localized changed-to text, then "B". For other properties the
                    // current device name is used, and if no name is found the label stays
                    // "Device".
                    if (!string.IsNullOrEmpty(deviceName))
                        deviceType = mArgs.PropertyName.Equals("Name", System.StringComparison.Ordinal) ? mArgs.OldValue.ToString() : deviceName;

                    Description = $"{deviceType} {mArgs.PropertyName} {LocExtension.GetLocalizedValue<string>($"{Localization.MainLocalizationAssembly}{Localization.ChangedTo}")} {mArgs.NewValue}";
                }
            }
            // A Delete snapshots its items now, while they still exist in the service, so that
            // undo can recreate them later.
            if (mArgs.Action == UndoableAction.Delete)
                SaveInTempLocation();
        }

        /// <summary>
        /// Serializes the affected drivers or equipments into a new temp file shaped as a single
        /// "Drivers" key holding a list of save dictionaries, and stores the file's path in
        /// mFileName. It must run before the items are removed from the service.
        /// </summary>
        private void SaveInTempLocation()
        {
            tempFileId++;

            try
            {
                // Static flag read by GetSaveDictionary. It is set only for the length of this
                // save, and the finally block clears it even if an exception is thrown.
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;

                var driversOrEquipments = new List<IDictionary<string, object>>();
                if (mArgs.IsDrivers)
                {
                    // Drivers are looked up by the dictionary's values, whereas equipments below
                    // are looked up by its keys.
                    foreach (var id in mArgs.Ids.Values)
                    {
                        var driver = mArgs.Service.Drivers.FirstOrDefault(x => x.ID == id);
                        if (driver != null)
                        {
                            driversOrEquipments.Add(driver.GetSaveDictionary());
                        }
                        else
                        {
                            // A single missing driver aborts the whole save: no file is written,
                            // the counter is given back, and the command is kept off the redo
                            // stack.
                            CanAddToRedoStack = false;
                            tempFileId--;
                            return;
                        }
                    }
                }
                else
                {
                    var driver = mArgs.Service.Drivers.FirstOrDefault(x => x.ID == mArgs.DriverId);
                    if (driver != null)
                    {
                        foreach (var id in mArgs.Ids.Keys)
                        {
                            var equipment = driver.Equipments.FirstOrDefault(x => x.ID == id);
                            // Missing equipments are skipped, so the snapshot can hold fewer
                            // entries than Ids.
                            if (equipment != null)
                                driversOrEquipments.Add(equipment.GetSaveDictionary());
                        }
                    }
                }

                // Without a temp directory nothing is written, and mFileName keeps whatever value
                // it had before.
                if (ProjectPaths.TempDirectoryName != null)
                {
                    // FileMode.Create creates or truncates the file. The stream is opened only to
                    // get the full path, and it is closed before WriteAllText opens the file
                    // again.
                    using (var tempFile = File.Open(
                        ProjectPaths.TempDirectoryName + @"\" + tempFileId + "SystemArchitecture.dat",
                        FileMode.Create,
                        FileAccess.ReadWrite))
                    {
                        mFileName = tempFile.Name;
                    }

                    var temp = new Dictionary<string, object>
                    {
                        {"Drivers", driversOrEquipments}
                    };
                    File.WriteAllText(mFileName,
                    JsonHelper.Serialize(
                        temp, false));                    }
            }
            finally
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Replays the action: Add recreates the items from the snapshot, Delete removes them
        /// again, and Set applies NewValue.
        /// </summary>
        protected override void ConcreteRedo()
        {
            switch (mArgs.Action)
            {
                case UndoableAction.Add:
                    Add();
                    break;
                case UndoableAction.Delete:
                    Delete();
                    break;
                case UndoableAction.Set:
                    SetProperty(mArgs.NewValue);
                    break;
            }
        }

        /// <summary>
        /// Reverses the action with the opposite routine: an Add is removed, a Delete is restored
        /// from its snapshot, and a Set gets OldValue back.
        /// </summary>
        protected override void ConcreteUndo()
        {
            switch (mArgs.Action)
            {
                case UndoableAction.Add:
                    Delete();
                    break;
                case UndoableAction.Delete:
                    Add();
                    break;
                case UndoableAction.Set:
                    SetProperty(mArgs.OldValue);
                    break;
            }
        }

        /// <summary>
        /// Recreates drivers or equipments from the snapshot file through the service, in file
        /// order, and announces them to the view models.
        /// </summary>
        private void Add()
        {
            // With no snapshot (mFileName null or the file gone), nothing is restored and the file
            // cleanup at the end is skipped as well.
            if (!File.Exists(mFileName))
            {
                return;
            }

            var fileConten = File.ReadAllText(mFileName);
            Dictionary<string, object> driversAndEquipments = JsonHelper.Deserialize(fileConten) as Dictionary<string, object>;
            // Index of the current entry, 0 for the first. It picks the matching DriverSeries and
            // DriverModel elements, so those sequences must follow the snapshot's order.
            var counter = -1;
            if (driversAndEquipments != null)
            {
                var equipmentViewModel = new List<EquipmentViewModel>();
                var driver = mArgs.Service.Drivers.FirstOrDefault(x => x.ID == mArgs.DriverId);
                if (driversAndEquipments.TryGetValue("Drivers", out object driversOrEquipments))
                {
                    foreach (var driverOrEquipmentDictionary in (IList<object>)driversOrEquipments)
                    {
                        counter++;
                        var driverOrEquipment = driverOrEquipmentDictionary as IDictionary<string, object>;
                        if (mArgs.IsDrivers)
                        {
                            // The driver-addition subscription is paused while each driver is
                            // recreated and resumed on both exits of this branch. The view model
                            // learns of the new driver through the direct OnDriverAdded call
                            // below, marked FromUndo.
                            mArgs.SystemArchitectureUniverseItemViewModel.UnsubscribeDriverAddition();
                            var newDriver = mArgs.Service.CreateDriverFromDictionaryData(driverOrEquipment);
                            if (newDriver != null)
                            {
                                foreach (var eq in newDriver.Equipments)
                                {
                                    // If any equipment name of the driver already exists, the
                                    // restore stops here. The command leaves the redo stack, and
                                    // the addition subscription is renewed first.
                                    if (mArgs.Service.GetEquipmentBasedOnName(eq.Name) != null)
                                    {
                                        CanAddToRedoStack = false;
                                        mArgs.SystemArchitectureUniverseItemViewModel.SubscribeDriverAddition();
                                        return;
                                    }
                                }

                                mArgs.Service.AddDriver(newDriver);
                                mArgs.SystemArchitectureUniverseItemViewModel.OnDriverAdded(new DriverAddedEvent(new Tuple<int, string>(newDriver.ID, newDriver.PortName), AddedDriverType.FromUndo), mArgs.DriverSeries.ElementAt(counter), mArgs.DriverModel.ElementAt(counter));
                            }

                            mArgs.SystemArchitectureUniverseItemViewModel.SubscribeDriverAddition();
                        }
                        else
                        {
                            // The equipment-addition subscription is paused only for an Add
                            // command. It is resumed once, after the loop.
                            if (mArgs.Action == UndoableAction.Add)
                            {
                                mArgs.DevicesViewModel?.UnsubscribeEquipmentAddition();
                            }

                            var newEquipment = mArgs.Service.CreateEquipmentFromDictionaryData(driverOrEquipment, driver);
                            if (newEquipment != null && mArgs != null)
                            {
                                mArgs.Service.AddEquipment(newEquipment);
                                if (mArgs.DevicesViewModel != null && driver != null)
                                {
                                    // A row view model is built only when a devices view model and
                                    // the owning driver both exist. The collected rows are
                                    // announced together after the loop.
                                    equipmentViewModel.Add(new EquipmentViewModel(newEquipment, driver.ID, mArgs.Service, mArgs.UnityContainer.Resolve<IEventAggregator>(), mArgs.DevicesViewModel.UndoRedoStack, mArgs.DevicesViewModel));
                                }
                            }
                        }
                    }

                    // Equipment events are raised once for the whole batch, not once per entry.
                    if (!mArgs.IsDrivers)
                    {
                        RaiseEventsForEquipment(driver, equipmentViewModel);
                        if (mArgs.Action == UndoableAction.Add)
                        {
                            mArgs.DevicesViewModel?.SubscribeEquipmentAddition();
                        }
                    }
                }
            }

            // After redoing an Add, the file has served its purpose. It is removed and its number
            // given back if it is still the latest, and the next Delete saves a fresh copy.
            if (mArgs.Action == UndoableAction.Add)
            {
                File.Delete(mFileName);
                // Example: with the counter at 3 and this file named 3SystemArchitecture.dat, the
                // counter returns to 2. If another save has since taken 4, the counter is left
                // alone.
                if (Path.GetFileName(mFileName) == tempFileId + "SystemArchitecture.dat")
                    tempFileId--;
            }
        }

        /// <summary>
        /// Removes the affected items from the service. When an Add is undone, the items are
        /// snapshotted first so that a later redo can restore them; a Delete command already took
        /// its snapshot in the constructor.
        /// </summary>
        private void Delete()
        {
            if (mArgs.Action == UndoableAction.Add)
            {
                SaveInTempLocation();
            }

            if (mArgs.IsDrivers)
            {
                mArgs.Service.RemoveDriver(mArgs.Ids.Values);
            }
            else
            {
                mArgs.Service.RemoveEquipment(mArgs.DriverId, mArgs.Ids.Keys);
                // After equipments are removed, the devices view model selects an item under the
                // same driver.
                mArgs.DevicesViewModel?.SelectItemOnRemove(mArgs.DriverId);
            }
        }

        /// <summary>
        /// Tells the devices view model and the service about restored equipments, identified by
        /// the IDs of the new row view models. If the driver or the list is null, nothing is sent.
        /// </summary>
        private void RaiseEventsForEquipment(IDriver driver, List<EquipmentViewModel> equipmentViewModels)
        {
            if (driver == null || equipmentViewModels == null)
                return;

            if (mArgs.Action == UndoableAction.Add)
            {
                mArgs.DevicesViewModel?.OnEquipmentAdded(new EquipmentAddedEvent(new Tuple<int, IEnumerable<int>>(driver.ID, equipmentViewModels.Select(x => x.ID)), AddedEquipmentType.FromUser), equipmentViewModels);
            }

            // Restoring for a Delete command (its undo) is reported as FromUndo. Restoring for an
            // Add command is reported as FromUser, matching the devices-view event above.
            if (mArgs.Action == UndoableAction.Delete)
            {
                mArgs.Service.RaiseEquipmentAddedEvent(driver.ID, equipmentViewModels.Select(x => x.ID), AddedEquipmentType.FromUndo);
            }
            else
            {
                mArgs.Service.RaiseEquipmentAddedEvent(driver.ID, equipmentViewModels.Select(x => x.ID), AddedEquipmentType.FromUser);
            }
        }

        /// <summary>
        /// Applies value to each affected driver or equipment, then mirrors it into the row view
        /// model and raises a change notification named by ViewModelPropertyName.
        /// </summary>
        private void SetProperty(object value)
        {
            if (mArgs == null)
                return;

            // Every item of a Set, drivers included, is addressed by the dictionary's keys.
            foreach (var id in mArgs.Ids.Keys)
            {
                IEquipment equipment = null;
                IDriver driver = null;

                if (mArgs.IsDrivers)
                {
                    driver = mArgs.Service.Drivers.FirstOrDefault(x => x.ID == id);
                }
                else
                {
                    equipment = mArgs.Service.Drivers.FirstOrDefault(x => x.ID == mArgs.DriverId)?.Equipments.FirstOrDefault(x => x.ID == id);
                }

                // Properties held in a property collection go through UpdateProperty; all others
                // are set by reflection on the model object.
                if (mArgs.IsUnderPropertyCollection)
                {
                    if (mArgs.IsDrivers)
                    {
                        UpdateProperty(driver, mArgs.PropertyName, value, false);
                    }
                    else
                    {
                        UpdateProperty(equipment, mArgs.PropertyName, value, false);
                    }
                }
                else
                {
                    if (mArgs.IsDrivers)
                    {
                        SetValueInModel(value, driver);
                    }
                    else
                    {
                        SetValueInModel(value, equipment);
                    }
                }

                if (mArgs.DevicesViewModel != null)
                {
                    IRowViewModel rowViewModel;
                    if (mArgs.IsDrivers)
                    {
                        rowViewModel = mArgs.DevicesViewModel.GetRowViewModel(id);
                        SetViewModelValue(value, rowViewModel as DriverViewModel);
                    }
                    else
                    {
                        rowViewModel = mArgs.DevicesViewModel.GetRowViewModel(mArgs.DriverId, id, false);
                        SetViewModelValue(value, rowViewModel as EquipmentViewModel);
                    }

                    // The notification is raised whether or not SetViewModelValue changed
                    // anything.
                    rowViewModel?.OnPropertiesPropertyChanged(this, new PropertyChangedWithNameEventArgs(mArgs.ViewModelPropertyName));
                }
            }
        }

        /// <summary>
        /// Sets the public property named PropertyName on the runtime type of device. A null device
        /// or an unknown property name is ignored without error.
        /// </summary>
        private void SetValueInModel<T>(object value, T device)
        {
            device?.GetType().GetProperty(mArgs.PropertyName)?.SetValue(device, value);
        }

        private void SetViewModelValue<T>(object value, T rowViewModel)
        {
            if (rowViewModel == null)
                return;

            // Only for view-model-only changes: invokes the row's non-public instance method named
            // ViewModelPropertyName plus "Changed" (for example X gives XChanged), passing value.
            // If no such method exists, nothing happens.
            if (mArgs.IsOnlyViewModelChange)
            {
                rowViewModel
                    .GetType()
                    .GetMethod($"{mArgs.ViewModelPropertyName}Changed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?
                    .Invoke(rowViewModel, new[] { value});
            }
        }
        #endregion
    }
}
