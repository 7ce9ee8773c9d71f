/*
 * Serves an enum-valued property in the property inspector, whose choices can come from several
 * sources and which can open a frames dialog. The constructor picks an item list from the supplied
 * items, the property's own EnumValue, the global definitions or the graphic object's script, then
 * loads it into Items and raises binding notifications. Setting Data records undo, may swap in a
 * cloned property through CheckAndClone, and notifies parents. The class also watches a sibling
 * "Addressing Mode" property to shift the frames view model's start address, and detaches that
 * handler on dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.PropertyInspector.Controls;
using Bellero.ScriptServices.Services;
using Bellero.ScriptServices.Services.Helper;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Helper;
using EnumValueItem = Bellero.ScriptServices.Services.Helper.EnumValueItem;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    public class EnumFramesPropertyViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Definition table name used for the global enum lookups.
        /// </summary>
        private const string GlobalPropertyDefinition = "GlobalPropertyDefinition";
        private int selectedValue;
        private readonly IDialogService _dialogService;
        private bool _enableFrames = true;
        private FramesControl _framesView;
        /// <summary>
        /// Last mode pushed to FramesViewModel; it stays null until the first change, so the first
        /// AddressBase change always shifts.
        /// </summary>
        private AddressingMode? _currentAddressMode;
        private IProperty _addressModeProperty;

        public EnumFramesPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, IEnumerable<IEnumValueItem> enumItems = null)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            _dialogService = unityContainer.Resolve<IDialogService>();
            // Sources are tried in order: explicit enumItems, then the items of an EnumValue, then
            // global definitions when the object has no script, else the script lookup. A null
            // result leaves Items unset.
            var items = enumItems
                        ?? (property.Value is EnumValue ? (property.Value as EnumValue)?.EnumItems :
                        (graphicObj?.Script == null ? targetService?.ScriptAccessor.GetGlobalEnumValues(property.Name, GlobalPropertyDefinition) : GetItemsFromGraphicObjectScript(property, graphicObj, targetService, property.Parent)));

            LoadItemsAndUpdate(items);

            // The sibling property is found by its exact display name.
            _addressModeProperty = graphicObj?.Properties?.FirstOrDefault(p => p.Name == "Addressing Mode");
            if (_addressModeProperty != null)
            {
                // Removing before adding keeps the handler from being attached twice to the same
                // property.
                _addressModeProperty.PropertyChanged -= OnAddressingModeChanged;
                _addressModeProperty.PropertyChanged += OnAddressingModeChanged;
            }
            OpenPopupCommand = new DelegateCommand(ShowFrames);
        }

        #region Addressing Mode

        private void OnAddressingModeChanged(object sender, PropertyChangedEventArgs e)
        {
            var changed = e as PropertyChangedWithNameEventArgs;
            if (changed?.ActualPropertyName == "AddressBase")
            {
                if (changed.OldValue is EnumValue oldMode)
                {
                    // The old value is clamped to 0..1 and subtracted from 1: old 0 gives mode 1,
                    // old 1 gives 0, old 5 clamps to 1 and gives 0, old -3 clamps to 0 and gives
                    // 1.
                    var mode = (AddressingMode)(1 - Math.Max(Math.Min(1, oldMode.Value), 0));
                    // The start address is shifted only when the mode really differs from the last
                    // one applied.
                    if (_currentAddressMode != mode)
                    {
                        _currentAddressMode = mode;
                        (this.FramesViewModel as FramesViewModel)?.ShiftStartAddress(mode);
                    }
                }
            }
        }
        #endregion

        #region Frames

        private void ShowFrames()
        {
            // The command does nothing unless Data is the integer 1.
            if (Data is int i && i == 1)
            {
                // The dialog control is created once and reused on later openings.
                _framesView = _framesView ?? new FramesControl();
                // The dialog is queued on the control's dispatcher, so the command returns before
                // the window is shown.
                _framesView.Dispatcher.InvokeAsync(() =>
                    _dialogService.ShowDialogWindow(_framesView, FramesViewModel));
            }
        }

        public AbstractPropertyViewModel FramesViewModel { get; set; }

        public override string PropertyDisplayName
        {
            get
            {
                // The enum value is refreshed for the current locale before the text is read.
                UpdateEnumValueOnLocalizationChange();
                return GetPropertyText();
            }
        }

        public override object Data
        {
            // Null when the property's value is not an IValueContainer.
            get => (Property.Value as IValueContainer)?.Data;
            set
            {
                // A null current or new value, or an equal one, is ignored, so no-op edits leave
                // no undo entry.
                if (Data != null && value != null && !Equals(Data, value))
                {
                    // Both raw values are converted into property values using the property Type
                    // and the current Items.
                    var oldValue = PropertyHelper.GetPropertyValue(Data, Type, Items);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type, Items);

                    // Undo is recorded from the old and new values before the property is touched.
                    UndoRedo(oldValue, newValue);

                    // The property is captured before UpdatePropertyAndValue may replace Property,
                    // so the change event carries the original name.
                    var property = Property;
                    if (property != null)
                    {
                        UpdatePropertyAndValue(newValue);

                        // This assigns to Property as it stands after UpdatePropertyAndValue,
                        // which may be a clone.
                        Property.Value = newValue;

                        base.OnPropertyModified(new PropertyChangedEventArgs(property.Name));
                    }
                }
            }
        }
        #endregion

        #region methods

        protected override void UpdatePropertyHandler(object sender,
            PropertyValueChangedEventArgs args)
        {
            base.UpdatePropertyHandler(sender, args);
            // The parent of the new property is forwarded only when an UpdateParent delegate is
            // set.
            if (UpdateParent != null)
            {
                var property = args.NewProperty;
                if (property?.Parent is IProperty parentProperty)
                {
                    UpdateParent(parentProperty);
                }
            }
        }

        protected override void UpdatePropertyAndValue(IPropertyValue newValue)
        {
            // Without a CheckAndClone delegate nothing happens and Property stays as it is.
            if (Property.CheckAndClone != null)
            {
                var newProperty = Property.CheckAndClone(Property, newValue);

                var parent = newProperty?.Parent;
                if (parent != null)
                {
                    UpdateParent?.Invoke(newProperty.Parent);
                }

                // Property is replaced by whatever CheckAndClone returned.
                Property = newProperty;
                if (ParentViewModel != null)
                {
                    if (Property?.Parent != null)
                    {
                        // The parent view model is told about the new parent as well.
                        ParentViewModel.UpdateParent?.Invoke(Property.Parent);
                    }
                }
            }
        }
        #endregion

        public ReadOnlyObservableCollection<IEnumValueItem> Items { get; private set; }

        public ICommand OpenPopupCommand { get; private set; }

        public bool EnableFrames
        {
            get => _enableFrames;
            set => SetProperty(ref _enableFrames, value, nameof(EnableFrames));
        }

        public override IPropertyValue Value
        {
            get => base.Value;
            set
            {
                base.Value = value;
                // Assigning an EnumValue reloads the item list from its own items.
                if (value is EnumValue enm)
                {
                    var enumItems = enm.EnumItems;
                    LoadItemsAndUpdate(enumItems);
                }
            }
        }

        public void UpdateEnum(IDictionary<string, object> fullEnum, params string[] entries)
        {
            // Keys serve as both item name and text, the order follows fullEnum, and each value is
            // cast to int: with {A:0, B:1, C:2} and entries "A","C" the items are (0,A) and (2,C).
            var filtered = fullEnum.Where(x => entries.Contains(x.Key));
            var enumValues = filtered.Select(x => new EnumValueItem((int)x.Value, x.Key, x.Key)).ToArray();
            LoadItemsAndUpdate(enumValues);
        }

        public void UpdateEnumItems(IEnumerable<IEnumValueItem> enumItems)
        {
            // With sync on, the current EnumValue receives the new item list too.
            LoadItemsAndUpdate(enumItems, true);
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Notifications for Items and Data are raised before the base handler runs.
            UpdateValueWithoutUndo();
            base.OnPropertyChanged(sender, e);
        }

        /// <summary>
        /// Returns the enclosing struct's name, or the list's name when the struct sits in a
        /// StructList or List; otherwise an empty string. The "Struct" check is case-sensitive, the
        /// list checks are not.
        /// </summary>
        private string FindParentProperty(IProperty property)
        {
            var name = string.Empty;
            if (property?.Parent != null && property.Parent.Type.Equals("Struct"))
            {
                var pp = property.Parent.Parent;
                name = ((string.Equals(pp?.Type, "StructList", StringComparison.OrdinalIgnoreCase) ||
                          string.Equals(pp?.Type, "List", StringComparison.OrdinalIgnoreCase))
                            ? pp.Name
                            : property.Parent.Name);
            }
            return name;
        }

        private IEnumerable<IEnumValueItem> GetItemsFromGraphicObjectScript(
            IProperty property, IPropertyObject graphicObj, ITargetService service, IProperty parent)
        {
            var parentProperty = FindParentProperty(property);

            // The script's "PropertyDefinition" table is searched first, scoped by the parent
            // name.
            IEnumerable<IEnumValueItem> items = EnumValuesHelper.GetEnumValues(graphicObj?.Script as Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable, property.Name, "PropertyDefinition", parentProperty);

            if (items == null || !items.Any())
            {
                // A null or empty result falls back to the Dock rule or the global definitions.
                items = GetItemForDock(property, graphicObj, parent);

            }
            // Only a null result, not an empty one, reaches the "BelleroPropertyDefinition" table.
            if (items == null && (graphicObj.Script as Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable).ContainsKey("BelleroPropertyDefinition"))
            {
                items = EnumValuesHelper.GetEnumValues(graphicObj?.Script as Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable, property.Name, "BelleroPropertyDefinition", parentProperty);

            }
            return items;
        }

        private static IEnumerable<IEnumValueItem> GetItemForDock(IProperty property, IPropertyObject graphicObj, IProperty parent)
        {
            // A Dock entry under Location on a child of a DockPanel takes its items from the
            // panel's "LocationDefinition".
            if (property.Name == "Dock" && parent?.Name == "Location" && graphicObj?.Parent?.Type ==
                "DockPanel")
            {
                return EnumValuesHelper.GetEnumValues(
                    graphicObj?.Parent.Script as Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable,
                    property.Name, "LocationDefinition");
            }
            // Any other property uses the global definitions through the shared script access
            // instance.
            return ScriptAccessService.Instance.GetGlobalEnumValues(property.Name, GlobalPropertyDefinition);
        }

        private void LoadItemsAndUpdate(IEnumerable<IEnumValueItem> items, bool synchEnumValueItems = false)
        {
            // A null list leaves the existing Items untouched.
            if (items != null)
            {
                // The items are copied and wrapped in a new read-only collection, so bindings see
                // a new Items instance.
                var itemsCollection = new ObservableCollection<IEnumValueItem>(items);
                Items = new ReadOnlyObservableCollection<IEnumValueItem>(itemsCollection);

                if (synchEnumValueItems)
                {
                    // The EnumValue's items are replaced only when their contents differ.
                    if (Value is EnumValue item && !item.EnumItems.SequenceEqual(itemsCollection))
                    {
                        item.EnumItems = itemsCollection;
                    }
                }

                UpdateValueWithoutUndo();
            }
        }

        private void UpdateValueWithoutUndo()
        {
            // Data that does not parse as an integer skips the notifications; for example, "3"
            // parses to 3.
            if (Data == null || !int.TryParse(Data.ToString(), out int value))
            {
                return;
            }

            selectedValue = value;

            OnPropertyChanged(() => Items);
            OnPropertyChanged(() => Data);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Detaching here stops the sibling property from calling into a disposed view model.
            if (_addressModeProperty!=null)
            {
                _addressModeProperty.PropertyChanged -= OnAddressingModeChanged;
            }
            // After this, UpdateItemsOnLanguageChange returns at once.
            Items = null;
        }

        public override void UpdateItemsOnLanguageChange()
        {
            if (Items == null)
            {
                return;
            }

            // Each item refreshes its localized text, and null items are skipped.
            Items.ForEach(i => i?.UpdateEnumItemsOnLocaleChange());
        }
    }
}
