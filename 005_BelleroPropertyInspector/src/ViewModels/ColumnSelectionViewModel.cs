namespace Bellero.PropertyInspector.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.PropertyMarker;
    using Bellero.DomainLayer.Models.ScreenDesign.Properties;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.DomainLayer.Services.Binding;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Helpers;
    using Bellero.PropertyInspector.Defines;
    using Bellero.PropertyInspector.UndoRedo;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;
    using IProperty = Bellero.SharedInterfaces.Interfaces.IProperty;
    using IPropertyValue = Bellero.SharedInterfaces.Interfaces.IPropertyValue;

    /// <summary>
    /// ViewModel class of the Custom Properties Editor.
    /// </summary>
    public sealed class ColumnSelectionViewModel : StructListPropertyViewModel, IPropertyViewModelCollection
    {
        #region Fields

        /// <summary>
        /// Field for Graphic Object
        /// </summary>
        private readonly IPropertyObject graphicObject;

        private readonly IUnityContainer _unityContainer;

        private System.Collections.ObjectModel.ObservableCollection<AbstractPropertyViewModel> items;

        /// <summary>
        /// Stores the current list of IPropertyCollectionValue
        /// </summary>
        private IEnumerable<IPropertyCollectionValue> graphicObjectCurrentContents;

        /// <summary>
        /// Determines if collection editor should be enabled
        /// </summary>
        private bool isBindingChildren;

        /// <summary>
        /// Stores if select all button checked status.
        /// </summary>
        private bool? isSelectAll;

        /// <summary>
        /// Stores boolean value to call respective method(Undo/Redo or Casher UnCasher) 
        /// </summary>
        private bool isUndoRedo;

        /// <summary>
        /// Indicates whether the model is being updated from the view model.
        /// </summary>
        private bool updateFromViewModelToModel;

        #endregion

        #region Constructors/Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnSelectionViewModel"/> class.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="undoGroup">Holds the undo/redo undoGroup commands.</param>
        /// <param name="graphicObj">Holds the reference to graphic object.</param>
        /// <param name="focusManager">Focus manager.</param>
        /// <param name="factoryAggregator">Holds the factories which used for factory model.</param> 
        /// <param name="targetService">targetService.</param>
        /// <param name="propertyMarkerContainer">Holds the view model markers which indicate the view model type.</param>
        /// <param name="unityContainer">Unity container reference.</param>
        public ColumnSelectionViewModel(
                            IProperty property,
                            IUndoRedoGroup undoGroup,
                            IPropertyObject graphicObj,
                            IScreenFocusManager focusManager,
                            IFactoryAggregator factoryAggregator,
                            ITargetService targetService,
                            IPropertyMarkerContainer propertyMarkerContainer,
                            IUnityContainer unityContainer)
            : base(
                property,
                undoGroup,
                graphicObj,
                focusManager,
                factoryAggregator,
                targetService,
                propertyMarkerContainer,
                unityContainer)
        {
            _unityContainer = unityContainer;
            graphicObject = graphicObj;
            items = new System.Collections.ObjectModel.ObservableCollection<AbstractPropertyViewModel>();
            SelectAllCheckedCommand = new DelegateCommand<object>(this.SelectedAllCheckedUnChecked);
            SelectAllUncheckedCommand = new DelegateCommand<object>(this.SelectedAllCheckedUnChecked);
            // Items are built and hooked only when a property is given.
            if (property != null)
            {
                this.BuildItems();
                this.items.AttachPropertyChanged(this.OnMemberPropertyChanged);
            }

            // This needs this.Property and its Children to be non-null.
            if (property != null)
            {
                this.UpdateBindingState();
            }

            // The item of CustomPropertyViewModel has not an active property entry.
            this.IsFavoriteEnabled = false;
        }
        #endregion Constructors
        /// <summary>
        /// Gets or sets if this class should bind to children/members
        /// </summary>
        public override bool IsBindingChildren
        {
            get
            {
                return this.isBindingChildren;
            }

            set
            {
                this.SetProperty(ref this.isBindingChildren, value);
            }
        }

        /// <summary>
        /// Gets or sets Is Select All check box status
        /// </summary>
        public bool? IsSelectAll
        {
            get
            {
                return this.isSelectAll;
            }

            set
            {
                // A false arriving while the box is indeterminate (null) is turned into true, so
                // clicking a partly selected Select All box selects everything instead of clearing
                // it. A false arriving while the box is true is stored as given.
                if (value == false && !this.isSelectAll.HasValue)
                {
                    value = true;
                }

                this.SetProperty(ref this.isSelectAll, value);
            }
        }

        /// <summary>
        /// Gets a command that handles the checking of the Select All check box.
        /// </summary>
        public DelegateCommand<object> SelectAllCheckedCommand { get; private set; }

        /// <summary>
        /// Gets a command that handles the unchecking of the Select All check box.
        /// </summary>
        public DelegateCommand<object> SelectAllUncheckedCommand { get; private set; }

        /// <summary>
        /// Gets the value of this Property
        /// </summary>
        public override IPropertyValue Value
        {
            get
            {
                return this.Property.Value;
            }

            set
            {
                if (!Equals(this.Property.Value, value))
                {
                    // When the focus manager offers an undo stack callback it records the change.
                    // Otherwise a command is pushed onto the local undo group.
                    if (FocusManager?.UpdateUndoStack != null)
                    {
                        this.FocusManager?.UpdateUndoStack(this.GraphicObject, this.Property?.GetFullName(), this.Property.Value, value);
                    }
                    else
                    {
                        this.UndoGroup.Push(new CommonUpdatePropertyCommand(this.GraphicObject, this.Property, this.Property.GetFullName(), this.Property.Value.GetValueData(), value.GetValueData(), this.FocusManager), false, true);
                    }

                    // The undo entry is recorded before the model is changed, so it still sees the
                    // old value.
                    this.Property.Value = value;
                    this.OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
                }
            }
        }

        /// <summary>
        /// Select All Checked method.
        /// </summary>
        /// <param name="contentsList">Input contentList.</param>
        /// <param name="isCallFromUndoRedo">Bool value to call respective method.</param>
        public void SelectAllChecked(IEnumerable<IPropertyCollectionValue> contentsList, bool isCallFromUndoRedo = false)
        {
            // When the column property already holds as many entries as the control offers, every
            // column is selected, so nothing is changed and no undo entry is pushed. Two null
            // lists also count as equal and return here.
            if (contentsList?.Count() == this.graphicObjectCurrentContents?.Count())
            {
                return;
            }

            // ToList copies the selection as it is now, so the undo entry keeps the state from
            // before the flags below are set.
            IList<IPropertyCollectionValue> oldValue = contentsList?.ToList();
            foreach (var columnItem in this.Items)
            {
                if (columnItem is StructPropertyViewModel propVM)
                {
                    var childrenList = propVM.Children?.ToList();
                    if (childrenList != null && childrenList.Any())
                    {
                        if (childrenList[0].Value is BoolValue boolCheck)
                        {
                            boolCheck.Value = true;
                            boolCheck.Data = true;
                        }
                    }
                }
            }

            // This is a second copy, taken after the flags are set, and it serves as the redo
            // state.
            IList<IPropertyCollectionValue> newValue = contentsList?.ToList();
            // Calls that come from undo or redo pass true here, so replaying an action never
            // pushes another entry onto the undo stack.
            if (!isCallFromUndoRedo)
            {
                var command = new ColumnSelectionUndoableCommand(new ColumnSelectionUndoableCommandArgs(UndoableActionColumnSelection.SelectAll, this, oldValue, newValue));
                this.UndoGroup.Push(command, false, true);
            }
        }

        /// <summary>
        /// Select All Method Undo/Redo
        /// </summary>
        /// <param name="contentsList">Input contentList.</param>
        /// <param name="isCallFromUndoRedo">Bool value to call respective method.</param>
        public void SelectAllUnchecked(IEnumerable<IPropertyCollectionValue> contentsList, bool isCallFromUndoRedo = false)
        {
            // When the selected count is exactly one less than the number of offered columns, this
            // returns without change or undo entry. For example, with 8 offered columns and 7
            // selected, the call does nothing.
            if (contentsList?.Count() == this.graphicObjectCurrentContents?.Count() - 1)
            {
                return;
            }

            IList<IPropertyCollectionValue> oldValue = contentsList?.ToList();
            foreach (var columnItem in this.Items)
            {
                if (columnItem is StructPropertyViewModel propVM)
                {
                    if (propVM.Name?.ToLower(CultureInfo.InvariantCulture) == ColumnSelectionConstants.Date || propVM.Name?.ToLower(CultureInfo.InvariantCulture) == ColumnSelectionConstants.Name)
                    {
                        continue;
                    }

                    var childrenList = propVM.Children?.ToList();
                    if (childrenList != null && childrenList.Any())
                    {
                        if (childrenList[0].Value is BoolValue boolCheck)
                        {
                            boolCheck.Value = false;
                            boolCheck.Data = false;
                        }
                    }
                }
            }

            IList<IPropertyCollectionValue> newValue = contentsList?.ToList();
            if (!isCallFromUndoRedo)
            {
                // Setting this flag makes the next UndoSelectAllMethod call return at once and
                // clear the flag, so that call is consumed without restoring anything.
                this.isUndoRedo = true;
                var command = new ColumnSelectionUndoableCommand(new ColumnSelectionUndoableCommandArgs(UndoableActionColumnSelection.UnSelectAll, this, oldValue, newValue));
                this.UndoGroup.Push(command, false, true);
            }
        }

        /// <summary>
        /// Select All Method Undo/Redo
        /// </summary>
        /// <param name="oldValue">Input oldContentList.</param>
        public void UndoSelectAllMethod(IList<IPropertyCollectionValue> oldValue)
        {
            if (this.isUndoRedo)
            {
                this.isUndoRedo = false;
                return;
            }
            var propertyValue = this.Property?.Value as ListValue;
            var newValue = propertyValue?.Contents;
            // First every column is cleared, with isCallFromUndoRedo true so no undo entry is
            // created. Then only the columns named in oldValue are checked again.
            this.SelectAllUnchecked(newValue, true);
            newValue = oldValue.ToList();
            var isDateItem = false;
            foreach (var columnItem in this.Items)
            {
                bool isSelected = false;
                foreach (var item in newValue)
                {
                    // CreateProperty is called without the custom flag, so the name comes from the
                    // stored layout (index 2) and can be compared with the item names.
                    var it = this.CreateProperty(item);
                    if (it?.Name?.ToLower(CultureInfo.InvariantCulture) == "date")
                    {
                        isDateItem = true;
                    }

                    if (it?.Name == columnItem?.Name)
                    {
                        isSelected = true;
                    }
                }

                if (columnItem?.Children?.ToList() is List<IProperty> childrenList && childrenList.Any())
                {
                    if (childrenList[0].Value is BoolValue boolCheck)
                    {
                        if (isSelected)
                        {
                            boolCheck.Value = true;
                            boolCheck.Data = true;
                        }
                        else
                        {
                            boolCheck.Value = false;
                            boolCheck.Data = false;
                        }
                    }
                }
            }

            // If the restored list contains a column named "date", the first item in Items is
            // checked again, whatever is in oldValue.
            if (isDateItem)
            {
                if (this.Items[0].Children?.ToList() is List<IProperty> childrenList && childrenList.Any())
                {
                    if (childrenList[0].Value is BoolValue boolCheck)
                    {
                        boolCheck.Value = true;
                        boolCheck.Data = true;
                    }
                }
            }
        }

        /// <summary>
        /// UN-Select All Method Undo/Redo
        /// </summary>
        /// <param name="oldValue">Input oldContentList.</param>
        public void UndoUnselectAllMethod(IList<IPropertyCollectionValue> oldValue)
        {
            // The result is thrown away, and this method checks every column no matter what
            // oldValue holds.
            _ = (this.Property?.Value as ListValue)?.Contents;
            var oldContentsVal = oldValue.ToList();
            foreach (var columnItem in this.Items)
            {
                if (columnItem?.Children?.ToList() is List<IProperty> childrenList && childrenList.Any())
                {
                    if (childrenList[0].Value is BoolValue boolCheck)
                    {
                        boolCheck.Value = true;
                        boolCheck.Data = true;
                    }
                }
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Call the base class implementation.
            base.Dispose(disposing);

            // Dispose managed resources.
            if (!disposing)
            {
                return;
            }

            // After the first disposal items is null, so later calls return here.
            if (this.items == null)
            {
                return;
            }

            this.items.DetachPropertyChanged(this.OnMemberPropertyChanged);

            // Items are disposed only after the handler is detached, so disposing them cannot
            // trigger a write back to the property.
            foreach (IDisposable disposableItem in this.items.OfType<IDisposable>())
            {
                disposableItem.Dispose();
            }

            this.items = null;
        }

        /// <summary>
        /// Is called when this value view model updates itself.
        /// It updates the contents of this based on the model.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The property that has been changed.</param>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateItems();
            this.UpdateBindingState();
            this.RaiseBaseOnPropertyChanged(sender, e);
        }

        /// <summary>
        /// Adding and removing the Children properties of CustomItemViewModel IsEnabled Property Changed Event.
        /// </summary>
        /// <param name="isEnableChecked">Input isEnableChecked bool value.</param>
        /// <param name="propVM">Input Struct PropertyViewModel.</param>
        /// <param name="contentsList">Input List contents of IPropertyCollectionValue.</param>
        /// <param name="child">Input List contents if IProperty.</param>
        private void AddRemoveProperties(bool? isEnableChecked, StructPropertyViewModel propVM, IEnumerable<IPropertyCollectionValue> contentsList, List<IProperty> child)
        {
            // Removing case
            if (isEnableChecked == false)
            {
                if (propVM != null && contentsList != null && contentsList.Any())
                {
                    foreach (var column in contentsList)
                    {
                        var prop = this.CreateProperty(column);
                        if (prop != null && prop.Name == propVM.Name)
                        {
                            this.CheckDefaultColumn(propVM, contentsList);
                            this.CheckSelectAll();
                        }
                    }
                }
            }

            // Adding case
            else if (isEnableChecked == true)
            {
                if (propVM != null && contentsList != null)
                {
                    this.CheckSelectAll();
                }
            }
        }

        /// <summary>
        /// Builds all items based on the known parameters.
        /// </summary>
        private void BuildItems()
        {
            this.items.DetachPropertyChanged(this.OnMemberPropertyChanged);
            this.items.Clear();
            // Items are built from a clone of the control's default Columns property, which lists
            // all offered columns. The current selection is read separately from this.Property.
            var propContent = this.graphicObject?.Properties?.Defaults.FirstOrDefault(s => s.Name == ColumnSelectionConstants.Columns)?.Clone();
            if (propContent != null)
            {
                if (propContent.Value is ListValue propertyValue)
                {
                    this.graphicObjectCurrentContents = propertyValue.Contents;
                    AbstractPropertyViewModel customPropertyViewModel = null;
                    foreach (var item in this.graphicObjectCurrentContents)
                    {
                        // Passing true puts an IsEnabled bool at index 0 of each item. From here
                        // on, every child index is one higher than in the stored column.
                        var property = this.CreateProperty(item, true);
                        customPropertyViewModel = this.BuildChildItems(property, this.UndoGroup, this.GraphicObject, this.FocusManager, this.Factories, this.TargetService, this.PropertyMarkerContainer, this._unityContainer);
                        customPropertyViewModel.ParentViewModel = this;
                        var propertyContetnsList = (this.Property?.Value as ListValue)?.Contents;
                        // This is true when the column appears in the current property value. It
                        // sets the item's starting checkbox state and copies the stored child
                        // values into the item.
                        bool status = this.UpdateColumnsFromPropertyList(propertyContetnsList, customPropertyViewModel);
                        var childrenList = customPropertyViewModel?.Children?.ToList();
                        if (childrenList != null && childrenList.Any())
                        {
                            if (childrenList[0].Value is BoolValue isEnabled)
                            {
                                if (status)
                                {
                                    isEnabled.Value = true;
                                    isEnabled.Data = true;
                                }
                                else
                                {
                                    isEnabled.Value = false;
                                    isEnabled.Data = false;
                                }
                            }
                        }

                        // Unsubscribing before subscribing keeps exactly one handler on each item
                        // if the same view model is ever added again.
                        customPropertyViewModel.PropertyChanged -= this.CustomPropertyViewModel_PropertyChanged;
                        customPropertyViewModel.PropertyChanged += this.CustomPropertyViewModel_PropertyChanged;
                        this.items.Add(customPropertyViewModel);
                    }
                }

                // The Select All state is set once, after every item has its checkbox state.
                this.CheckSelectAll();
            }
        }

        /// <summary>
        /// Checks Default Columns Date and Name. If there are any, Is Enabled property is made true.
        /// </summary>
        /// <param name="propVM">Input PropertyViewMode.</param>
        /// <param name="contentsList">Input contentList.</param>
        /// <returns>The bool value of condition.</returns>
        private bool CheckDefaultColumn(StructPropertyViewModel propVM, IEnumerable<IPropertyCollectionValue> contentsList)
        {
            bool status = false;
            if (propVM?.Name?.ToLower(CultureInfo.InvariantCulture) == ColumnSelectionConstants.Date || propVM?.Name?.ToLower(CultureInfo.InvariantCulture) == ColumnSelectionConstants.Name)
            {
                // When only one column is still selected, the mandatory Date and Name columns are
                // forced back on. The loop stops at the first item that SetChildValue reports as
                // mandatory.
                if (contentsList != null && contentsList.Count() == 1)
                {
                    foreach (var item in this.Items)
                    {
                        bool returnval = this.SetChildValue(item);
                        if (returnval)
                        {
                            break;
                        }
                    }

                    return status = true;
                }
            }

            if (propVM?.Name?.ToLower(CultureInfo.InvariantCulture) != ColumnSelectionConstants.Date || propVM?.Name?.ToLower(CultureInfo.InvariantCulture) != ColumnSelectionConstants.Name)
            {
                if (contentsList != null && contentsList.Count() == 1)
                {
                    foreach (var item in this.Items)
                    {
                        bool returnval = this.SetChildValue(item);
                        if (returnval)
                        {
                            break;
                        }
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Based on the selection the Select All Checkbox status is made true or null.
        /// </summary>
        private void CheckSelectAll()
        {
            var currentCont = (this.Property?.Value as ListValue)?.Contents;
            // Equal counts mean all columns are chosen. Anything else gives null (indeterminate),
            // so this method never sets false.
            if (currentCont?.Count() == this.graphicObjectCurrentContents?.Count())
            {
                this.IsSelectAll = true;
            }
            else
            {
                this.IsSelectAll = null;
            }
        }

        /// <summary>
        /// Creating the IPropertyCore of IsEnabled bool check box which sits under all properties child properties.
        /// </summary>
        /// <param name="property">Input IProperty type.</param>
        /// <returns>Returns IProperty type.</returns>
        private IProperty CreateBoolProperty(IProperty property)
        {
            // The collection is not used. The returned property always starts as true, which is
            // the checked state.
            var customItems = new PropertyCollectionCore(false);
            var isEnabledValue = new BoolValue(true);
            IProperty contentProp = new Property(ColumnSelectionConstants.IsEnabled)
            {
                Type = ColumnSelectionConstants.Bool,
                Value = isEnabledValue,
                IsDefault = true,
                Parent = property
            };

            return contentProp;
        }

        /// <summary>
        /// Creates Struct property which represents columns.
        /// </summary>
        /// <param name="value">IPropertyValue of the column.</param>
        /// <param name="isCustomProperty">isCustomProperty</param>
        /// <returns>Property which reporesents columns.</returns>
        private IProperty CreateProperty(IPropertyValue value, bool isCustomProperty = false)
        {
            string name = string.Empty;
            PropertyCollectionCore data = value as PropertyCollectionCore;
            if (isCustomProperty)
            {
                var prop = data?.ToList();
                // The flag is added with a null parent; the parent is set at the loop below once
                // the wrapping struct exists.
                prop?.Insert(0, this.CreateBoolProperty(null));
                data = new PropertyCollectionCore(prop);
            }

            List<IProperty> child = data?.Children?.ToList();
            if (child != null && child.Any())
            {
                if (isCustomProperty)
                {
                    // With the IsEnabled flag inserted at index 0, the column name sits at index 3
                    // instead of 2. A shorter child list would make this index throw.
                    name = (child[3].Value as StringValue)?.Data as string;
                }
                else
                {
                    name = (child[2].Value as StringValue)?.Data as string;
                }
            }

            // The name stays empty when the value is not a PropertyCollectionCore or has no
            // children.
            Property prp = new Property(name) { Type = "Struct", Value = data, Parent = this.Property };
            // Each child is re-parented to the new struct, including the IsEnabled flag that was
            // created without a parent.
            foreach (var structChild in (IEnumerable<IProperty>)prp.Value)
            {
                structChild.Parent = prp;
            }

            return prp;
        }

        /// <summary>
        /// Event Changed event Handler for custom IItemPropertyViewModel.
        /// </summary>
        /// <param name="sender">Input sender object.</param>
        /// <param name="e">Input event arguments.</param>
        private void CustomPropertyViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            StructPropertyViewModel propVM = sender as StructPropertyViewModel;
            if (propVM != null)
            {
                // Changes to any member other than IsEnabled are ignored. A sender that is not a
                // StructPropertyViewModel falls through, gets no children and does nothing.
                if (propVM.ActualPropertyName?.ToLower(CultureInfo.InvariantCulture)
                        .Contains(ColumnSelectionConstants.IsEnabled.ToLower(CultureInfo.InvariantCulture)) == false)
                {
                    return;
                }
            }

            List<IProperty> child = propVM?.Children?.ToList();
            if (child != null && child.Any())
            {
                // A missing or non-bool flag gives null, and AddRemoveProperties ignores null.
                bool? isEnableChecked = (child[0].Value as BoolValue)?.Data as bool?;
                IEnumerable<IPropertyCollectionValue> contentsList = (this.Property?.Value as ListValue)?.Contents;
                this.AddRemoveProperties(isEnableChecked, propVM, contentsList, child);
            }
        }

        /// <summary>
        /// On Property Change event.
        /// </summary>
        /// <param name="sender">Input object sender.</param>
        /// <param name="e">Input PropertyChangedEventArgs.</param> 
        private void OnMemberPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property value is rebuilt from scratch from every checked item, so any change to
            // a member rewrites the whole column list.
            List<IPropertyCollectionValue> lstvalue = new List<IPropertyCollectionValue>();
            foreach (AbstractPropertyViewModel item in this.items)
            {
                var checkItems = item?.Children?.ToList();
                if (checkItems != null && checkItems.Count > 0)
                {
                    var isCheck = (checkItems[0].Value as BoolValue)?.Data as bool?;
                    if (isCheck == true)
                    {
                        // The copy is made so that removing the IsEnabled flag at index 0 leaves
                        // the item's own children untouched, and the written column keeps the
                        // stored layout without that flag.
                        var itemsCopy = new PropertyCollectionCore(checkItems).ToList();
                        itemsCopy.RemoveAt(0);
                        PropertyCollectionCore propertyCollectionCore = new PropertyCollectionCore(itemsCopy);
                        lstvalue.Add(propertyCollectionCore);
                    }
                }
            }

            var columnValue = new ListValue(lstvalue);
            // The flag makes UpdateItems return early while this write raises its change
            // notification, so the items are not re-hooked during their own update.
            this.updateFromViewModelToModel = true;
            this.Property.Value = columnValue;
            this.updateFromViewModelToModel = false;
            this.OnPropertyChanged(() => this.Items);
        }

        /// <summary>
        /// SelectAllChecked and UnChecked method.
        /// </summary>
        /// <param name="obj">Input object of checks.</param>
        private void SelectedAllCheckedUnChecked(object obj)
        {
            var newValue = (this.Property?.Value as ListValue)?.Contents;
            string item = obj as string;
            // "1" from the view means checked and "0" means unchecked. Any other parameter does
            // nothing.
            if (!string.IsNullOrEmpty(item) && item == "1")
            {
                this.SelectAllChecked(newValue);
            }
            else if (!string.IsNullOrEmpty(item) && item == "0")
            {
                this.SelectAllUnchecked(newValue);
            }
        }

        /// <summary>
        /// Sets Child value for mendatory items.
        /// </summary>
        /// <param name="columnItem">Input AbstractPropertyViewModel.</param>
        /// <returns>The bool value of condition.</returns>
        private bool SetChildValue(AbstractPropertyViewModel columnItem)
        {
            bool status = false;
            if (columnItem is StructPropertyViewModel propVM)
            {
                // Only Date and Name count as mandatory. Returning true tells the caller a
                // mandatory item was found, and the caller then stops its loop.
                if (propVM?.Name?.ToLower(CultureInfo.InvariantCulture) == ColumnSelectionConstants.Date || propVM?.Name?.ToLower(CultureInfo.InvariantCulture) == ColumnSelectionConstants.Name)
                {
                    var childrenList = propVM.Children?.ToList();
                    if (childrenList != null && childrenList.Any())
                    {
                        if (childrenList[0].Value is BoolValue boolCheck)
                        {
                            boolCheck.Value = true;
                            boolCheck.Data = true;
                        }
                    }

                    status = true;
                }
            }

            return status;
        }

        /// <summary>
        /// Updates the binding state.
        /// </summary>
        private void UpdateBindingState()
        {
            // The editor counts as bound to children when any child property is data bound. Those
            // bound children are then synchronized with the target service.
            this.IsBindingChildren = this.Property.Children.OfType<IBindableProperty>().Any(p => p.IsDataBound);

            this.Property.Children.OfType<IBindableProperty>().Where(p => p.IsDataBound).ForEach(p => p.Synchronize(this.TargetService, this.Root));
        }

        /// <summary>
        /// Updates the columns from property list if modal change from other screen.
        /// </summary>
        /// <param name="propContentList">Content list of current property.</param>
        /// <param name="customPropertyViewModel">Input StructPropertyViewModel.</param>
        /// <returns>Returns true if value changs.</returns>
        private bool UpdateColumnsFromPropertyList(IEnumerable<IPropertyCollectionValue> propContentList, AbstractPropertyViewModel customPropertyViewModel)
        {
            bool status = false;
            if (propContentList == null)
            {
                return status;
            }

            foreach (var item in propContentList)
            {
                if (this.CreateProperty(item).Name == customPropertyViewModel.Name)
                {
                    var customItemsChild = customPropertyViewModel?.Children?.ToList();
                    var itemChild = item?.Children?.ToList();
                    // Stored values are copied only when the item has more children than the
                    // stored column, which is expected because of the extra IsEnabled flag. Child
                    // i goes to slot i + 1.
                    if (customItemsChild != null && itemChild != null && customItemsChild.Count > itemChild.Count)
                    {
                        for (int i = 0; i < itemChild.Count; i++)
                        {
                            customItemsChild[i + 1].Value = itemChild[i].Value;
                        }
                    }

                    // The column is reported as selected even when no values were copied.
                    status = true;
                    break;
                }
            }

            return status;
        }

        /// <summary>
        /// On update item on collection changed.
        /// </summary>
        private void UpdateItems()
        {
            if (this.updateFromViewModelToModel)
            {
                return;
            }

            // Detaching before attaching keeps exactly one OnMemberPropertyChanged handler on the
            // items.
            this.items.DetachPropertyChanged(this.OnMemberPropertyChanged);
            this.items.AttachPropertyChanged(this.OnMemberPropertyChanged);
            this.OnPropertyChanged(() => this.Items);
        }
    }
}
