using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Modules.Variables.ViewModels;
using Bellero.Modules.Variables.VariableUndoableCommands;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using BRASANO.MiviTia.Interfaces.Internal;
using NameValidationHelper = Bellero.DomainLayer.Helpers.NameValidationHelper;

namespace Bellero.Modules.Variables.UserDefinedDataType.ViewModels
{
    /// <summary>
    /// Wrapper class for <see cref="IVariableType"/> .
    /// </summary>
    public sealed class VariableTypeItemViewModel : WeakViewModelBase<IVariableType>, IDisposable
    {
        #region Member Variables

        /// <summary>
        /// Member variables for child view model.
        /// </summary>
        private ObservableCollection<VariableTypeItemViewModel> _children;

        /// <summary>
        /// Event aggregator for prism.
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Undo redo factory.
        /// </summary>
        private IUndoRedoFactory _undoRedoFactory;

        /// <summary>
        /// Variable type service for UDT management.
        /// </summary>
        private IVariableTypeService _variableTypeService;

        /// <summary>
        /// Member variables for button visibility.
        /// </summary>
        private bool _isDetailsButtonVisible;

        /// <summary>
        /// The variable application limit.
        /// </summary>
        private readonly IVariableApplicationLimit _variableApplicationLimit;
        #endregion

        #region To avoid multiple Property Change Registration

        /// <summary>
        /// To avoid multiple Property Change Registration
        /// </summary>
        private bool _isDisposed = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Filter deciding which child variable types get a view model.
        /// </summary>
        private readonly Func<IVariableType, bool> _filter;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableTypeItemViewModel" /> class.
        /// </summary>
        /// <param name="variableType">Type of the variable.</param>
        /// <param name="eventAggregator"><see cref="IEventAggregator"/> event prism instance.</param>
        /// <param name="variableTypeService"><see cref="IVariableTypeService"/> Udt type service instance.</param>
        /// <param name="undoRedoFactory">Undo redo factory.</param>
        /// <param name="variableApplicationLimit">Variable application limit.</param>
        /// <param name="filter">Filter for the child variable types.</param>
        public VariableTypeItemViewModel(
            IVariableType variableType,
            IEventAggregator eventAggregator,
            IVariableTypeService variableTypeService,
            IUndoRedoFactory undoRedoFactory,
            IVariableApplicationLimit variableApplicationLimit,
            Func<IVariableType, bool> filter = null)
            : base(variableType)
        {
            // A null filter means every child type gets a view model, and the same filter is
            // passed down to each nested child.
            _filter = filter ?? (_ => true);
            _variableTypeService = variableTypeService;
            _eventAggregator = eventAggregator;
            _undoRedoFactory = undoRedoFactory;
            _variableApplicationLimit = variableApplicationLimit;

            // Model can be null here, so the properties subscription and the weak handlers below
            // are guarded.
            if (Model != null)
            {
                Model.Properties.PropertyChanged += OnPropertiesPropertyChanged;
            }

            _children = new ObservableCollection<VariableTypeItemViewModel>();
            AddChildren();

            if (Model?.Children != null)
            {
                Model.Children.CollectionChanged += Children_CollectionChanged;
            }

            // Weak handlers keep the model from holding this view model alive if Dispose is never
            // called.
            if (Model != null)
            {
                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(Model, "PropertyChangedCancelEvent", OnCancelPropertyChanged);
                WeakEventManager<IVariableType, EventArgs>.AddHandler(Model, "VariableTypeChanged", OnVariableTypeModified);
            }
        }

