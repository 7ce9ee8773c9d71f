/*
 * Presents an integer-valued property as a choice among enum-like items and keeps an int selection
 * in step with the property's stored data. The selection is parsed from the property's value
 * container when the view model is built or when Value is replaced. Choosing a new SelectedValue
 * runs SetData, which converts the value, writes it to the view model, the graphic object and the
 * property, records an undo step and raises a modification notice. Items are built once from a
 * localization provider and refreshed on a language change. Every forwarded property change
 * re-announces Data, Items and SelectedValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.PropertyInspector.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.PropertyInspector.ViewModels
{
    public sealed class IntToEnumViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Cached selection. The constructor and the Value setter write this field directly, so
        /// those paths raise no change notice and do not call SetData.
        /// </summary>
        private int selectedValue;

        private IList<EnumValueModel<int>> _items;

        public IntToEnumViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, 
            DomainLayer.Interface.Services.IFactoryAggregator factoryAggregator, DomainLayer.Interface.Services.ITargetService targetService, 
            DomainLayer.Interface.Services.PropertyMarker.IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // Data that is missing or not an integer gives 0: "3" becomes 3, null becomes an empty
            // string and then 0, and "abc" also becomes 0.
            this.selectedValue = int.TryParse(this.Data?.ToString() ?? string.Empty, out int result) ? result : 0;
        }

        /// <summary>
        /// Gets or sets the selected value.
        /// </summary>
        public int SelectedValue
        {
            get { return this.selectedValue; }
            set
            {
                // SetProperty returns true only when the value differs, so reselecting the same
                // item writes nothing and adds no undo step.
                if (this.SetProperty(ref this.selectedValue, value))
                {
                    this.SetData(value);
                }
            }
        }

        public override object Data
        {
            get
            {
                // Only a value container carries data; any other value, including null, reads as
                // null, which the int parsing then turns into 0.
                if (this.Property.Value is IValueContainer valueContainer)
                {
                    return valueContainer.Data;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public IList<EnumValueModel<int>> Items => this._items ??
                                                       (this._items = EnumLocalizationProviderFactory
                                                           .GetLocalizationProviderForInt<int>(this.Property)
                                                           .GetEnumValueModels());

        public override IPropertyValue Value
        {
            get => base.Value;
            set
            {
                // The view model's own value is refreshed first. The selection is then recomputed
                // from the incoming value with the constructor's parse-or-0 rule, before the base
                // setter runs.
                this.UpdatePropertyAndValue(value);

                this.selectedValue = value is IValueContainer container
                    ? int.TryParse(container.Data?.ToString() ?? string.Empty, out int result) ? result : 0
                    : 0;

                base.Value = value;
            }
        }

        private void SetData(object value)
        {

            // Null values and values equal to the current data are skipped, so an unchanged
            // selection touches neither the model nor the undo stack.
            if (value != null && !Equals(this.Data, value))
            {
                // Old and new values are both converted through the property's Type, so the undo
                // entry holds two values of the same form.
                var oldValue = DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetPropertyValue(this.Data, this.Type);
                var newValue = DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetPropertyValue(value, this.Type);
                // The flag is raised before any write, so handlers reacting to the following
                // updates can tell that the change came from the inspector.
                this.IsValueChangedFromPropertyInspector = true;
                this.UpdatePropertyAndValue(newValue);
                this.GraphicObject.SetPropertyValue(this.Property, newValue);
                if (this.Property != null)
                {
                    // Without an undo group no undo entry is recorded, even if the focus manager
                    // offers its own undo delegate. When that delegate is present, it is used
                    // instead of pushing a command.
                    if (this.UndoGroup != null)
                    {
                        if (this.FocusManager?.UpdateUndoStack != null)
                        {
                            this.FocusManager.UpdateUndoStack(this.GraphicObject, this.Property?.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            var command = new Infrastructure.Helpers.CommonUpdatePropertyCommand(this.GraphicObject, this.Property, this.Property?.GetFullName(),
                                Infrastructure.Helpers.UndoRedoHelper.GetValueData(oldValue), Infrastructure.Helpers.UndoRedoHelper.GetValueData(newValue),
                                this.FocusManager);
                            this.UndoGroup.Push(command);
                        }
                    }

                    this.Property.Value = newValue;
                    // A nested property notifies under "P_" plus the parent's name (a parent named
                    // Font gives "P_Font") and marks the item checked. A top-level property
                    // notifies under its own name and clears the check.
                    if (this.Property.Parent != null)
                    {
                        var name = "P_" + this.Property.Parent.Name;
                        this.OnPropertyModified(new System.ComponentModel.PropertyChangedEventArgs(name));
                        this.IsChecked = true;
                    }
                    else
                    {
                        this.IsChecked = false;
                        this.OnPropertyModified(new System.ComponentModel.PropertyChangedEventArgs(this.Property.Name));
                    }
                }
            }
        }

        public override IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == "SelectedValue")
            {
                // Builds the dotted error key. Elements whose parent is a StructList are dropped,
                // and the aggregate joins the rest in reverse sequence order, so [a, b, c] yields
                // "c.b.a"; leading dots are then trimmed. Aggregate without a seed throws if the
                // filter leaves no element.
                var name = this.Property.AncestorsAndSelf()
                    .Where(x => (x.Parent?.Type ?? string.Empty) != "StructList")
                    .Select(x => x.Name)
                    .Aggregate((s, ss) => ss + "." + s)
                    .TrimStart(".".ToCharArray());
                // Errors come from the target object only if it implements INotifyDataErrorInfo;
                // otherwise the result is null, as it is for any other property name.
                return (this.TargetObject as INotifyDataErrorInfo)?.GetErrors(name);
            }
            return null;
        }

        public override void UpdateItemsOnLanguageChange()
        {
            // Reading Items builds the list if needed, so this returns early only when the
            // provider itself yields null.
            if (this.Items == null)
            {
                return;
            }

            foreach (var enumValueModel in this.Items)
            {
                enumValueModel.OnLanguageChanged();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // With the cache cleared, a later read of Items builds a fresh list.
            this._items = null;
        }

        protected override void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any change forwarded from the model re-announces all three bindable members, because
            // each of them is derived from the property's stored value.
            base.OnPropertyChanged(sender, e);
            this.OnPropertyChanged(() => this.Data);
            this.OnPropertyChanged(() => this.Items);
            this.OnPropertyChanged(() => this.SelectedValue);
        }
    }
}
