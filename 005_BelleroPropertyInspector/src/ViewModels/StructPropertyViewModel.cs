/*
 * View models for a property inspector. StructPropertyViewModel wraps a property whose value is a
 * property collection and builds one child view model per member. It listens to every child's
 * changes and rebuilds a struct value from their target properties, then writes that value back to
 * its own property. While it writes, _updateFromViewModelToModel stops the property-changed path
 * from re-wiring the children. The other classes handle single values:
 * VariableStringPropertyViewModel edits a variable name with undo and a prefix filter,
 * IngredientOverwriteViewModel converts and writes typed values to the graphic object, and
 * AlarmGroupLabelViewModel ignores empty input.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Bellero.PropertyInspector.ViewModels
{
    public class StructPropertyViewModel : AbstractPropertyViewModel, IPropertyViewModelCollection
    {
        protected IUnityContainer _unityContainer;
        private bool _updateFromViewModelToModel;
        private bool _showDeleteButton;
        private DelegateCommand<IProperty> _deletePopertyCommand;
        private string actualPropertyName;
        private bool isBindingChildren;

        /// <summary>
        /// Maps member names to resource keys. BuildItems applies a key only when the member's
        /// parent name parses as an integer; for example, a child "Width" under a parent named "3"
        /// gets PropertyResourceKey "WIDTH".
        /// </summary>
        private static IDictionary<string, string> DynamicProperties = new Dictionary<string, string>()
        {
            {"Height", "HEIGHT"},
            {"Width", "WIDTH"}
        };

        public bool ShowDeleteButton
        {
            get { return _showDeleteButton; }
            set { SetProperty(ref _showDeleteButton, value); }
        }

        public bool ShowPropertyExpander { get; private set; }

        public event EventHandler VisibilityChanged;

        public DelegateCommand<IProperty> DeletePropertyCommand
        {
            get { return _deletePopertyCommand; }
            set { SetProperty(ref _deletePopertyCommand, value); }
        }

        public ObservableCollection<AbstractPropertyViewModel> Items { get; set; } =
            new ObservableCollection<AbstractPropertyViewModel>();

        public StructPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
            IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer,
            PropertyInspectorMetadata rootMetadata)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService,
                propertyMarkerContainer, unityContainer)
        {
            _unityContainer = unityContainer;

            // Child items and member handlers exist only when the value is an
            // IPropertyCollectionCore; for any other value Items stays empty.
            if (property != null && property.Value is IPropertyCollectionCore)
            {
                BuildItems(rootMetadata);

                Items.AttachPropertyChanged(OnMemberPropertyChanged);
            }

            UpdateBindingState();
            // Favorites are enabled only for properties whose Type is exactly "ClickTrigger".
            IsFavoriteEnabled = (property.Type == "ClickTrigger");
            ShowPropertyExpander = false;
        }

        /// <summary>
        /// This lighter constructor builds no items, attaches no member handlers and does not
        /// compute the binding state.
        /// </summary>
        public StructPropertyViewModel(IProperty property, ITargetService targetService, IUnityContainer unityContainer)
            : base(property, targetService, null)
        {
            _unityContainer = unityContainer;
            ShowPropertyExpander = false;
        }

        public override bool IsPropertyVisible
        {
            get { return base.IsPropertyVisible; }
            set
            {
                // The base value is stored first, so VisibilityChanged handlers read the new
                // value; the event fires on every set, whether or not the value changed.
                base.IsPropertyVisible = value;
                OnVisibilityChanged();
            }
        }

        #region code behind properties and methods

        public string ActualPropertyName
        {
            get { return actualPropertyName; }
            set { SetProperty(ref actualPropertyName, value); }
        }

        public override bool IsBindingChildren
        {
            get { return isBindingChildren; }
            set { SetProperty(ref isBindingChildren, value); }
        }

        public bool IsVisible
        {
            get { return Property != null && Property.Value != null; }
        }

        public string LastChangedFavorite { get; set; }

        #endregion

        public override IPropertyValue Value
        {
            get { return Property.Value; }
            set
            {
                // UpdatePropertyAndValue runs before the new value is assigned to Property, and
                // the modified notification uses the plain property name.
                UpdatePropertyAndValue(value);

                Property.Value = value;
                OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
            }
        }

        protected virtual void OnVisibilityChanged()
        {
            EventHandler handler = VisibilityChanged;
            if (handler != null)
            {
                // The event passes null EventArgs, so subscribers must not read the arguments.
                handler(this, null);
            }
        }

        public void DetachOnMemberPropertyChanged()
        {
            // The recursion walks nested StructPropertyViewModels depth-first, so each nested
            // level drops its member handler before this level does.
            DetachOnMemberPropertyChangedForChildern(this);
            Items.DetachPropertyChanged(OnMemberPropertyChanged);
        }

        public void SetShowPropertyExpander(bool value)
        {
            ShowPropertyExpander = value;
        }

        protected override void Dispose(bool disposing)
        {
            // Cleanup runs only on explicit disposal. Each child is unhooked and disposed before
            // the base releases its own resources.
            if (!disposing) return;

            DisposeItems();
            base.Dispose(true);
        }

        protected virtual void DisposeItems()
        {
            Items.ForEach(DisposeItem);
        }

        protected void ClearItems()
        {
            // Items are disposed before the collection is cleared, so no removed child keeps a
            // handler pointing back at this instance.
            Items.ForEach(DisposeItem);

            Items.Clear();
        }

        protected void DisposeItem(AbstractPropertyViewModel item)
        {
            item.PropertyChanged -= OnMemberPropertyChanged;
            item.Dispose();
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When the event carries an actual property name, it is stored before the base handler
            // runs, so that handler and any bindings see the current name.
            var args = e as PropertyChangedWithNameEventArgs;
            if (args != null)
            {
                ActualPropertyName = args.ActualPropertyName;
            }

            base.OnPropertyChanged(sender, e);

            // UpdateItems returns early while OnMemberPropertyChanged is pushing a value to the
            // model, so the model change this view model caused does not re-wire its own children.
            UpdateItems();

            UpdateBindingState();
        }

        private void BuildItems(PropertyInspectorMetadata rootMetadata)
        {
            ClearItems();
            var collection = Property.Value as IPropertyCollectionCore;
            if (collection != null)
            {
                var propertyEnumerator = collection.GetEnumerator();
                // A null enumerator or an empty collection leaves Items empty after the clear.
                while (propertyEnumerator?.MoveNext() == true)
                {
                    PropertyInspectorMetadata metadata;
                    var enumeratedProperty = propertyEnumerator.Current;
                    // Metadata is chosen in this order. If the root has children, the member's
                    // entry is looked up by name, giving null if none matches. If the root has no
                    // children but lists supported binding types, the root is shared by every
                    // member. Otherwise no metadata is used.
                    if (rootMetadata?.Children != null)
                    {
                        metadata = GetChildMetadata(rootMetadata, enumeratedProperty.Name);
                    }
                    else if (rootMetadata != null && !string.IsNullOrEmpty(rootMetadata.SupportedBindingTypes))
                    {
                        metadata = rootMetadata;
                    }
                    else
                    {
                        metadata = null;
                    }

                    var item = BuildChildItems(propertyEnumerator.Current, UndoGroup, GraphicObject, FocusManager, Factories,
                    TargetService, PropertyMarkerContainer, _unityContainer, metadata);
                    item.ParentViewModel = this;

                    // A root that disables input by default passes that down: each child's
                    // metadata default and its current input state are set to false. A root that
                    // enables input leaves the children unchanged.
                    if (rootMetadata != null && !rootMetadata.IsPropertyInputEnabledDefaultValue
                        && item.UIMetadata != null)
                    {
                        item.UIMetadata.IsPropertyInputEnabledDefaultValue =
                            rootMetadata.IsPropertyInputEnabledDefaultValue;
                        item.IsPropertyInputEnabled = rootMetadata.IsPropertyInputEnabledDefaultValue;
                    }
                    int parsedVal;
                    if (item.Parent != null && int.TryParse(item.Parent.Name, out parsedVal))
                    {
                        if (!string.IsNullOrEmpty(item.Name) && DynamicProperties.ContainsKey(item.Name)
                            && item.UIMetadata != null)
                        {
                            item.UIMetadata.PropertyResourceKey = DynamicProperties[item.Name];
                        }
                    }

                    // A "Frames" member is linked to an EnumFramesPropertyViewModel only if one
                    // was already added earlier in the enumeration. The Frames item is still added
                    // to Items, with its structure hidden.
                    if (enumeratedProperty?.Name == "Frames")
                    {
                        var enumFrames = Items.OfType<EnumFramesPropertyViewModel>().FirstOrDefault();
                        if (enumFrames != null)
                        {
                            enumFrames.FramesViewModel = item;
                            item.IsStructureVisible = false;
                        }
                    }

                    Items.Add(item);
                }
            }
        }

        private void DetachOnMemberPropertyChangedForChildern(StructPropertyViewModel child)
        {
            if (child.Items != null)
            {
                foreach (var item in child.Items)
                {
                    var structPropertyViewModel = item as StructPropertyViewModel;
                    if (structPropertyViewModel != null)
                    {
                        DetachOnMemberPropertyChangedForChildern(structPropertyViewModel);
                    }
                }
            }

            child.Items.DetachPropertyChanged(child.OnMemberPropertyChanged);
        }

        /// <summary>
        /// Returns the first child entry whose key equals the name, or null when none matches.
        /// </summary>
        private PropertyInspectorMetadata GetChildMetadata(PropertyInspectorMetadata metadata, string propertyName)
        {
            return metadata.Children.Where(m => m.Key == propertyName).Select(m => m.Value).FirstOrDefault();
        }

        private void OnMemberPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Without child values on the model there is nothing to rebuild, so member changes are
            // ignored.
            if (Property?.Value?.Children == null)
            {
                return;
            }

            var memberProperties = new List<IProperty>(Items.Count);
            // The struct value is built from each child's TargetProperty in the order of Items.
            memberProperties.AddRange(Items.Select(x => x.TargetProperty));

            var value = PropertyHelper.GetStructValue(memberProperties);

            // Set before any model update, so that OnPropertyChanged, re-entered through
            // UpdatePropertyAndValue, skips UpdateItems. It is reset at the end of this method.
            _updateFromViewModelToModel = true;

            var equals = Property.Value.Equals(value);

            // In category 100, a rebuilt value whose child count differs from the property's is
            // rebuilt a second time, this time from the Items of the StructPropertyViewModel that
            // Property itself is. Equality is then checked again.
            if (!equals && UIMetadata != null && UIMetadata.CategoryID == 100 &&
                value.Children.Count() != Property.Children.Count() && Property is StructPropertyViewModel)
            {
                value = PropertyHelper.GetStructValue(new List<IProperty>(((StructPropertyViewModel)Property).Items));
                equals = Property.Value.Equals(value);
            }

            if (!equals)
            {
                UpdatePropertyAndValue(value);

                OnPropertyChanged(() => Items);
            }

            // A "P_" prefixed notification is raised whenever any child was edited in the
            // inspector, even if the rebuilt value matched the model.
            if (Items.Any(x => x.IsValueChangedFromPropertyInspector))
            {
                OnPropertyModified(new PropertyChangedEventArgs("P_" + Property.Name));
            }

            // Any member change marks this struct as checked.
            IsChecked = true;

            _updateFromViewModelToModel = false;
        }

        private void UpdateBindingState()
        {
            // True when at least one bindable child is data bound and not hidden; hidden bound
            // children do not count.
            IsBindingChildren =
                Property.Children.OfType<IBindableProperty>()
                    .Any(p => p.IsDataBound && !p.Hidden);
        }

        private void UpdateItems()
        {
            if (_updateFromViewModelToModel) return;

            // Detaching before attaching re-wires the handler, so children added since the last
            // call are covered and repeated calls do not stack subscriptions.
            Items.DetachPropertyChanged(OnMemberPropertyChanged);
            Items.AttachPropertyChanged(OnMemberPropertyChanged);

            OnPropertyChanged(() => Items);
        }

        public override void UpdateItemsOnLanguageChange()
        {
            if (Items == null)
            {
                return;
            }

            // A language change is only forwarded to the direct children; each child decides how
            // to refresh itself.
            foreach (var item in Items)
            {
                item.OnExecuteLocalizationChange();
            }
        }
    }
    /// <summary>
    /// Variable string view model for converting IVariable to VariableName
    /// </summary>
    public sealed class VariableStringPropertyViewModel : AbstractPropertyViewModel
    {
        public VariableStringPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
            IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }

        /// <summary>
        /// variable name value
        /// </summary>
        public override object Data
        {
            get
            {
                // An element name, when present, takes priority over the stored container data.
                return ElementName != null ? ElementName : (Value as IValueContainer)?.Data;
            }
            set
            {

                // The current value is cloned and the clone is changed, so previousValue stays
                // intact for the equality check and the undo record.
                var clonedValueContainer = Value.Clone() as IValueContainer;
                clonedValueContainer.Data = value;
                var previousValue = Value;
                var newValue = clonedValueContainer as IPropertyValue;
                // UpdatePropertyAndValue runs even when the new value equals the old one; only the
                // steps below depend on a real change.
                UpdatePropertyAndValue(newValue);
                if (!previousValue.Equals(newValue))
                {
                    // update property
                    Property.Value = newValue;

                    this.UndoRedo(previousValue, newValue,false, true);

                    // Only a property nested under a parent is marked as checked.
                    IsChecked = Property.Parent != null;

                    var fullPropName = ModifiedName(Property);
                    OnPropertyModified(new PropertyChangedEventArgs(fullPropName));
                }

            }
        }

        public Func<string, IEnumerable<object>, IEnumerable<object>> FilterFunction
        {
            get
            {
                // The filter is case-insensitive and matches prefixes of each source's ToString
                // text; for example, the text "tem" keeps "Temp1" but drops "MyTemp". A new
                // delegate is returned on each read.
                return new Func<string, IEnumerable<object>, IEnumerable<object>>((text, sources) =>
                {
                    var varStrings = sources.Select(s => s.ToString());
                    return varStrings.Where(s => s.StartsWith(text, StringComparison.OrdinalIgnoreCase));
                });
            }
        }

        public IEnumerable<object> ItemsSource
        {
            // The names are re-queried from the variable service on every read, so newly added
            // variables appear without any notification.
            get { return TargetService.VariableService.Variables.Select(v => v.Name); }
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // "Data" is always raised after any change, because the getter's result comes from
            // ElementName or Value and has no change event of its own.
            base.OnPropertyChanged("Data");
        }
    }

    public sealed class IngredientOverwriteViewModel : PropertyViewModel
    {
        public IngredientOverwriteViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }

        public override object Data
        {
            get
            {
                var valueContainer = Property.Value as IValueContainer;
                return valueContainer?.Data;
            }
            set
            {
                // Equal values are skipped, and null is ignored entirely, so this setter can never
                // clear the data.
                if (!Equals(Data, value))
                {
                    if (value == null)
                        return;

                    // The flag brackets the whole update so that code reacting to the change can
                    // tell it came from the inspector.
                    isDataChangedFromPropertyInspector = true;
                    var previousValue = PropertyHelper.GetPropertyValue(Data, Type);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type);
                    // Both values are converted to the property's Type before the undo step is
                    // recorded, and the undo step comes before the model and the graphic object
                    // are changed.
                    this.UndoRedo(previousValue, newValue, false, false);
                    UpdatePropertyAndValue(newValue);
                    IsValueChangedFromPropertyInspector = true;
                    GraphicObject.SetPropertyValue(Property, newValue);
                    // Dependent properties are told about the change by full name only after the
                    // graphic object holds the new value.
                    FocusManager?.UpdateUndoStackForDependedProperties?.Invoke(Property.GetFullName());

                    // A nested property reports a "P_" plus parent name change and marks itself
                    // checked, the same naming StructPropertyViewModel uses for its own members. A
                    // top-level property is unchecked and reports its own name.
                    if (Property.Parent != null)
                    {
                        var innerName = "P_" + Property.Parent.Name;
                        OnPropertyModified(new PropertyChangedEventArgs(innerName));
                        IsChecked = true;
                    }
                    else
                    {
                        IsChecked = false;
                        OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                    }
                    isDataChangedFromPropertyInspector = false;
                }
            }
        }

        public override IPropertyValue Value
        {
            get
            {
                return Property.Value;
            }

            set
            {
                // Assigning an equal value does nothing, so dependents are only notified after a
                // real change.
                if (Equals(base.Value, value))
                    return;
                base.Value = value;
                FocusManager?.UpdateUndoStackForDependedProperties?.Invoke(Property.GetFullName());
            }
        }
    }

    public class AlarmGroupLabelViewModel : PropertyViewModel
    {
        public AlarmGroupLabelViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
        }

        /// <summary>
        /// This member hides the base Data with new rather than overriding it, so the filter
        /// applies only when Data is reached through this class's type.
        /// </summary>
        public new object Data
        {
            get { return base.Data; }
            set
            {
                // Null and values whose text is empty are dropped; a value of "" is ignored, but "
                // " is passed to the base.
                if (!string.IsNullOrEmpty(value != null ? value.ToString() : null))
                {
                    base.Data = value;
                }
            }
        }
    }
}
