/*
 * Presents an integer enum-backed property as a choice list and writes the user's selection back
 * with undo support. The constructor and the Value setter both build Items, from the property's
 * own EnumValue or from the script table, and then re-read the current integer so the selection
 * survives a list rebuild or language switch. The Data setter turns a new selection into a
 * property value and records it through the focus manager's undo stack, through a pushed command
 * or by direct assignment. On a screen, choosing index 0 while the first item reads "Canvas" also
 * records Width and Height resets as a single undo step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.ScriptServices.Services.Helper;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Helper;
using EnumValueItem = Bellero.ScriptServices.Services.Helper.EnumValueItem;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.GraphicsDrawing;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    public class DisplayTypeViewModel : AbstractPropertyViewModel
    {
        #region Fields

        /// <summary>
        /// Last integer read from Data by UpdateValueWithoutUndo.
        /// </summary>
        private int selectedValue;

        #endregion

        #region Constructors

        public DisplayTypeViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
                               IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
                               IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer,
                               IEnumerable<IEnumValueItem> enumItems = null)
                     : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // The EnumValue's own items take priority; the script table lookup under
            // "PropertyDefinition" is used only when the value carries none.
            IEnumerable<IEnumValueItem> items;

            var enumValue = property.Value as EnumValue;
            if (enumValue != null)
                items = enumValue.EnumItems;
            else
                items = EnumValuesHelper.GetEnumValues(graphicObj.Script as Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable, property.Name, "PropertyDefinition", string.Empty);

            LoadItemsAndUpdate(items);
        }

        #endregion

        #region Properties

        public override object Data
        {
            get
            {
                var container = this.Property.Value as IValueContainer;
                return container?.Data;
            }
            set
            {
                // Nothing happens when either the current or the new value is null, or when they
                // are equal, so clearing a selection is ignored.
                if (this.Data != null && value != null && !Equals(this.Data, value))
                {
                    // Both values are converted with Items so the enum text and index resolve
                    // against the list the user actually saw.
                    var oldValue = PropertyHelper.GetPropertyValue(Data, Type, Items);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type, Items);

                    UpdatePropertyAndValue(newValue);

                    if (UndoGroup != null)
                    {
                        // With a focus-manager undo stack, the value is assigned first and the
                        // stack only records the old and new values.
                        if (FocusManager?.UpdateUndoStack != null)
                        {
                            Property.Value = newValue;
                            FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            var command = new CommonUpdatePropertyCommand(GraphicObject, Property,
                                Property.GetFullName(), oldValue.GetValueData(), newValue.GetValueData(), FocusManager);

                            // In this branch Property.Value is not assigned; the change travels in
                            // the pushed command, or in the composite built by TryResetSize, which
                            // pushes it itself.
                            if(!TryResetSize(command, newValue))
                                UndoGroup.Push(command, false, true);
                        }
                    }
                    else
                    {
                        Property.Value = newValue;
                    }

                    // Raised on every path, so listeners are told about the change whether or not
                    // undo was recorded.
                    OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
                }
            }
        }

        public ReadOnlyObservableCollection<IEnumValueItem> Items { get; private set; }

        /// <summary>
        /// A new EnumValue brings its own item set, so Items is rebuilt and the selection re-read;
        /// other value kinds keep the old list.
        /// </summary>
        public override IPropertyValue Value
        {
            get { return base.Value; }
            set
            {
                base.Value = value;
                var enumValue = value as EnumValue;
                if (enumValue != null)
                {
                    var items = enumValue.EnumItems;
                    LoadItemsAndUpdate(items);
                }
            }
        }

        #endregion

        #region Methods

        public override void UpdateItemsOnLanguageChange()
        {
            // Items is null after Dispose, so the guard keeps a late language change from failing.
            if (Items == null)
                return;
            foreach (var item in Items)
                item.UpdateEnumItemsOnLocaleChange();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.Items = null;
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The selection is refreshed before the base handler runs, so Items and Data
            // notifications go out ahead of any base reaction.
            UpdateValueWithoutUndo();
            base.OnPropertyChanged(sender, e);
        }

        private void AddResetSizeCommand(IList<UndoableCommand> commands, string propertyName)
        {
            // A missing property adds no command, so the composite may hold only the Width or only
            // the Height reset.
            IProperty property = TargetObject.Properties.FirstOrDefault(x => x.Name == propertyName);
            if (property == null)
                return;

            // The trailing true flag asks the helper for a reset value; it is recorded beside a
            // null new value and no focus manager.
            IPropertyValue value = PropertyHelper.GetPropertyValue((property.Value as IValueContainer)?.Data, property.Type, null, true);
            var cmd = new CommonUpdatePropertyCommand(TargetObject, property, property.GetFullName(), value.GetValueData(), null, null);
            commands.Add(cmd);
        }

        private void LoadItemsAndUpdate(IEnumerable<IEnumValueItem> items)
        {
            // Outside a screen parent, every "ViewBox" entry is removed; OfType also drops any
            // item that is not an EnumValueItem.
            if (TargetObject.Parent?.BaseType != "Screen")
                items = items.OfType<EnumValueItem>().Where(x => x.LocalizationKey != "ViewBox");

            this.Items = new ReadOnlyObservableCollection<IEnumValueItem>(new ObservableCollection<IEnumValueItem>(items));
            // for getting back the selected value when there will be language switch
            UpdateValueWithoutUndo();
        }

        private bool TryResetSize(UndoableCommand cmd, IPropertyValue newValue)
        {
            object value = (newValue as IValueContainer)?.Data;

            if(TargetObject?.Parent?.Type == "Screen")
            {
                // Example: a screen child, new data 0 and first item "Canvas" yields a composite
                // of the display-type command plus Width and Height resets, pushed under the
                // original description, and the method returns true.
                if(value is int &&(int)value == 0 && Items?.FirstOrDefault()?.DisplayText == "Canvas")
                {
                    List<UndoableCommand> commands = new List<UndoableCommand>{cmd};
                    AddResetSizeCommand(commands, "Width");
                    AddResetSizeCommand(commands, "Height");
                    var subCmd = new CompositeCommand(commands, null) { Description = cmd.Description };
                    UndoGroup.Push(subCmd, false, true);
                    return true;
                }
            }

            return false;
        }

        private void UpdateValueWithoutUndo()
        {
            var container = Data;
            if (container == null)
                return;
            // Data must hold an int when non-null, or this cast throws.
            this.selectedValue = (int)container;
            // Both notifications make bound lists rebuild and then reselect the stored index.
            OnPropertyChanged(() => this.Items);
            OnPropertyChanged(() => this.Data);
        }

        #endregion
    }
}
