using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using RecipeExportImportDataLocation = Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums.RecipeExportImportDataLocation;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// This is a view model for property which has export import.
    /// </summary>
    public sealed class ExportImportPropertyViewModel : AbstractPropertyViewModel
    {
        #region Data Members

        private int _comboBoxSelectedItem;
        private ObservableCollection<EnumValueItem> _items;

        #endregion

        #region Constructors

        /// <summary>The constructor which accepts IProperty param.</summary>
        /// <param name="property">IProperty to be represented by this ViewModel.</param>
        /// <param name="undoGroup">UndoRedoGroup for the overall operation.</param>
        /// <param name="graphicObj">IPropertyObject for finding the default font family when font family is assigned for the first time to a property object.</param>
        /// <param name="focusManager">Screen focus manager.</param>
        /// <param name="factoryAggregator">factoryAggregator to get new factories.</param>
        /// <param name="targetService"> Target Service</param>
        /// <param name="propertyMarkerContainer">Property Marker</param>
        /// <param name="unityContainer">IUnityContainer</param>
        public ExportImportPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // Selection goes through a command bound to the combo box's selected value instead of
            // a SelectedItem binding, as described on the property.
            ComboBoxSelectionChangedCommand = new DelegateCommand<object>(ComboBoxSelectionChanged);
            // Intializing Value for Multiple Selection used for enums
            GetItems();
        }

        #endregion

        #region Public Property

        /// <summary>
        /// Combobox Selected Item
        /// </summary>
        public int ComboBoxSelectedItem
        {
            get
            {
                return _comboBoxSelectedItem;
            }
            set
            {
                SetProperty(ref _comboBoxSelectedItem, value);
            }
        }

        /// <summary>
        /// We could not use Combobox selectedItem because this does not throw error when binding fails e.g. when selecteditem is null and ItemsSource is null. 
        /// Even having integer type ITEMs we cant catch error if the property value is enum. For this selectvalue of combobox is used to call command. 
        /// </summary>
        public DelegateCommand<object> ComboBoxSelectionChangedCommand { get; set; }

        /// <summary>Gets or sets the data.</summary>
        public override object Data
        {
            get
            {
                var propValue = Property.Value as IValueContainer;
                return propValue?.Data;
            }
            set
            {
                // Skips the whole update when nothing changed, so reselecting the current item
                // pushes no undo entry and raises no events.
                if (!Equals(Data, value))
                {
                    // The old value is captured before any update, because the steps below
                    // overwrite Data.
                    var undoValue = PropertyHelper.GetPropertyValue(Data, this.Type);
                    var newValue = PropertyHelper.GetPropertyValue(value, this.Type);

                    //update enum ITEM's data
                    UpdatePropertyAndValue(newValue);

                    //Set Property which update the Enum Value also (SetPropertyValue calls SetValue so we are passing property value instead of property) but not Items 
                    GraphicObject?.SetPropertyValue(Property, newValue);

                    //Save change in undo stack
                    if (UndoGroup != null)
                    {
                        // When the focus manager supplies its own undo handler, it records the
                        // change. Otherwise a command is pushed onto the undo group, never both.
                        if (FocusManager?.UpdateUndoStack != null)
                            FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), undoValue, newValue);
                        else
                        {
                            var undoCommand = new CommonUpdatePropertyCommand(
                                /*IPropertyObject*/ GraphicObject,
                                /*IProperty*/ Property,
                                    /*PropertyName*/ Property?.GetFullName(),
                                    /*oldValue*/ UndoRedoHelper.GetValueData(undoValue),
                                    /*newValue*/ UndoRedoHelper.GetValueData(newValue),
                                    FocusManager);
                            UndoGroup.Push(undoCommand);
                        }
                    }

                    // The property value is assigned after the undo entry is recorded, so the
                    // entry holds the old value.
                    if (Property != null)
                    {
                        Property.Value = newValue;

                        // Update the Parent Property Represents the updated the property if this property is in Structlist
                        if (Property.Parent != null)
                        {
                            // Inside a struct list, the change is reported against the parent
                            // under a "P_" prefixed name, for example parent "ROW" gives "P_ROW".
                            var parentPropName = $"P_{Property.Parent.Name}";
                            OnPropertyModified(new PropertyChangedEventArgs(parentPropName));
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
        }

        /// <summary>Gets or sets the Items in Multiple Selection ListBox</summary>
        public ObservableCollection<EnumValueItem> Items { get { return _items; } set { SetProperty(ref _items, value); } }

        #endregion

        #region Methods

        /// <summary> Method that returns the current validation errors for the passed property.</summary>
        /// <param name="propertyName">Name of the Target Property.</param> 
        public override IEnumerable GetErrors(string propertyName)
        {
            // It gets error for specfic property.
            if (propertyName != nameof(ComboBoxSelectedItem) && propertyName != nameof(Data))
                return null;

            // In the case of inner property we need to get errors against outer fullname property, because in Eventarg while setting the value we use fullname to arise the event against outer property
            // There outer Fullname is Screendef.PROPERTIES.FORMATPANETEXT and MYSTRING Type kind of innerproperty name is I_FORMATPANETEXT_MYSTRING_0_MYSTRING in PROPERTIES refering Element whose Type String Array .
            // The Error is ExtensionPropertyViewModel, Classes derived out of AbstractRefValueViewModel, AbstractArrayBaseVM, ArrayItemSelectableVM. And Validation in PropertyEditForView.xaml.cs is performed against shared fullname, which is why this path is changed. 
            var fullName = Property.AncestorsAndSelf()
                .Where(x => (x.Parent?.Type ?? string.Empty) != "StructList")
                .Select(x => x.Name)
                .Aggregate((s, ss) => ss + "." + s)
                .TrimStart('.');

            // Errors are looked up on the target object under the dotted full name built above. A
            // target without INotifyDataErrorInfo yields null.
            return (TargetObject as INotifyDataErrorInfo)?.GetErrors(fullName);
        }
        public override void UpdateItemsOnLanguageChange()
        {
            // Items is null after disposal; in that case there is nothing to relocalize.
            if (Items == null)
            {
                return;
            }
            foreach (var valueItem in Items)
            {
                valueItem.UpdateEnumItemsOnLocaleChange();
            }
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Clears the command and notifies, so bindings drop their reference before the items are
        /// released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            ComboBoxSelectionChangedCommand = null;
            OnPropertyChanged(nameof(ComboBoxSelectionChangedCommand));

            // Assigns the field directly, so no Items change notification is raised during
            // disposal.
            _items = null;
        }

        /// <summary>
        /// Represents the method that is called when a property value is changed.
        /// </summary>
        /// <param name="sender">Represent the IProperty that has been changed.</param>
        /// <param name="e">Arguments that contain the changes to the property.</param>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every external change to the property recomputes the selection and then re-raises
            // Data, Items and ComboBoxSelectedItem so the bound combo box refreshes.
            base.OnPropertyChanged(sender, e);
            UpdateSelectedItem();
            OnPropertyChanged(() => Data);
            OnPropertyChanged(() => Items);
            OnPropertyChanged(() => ComboBoxSelectedItem);
        }

        /// <summary>
        /// Call the when Combobox selection changed is fired. This ensures that idea in case of array of enums is executed. We can set this command to any action we like.
        /// </summary>
        /// <param name="args">selected valueitem</param>
        private void ComboBoxSelectionChanged(object args)
        {
            // A selection that is not an EnumValueItem, or a cleared selection, sets Data to null.
            Data = (args as EnumValueItem)?.Value;
        }

        /// <summary>
        /// Rebuilds the option list from the target panel's hardware. HMIST6 and ST6000 series get
        /// local storage plus USB; every other series gets USB and SD card only. When the device
        /// info is absent, both port checks are false, so the list is empty.
        /// </summary>
        private void GetItems()
        {
            Items = new ObservableCollection<EnumValueItem>();

            if (TargetService?.Target?.TargetDeviceInfo?.SeriesName == "HMIST6" || TargetService?.Target?.TargetDeviceInfo?.SeriesName == "ST6000")
            {
                Items.Add(new EnumValueItem((int)RecipeExportImportDataLocation.LocalStorage, RecipeExportImportDataLocation.LocalStorage.ToString(), "PI_DATALOCATION_LOCALSTORAGE"));
                // Show USB option for ST6000 only if atleast 1 USB port is available
                if (TargetService?.Target?.TargetDeviceInfo?.UsbPortCount > 0)
                    Items.Add(new EnumValueItem((int)RecipeExportImportDataLocation.USBStorage, RecipeExportImportDataLocation.USBStorage.ToString(), "PI_SAVEIN_USB"));
            }
            else
            {
                // Show USB option for all others only if atleast 1 USB port is available
                if (TargetService?.Target?.TargetDeviceInfo?.UsbPortCount > 0)
                    Items.Add(new EnumValueItem((int)RecipeExportImportDataLocation.USBStorage, RecipeExportImportDataLocation.USBStorage.ToString(), "PI_SAVEIN_USB"));
                // Show SD Card option for all others only if SD Card is available
                if (TargetService?.Target?.TargetDeviceInfo?.SDCard > 0)
                    Items.Add(new EnumValueItem((int)RecipeExportImportDataLocation.SDCard, RecipeExportImportDataLocation.SDCard.ToString(), "PI_SAVEIN_SDCARD"));
            }
            // Syncs the combo box with the stored value once the items exist; values not in the
            // list are still written to the backing field.
            UpdateSelectedItem();
        }

        private void UpdateSelectedItem()
        {
            // Only values that parse as an integer (the stored enum number, or an enum whose text
            // is numeric) update the selection. A null or non-numeric Data leaves the previous
            // selection unchanged.
            if(int.TryParse(Data?.ToString(), out var selectedItemValue))
            {
                // Writes the field directly, so no change notification fires here. Callers raise
                // ComboBoxSelectedItem themselves afterwards.
                _comboBoxSelectedItem = selectedItemValue;
            }
        }
        #endregion  
    }
}
