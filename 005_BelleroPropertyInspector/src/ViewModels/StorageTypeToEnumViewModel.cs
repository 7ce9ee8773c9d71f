/*
 * Lists the storage locations a file-management property can use, as enum items in a combo box,
 * and writes the chosen value back to the property with undo support. The item list is built once
 * at construction from the target device's series, SD card count and USB port count. Each choice
 * goes through Data, whose setter updates the graphic object and the property, records undo,
 * raises modification notices and re-notifies sibling storage rows. Every instance subscribes to
 * two aggregator events when constructed and unsubscribes in Dispose. On those events, rows whose
 * property is named Storage re-raise change notices on the storage cells of the first rows of the
 * grandparent StorageCollectionViewModel.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Events;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Bellero.DomainLayer.Helpers.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// ComboBoxSelectedItem holds the integer parsed from Data, not a position worked out from
    /// Items.
    /// </summary>
    public sealed class StorageTypeToEnumViewModel : AbstractPropertyViewModel
    {
        #region Members

        /// <summary>
        /// Only properties with this name take part in the sibling refresh, and the same name finds
        /// the storage cell inside each struct row.
        /// </summary>
        private const string Storage = "Storage";
        private const string Storages = "Storages";
        /// <summary>
        /// Kept after the constructor so that Dispose can unsubscribe from the same event
        /// instances.
        /// </summary>
        private IEventAggregator _aggregator;

        /// <summary>
        /// UpdateSelectedItem writes this field directly, so no notice is raised there;
        /// OnPropertyChanged raises it afterwards.
        /// </summary>
        private int comboBoxSelectedItem;

        /// <summary>
        /// Filled once by TargetBasedStorageDisplay and set to null in Dispose.
        /// </summary>
        private ObservableCollection<EnumValueItem> items;

        private SubscriptionToken storageEventToken;

        private SubscriptionToken storageDecreaseEventToken;

        #endregion Members

        #region Constructor

        public StorageTypeToEnumViewModel(IProperty property, BRASANO.MiviTia.Interfaces.Internal.IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            ComboBoxSelectionChangedCommand = new DelegateCommand<object>(ComboBoxSelectionChanged);

            // Items and the first selection are set up from state that the base constructor has
            // already assigned.
            SetInitialPropertyValue();
            _aggregator = unityContainer.Resolve<IEventAggregator>();

            // If GetEvent yields null, the token stays null; every StorageEvent triggers a refresh
            // whatever its payload.
            storageEventToken = _aggregator.GetEvent<StorageEvent>()?.Subscribe(x =>
            {
                RefreshRelatedProperties();
            });

            // This path notifies only the first row, so it still acts when the collection has a
            // single row left.
            storageDecreaseEventToken = _aggregator.GetEvent<StorageDecreaseEvent>()?.Subscribe(x =>
            {
                DecreaseRelatedRefreshProperites();
            });
        }

        /// <summary>
        /// Returns early once Items is null, for example after Dispose.
        /// </summary>
        public override void UpdateItemsOnLanguageChange()
        {
            if (Items == null)
            {
                return;
            }

            foreach (var item in Items)
            {
                item.UpdateEnumItemsOnLocaleChange();
            }
        }

        #endregion Constructor

        #region Properties

        public int ComboBoxSelectedItem
        {
            get { return comboBoxSelectedItem; }
            set { SetProperty(ref comboBoxSelectedItem, value); }
        }

        public DelegateCommand<object> ComboBoxSelectionChangedCommand { get; set; }

        /// <summary>
        /// Reads null whenever Property.Value is not an IValueContainer.
        /// </summary>
        public override object Data
        {
            get
            {
                var container = Property.Value as IValueContainer;

                return container != null ? container.Data : null;
            }

            set
            {
                // Nothing happens when the current Data is null or equal to the new value, so an
                // unset property cannot be changed through this setter.
                if (Data != null && !Equals(Data, value))
                {
                    // Both values are converted with the property's Type, so the undo entry and
                    // the stored value hold the same typed form.
                    var oldValue = PropertyHelper.GetPropertyValue(Data, Type, null);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type, null);

                    IsValueChangedFromPropertyInspector = true;

                    UpdatePropertyAndValue(newValue);

                    GraphicObject.SetPropertyValue(Property, newValue);

                    if (Property == null)
                    {
                        return;
                    }

                    // Without an UndoGroup no undo is recorded; otherwise the focus manager's
                    // delegate is used when present, else a CommonUpdatePropertyCommand is pushed.
                    if (UndoGroup != null)
                    {
                        if (FocusManager?.UpdateUndoStack != null)
                        {
                            FocusManager.UpdateUndoStack(GraphicObject, Property.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            var undo = new CommonUpdatePropertyCommand(GraphicObject, Property, Property.GetFullName(),
                                UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue), FocusManager);

                            UndoGroup.Push(undo);
                        }
                    }
                    // Assigned only after the graphic object and the undo entry have been updated.
                    Property.Value = newValue;

                    // For a nested property the notice names the parent with a "P_" prefix, so a
                    // parent named Logging gives "P_Logging", and the row is marked checked; a
                    // top-level property is unchecked and notifies its own name.
                    if (Property.Parent != null)
                    {
                        var propName = "P_" + Property.Parent.Name;
                        OnPropertyModified(new PropertyChangedEventArgs(propName));
                        IsChecked = true;
                    }
                    else
                    {
                        IsChecked = false;
                        OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                    }

                    RefreshRelatedProperties();
                }
            }
        }

        public ObservableCollection<EnumValueItem> Items
        {
            get { return items; }
            set { SetProperty(ref items, value); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Needs only one row, while RefreshRelatedProperties needs at least two.
        /// </summary>
        private void DecreaseRelatedRefreshProperites()
        {
            if (Property?.Name != Storage)
            {
                return;
            }

            // When the grandparent is not a StorageCollectionViewModel, nothing is refreshed.
            var storageCollectionViewModel = ParentViewModel?.ParentViewModel as StorageCollectionViewModel;

            if (storageCollectionViewModel == null ||
                storageCollectionViewModel.Items == null ||
                storageCollectionViewModel.Items.Count == 0)
            {
                return;
            }

            if (storageCollectionViewModel.Items[0] is StructPropertyViewModel firstRow)
            {
                if (firstRow.Items.FirstOrDefault(i => i.Name == Storage) is
                        StorageTypeToEnumViewModel firstStorage)
                {
                    firstStorage.OnPropertyChanged(nameof(Data));
                    firstStorage.OnPropertyChanged(nameof(ComboBoxSelectedItem));
                }
            }
        }

        /// <summary>
        /// Only rows 0 and 1 are notified, and only when both contain a storage cell; with three
        /// rows the third is left untouched.
        /// </summary>
        private void RefreshRelatedProperties()
        {
            if (Property?.Name != Storage)
            {
                return;
            }

            var storageCollectionViewModel = ParentViewModel?.ParentViewModel as StorageCollectionViewModel;

            if (storageCollectionViewModel == null ||
                storageCollectionViewModel.Items == null ||
                storageCollectionViewModel.Items.Count == 1 ||
                storageCollectionViewModel.Items.Count == 0)
            {
                return;
            }

            if (storageCollectionViewModel.Items[0] != null && storageCollectionViewModel.Items[1] != null)
            {
                var firstRow = storageCollectionViewModel.Items[0] as StructPropertyViewModel;
                var secondRow = storageCollectionViewModel.Items[1] as StructPropertyViewModel;

                if (firstRow == null || secondRow == null ||
                    firstRow.Items.Count <= 0 || secondRow.Items.Count <= 0)
                {
                    return;
                }

                if (firstRow.Items.FirstOrDefault(i => i.Name == Storage) is
                    StorageTypeToEnumViewModel firstStorage)
                {

                    if (secondRow.Items.FirstOrDefault(i => i.Name == Storage) is
                        StorageTypeToEnumViewModel secondStorage)
                    {
                        firstStorage.OnPropertyChanged(nameof(Data));
                        firstStorage.OnPropertyChanged(nameof(ComboBoxSelectedItem));

                        secondStorage.OnPropertyChanged(nameof(Data));
                        secondStorage.OnPropertyChanged(nameof(ComboBoxSelectedItem));
                    }

                }

            }
        }

        /// <summary>
        /// Returns errors only for the combo box binding; every other name gets null.
        /// </summary>
        public override IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == nameof(ComboBoxSelectedItem))
            {
                // Names whose parent's Type is "StructList" are dropped, and Aggregate puts each
                // later name in front, so the sequence is joined in reverse: if it runs from self
                // outward, [Storage, Row, Root] becomes "Root.Row.Storage".
                var names = Property.AncestorsAndSelf().Where(x => (x.Parent?.Type ?? string.Empty) != "StructList")
                    .Select(x => x.Name).Aggregate((s, ss) => ss + "." + s).TrimStart(".".ToCharArray());
                var error = (TargetObject as INotifyDataErrorInfo)?.GetErrors(names);
                // Errors under the dotted path are preferred; when there are none, errors under
                // the property's full name are returned instead.
                return error != null && error.Cast<object>().Any() ? (TargetObject as INotifyDataErrorInfo)?.GetErrors(names) : (TargetObject as INotifyDataErrorInfo)?.GetErrors(Property.GetFullName());
            }

            return null;
        }

        /// <summary>
        /// The base is disposed first, then the command is cleared and announced, and then both
        /// event subscriptions are released by their tokens.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            ComboBoxSelectionChangedCommand = null;
            OnPropertyChanged(nameof(ComboBoxSelectionChangedCommand));

            items = null;

            _aggregator.GetEvent<StorageEvent>().Unsubscribe(storageEventToken);
            storageEventToken = null;

            _aggregator.GetEvent<StorageDecreaseEvent>().Unsubscribe(storageDecreaseEventToken);
            storageDecreaseEventToken = null;
        }

        /// <summary>
        /// Any change reported through the base re-parses the selection, re-raises the three bound
        /// values and refreshes the sibling storage rows.
        /// </summary>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            UpdateSelectedItem();
            OnPropertyChanged(() => Data);
            OnPropertyChanged(() => Items);
            OnPropertyChanged(() => ComboBoxSelectedItem);

            RefreshRelatedProperties();
        }

        /// <summary>
        /// Ignores arguments that are not an EnumValueItem or whose Value is null; the assignment
        /// goes through the Data setter, so it records undo.
        /// </summary>
        private void ComboBoxSelectionChanged(object args)
        {
            if ((args as EnumValueItem)?.Value != null)
            {
                Data = (args as EnumValueItem)?.Value;
            }
        }

        /// <summary>
        /// Writes the field instead of Items, so building the list raises no Items change notice.
        /// </summary>
        private void SetInitialPropertyValue()
        {
            items = new ObservableCollection<EnumValueItem>();


            TargetBasedStorageDisplay();

            UpdateSelectedItem();
        }

        /// <summary>
        /// When the series name matches either listed value, local storage is always offered, plus
        /// USB if the device has a port. Other devices get SD only when SDCard is above zero and
        /// USB only when UsbPortCount is above zero, so a device with SDCard 1 and no USB ports
        /// shows just SD. With no TargetService the list stays empty.
        /// </summary>
        private void TargetBasedStorageDisplay()
        {
            if (TargetService != null)
            {
                if (TargetService.Target.TargetDeviceInfo.SeriesName == "HMIST6" ||
                    TargetService?.Target.TargetDeviceInfo.SeriesName == "ST6000")
                {
                    items.Add(new EnumValueItem((int)FileManagementStorageTypes.ST6Filesystem,
                        FileManagementStorageTypes.ST6Filesystem.ToString(), "PI_DATALOCATION_LOCALSTORAGE"));

                    if (TargetService?.Target?.TargetDeviceInfo?.UsbPortCount > 0)
                    {
                        items.Add(new EnumValueItem((int)FileManagementStorageTypes.USB,
                            FileManagementStorageTypes.USB.ToString(), "PI_SAVEIN_USB"));
                    }
                }
                else
                {
                    if (TargetService.Target.TargetDeviceInfo.SDCard > 0)
                    {
                        items.Add(new EnumValueItem((int)FileManagementStorageTypes.SD,
                            FileManagementStorageTypes.SD.ToString(), "PI_SAVEIN_SDCARD"));
                    }

                    if (TargetService.Target.TargetDeviceInfo.UsbPortCount > 0)
                    {
                        items.Add(new EnumValueItem((int)FileManagementStorageTypes.USB,
                            FileManagementStorageTypes.USB.ToString(), "PI_SAVEIN_USB"));
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the previous value when Data is null or not an integer string; Data "2" gives 2.
        /// </summary>
        private void UpdateSelectedItem()
        {
            if (int.TryParse(Data?.ToString(), out var value))
            {
                comboBoxSelectedItem = value;
            }
        }

        #endregion Methods
    }
}