        /// <summary>
        /// Called when [error change].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataErrorsChangedEventArgs" /> instance containing the event data.</param>
        public override void OnErrorChanged(object sender, DataErrorsChangedEventArgs e)
        {
            base.OnErrorChanged(sender, e);
            OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Adds the children.
        /// </summary>
        private void AddChildren()
        {
            // Old child view models are disposed before clearing so their model subscriptions are
            // released; otherwise each rebuild would leave handlers attached.
            _children?.ForEach(x => x?.Dispose());

            if (_children != null)
            {
                _children.Clear();

                // children is null.
                if (Model?.Children == null)
                {
                    return;
                }

                // Children are rebuilt in model order, skipping any type the filter rejects.
                foreach (var variableType in Model.Children)
                {
                    if (!_filter(variableType))
                    {
                        continue;
                    }

                    _children.Add(new VariableTypeItemViewModel(
                        variableType,
                        _eventAggregator,
                        _variableTypeService,
                        _undoRedoFactory,
                        _variableApplicationLimit,
                        _filter));

                    // Since this variable have child, make it visible.
                    IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Children the collection changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any collection change, whatever its action, triggers a full rebuild rather than an
            // incremental update.
            AddChildren();
            IsDetailsButtonVisible = _children.Count > 0;
        }

        /// <summary>
        /// Called when [cancel property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedCancelEventArgs"/> instance containing the event data.</param>
        private void OnCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            // Only a Name change can be vetoed; cancelling stops the model from accepting a
            // duplicate sibling or top-level name.
            if (e.Name == NameHelper.PropertyName<IVariableType>(t => t.Name))
            {
                e.Cancel = !IsNameUnique(e.Value as string);
            }
        }

        /// <summary>
        /// Called when [variable type changed].
        /// If there is any changes in the selected variable type, required fields then will be renotified to the UI.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnVariableTypeModified(object sender, EventArgs e)
        {
            var variableType = sender as IVariableType;
            // Types and ElementTypeName are refreshed only when the changed type is a different
            // one from this item, since another type's rename or change alters the selectable
            // list.
            if (variableType != null && Model.FullName != variableType.Name)
            {
                OnPropertyChanged(NameHelper.PropertyName<VariableTypeItemViewModel>(v => v.Types));
                OnPropertyChanged(NameHelper.PropertyName<VariableTypeItemViewModel>(v => v.ElementTypeName));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the array no of elements.
        /// </summary>
        /// <value>
        /// The array no of elements.
        /// </value>
        public string ArrayNoOfElements
        {
            get
            {
                return Model.ArrayNoOfElements;
            }
        }

        /// <summary>
        /// Gets the child collections.
        /// </summary>
        public ObservableCollection<VariableTypeItemViewModel> Children
        {
            get
            {
                return _children;
            }
        }

        /// <summary>
        /// Gets or sets the dimensions.
        /// </summary>
        /// <value>
        /// The dimensions.
        /// </value>
        public string Dimensions
        {
            get
            {
                return Model.Dimensions;
            }

            set
            {
                if (Model.Dimensions != value)
                {
                    // The old value is captured before any change so the undo entry can restore
                    // it.
                    var currentValue = Model.Dimensions;
                    var canChange = true;

                    try
                    {
                        // The progress indicator is turned off in the finally block, so it is
                        // cleared even if a check throws.
                        _eventAggregator.GetEvent<LoadingProgressBar>().Publish(true);

                        // The limit check sees the current Dimensions and the proposed value; if
                        // it fails, the max-limit info is produced and no change is made.
                        canChange = _variableApplicationLimit.CanUpdateDimensions(Name, Dimensions, value);
                        if (!canChange)
                        {
                            _variableApplicationLimit.CreateVariableMaxLimitInfo();
                        }

                        if (!_variableTypeService.CanShowVariableType(Model) && canChange)
                        {
                            canChange = false;
                        }

                        // GetValue returns null for input it cannot use, which rejects the change;
                        // otherwise its result, not the raw text, is stored.
                        var index = Model.GetValue(value);
                        if (index == null)
                        {
                            canChange = false;
                        }

                        if (canChange)
                        {
                            Model.Dimensions = index;

                            // The undo entry records the raw typed value as the new value, which
                            // can differ from the stored normalized one.
                            this.PushPropertyChangedUndoableCommand(NameHelper.PropertyName<VariableTypeItemViewModel>(n => n.Dimensions), currentValue, value, false);

                            // The display text and element count both derive from Dimensions, so
                            // they are re-raised by hand.
                            this.OnPropertyChanged(NameHelper.PropertyName<VariableTypeItemViewModel>(t => t.ElementTypeNameDisplay));
                            this.OnPropertyChanged(NameHelper.PropertyName<VariableTypeItemViewModel>(t => t.ArrayNoOfElements));

                            _eventAggregator.GetEvent<SelectedVariableTypeChanged>().Publish(this);
                            _eventAggregator.GetEvent<UpdateUniverseItemCount>().Publish(null);
                        }
                    }
                    finally
                    {
                        _eventAggregator.GetEvent<LoadingProgressBar>().Publish(false);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        public string ElementTypeName
        {
            get
            {
                return Model.ElementTypeName;
            }

            set
            {
                if (Model.ElementTypeName == value)
                {
                    return;
                }

                try
                {
                    _eventAggregator.GetEvent<LoadingProgressBar>().Publish(true);
                    // A false result here means the new element type would create a circular
                    // reference; the error is shown and nothing changes.
                    if (!_variableTypeService.CheckForCircularDependency(Model, value))
                    {
                        this.ValidateElementTypeName(NameHelper.PropertyName<IVariableType>(n => n.ElementTypeName), value);
                        return;
                    }
                    else
                    {
                        // The undo entry is pushed before the model is changed so it holds the old
                        // element type name.
                        if (_variableApplicationLimit.CanUpdateType(Name, this.ElementTypeName, value))
                        {
                            // Push undo redo action to the stack
                            PushPropertyChangedUndoableCommand(NameHelper.PropertyName<VariableTypeItemViewModel>(m => m.ElementTypeName), Model.ElementTypeName, value, false);
                            Model.SetElementTypeNameValue(value, true);
                        }
                        else
                        {
                            _variableApplicationLimit.CreateVariableMaxLimitInfo();
                            return;
                        }
                    }

                    _eventAggregator.GetEvent<UpdateUniverseItemCount>().Publish(null);
                }
                finally
                {
                    _eventAggregator.GetEvent<LoadingProgressBar>().Publish(false);
                }
            }
        }

        public string ElementTypeNameDisplay
        {
            get
            {
                // Example: an Array with Dimensions "0..9" and element type Int shows as
                // "Array[0..9]:Int".
                return Model.VarTypeName + "[" + Model.Dimensions + "]:" + Model.ElementTypeName;
            }

            // The setter does nothing; it exists only so two-way bindings do not fail.
            set
            {
            }
        }

        /// <summary>
        /// Gets the error for this variable type view model.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the name of the folder name.
        /// </summary>
        /// <value>
        /// The name of the folder.
        /// </value>
        public string FolderName
        {
            get
            {
                // The folder path ends with a dot, which is trimmed for display.
                return _variableTypeService?.GetFullName(Model.FolderId, true).TrimEnd('.');
            }
        }

        /// <summary>
        /// Gets the full name of the .
        /// </summary>
        public string FullName
        {
            get
            {
                // Falls back to the short Name when no qualified name is set yet.
                if (!string.IsNullOrEmpty(Model.FullName))
                {
                    return Model.FullName;
                }
                else
                {
                    return Model.Name;
                }
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is details button visible.
        /// </summary>
        public bool IsDetailsButtonVisible
        {
            get
            {
                return _isDetailsButtonVisible;
            }

            set
            {
                _isDetailsButtonVisible = value;
                OnPropertyChanged(() => IsDetailsButtonVisible);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is dimension enable.
        /// </summary>
        public bool IsDimensionEnable
        {
            get
            {
                return Model.VarTypeName == UdtTypes.Array;
            }
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        public new IVariableType Model
        {
            get
            {
                return base.Model;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return Model.Name;
            }

            set
            {
                // Checks run in order: uniqueness, then name rules, then multi-byte rules; any
                // failure leaves the name unchanged without raising an error.
                if (!IsNameUnique(value))
                {
                    return;
                }

                // A true result from NameValidation rejects the name.
                if (ValidationHelper.NameValidation(value))
                {
                    return;
                }

                if (!string.IsNullOrEmpty(NameValidationHelper.IsValidMultiByteName(value)))
                {
                    return;
                }

                if (Model.Name != value && !string.IsNullOrWhiteSpace(value))
                {
                    PushPropertyChangedUndoableCommand(NameHelper.PropertyName<IVariableType>(m => m.Name), Model.Name, value, false);
                    Model.Name = value;
                    // The qualified name must follow the rename so that later lookups by FullName
                    // match.
                    PrepareFullName(value);
                    // Renaming changes the list of selectable types, so Types is re-raised.
                    OnPropertyChanged(NameHelper.PropertyName<VariableTypeItemViewModel>(m => m.Types));
                }
            }
        }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        public IPropertyObject Parent
        {
            get
            {
                return Model.Parent;
            }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public UdtTypes Type
        {
            get
            {
                return Model.VarTypeName;
            }

            set
            {
                Model.VarTypeName = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [type editable].
        /// </summary>
        public bool TypeEditable
        {
            get
            {
                // Elements and symbols cannot change their kind.
                return (!Type.Equals(UdtTypes.StructureElement) && !Model.IsSymbol);
            }
        }

        /// <summary>
        /// Gets the types.
        /// </summary>
        public ObservableCollection<IVariableTypeItem> Types
        {
            get
            {
                // A new collection is built on every read.
                return VariableHelper.GetAllVariableTypes(_variableTypeService);
            }
        }

        /// <summary>
        /// Gets the undo redo stack.
        /// </summary>
        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                return _undoRedoFactory.GetUndoRedoStack(UndoableModule.Variable, UndoRedoStackType.Local);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        public bool IsVisible { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Check whether the variable has uniqueness.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns><c>true</c> if unique.</returns>
        private bool IsNameUnique(string name)
        {
            // Check if name is already exist.
            if (_variableTypeService != null)
            {
                var parent = Model.Parent as IVariableType;
                if (parent != null)
                {
                    // Under a parent type, the name must differ from every sibling, compared
                    // case-sensitively in the current culture; the item's own current name counts
                    // as a clash.
                    return !parent.Children.Any(po => po.Name.Equals(name, StringComparison.CurrentCulture));
                }
                else if (_variableTypeService.GetVariableTypeByName(name) == null)
                {
                    return true;
                }
            }

            // Without a service, every name is treated as not unique.
            return false;
        }

        /// <summary>
        /// Prepares the full name.
        /// </summary>
        private void PrepareFullName(string value)
        {
            if (FullName == null)
            {
                FullName = value;
            }
            else
            {
                var index = FullName.LastIndexOf('.');
                // Example: FullName "A.B.Old" renamed to "New" gives "A.B.New". Replace swaps
                // every occurrence of the last segment, so a prefix containing the same text also
                // changes.
                FullName = index < 0 ? value : FullName.Replace(FullName.Substring(index + 1), value);
            }
        }

        /// <summary>
        /// Validates the name of the element type.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        /// <returns>List of <see cref="ErrorIdentifier"/>.</returns>
        private List<ErrorIdentifier> ValidateElementTypeName(string propertyName, string value)
        {
            // The error is reported through the service so it appears in the error views; the
            // returned list is not used by the caller.
            List<ErrorIdentifier> identifies = new List<ErrorIdentifier>();
            identifies.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_CROSS_REFERENCE", propertyName, value));
            _variableTypeService.ShowErrors(Model, identifies);

            return identifies;
        }
        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// To release all the resources
        /// </summary>
        public void Dispose()
        {
            // Handlers are removed before children are disposed and references are nulled; after
            // Dispose, _children is null and Children returns null.
            if (Model != null)
            {
                if (Model?.Properties != null)
                {
                    Model.Properties.PropertyChanged -= OnPropertiesPropertyChanged;
                }

                if (Model?.Children != null)
                {
                    Model.Children.CollectionChanged -= Children_CollectionChanged;
                }
            }

            if (_children != null)
            {
                _children?.ForEach(x => x.Dispose());
                _children = null;
            }

            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(Model, "PropertyChangedCancelEvent", OnCancelPropertyChanged);
            WeakEventManager<IVariableType, EventArgs>.RemoveHandler(Model, "VariableTypeChanged", OnVariableTypeModified);

            CleanUp();
            _variableTypeService = null;
            _eventAggregator = null;
            _undoRedoFactory = null;

            // Late property notifications already queued check this flag and are ignored.
            _isDisposed = true;
        }
        #endregion

        #region IPropertyChangeNotifier Implementations

        /// <summary>
        /// Called when [properties property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        public void OnPropertiesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events can still arrive after Dispose, so this guard prevents use of the cleared
            // aggregator.
            if (_isDisposed)
            {
                return;
            }

            var args = e as PropertyChangedWithNameEventArgs;
            if (args != null)
            {
                // ActualPropertyName is what is raised locally, while the published event carries
                // args.PropertyName.
                string propertyName = args.ActualPropertyName;
                OnPropertyChanged(propertyName);

                if (propertyName == NameHelper.PropertyName<VariableTypeItemViewModel>(n => n.Dimensions))
                {
                    OnPropertyChanged(NameHelper.PropertyName<VariableTypeItemViewModel>(n => n.ArrayNoOfElements));
                }

                _eventAggregator?.GetEvent<UdtItemPropertyChanged>().Publish(new DataGridItemPropertyChangeEventArgs(this, args.PropertyName));
            }
        }
        #endregion

        /// <summary>
        /// Replaces the <see cref="IVariableType"/> instance with new instance for this view model.
        /// </summary>
        /// <param name="variableType">Type of the variable.</param>
        public void ReplaceWithNewModelInstance(IVariableType variableType)
        {
            if (Model != null)
            {
                Model.Properties.PropertyChanged -= OnPropertiesPropertyChanged;
                if (Model?.Children != null)
                {
                    Model.Children.CollectionChanged -= Children_CollectionChanged;
                }

                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(Model, "PropertyChangedCancelEvent", OnCancelPropertyChanged);
                WeakEventManager<IVariableType, EventArgs>.RemoveHandler(Model, "VariableTypeChanged", OnVariableTypeModified);

                // Model is cleared first so the old instance is detached before the new one is
                // assigned; the children are not rebuilt for the new model.
                base.Model = null;
            }

            base.Model = variableType;
            if (variableType != null)
            {
                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(variableType, "PropertyChangedCancelEvent", OnCancelPropertyChanged);
                WeakEventManager<IVariableType, EventArgs>.AddHandler(variableType, "VariableTypeChanged", OnVariableTypeModified);
            }

            SubscribePropertyChange();
        }

        /// <summary>
        /// Subscribes the property change.
        /// </summary>
        public void SubscribePropertyChange()
        {
            // Remove existing property change subscriptions.
            if (Model != null)
            {
                // Removing before adding keeps repeated calls from attaching a handler twice.
                if (Model?.Properties != null)
                {
                    Model.Properties.PropertyChanged -= OnPropertiesPropertyChanged;
                }

                if (Model?.Children != null)
                {
                    Model.Children.CollectionChanged -= Children_CollectionChanged;
                }

                // Add new subscriptions
                if (Model?.Properties != null)
                {
                    Model.Properties.PropertyChanged += OnPropertiesPropertyChanged;
                }

                if (Model?.Children != null)
                {
                    Model.Children.CollectionChanged += Children_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Pushes the <see cref="UdtUndoableCommand"/> to stack.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="isUnderPropertyCollection">if set to <c>true</c> [is under property collection].</param>
        /// <param name="isOnlyViewModelChange">if set to <c>true</c> [is only view model change].</param>
        /// <param name="viewModelPropertyName">Name of the view model property.</param>
        private void PushPropertyChangedUndoableCommand(string propertyName, object oldValue, object newValue, bool isUnderPropertyCollection = true, bool isOnlyViewModelChange = false, [CallerMemberName] string viewModelPropertyName = null)
        {
            if (Model != null)
            {
                UdtUndoableCommand udtUndoableCommand = null;
                // The command identifies the type by Id, not by reference, so undo still works
                // after the model instance is replaced.
                var command = new UdtUndoableCommandArgs(UndoableAction.Modify, _variableTypeService, new List<int> { Model.Id }, Model.VarTypeName);

                command.PropertyName = propertyName;
                command.OldValue = oldValue.GetValueData();
                command.NewValue = newValue.GetValueData();

                command.IsUnderPropertyCollection = isUnderPropertyCollection;
                command.ViewModelPropertyName = viewModelPropertyName;
                command.IsOnlyViewModelChange = isOnlyViewModelChange;
                udtUndoableCommand = new UdtUndoableCommand(command);

                // Callers push before or without waiting on the model change, so the entry holds
                // the pre-change value.
                UndoRedoStack.Push(udtUndoableCommand, false, false);
            }
        }
    }
}
