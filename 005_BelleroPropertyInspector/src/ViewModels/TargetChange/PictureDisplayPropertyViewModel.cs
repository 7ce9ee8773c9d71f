/*
 * Backs a combo box that picks where a picture property's data is stored. The item list is built
 * once in the constructor from the current target device. A selection travels through
 * ComboBoxSelectionChangedCommand into the Data setter, which converts the values, writes them to
 * the graphic object, records undo and then stores the value on the property. Base change
 * notifications re-derive ComboBoxSelectedItem by parsing Data as an integer.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels.TargetChange
{
    public sealed class PictureDisplayPropertyViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Holds the integer parsed from Data (for example Data "1" gives 1), not a position in
        /// Items; UpdateSelectedItem writes it without raising a change notification.
        /// </summary>
        private int _comboBoxSelectedItem;

        private ObservableCollection<EnumValueItem> _items;

        public PictureDisplayPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer) : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // The command is created before GetItems runs, which already reads Data to seed the
            // selection.
            ComboBoxSelectionChangedCommand = new DelegateCommand<object>(ComboBoxSelectionChanged);
            GetItems();
        }

        public int ComboBoxSelectedItem
        {
            get => _comboBoxSelectedItem;
            set => SetProperty(ref _comboBoxSelectedItem, value);
        }

        public DelegateCommand<object> ComboBoxSelectionChangedCommand { get; set; }

        public override object Data
        {
            get
            {
                // Reads through the property's value container; gives null when Value is not an
                // IValueContainer.
                var v = Property.Value as IValueContainer;
                return v?.Data;
            }
            set
            {
                // An unchanged value returns here, so it adds no undo entry and raises no
                // modification.
                if (Equals(Data, value))
                {
                    return;
                }

                // Both sides are converted with the property's Type, so the undo entry holds the
                // same form that is stored on the property.
                var oldValue = PropertyHelper.GetPropertyValue(Data, Type, null);
                var newValue = PropertyHelper.GetPropertyValue(value, Type, null);
                UpdatePropertyAndValue(newValue);
                GraphicObject?.SetPropertyValue(Property, newValue);
                // Undo is recorded only when an undo group exists; the focus manager's
                // UpdateUndoStack callback is used in preference to pushing a command onto the
                // group.
                if (UndoGroup != null)
                {
                    if (FocusManager?.UpdateUndoStack != null)
                    {
                        FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
                    }
                    else
                    {
                        var cmd = new CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName(), UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue), FocusManager);
                        UndoGroup.Push(cmd);
                    }
                }

                if (Property != null)
                {
                    Property.Value = newValue;
                    // A nested property reports the change under "P_" plus its parent's name and
                    // sets IsChecked; a top-level property reports its own name and clears
                    // IsChecked.
                    if (Property.Parent != null)
                    {
                        var propName = "P_" + Property.Parent.Name;
                        OnPropertyModified(new PropertyChangedEventArgs((propName)));
                        IsChecked = true;
                    }
                    else
                    {
                        IsChecked = false;
                        OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                    }
                }
            }
        }

        public ObservableCollection<EnumValueItem> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public override IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == "Data")
            {
                // Each later element of the sequence is put in front of the accumulated text, so
                // [a, b, c] becomes "c.b.a"; entries whose parent is a StructList are left out.
                var propPath = Property.AncestorsAndSelf()
                    .Where(x => (x.Parent?.Type ?? string.Empty) != "StructList")
                    .Select(x => x.Name)
                    .Aggregate((s, ss) => ss + "." + s).TrimStart(".".ToCharArray());
                // Gives null when the target object does not implement INotifyDataErrorInfo.
                return (TargetObject as INotifyDataErrorInfo)?.GetErrors(propPath);
            }

            return null;
        }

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

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            ComboBoxSelectionChangedCommand = null;
            OnPropertyChanged("ComboBoxSelectionChangedCommand");
            _items = null;
        }

        protected override void HandleErrorChanged(DataErrorsChangedEventArgs e)
        {
            // An error change for this property's full name re-raises Data, so bindings query
            // GetErrors again.
            if (Property?.GetFullName() == e.PropertyName)
            {
                OnPropertyChanged("Data");
            }
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // The selection is re-derived before the notifications, so ComboBoxSelectedItem is
            // already current when it is raised.
            UpdateSelectedItem();
            OnPropertyChanged(() => Data);
            OnPropertyChanged(() => Items);
            OnPropertyChanged(() => ComboBoxSelectedItem);
        }

        private void ComboBoxSelectionChanged(object args)
        {
            // Arguments that are not an EnumValueItem set Data to null.
            Data = (args as EnumValueItem)?.Value;
        }

        private void GetItems()
        {
            Items = new ObservableCollection<EnumValueItem>();
            // Embedded resource (value 2) is always offered; USB (0) and SD card (1) are added
            // only when the device reports a count above zero, and a null anywhere in the chain
            // makes the comparison false.
            Items.Add(new EnumValueItem(2, DataLocation.EmbeddedResource.ToString()));
            if (TargetService?.Target?.TargetDeviceInfo?.UsbPortCount > 0)
            {
                Items.Add(new EnumValueItem(0, DataLocation.USBTmpFolder.ToString(), "PI_SAVEIN_USB"));
            }

            if (TargetService?.Target?.TargetDeviceInfo?.SDCard > 0)
            {
                Items.Add(new EnumValueItem(1, DataLocation.SDCardTmpFolder.ToString(), "PI_SAVEIN_SDCARD"));
            }

            UpdateSelectedItem();
        }

        private void UpdateSelectedItem()
        {
            // Null or non-numeric Data leaves the previous selection in place.
            if (int.TryParse(Data?.ToString(), out var selectedIndex))
            {
                _comboBoxSelectedItem = selectedIndex;
            }
        }
    }
}
