/*
 * Abstract base for inspector rows where a string-valued property is picked from a fixed list of
 * choices, which subclasses supply through GetItems. Choosing an entry through SelectedValue runs
 * SetData, which writes the new value to the graphic object, records an undo step and raises a
 * modification notice. Assigning Value from outside only resyncs the selection, without recording
 * undo. The item list is built on first use, cached until Dispose and refreshed in place on
 * language change.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Bellero.PropertyInspector.ViewModels
{
    public abstract class StringToEnumViewModel : AbstractPropertyViewModel
    {
        private string selectedValue;
        protected IPropertyObject graphicObject;
        private readonly IProperty property;

        private IList<EnumValueModel<string>> _items;

        public StringToEnumViewModel(IProperty property,
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            this.property = property;
            this.graphicObject = graphicObj;
            // The starting selection is the container's data as text, or empty when the value is
            // not an IValueContainer or holds no data.
            this.selectedValue = this.Data?.ToString() ?? string.Empty;
        }

        public string SelectedValue
        {
            get { return this.selectedValue; }
            set
            {
                // SetProperty returns false for an unchanged value, so re-selecting the current
                // entry writes nothing and records no undo step.
                if (this.SetProperty(ref this.selectedValue, value))
                {
                    this.SetData(value, this.UndoGroup);
                }
            }
        }

        public override object Data
        {
            get
            {
                var c = this.Property.Value as IValueContainer;
                return c?.Data;
            }
        }

        /// <summary>
        /// GetItems runs at most once per cache lifetime; Dispose clears the cache.
        /// </summary>
        public IEnumerable<EnumValueModel<string>> Items => _items ?? (_items = GetItems());

        protected abstract IList<EnumValueModel<string>> GetItems();

        public override IPropertyValue Value
        {
            get => base.Value;
            set
            {
                // Writes the backing field rather than SelectedValue, so an outside change does
                // not loop back through SetData and create an undo entry.
                this.UpdatePropertyAndValue(value);
                var c = value as IValueContainer;
                this.selectedValue = c?.Data?.ToString() ?? string.Empty;
                base.Value = value;
            }
        }

        private void SetData(object value, IUndoRedoGroup undoRedoGroup = null)
        {
            // A null selection, or one equal to the current data, is ignored.
            if (value != null && !Equals(this.Data, value))
            {
                // old value
                var oldValue = PropertyHelper.GetPropertyValue(this.Data, this.Type);
                // new value
                var newValue = PropertyHelper.GetPropertyValue(value, this.Type);

                this.IsValueChangedFromPropertyInspector = true;
                this.UpdatePropertyAndValue(newValue);

                this.GraphicObject.SetPropertyValue(this.Property, newValue);

                // update undo/redo stack
                if (this.Property == null)
                {
                    // Without a property, the graphic object is still updated, but no undo step or
                    // notification follows.
                    return;
                }

                // Undo is recorded only when a group is passed; the focus manager's delegate takes
                // precedence over pushing a command onto UndoGroup.
                if (undoRedoGroup != null)
                {
                    if (this.FocusManager?.UpdateUndoStack != null)
                    {
                        this.FocusManager.UpdateUndoStack(this.GraphicObject, Property?.GetFullName(), oldValue,
                            newValue);

                    }
                    else
                    {
                        var cmd = new CommonUpdatePropertyCommand(
                            this.GraphicObject,
                            this.Property,
                            this.Property?.GetFullName(),
                            UndoRedoHelper.GetValueData(oldValue),
                            UndoRedoHelper.GetValueData(newValue),
                            this.FocusManager);

                        this.UndoGroup.Push(cmd, false);
                    }
                }
                this.Property.Value = newValue;
                // child property
                if (this.Property.Parent != null)
                {
                    // A child property reports through its parent's name, so a parent named Font
                    // raises "P_Font".
                    var propertyName = "P_" + this.Property.Parent.Name;
                    OnPropertyModified(new PropertyChangedEventArgs(propertyName));
                    this.IsChecked = true;
                }
                // main property
                else
                {
                    this.IsChecked = false;
                    OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
                }
            }
        }

        public override IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == nameof(this.SelectedValue))
            {
                // Builds a dotted path from the property and its ancestors, skipping any whose
                // parent type is StructList, and puts each later name in front, so the sequence
                // Size, Font yields "Font.Size". Errors for that path are read from the target
                // when it implements INotifyDataErrorInfo.
                var bpc = this.Property.AncestorsAndSelf().Where(x => (x.Parent?.Type ?? string.Empty) != "StructList").Select(x => x.Name).Aggregate((s, ss) => ss + "." + s).TrimStart(".".ToCharArray());
                return (this.TargetObject as INotifyDataErrorInfo)?.GetErrors(bpc);
            }

            // Only SelectedValue reports errors here.
            return null;
        }

        public override void UpdateItemsOnLanguageChange()
        {
            if (this.Items == null)
            {
                return;
            }

            // Each item re-raises its Value change so the list shows the new language's text.
            foreach (var item in Items)
            {
                item.OnLanguageChanged();
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Drops the cached list so a later Items read would call GetItems again.
            _items = null;
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // Any change notice from the base also refreshes the bindings on Data, Items and
            // SelectedValue.
            OnPropertyChanged(() => this.Data);
            OnPropertyChanged(() => this.Items);
            OnPropertyChanged(() => this.SelectedValue);
        }
    }
}
