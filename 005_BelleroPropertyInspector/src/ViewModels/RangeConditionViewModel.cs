/*
 * Presents a list-valued range condition property as struct rows, one per range plus an else row,
 * and keeps the underlying RangeListValue, the row view models and the undo history in step.
 * Changing Count or deleting a row edits the list value in place, records cloned old and new
 * states for undo, then writes the value back to the graphic object. Row metadata comes from the
 * sibling FromType and ToType properties on the same graphic object, whose numeric codes are
 * looked up in the two static tables. The row-count overrides trim trailing rows and then call the
 * base IncreaseItems.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels.PropertyViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using Bellero.Infrastructure.Constants;
using WPFLocalizeExtension.Extensions;
using System.Collections.Generic;

namespace Bellero.PropertyInspector.ViewModels
{
    public class RangeConditionViewModel : StructListPropertyViewModel
    {
        /// <summary>
        /// Maps the numeric code held by FromType or ToType to the presentation type of the
        /// FromData and ToData fields; a code not listed here makes GetPropertyType return null.
        /// </summary>
        private static readonly Dictionary<int, string> RangeToPropertyMapper = new Dictionary<int, string>
        {
            { 5, "ColorCode" },
            { 4, "ColorID" },
            { 6, "LanguageText" }
        };

        /// <summary>
        /// Used only to decide whether input is enabled: a FromType code of 0 maps to Bool, which
        /// disables input.
        /// </summary>
        private static readonly Dictionary<int, string> RangeToPropertyTypeMapper = new Dictionary<int, string>
        {
            { 0, "Bool" }
        };

        public RangeConditionViewModel(IProperty property,
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer,
            PropertyInspectorMetadata rootMetadata)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, rootMetadata, null, null, true)
        {
        }

        public override int Count
        {
            get
            {
                 // Zero when the value is missing or not a RangeListValue, so no rows are reported
                 // instead of throwing.
                 return ((Property.Value as RangeListValue) as ListValue)?.Count ?? 0;
            }
            set
            {
                if (!ValidateCount(value))
                    return;

                // The converter's UI item limit is checked only when the count grows; shrinking
                // skips it.
                if (value > Count && !TargetService.ConverterService.ValidateRangeConverterItemsUiLimit(value))
                    return;

                var propertyValue = Property.Value as RangeListValue;

                var listValue = propertyValue as ListValue;
                if (propertyValue != null && !Equals(listValue.Count, value))
                {
                    // The old state must be cloned before Count changes, because the list is
                    // mutated in place.
                    var oldValue = listValue.Clone();

                    listValue.Count = value;
                    var newValue = Property.Value.Clone();

                    // Undo goes through the focus manager's callback when one is set; otherwise a
                    // generic update command carrying the old and new value data is pushed.
                    if (FocusManager?.UpdateUndoStack != null)
                    {
                        FocusManager?.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
                    }
                    else
                    {
                        UndoGroup.Push(new CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName(), UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue), FocusManager), false, false);
                    }

                    GraphicObject.SetPropertyValue(Property, newValue);
                    OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                }
            }
        }

        public override int MaximumCount => 400;

        protected override AbstractPropertyViewModel CreateAndAddChildPropertyViewModel(IProperty property, IPropertyValue propertyValue)
        {
            var model = (StructPropertyViewModel)CreateChildViewModel(property, propertyValue);
            // An else row gets an expander and no delete button, so DeleteStruct is never offered
            // for it; every other row gets a delete command gated by CanExecuteDelete.
            if (IsElseCondition(propertyValue))
            {
                model.SetShowPropertyExpander(true);
            }
            else
            {
                model.DeletePropertyCommand = new DelegateCommand<IProperty>(DeleteStruct, CanExecuteDelete);
                model.ShowDeleteButton = true;
            }
            property.Parent = Property;
            foreach (var child in model.Children)
            {
                child.Parent = property;
            }
            UpdateDisplayText(model);
            Items.Add(model);
            // When the third row arrives, the first row's delete command is re-evaluated because
            // enablement depends on the list holding more than two entries; the null-conditional
            // covers a first row without a delete command.
            if (Items.Count == 3)
            {
                ((DelegateCommandBase)((StructPropertyViewModel)Items[0]).DeletePropertyCommand)?.RaiseCanExecuteChanged();
            }
            ((DelegateCommandBase)model.DeletePropertyCommand)?.RaiseCanExecuteChanged();

            return model;
        }

        protected override void Initialize(Dictionary<string, object> initializationParameters)
        {
            // Input stays enabled for every FromType except one mapped to Bool; a missing FromType
            // yields an empty string and an unmapped code yields null, and both enable input. The
            // flag is set before the base initialization runs.
            UIMetadata.IsPropertyInputEnabledDefaultValue = GetPropertyType("FromType", RangeToPropertyTypeMapper) != "Bool";
            base.Initialize(initializationParameters);
        }

        protected override void DecreaseItems()
        {
            if (Property?.Value is ListValue listValue)
            {
                // Removes trailing rows until fewer rows remain than the list holds, e.g. 5 rows
                // and a list of 4 leave 3 rows before the base IncreaseItems is called.
                while (Items.Count >= listValue.Count)
                    RemoveItemAt(Items.Count - 1);

                base.IncreaseItems();
            }
        }

        protected override string DisplayText(IProperty prop)
        {
            if (IsElseCondition(prop.Value))
            {
                return LocExtension.GetLocalizedValue<string>($"{Localization.PropertyInspectorLocalizationAssembly}PI_ELSECONDITION") ?? "Else Condition";
            }

            // A non-numeric name leaves index at 0; a row named "2" is labelled with number 3, so
            // names are zero-based and labels one-based.
            int.TryParse(prop.Name, out var index);
            var range = LocExtension.GetLocalizedValue<string>($"{Localization.PropertyInspectorLocalizationAssembly}PI_RANGE") ?? "Range ";
            return string.Format(CultureInfo.InvariantCulture, range + " {0}", index + 1);
        }

        protected override PropertyInspectorMetadata GetChildMetadata(IPropertyValue propertyValue)
        {
            var metadata = new PropertyInspectorMetadata { Children = new Dictionary<string, PropertyInspectorMetadata>() };
            // Both fields use RangeToPropertyMapper, so they can differ, e.g. FromType 5 and
            // ToType 6 give ColorCode and LanguageText.
            var firstType = GetPropertyType("FromType", RangeToPropertyMapper);
            var secondType = GetPropertyType("ToType", RangeToPropertyMapper);

            metadata.Children.Add("FromData", new PropertyInspectorMetadata
            {
                PresentationType = firstType,
                SupportedBindingTypes = "Reset,Constant",
                IsBindingTarget = false,
                IsBindingSource = false,
                PropertyResourceKey = "PI_FROMDATA"
            });

            metadata.Children.Add("Condition", new PropertyInspectorMetadata
            {
                IsBindingTarget = false,
                IsBindingSource = false,
                SupportedBindingTypes = "Reset,Constant",
                PropertyResourceKey = "PI_OPERATOR"
            });

            // Only a LanguageText ToData accepts language table bindings and is both binding
            // source and target; any other type is limited to reset and constant.
            metadata.Children.Add("ToData", new PropertyInspectorMetadata
            {
                PresentationType = secondType,
                SupportedBindingTypes = string.Equals(secondType, "LanguageText") ? "LanguageTable" : "Reset,Constant",
                IsBindingSource = string.Equals(secondType, "LanguageText"),
                IsBindingTarget = string.Equals(secondType, "LanguageText"),
                PropertyResourceKey = "PI_TODATA"
            });

            return metadata;
        }

        protected override ListValue GetPropertyValue()
        {
            return Property.Value as RangeListValue;
        }

        protected override void IncreaseItems()
        {
            // The last row is removed first, and the base implementation then runs on the shorter
            // Items list.
            RemoveItemAt(Items.Count - 1);
            base.IncreaseItems();
        }

        private static bool IsElseCondition(IPropertyValue value)
        {
            // A collection value with exactly one member is treated as the else row; null or
            // non-collection values are not.
            return (value as IPropertyCollectionValue)?.Count == 1;
        }

        private bool CanExecuteDelete(IProperty arg)
        {
            // Counts entries in the list value, not rows, so deletion stays disabled while two or
            // fewer entries remain.
            return GetPropertyValue().Count > 2;
        }

        private void DeleteStruct(IProperty property)
        {
            if (Property?.Value is RangeListValue propertyValue)
            {
                // The entry is removed from the list value between BeginBuild and EndBuild, and
                // only afterwards are the rows rebuilt from the deleted index onward.
                BeginBuild();

                // Cloned before RemoveAt so the undo state still contains the deleted entry.
                var oldValue = propertyValue.Clone();

                // The row's position in Items is used as the entry index in the list value, which
                // relies on rows and entries sharing the same order.
                var index = Items.IndexOf(property as AbstractPropertyViewModel);
                propertyValue.RemoveAt(index);
                EndBuild();

                RemoveSpecificItemAndRebuild(index);
                UpdateBindingState(0);

                var newValue = Property.Value.Clone();
                // Same undo routing as the Count setter, except that the pushed command's last
                // flag is true here.
                if (FocusManager?.UpdateUndoStack != null)
                {
                    FocusManager?.UpdateUndoStack(GraphicObject, Property.GetFullName(), oldValue, newValue);
                }
                else
                {
                    UndoGroup.Push(new CommonUpdatePropertyCommand(GraphicObject, Property, Property.GetFullName(), UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue), FocusManager), false, true);
                }
            }
        }

        private string GetPropertyType(string propertyName, Dictionary<int, string> mapper)
        {
            // Returns an empty string when the named sibling property is missing or not a value
            // container, and null when its code is absent from the table.
            var inputProperty = GraphicObject.Properties.FirstOrDefault(x => x.Name == propertyName);
            var propertyType = string.Empty;

            if (inputProperty != null && inputProperty.Value is IValueContainer container)
            {
                // Data is converted with the invariant culture, e.g. "5" becomes 5 and maps to
                // ColorCode in RangeToPropertyMapper; non-numeric data makes Convert throw.
                var type = Convert.ToInt32(container.Data, CultureInfo.InvariantCulture);
                mapper.TryGetValue(type, out propertyType);

                return propertyType;
            }

            return propertyType;
        }

        private void RemoveSpecificItemAndRebuild(int index)
        {
            // Trims rows from the end until exactly index rows remain, e.g. deleting index 1 of 4
            // rows keeps only row 0; the base then adds rows and listeners are told the items
            // changed.
            while (Items.Count > index)
            {
                RemoveItemAt(Items.Count - 1);
            }

            base.IncreaseItems();
            OnItemsChanged();
        }
    }
}
