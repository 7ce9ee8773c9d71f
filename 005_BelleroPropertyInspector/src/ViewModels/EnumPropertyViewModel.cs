/*
 * Backs an inspector row for an enumeration-typed property: it gathers the list of selectable enum
 * entries and keeps the property's stored value in step with edits. The constructor picks the
 * entry source in a fixed order: items passed in, then items carried by an EnumValue, then global
 * definitions when the object has no script, and otherwise the object's script with fallbacks.
 * Every source funnels into LoadItemsAndUpdate, which rebuilds the read-only Items collection and
 * raises change notifications for Items and Data. Edits go through the Data setter, which records
 * undo, may replace the property through its CheckAndClone delegate, and then notifies listeners.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.ScriptServices.Services;
using Bellero.ScriptServices.Services.Helper;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Helper;
using EnumValueItem = Bellero.ScriptServices.Services.Helper.EnumValueItem;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces.Internal;
using Microsoft.Practices.Unity;

namespace Bellero.PropertyInspector.ViewModels
{
    public class EnumPropertyViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Section name used to read global enum definitions, both when the object has no script
        /// and as the last fallback in GetItemForDock.
        /// </summary>
        private const string GlobalPropertyDefinition = "GlobalPropertyDefinition";
        /// <summary>
        /// Last integer parsed from Data by UpdateValueWithoutUndo.
        /// </summary>
        private int selectedValue;
        
        public EnumPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, 
                                        IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer,
                                        IEnumerable<IEnumValueItem> enumItems = null) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            IEnumerable<IEnumValueItem> localItems;
            // Explicitly passed items take precedence over anything the property value or script
            // could supply.
            if (enumItems != null)
            {
                localItems = enumItems;
            }
            else if (property.Value is EnumValue)
            {
                localItems = (property.Value as EnumValue).EnumItems;
            }
            else
            {
                // Without a script on the object the global definitions are used; with no target
                // service the list stays null, and LoadItemsAndUpdate then leaves Items unset.
                if (graphicObj?.Script == null)
                {
                    localItems = targetService?.ScriptAccessor.GetGlobalEnumValues(property.Name, GlobalPropertyDefinition);
                }
                else
                {
                    // The property's parent is passed along so the Dock special case can check
                    // that the parent is named Location.
                    localItems = GetItemsFromGraphicObjectScript(property, graphicObj, targetService, property.Parent);
                }
            }

            LoadItemsAndUpdate(localItems);
        }

        public override string PropertyDisplayName
        {
            get
            {
                // Reading the display name refreshes the localized enum value first, so this
                // getter has a side effect.
                UpdateEnumValueOnLocalizationChange();
                return GetPropertyText();
            }
        }

        public override object Data
        {
            get
            {
                // Data is null whenever the value does not implement IValueContainer, which also
                // blocks the setter below.
                IValueContainer valueContainer = Property.Value as IValueContainer;
                return valueContainer?.Data;
            }
            set
            {
                // Only a real change between two non-null values is applied; assigning the same
                // value, or assigning while either side is null, does nothing and records no undo
                // step.
                if (Data != null && value != null && !Data.Equals(value))
                {
                    // Both raw values are converted against the current Items, so the undo step
                    // holds full property values rather than raw data.
                    IPropertyValue oldValue = PropertyHelper.GetPropertyValue(Data, Type, Items);
                    IPropertyValue newValue = PropertyHelper.GetPropertyValue(value, Type, Items);
                    UndoRedo(oldValue, newValue);
                    // The property is captured here because UpdatePropertyAndValue may replace
                    // Property with the CheckAndClone result, possibly null; the notification
                    // still carries the name of the property that was edited.
                    IProperty localProperty = Property;
                    if (localProperty != null)
                    {
                        UpdatePropertyAndValue(newValue);
                        if (Property != null)
                        {
                            Property.Value = newValue;
                        }
                        OnPropertyModified(new PropertyChangedEventArgs(localProperty.Name));
                    }
                }
            }
        }

        protected override void UpdatePropertyHandler(object sender, PropertyValueChangedEventArgs args)
        {
            base.UpdatePropertyHandler(sender, args);
            // The parent refresh runs only when a handler is attached and the new property has a
            // parent.
            if (UpdateParent != null)
            {
                var localProperty = args.NewProperty;
                if (localProperty?.Parent != null)
                {
                    UpdateParent(localProperty.Parent);
                }
            }
        }

        protected override void UpdatePropertyAndValue(IPropertyValue newValue)
        {
            // Without a CheckAndClone delegate only the defaults are refreshed and Property keeps
            // its current instance.
            if (Property.CheckAndClone == null)
            {
                RefreshDefaultProperties();
            }

            if (Property.CheckAndClone != null)
            {
                // CheckAndClone may return another property instance; its parent is pushed upward
                // before Property is swapped, and the owning view model is told about the new
                // parent afterwards.
                var returnProperty = Property.CheckAndClone(Property, newValue);
                if (returnProperty?.Parent != null)
                {
                    UpdateParent?.Invoke(returnProperty.Parent);
                }

                Property = returnProperty;

                if (ParentViewModel != null)
                {
                    if (Property?.Parent != null)
                    {
                        ParentViewModel.UpdateParent?.Invoke(Property.Parent);
                    }
                }
            }
        }

        /// <summary>
        /// Returns all entries from the Enumeration type
        /// </summary>
        public ReadOnlyObservableCollection<IEnumValueItem> Items { get; private set; }

        public override IPropertyValue Value
        {
            get { return base.Value; }
            set
            {
                base.Value = value;
                var enumValue = value as EnumValue;
                // Assigning an EnumValue also replaces the entry list with the items it carries;
                // other value types leave Items unchanged.
                if (enumValue != null)
                {
                    IEnumerable<IEnumValueItem> items = enumValue.EnumItems;
                    LoadItemsAndUpdate(items);
                }
            }
        }

        public void UpdateEnum(IDictionary<string, object> fullEnum, params string[] entries)
        {
            // Entries are kept in dictionary order, not in the order given; for example {Left:0,
            // Right:1, Top:2} with entries Right and Top yields (1, Right) and (2, Top). Names
            // missing from the dictionary are ignored, and every kept value must be a boxed int or
            // the cast throws.
            IEnumerable<KeyValuePair<string, object>> tempItemValues = fullEnum.Where(x => entries.Contains(x.Key));
            IEnumerable<IEnumValueItem> items = tempItemValues.Select(x => new EnumValueItem((int) x.Value, x.Key, x.Key));
            // Materializes the query once so the dictionary is filtered a single time.
            IEnumValueItem[] itemsArray = items as IEnumValueItem[] ?? items.ToArray();
            LoadItemsAndUpdate(itemsArray);
        }

        public void UpdateEnumItems(IEnumerable<IEnumValueItem> enumItems)
        {
            // Synchronisation is requested so the current EnumValue adopts the new entry list as
            // well.
            LoadItemsAndUpdate(enumItems, true);
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The enum notifications are raised before the base handling runs, on every property
            // change.
            UpdateValueWithoutUndo();
            base.OnPropertyChanged(sender, e);
        }

        private string FindParentProperty(IProperty property)
        {
            // Returns an empty name unless the parent's type is exactly Struct; a Struct inside a
            // List or StructList yields the list's name, otherwise the struct's own name.
            string parentValue = string.Empty;
            if (property != null && 
                property.Parent != null && 
                property.Parent.Type.Equals("Struct"))
            {
                var parentOfParent = property.Parent.Parent;
                parentValue = parentOfParent != null && (string.Equals(parentOfParent.Type, "StructList", StringComparison.OrdinalIgnoreCase) || string.Equals(parentOfParent.Type, "List", StringComparison.OrdinalIgnoreCase)) ? parentOfParent.Name : property.Parent.Name;
            }

            return parentValue;
        }

        private IEnumerable<IEnumValueItem> GetItemsFromGraphicObjectScript(IProperty property, IPropertyObject graphicObj, ITargetService service, IProperty parent)
        {
            var parentPropertyName = FindParentProperty(property);

            IEnumerable<IEnumValueItem> returnValue = EnumValuesHelper.GetEnumValues(graphicObj?.Script as Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable, property.Name, 
                                                                                        "PropertyDefinition", parentPropertyName);

            // Both a null and an empty result from the script trigger the Dock fallback.
            if (returnValue == null || !returnValue.Any())
            {
                returnValue = GetItemForDock(property, graphicObj, parent);
            }

            // still null?
            // try BelleroPropertyDefinition
            if (returnValue == null &&
                (graphicObj.Script as Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable).ContainsKey("BelleroPropertyDefinition"))
            {
                // Last attempt: the same lookup under the BelleroPropertyDefinition section, when
                // the script contains that key.
                returnValue = EnumValuesHelper.GetEnumValues(graphicObj?.Script as Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable, property.Name,
                                                             "BelleroPropertyDefinition", parentPropertyName);
            }

            return returnValue;
        }

        private static IEnumerable<IEnumValueItem> GetItemForDock(IProperty property, IPropertyObject graphicObj, IProperty parent)
        {
            // Dock inside Location on a child of a DockPanel reads its entries from the panel's
            // own script; every other case uses the global definitions.
            if (property.Name == "Dock" && 
                parent?.Name == "Location" && 
                graphicObj?.Parent?.Type == "DockPanel")
            {
                // we need to manipulate it to only return ones for dock panel
                return EnumValuesHelper.GetEnumValues(
                    graphicObj.Parent.Script as Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable, property.Name, 
                    "LocationDefinition");
            }

            // just return a list of all
            return ScriptAccessService.Instance.GetGlobalEnumValues(property.Name, GlobalPropertyDefinition);
        }

        private void LoadItemsAndUpdate(IEnumerable<IEnumValueItem> items, bool synchEnumValueItems = false)
        {
            if (items != null)
            {
                // The items are copied into a fresh collection, so Items is a new instance each
                // time and later changes to the source sequence are not reflected.
                var observableCollection = new ObservableCollection<IEnumValueItem>(items);
                Items = new ReadOnlyObservableCollection<IEnumValueItem>(observableCollection);
                if (synchEnumValueItems)
                {
                    // to guarantee that Data does not return null when using child display items anyappropriate enum value items by using synchronisation
                    if (Value is EnumValue enumValue && !enumValue.EnumItems.SequenceEqual(observableCollection))
                    {
                        enumValue.EnumItems = observableCollection;
                    }
                }

                UpdateValueWithoutUndo();
            }
        }

        private void UpdateValueWithoutUndo()
        {
            // Data must parse as an integer, for example "3" gives 3; otherwise no notification is
            // raised.
            if (Data == null || !int.TryParse(Data.ToString(), out int parsedValue))
                return;

            selectedValue = parsedValue;
            OnPropertyChanged(() => Items);
            OnPropertyChanged(() => Data);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Clearing Items makes UpdateItemsOnLanguageChange return early after disposal.
            Items = null;
        }

        public override void UpdateItemsOnLanguageChange()
        {
            // Used if the items of a combobox are localized
            if (Items == null)
            {
                return;
            }

            // Null entries are skipped; each remaining entry refreshes its own localized text.
            Items.ForEach(i => { i?.UpdateEnumItemsOnLocaleChange(); });
        }
    }
}
