using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Attributes;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.ConditionExecutors;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Modules.Variables.Helper;
using Bellero.Modules.Variables.VariableUndoableCommands;
using Bellero.PropertyInspector.Events;
using Bellero.PropertyInspector.ViewModels;
using Bellero.PropertyInspector.ViewModels.DeviceAddress;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using NameValidationHelper = Bellero.DomainLayer.Helpers.NameValidationHelper;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// VariableItemViewModel
    /// </summary>
    public sealed class VariableItemViewModel : WeakViewModelBase<IVariable>, IDisposable
    {
        #region Fields

        private const string INTERNAL = "Internal";

        private static IDriverService _driverService;
        private static ITargetService _targetService;
        private static IVariableTypeService _variableTypeService;
        private static IDeviceInfo mDeviceInfo;
        private static IVariableConditionExecutor mVariabelConditionExecutor;

        private readonly Func<IVariable, bool> _filter;
        private readonly IUnityContainer mUnityContainer;
        private ObservableCollection<VariableItemViewModel> _children;
        private IScreenFocusManager _FocusManager;
        private bool _isDetailsButtonVisible;
        private bool _isDeviceAddressEnabled;
        private bool _isSymbolFolder;
        private ObservableCollection<AbstractPropertyViewModel> _selectedVariableDeviceAddressProperties;
        private DeviceAddressPropertyViewModel deviceAdressPropVm;
        private IEventAggregator eventAggregator;
        private string highlightProperty;
        private IUndoRedoStack mUndoRedoStack;
        private IVariableService mVariableService;
        private List<string> sources;
        private bool upperLowerEditable;
        private IVariableApplicationLimit variableApplicationLimit;

        #endregion

        #region Constructors

        public VariableItemViewModel(IVariable variable, IEventAggregator eventAggregator, IUndoRedoStack undoRedoStack, IVariableService variableService, IScreenFocusManager focusManager, Func<IVariable, bool> filter = null) : base(variable)
        {
            // With no filter given, every child variable is shown.
            _filter = filter ?? (_ => true);
            mUnityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;

            // The five services are static and shared by all instances; they are resolved only
            // when any of them is missing, and then all five are resolved together.
            if (mDeviceInfo == null || mVariabelConditionExecutor == null || _targetService == null || _driverService == null || _variableTypeService == null)
            {
                mDeviceInfo = mUnityContainer?.Resolve<IDeviceInfo>();
                mVariabelConditionExecutor = mUnityContainer?.Resolve<IVariableConditionExecutor>();
                _targetService = mUnityContainer?.Resolve<ITargetService>();
                _driverService = mUnityContainer?.Resolve<IDriverService>();
                _variableTypeService = mUnityContainer?.Resolve<IVariableTypeService>();
            }
            _FocusManager = focusManager;

            _children = new ObservableCollection<VariableItemViewModel>();
            mUnityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            mDeviceInfo = mUnityContainer?.Resolve<IDeviceInfo>();

            mUndoRedoStack = undoRedoStack;
            mVariableService = variableService;
            this.eventAggregator = eventAggregator;
            // The editable flag starts from the model's input range, so opening a variable records
            // no undo entry.
            upperLowerEditable = InputRange;
            SubscribePropertyChange();
            deviceAdressPropVm = new DeviceAddressPropertyViewModel(eventAggregator);
            OkCommand = new DelegateCommand(() => OkCommandExecuted());
            PopupCommand = new DelegateCommand(() => InitializeEvent());
            CancelCommand = new DelegateCommand(() => Unsubscribe());
            // The weak handler lets the model veto renames without the model keeping this view
            // model alive.
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(variable, "PropertyChangedCancelEvent", new EventHandler<PropertyChangedCancelEventArgs>(this.OnCancelPropertyChanged));

            // Children are built before the device address check, so CheckForTagNode can set the
            // address state on them.
            CreateChildView();

            // The address check is done only when the variable already has a driver and equipment.
            if (Model?.DriverId > 0 && Model?.EquipmentId > 0)
            {
                CheckForTagNode();
            }
            // The application limit is read last, so the ArrayDimension and ArrayEnabled setters
            // must not run during construction.
            variableApplicationLimit = variableService.VariableApplicationLimit;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the data sharing.
        /// </summary>
        /// <value>
        /// The name of the data sharing.
        /// </value>
        public static IEnumerable<DataSharing> DataSharingCollection => Enum.GetValues(typeof(DataSharing)).OfType<DataSharing>();

        /// <summary>
        /// Gets or sets the device address.
        /// </summary>
        /// <value>
        /// The device address.
        /// </value>
        public string Address
        {
            get { return Model.Address; }

            set
            {
                if (Model.Address != value)
                {
                    // An internal variable carries no device address, so any non-empty address is
                    // dropped without an undo entry; clearing it to empty is still allowed.
                    if (!string.IsNullOrEmpty(value) && IsInternal)
                    {
                        return;
                    }

                    // The undo entry is recorded before the model changes, so it holds the address
                    // the model had before the edit.
                    PushPropertyChangedUndoableCommand("DeviceAddress", Model.Address, value, isUnderPropertyCollection: true, isOnlyViewModelChange: false);
                    Model.Address = value;
                    OnPropertyChanged(() => Address);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [array checked enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [array checked enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool ArrayCheckedEnabled
        {
            get
            {
                // Arrays can be switched on only for plain variables or BOOL types, never in a
                // symbol folder.
                return !IsSymbolFolder &&
                                (Model.UdtType == null || Model.UdtType.VarTypeName == UdtTypes.BOOL);
            }
        }

        /// <summary>
        /// Gets the array dimension.
        /// </summary>
        /// <value>
        /// The array dimension.
        /// </value>
        /// <remarks>
        /// Format  "0,9" -> As single dimensional element with 10 elements
        /// Format  "0,1,1,2" -> As multi dimensional array with 2 elements in x direction and 3 elements in y direction.
        /// </remarks>
        public string ArrayDimension
        {
            get
            {
                return Model.ArrayDimension;
            }

            set
            {
                if (Model.ArrayDimension != value)
                {
                    try
                    {
                        // CanAddByDimension and CreateVariableMaxLimitInfo come from the
                        // application limit, so a dimension that would push the project past its
                        // variable count is refused here and no undo entry or model change is
                        // made.
                        if (!variableApplicationLimit.CanAddByDimension(value))
                        {
                            variableApplicationLimit.CreateVariableMaxLimitInfo();
                            return;
                        }

                        this.eventAggregator.GetEvent<LoadingProgressBar>().Publish(true);

                        var oldArrayDimension = Model.ArrayDimension;
                        Model.SetIsArrayDimension(value);

                        // SetIsArrayDimension may reject or normalise the text, so an undo entry
                        // is recorded only when the model really took the requested value;
                        // otherwise undo would restore a change that never happened.
                        if (Model.ArrayDimension == value)
                        {
                            PushPropertyChangedUndoableCommand(nameof(ArrayDimension), oldArrayDimension, value, isUnderPropertyCollection: false, isOnlyViewModelChange: true);
                        }

                        // The change notifications and the item count update still run when the
                        // model rejected the value, so the view re-reads the dimension the model
                        // actually holds.
                        this.ArrayDimensionChanged(value);
                        this.eventAggregator.GetEvent<UpdateUniverseItemCount>().Publish(null);
                    }
                    finally
                    {
                        // The progress bar is switched off in finally so that an exception in the
                        // limit check or the model leaves no bar showing.
                        this.eventAggregator.GetEvent<LoadingProgressBar>().Publish(false);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the array elements count.
        /// </summary>
        /// <value>
        /// The array element count.
        /// </value>
        public string ArrayElementCount
        {
            get
            {
                // Returns empty rather than "0" when the model has no elements, so the field shows
                // blank.
                if (Model == null || Model.ArrayElementsCount <= 0)
                {
                    return string.Empty;
                }

                return Model.ArrayElementsCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [array element count enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [array element count enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool ArrayElementCountEnabled
        {
            get
            {
                // The element count field is editable only for STRING and BOOL arrays.
                return Model.ArrayEnabled && Model.UdtType != null && (Model.UdtType.VarTypeName == UdtTypes.STRING || Model.UdtType.VarTypeName == UdtTypes.BOOL);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [array enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [array enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool ArrayEnabled
        {
            get
            {
                // A variable of Unknown type or with no UDT type never shows as an array, whatever
                // the model flag says.
                return Model.ArrayEnabled && (Model.UdtType != null && Model.UdtType.VarTypeName != UdtTypes.Unknown);
            }

            set
            {
                if (Model.ArrayEnabled != value)
                {
                    // "3" is the dimension used when an array is switched on, so the limit is
                    // checked against that default size before anything is changed.
                    if (value && !variableApplicationLimit.CanAddByDimension("3"))
                    {
                        variableApplicationLimit.CreateVariableMaxLimitInfo();
                        return;
                    }

                    try
                    {
                        this.eventAggregator.GetEvent<LoadingProgressBar>().Publish(true);
                        // With no dimension, or the default one, a single undo entry is enough
                        // because EnableIsArray below restores the same layout.
                        if (string.IsNullOrEmpty(Model.ArrayDimension) || Model.ArrayDimension == "3")
                        {
                            PushPropertyChangedUndoableCommand(nameof(ArrayEnabled), Model.ArrayEnabled, value, isUnderPropertyCollection: false, isOnlyViewModelChange: true);
                        }
                        else
                        {
                            // A custom dimension such as "0,9" is lost when EnableIsArray applies
                            // "3", so the dimension is recorded too; the composite pairs it with
                            // the enable flag so one undo brings both back.
                            var arrayEnabledUndoableCommand = OnCreateVariableUndoableCommand(Model, nameof(ArrayEnabled),
                                Model.ArrayEnabled, value,
                                isUnderPropertyCollection: false, isOnlyViewModelChange: true, viewModelPropertyName: nameof(ArrayEnabled));

                            var arrayDimensionUndoableCmd = OnCreateVariableUndoableCommand(Model, nameof(ArrayDimension),
                                Model.ArrayDimension, Model.ArrayDimension,
                                isUnderPropertyCollection: false, isOnlyViewModelChange: true, viewModelPropertyName: nameof(ArrayDimension));


                            // The dimension entry comes first in the list and the enable entry
                            // second; the composite takes its description from the enable entry,
                            // so the undo list shows the array switch rather than the dimension.
                            var arrayPropertyStack = new ExtendedCompositeCommand(new List<UndoableCommand>() { arrayDimensionUndoableCmd, arrayEnabledUndoableCommand }, _FocusManager)
                            {
                                // Set the description to the new property value.
                                Description = arrayEnabledUndoableCommand.Description
                            };
                            this.UndoRedoStack.Push(arrayPropertyStack);
                        }
                        // EnableIsArray has to run before SetDeviceAddressProperties, because that
                        // method reads ArrayEnabled and the children to decide which addresses to
                        // clear.
                        Model.EnableIsArray(value, "3");
                        SetDeviceAddressProperties();
                        ArrayEnabledChanged(value);
                    }
                    finally
                    {
                        // Both events are published in finally, so the property inspector is
                        // refreshed with the model even when enabling the array failed part way.
                        this.eventAggregator.GetEvent<LoadingProgressBar>().Publish(false);
                        this.eventAggregator.GetEvent<VariablePiRefresh>().Publish(Model);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the array element variable type.
        /// </summary>
        /// <value>
        /// The array element variable type.
        /// </value>
        public IVariableType ArrayType
        {
            get
            {
                return Model.UdtType;
            }
        }

        /// <summary>
        /// Gets the base address enabled.
        /// </summary>
        /// <value>
        /// The base address enabled.
        /// </value>
        public bool? BaseAddressEnabled
        {
            get { return Model.BaseAddressEnabled; }

            internal set { Model.BaseAddressEnabled = value; }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public DelegateCommand CancelCommand { get; private set; }

        [ConditionalProperty(DependentOnProperties = "Source")]
        public bool CanInitialValueEnable
        {
            get
            {
                return IsInternal;
            }
        }

        /// <summary>
        /// Gets the children.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        public ObservableCollection<VariableItemViewModel> Children
        {
            get
            {
                return _children;
            }
        }

        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        /// <value>
        /// The comments.
        /// </value>
        public string Comments
        {
            get { return Model.Comments; }

            set
            {
                if (Model.Comments != value)
                {
                    PushPropertyChangedUndoableCommand(VariablePropertyNames.Comments, Model.Comments, value, isUnderPropertyCollection: false, isOnlyViewModelChange: true);
                    Model.Comments = value;
                    OnPropertyChanged(() => Comments);
                }
            }
        }

        /// <summary>
        /// Gets or sets the data sharing.
        /// </summary>
        /// <value>
        /// The data sharing.
        /// </value>
        public DataSharing DataSharing
        {
            get { return Model.DataSharing; }

            set
            {
                if (Model.DataSharing != value)
                {
                    PushPropertyChangedUndoableCommand(nameof(DataSharing), Model.DataSharing, value, isUnderPropertyCollection: true, isOnlyViewModelChange: false);
                    Model.DataSharing = value;
                    OnPropertyChanged(() => DataSharing);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the dimension textbox is visible or not
        /// </summary>
        /// <value>
        /// <c>true</c> if the dimension is visible; otherwise, <c>false</c>.
        /// </value>
        public bool DimensionEnabled
        {
            get { return Model.ArrayEnabled && Model.IsArray; }
        }

        /// <summary>
        /// Gets or sets VariableLength.
        /// </summary>
        /// <value>
        /// VariableLength.
        /// </value>
        public bool EnableVariableLength
        {
            get
            {
                return Model.EnableVariableLength;
            }

            set
            {
                if (Model.EnableVariableLength != value)
                {
                    PushPropertyChangedUndoableCommand(nameof(EnableVariableLength), Model.EnableVariableLength, value, isUnderPropertyCollection: true, isOnlyViewModelChange: false);
                    Model.EnableVariableLength = value;
                }
            }
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets or sets the folder identifier.
        /// </summary>
        /// <value>
        /// The folder identifier.
        /// </value>
        public int FolderId
        {
            get
            {
                return Model.FolderId;
            }

            set
            {
                Model.FolderId = value;
            }
        }

        /// <summary>
        /// Gets the full name of the folder.
        /// </summary>
        /// <value>
        /// The full name of the folder.
        /// </value>
        public string FolderName
        {
            get
            {
                return GetFolderName();
            }
        }

        /// <summary>
        /// Gets the full name of the variable
        /// </summary>
        public string FullName
        {
            get
            {
                return Model.FullName;
            }
        }

        /// <summary>
        /// Gets or sets the highlight property.
        /// </summary>
        /// <value>
        /// The highlight property.
        /// </value>
        public string HighlightProperty
        {
            get
            {
                return highlightProperty;
            }

            set
            {
                highlightProperty = value;
            }
        }

        /// <summary>
        /// Gets the identifier of the variable
        /// </summary>
        public int Id
        {
            get
            {
                return Model.Id;
            }
        }

        /// <summary>
        /// Gets or sets the initial value.
        /// </summary>
        /// <value>
        /// The initial value.
        /// </value>
        [ConditionalProperty(DependentOnProperties = "Source")]
        public string InitialValue
        {
            get
            {
                return Model.InitialValue;
            }

            set
            {
                // An empty initial value is never stored, and for date and time variables a value
                // equal to the stored one at minute precision counts as no change.
                if (!string.IsNullOrEmpty(value) && Model.InitialValue != value &&
                    CompareIfDateAndTime(value))
                {
                    PushPropertyChangedUndoableCommand(nameof(InitialValue), Model.InitialValue, value, isUnderPropertyCollection: true, isOnlyViewModelChange: false);
                    Model.InitialValue = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the include lower and upper.
        /// </summary>
        /// <value>
        /// The include lower and upper.
        /// </value>
        public bool InputRange
        {
            get { return Model.InputRange; }

            set
            {
                if (Model.InputRange != value)
                {
                    PushPropertyChangedUndoableCommand("Input Range", Model.InputRange, value, isUnderPropertyCollection: true, isOnlyViewModelChange: false);
                    Model.InputRange = value;
                }
            }
        }

        /// <summary>
        /// Get or sets the option to set the visibilty of device address details button under device addres text box
        /// </summary>
        public bool IsDetailsButtonVisible
        {
            get { return _isDetailsButtonVisible; }
            set
            {
                _isDetailsButtonVisible = value;
                OnPropertyChanged(() => IsDetailsButtonVisible);
            }
        }

        /// <summary>
        /// Gets or sets device address availability.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is device address availabile; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceAddressEnabled
        {
            get { return _isDeviceAddressEnabled; }
            set
            {
                _isDeviceAddressEnabled = value;
                OnPropertyChanged(() => IsDeviceAddressEnabled);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is internally backed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is internally backed; otherwise, <c>false</c>.
        /// </value>
        public bool IsInternal
        {
            // The comparison ignores case, so "internal" and "INTERNAL" both count as internal
            // here.
            get { return String.Equals((Source ?? string.Empty).ToUpper(System.Globalization.CultureInfo.InvariantCulture), "INTERNAL"); }
        }
        public bool IsSourceEnabled
        {
            get { return GetSourceEnabled(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is virtual symbol folder.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is virtual symbol folder; otherwise, <c>false</c>.
        /// </value>
        public bool IsSymbolFolder
        {
            get
            {
                return _isSymbolFolder;
            }

            set
            {
                _isSymbolFolder = value;
                OnPropertyChanged(() => IsSymbolFolder);
                OnPropertyChanged(() => RetentiveEnabled);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisible
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the lower.
        /// </summary>
        /// <value>
        /// The lower.
        /// </value>
        public string Lower
        {
            get
            {
                return Model.Lower;
            }

            set
            {
                if (Model.Lower != value)
                {
                    PushPropertyChangedUndoableCommand("Min", Model.Lower, value, isUnderPropertyCollection: true, isOnlyViewModelChange: false);
                    Model.Lower = value;
                }
            }
        }

        /// <summary>
        /// Gets the variable model
        /// </summary>
        public new IVariable Model
        {
            get
            {
                return base.Model;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
          get { return Model?.Name; }

            // The name is stored only when it passes the naming rule, has no multi-byte name
            // error, is unique in the folder, differs from the current name and is not blank.
            set
            {
                // Reject the change if the name fails the naming rule (illegal characters, reserved word, etc.)
                if (Model != null && (!ValidationHelper.NameValidation(value)
                    && string.IsNullOrEmpty(NameValidationHelper.IsValidMultiByteName(value))
                    && this.IsVariableNameExists(value)
                    && Model.Name != value) && !string.IsNullOrWhiteSpace(value))
                {
                    PushPropertyChangedUndoableCommand(nameof(IVariable.Name), Model.Name, value, isUnderPropertyCollection: false, isOnlyViewModelChange: false);
                    Model.Name = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Model is only parent.
        /// </summary>
        /// <value>
        /// <c>true</c> if name editable; otherwise, <c>false</c>.
        /// </value>
        public bool NameEditable
        {
            get { return string.IsNullOrEmpty(Model.VariableParent); }
        }

        /// <summary>
        /// Gets a value indicating whether [not array parent].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [not array parent]; otherwise, <c>false</c>.
        /// </value>
        public bool NotArrayParent
        {
            get
            {
                // Any child at all means the item is an array or structure parent.
                if (Children.Count > 0)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        /// <value>
        /// The ok command.
        /// </value>
        public DelegateCommand OkCommand { get; private set; }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public string Parent
        {
            get
            {
                return this.Model?.VariableParent;
            }
        }

        /// <summary>
        /// Gets the command that will show device address details property inspector.
        /// </summary>
        /// <value>
        /// The popup command.
        /// </value>
        public DelegateCommand PopupCommand { get; private set; }

        /// <summary>
        /// Gets the quality.
        /// </summary>
        /// <value>
        /// The quality.
        /// </value>
        public int Quality
        {
            get { return Model.Quality; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [retentive enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [retentive enabled]; otherwise, <c>false</c>.
        /// </value>
        [ConditionalProperty(DependentOnProperties = "Source")]
        public bool RetentiveEnabled
        {
            get
            {
                return Model.RetentiveEnabled;
            }

            set
            {
                if (Model.RetentiveEnabled != value)
                {
                    PushPropertyChangedUndoableCommand("Retentive", Model.RetentiveEnabled, value, isUnderPropertyCollection: true, isOnlyViewModelChange: false);
                    Model.RetentiveEnabled = value;
                }
            }
        }

        /// <summary>
        /// Gets the selected variable device address properties to send to the property inspector.
        /// </summary>
        /// <value>
        /// The selected variable device address properties.
        /// </value>
        public ObservableCollection<AbstractPropertyViewModel> SelectedVariableDeviceAddressProperties
        {
            get
            {
                return _selectedVariableDeviceAddressProperties ?? (
                    _selectedVariableDeviceAddressProperties = DeviceAddressHelper.GetDeviceAddressProperties(Model, mDeviceInfo, deviceAdressPropVm, mVariableService, this.mUnityContainer,  this.eventAggregator));
            }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        [ConditionalProperty(DependentOnProperties = "Source,VariableType,EnableVariableLength")]
        public int Size
        {
            get
            {
                return Model.Size;
            }

            set
            {
                if (Model.Size != value)
                {
                    PushPropertyChangedUndoableCommand(nameof(Size), Model.Size, value, isUnderPropertyCollection: true, isOnlyViewModelChange: false);
                    Model.Size = value;
                }

                // The notification is raised even when the size did not change, so the view resets
                // to the model value if the model adjusted it.
                OnPropertyChanged(nameof(Size));
            }
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public string Source
        {
            get
            {
                return Model.Source;
            }

            set
            {
                // A source change is recorded only when both the old and new source are set and
                // differ; while the model has no source yet, an assignment is ignored.
                if (value != null && Model != null && Model.Source != value && Model.Source != null)
                {
                    // The composite holds, in order, the source changes for the child elements,
                    // the reset of the Value property to an empty string, and the source itself,
                    // so a single undo restores all of them.
                    var sourceChangesStack = VariableHelper.GetSourceChangesStack(this.Model, (variable, propertyName, oldValue, newValue) => this.CreateUndoableCommand(variable, propertyName, oldValue, newValue), mVariableService);
                    sourceChangesStack.Add(this.CreateUndoableCommand(this.Model, "Value", Infrastructure.Helpers.UndoRedoHelper.GetValueData(this.Model.Properties?.FirstOrDefault(x => x.Name == "Value")?.Value), DomainLayer.Services.ScreenDesign.Property.PropertyHelper.GetPropertyValue(string.Empty, "String", null)));
                    sourceChangesStack.Add(this.CreateUndoableCommand(this.Model, nameof(Source), this.mVariableService.GetVariableSource(this.Model), value));

                    // The description comes from the last entry in the list, which is the Source
                    // entry, so the undo list names the source change.
                    var sourcePropertyStack = new ExtendedCompositeCommand(sourceChangesStack, _FocusManager)
                    {
                        // Set the description to the new property value.
                        Description = sourceChangesStack.LastOrDefault()?.Description
                    };
                    this.UndoRedoStack.Push(sourcePropertyStack);
                    // The model is changed after the composite is pushed; the Properties handler
                    // then runs SetSource for the address, retention and children.
                    Model.Source = value;
                }
            }
        }

        public List<string> Sources
        {
            get { return this.sources; }
            set
            {
                this.SetProperty(ref this.sources, value);
            }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public string Type
        {
            get
            {
                return Model.DataType;
            }

            set
            {
                if (string.IsNullOrEmpty(value) || value.Equals(this.Type, StringComparison.CurrentCulture))
                {
                    return;
                }
                // CanChangeType checks the application limit for a switch from the old type to the
                // new one; on refusal only the limit info is shown.
                if (!mVariableService.VariableApplicationLimit.CanChangeType(this.Type, value))
                {
                    mVariableService.VariableApplicationLimit.CreateVariableMaxLimitInfo();
                    return;
                }

                // The range is cleared before the type undo entry is pushed, because the old
                // bounds may not fit the new type.
                try
                {
                    this.eventAggregator.GetEvent<LoadingProgressBar>().Publish(true);
                    // Passing false clears Upper and Lower and turns the input range off; this
                    // step records no undo entry of its own.
                    this.UpperLowerEditableChanged(false);
                    PushPropertyChangedUndoableCommand("DataType", Model.DataType, value, isUnderPropertyCollection: false, isOnlyViewModelChange: false);
                    Model.SetDataType(value, true);
                    OnPropertyChanged(() => Type);

                    this.eventAggregator.GetEvent<UpdateUniverseItemCount>().Publish(null);
                    OnPropertyChanged(() => ArrayEnabled);
                    this.eventAggregator.GetEvent<VariablePiRefresh>().Publish(Model);
                }
                finally
                {
                    this.eventAggregator.GetEvent<LoadingProgressBar>().Publish(false);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [type editable].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [type editable]; otherwise, <c>false</c>.
        /// </value>
        public bool TypeEditable
        {
            // The type is locked for child elements, for symbol folders, and for arrays of a type
            // that allows arrays.
            get { return (this.NameEditable && (!ArrayEnabled || !this.ArrayCheckedEnabled) && !IsSymbolFolder); }
        }

        /// <summary>
        /// Gets the types.
        /// </summary>
        /// <value>
        /// The types.
        /// </value>
        public ObservableCollection<IVariableTypeItem> Types
        {
            get
            {
                return VariableHelper.GetAllVariableTypes(_variableTypeService);
            }
        }

        /// <summary>
        /// Gets the undo redo stack used for recording startup conditions
        /// </summary>
        public IUndoRedoStack UndoRedoStack => this.mUndoRedoStack;

        /// <summary>
        /// Gets or sets the upper.
        /// </summary>
        /// <value>
        /// The upper.
        /// </value>
        public string Upper
        {
            get
            {
                return Model.Upper;
            }

            set
            {
                if (Model.Upper != value)
                {
                    PushPropertyChangedUndoableCommand("Max", Model.Upper, value, isUnderPropertyCollection: true, isOnlyViewModelChange: false);
                    Model.Upper = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Min and Max editable.
        /// </summary>
        /// <value>
        /// The Min and Max editable.
        /// </value>
        public bool UpperLowerEditable
        {
            get
            {
                return this.upperLowerEditable;
            }

            set
            {
                if (this.upperLowerEditable != value)
                {
                    PushPropertyChangedUndoableCommand(nameof(UpperLowerEditable), this.upperLowerEditable, value, isUnderPropertyCollection: false, isOnlyViewModelChange: true);
                    UpperLowerEditableChanged(value);
                }
            }
        }

        #endregion


        /// <summary>
        /// Returns true when the new value counts as a change. Only DateAndTime variables are
        /// compared, and only when both texts parse as dates.
        /// </summary>
        private bool CompareIfDateAndTime(string value)
        {
            if (Type != VariableTypes.DATE_AND_TIME.ToString())
                return true;

            DateTime newTime;
            DateTime initialTime;
            // If either text fails to parse, the edit is let through, so the comparison only
            // suppresses edits between two valid dates.
            if (!DateTime.TryParse(value, out newTime) || !DateTime.TryParse(InitialValue, out initialTime))
                return true;

            // The short "g" pattern drops seconds, so two values that differ only in their seconds
            // compare equal and the edit is ignored.
            return newTime.ToString("g", System.Globalization.CultureInfo.CurrentCulture) !=
                   initialTime.ToString("g", System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <value></value>
        public string this[string columnName]
        {
            get
            {
                // Only a model that reports errors through INotifyDataErrorInfo can produce a
                // message here.
                if (Model is INotifyDataErrorInfo objectWithErrors)
                {
                    if (!objectWithErrors.HasErrors)
                    {
                        return string.Empty;
                    }

                    // When the model has any error, every column asked for returns its own name as
                    // the message, so every bound column shows as invalid.
                    return columnName;
                }

                return string.Empty;
            }
        }

        #region Public Methods

        /// <summary>
        /// Method to execute if '_isDeviceAddressEnabled' can edit or not.
        /// </summary>
        /// <param name="propertyName">Property Name like "_isDeviceAddressEnabled"</param>
        /// <returns>The editable field value.</returns>
        public override bool ConditionPropertyExecute(string propertyName)
        {
            // The condition executor needs IsSymbolFolder, which lives only on this view model, so
            // it is handed over before each check.
            if (mVariabelConditionExecutor == null)
            {
                mVariabelConditionExecutor = mUnityContainer?.Resolve<IVariableConditionExecutor>();
            }

            if (mVariabelConditionExecutor != null && Model != null)
            {
                mVariabelConditionExecutor.AddDependentProperties(nameof(IsSymbolFolder), IsSymbolFolder);
                return mVariabelConditionExecutor.ConditionPropertyExecute(Model, propertyName);
            }
            else
            {
                return base.ConditionPropertyExecute(propertyName);
            }
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            // Events are removed before Model is set to null, because the handlers are removed
            // from the model instance they were added to.
            DeregisterEvents();

            if (_children != null)
            {
                var disposableChildren = _children;
                // Each child is disposed before the collection is dropped, so child subscriptions
                // to their own models are removed too.
                disposableChildren?.ForEach(x => x.Dispose());
                _children = null;
            }

            deviceAdressPropVm = null;
            eventAggregator = null;
            highlightProperty = null;
            mUndoRedoStack = null;
            mVariabelConditionExecutor = null;
            mVariableService = null;

            // CleanUp runs before the model reference is cleared; after this no property that
            // reads Model can be used.
            base.CleanUp();
            base.Model = null;
        }

        /// <summary>
        /// Gets all child variables and creates the VariableItem recursively.
        /// </summary>
        /// <param name="variable">IVariable object</param>
        public void GetAllChildVariables(IVariable variable)
        {
            // Without a variable service no children are built, and the item stays childless.
            if (mVariableService != null)
            {
                // Parent entries whose type is Unknown are left out of the list of children.
                var variables = mVariableService
                    .FlattenChildren(variable)
                    .Where(v => !(v.VariableType == VariableTypes.Unknown && v.IsParent));

                foreach (var v in variables)
                {
                    // Only children that pass the filter get a view model; IsVisible becomes true
                    // once any child passes, so a matching child keeps its parent shown.
                    if (this._filter(v))
                    {
                        // Each child gets the same services and the same filter, so the filter
                        // applies at every level of the tree.
                        _children.Add(new VariableItemViewModel(v, eventAggregator, mUndoRedoStack, mVariableService, _FocusManager, _filter));
                        IsVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Method used from PopupCommand delegate command to update variable popup ui.
        /// </summary>
        public void InitializeEvent()
        {
            UpdateDeviceAddressProperties(Model);
            base.OnPropertyChanged(nameof(SelectedVariableDeviceAddressProperties));
        }

        /// <summary>
        /// Method used from OkCommand delegate command to raise the device address changes event for
        /// selected device address properties.
        /// </summary>
        public void OkCommandExecuted()
        {
            eventAggregator.GetEvent<DeviceAddressPropertiesChanged>().Publish(this);
            deviceAdressPropVm.Unsubscribe();
        }

        /// <summary>
        /// Raised when [error changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DataErrorsChangedEventArgs" /> instance containing the event data.</param>
        public override void OnErrorChanged(object sender, System.ComponentModel.DataErrorsChangedEventArgs e)
        {
            base.OnErrorChanged(sender, e);
            base.OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Whens the properties property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        public void OnPropertiesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var propertyName = string.Empty;
            // Only events that carry the actual property name are handled by name; plain events
            // still reach HandleConditionalProperties with an empty name.
            if (e is PropertyChangedWithNameEventArgs args)
            {
                // Look for the original property that changed and use it not the underlying name.
                propertyName = args.ActualPropertyName;
                // The actual name is raised first, then any view model properties that depend on
                // it.
                OnPropertyChanged(propertyName);
                if (propertyName.Equals(nameof(DataSharing)) && !NotArrayParent && Model.Children != null)
                {
                    OnPropertyChanged(nameof(DataSharing));
                }
                else if (propertyName.Equals("DataType"))
                {
                    OnPropertyChanged(nameof(Type));
                }
                else if (propertyName.Equals(nameof(ArrayDimension)))
                {
                    OnPropertyChanged(nameof(ArrayElementCount));
                }
                else if (propertyName.Equals("Input Range"))
                {
                    // A change to the input range from outside, for example through undo, must
                    // also clear or reset the bounds, so the same path as the setter is used.
                    UpperLowerEditableChanged(InputRange);
                }
                else if (propertyName == "Source")
                {
                    var sourceValue = Model.Properties?.FirstOrDefault(x => x.Name == "Source")?.Value;
                    IDictionary<string, object> dictionary = new Dictionary<string, object>();
                    // A binding source keeps its details in its save dictionary; for any other
                    // value the dictionary stays empty and children get no bound source.
                    if (sourceValue != null && sourceValue is IBinding)
                    {
                        dictionary = (sourceValue).GetSaveDictionary();
                    }

                    SetSource(Model.Source, dictionary);
                    SetDeviceAddressProperties();
                    // The device address properties are built again here rather than reused from
                    // the cached list, since the source has just changed.
                    eventAggregator.GetEvent<VariableAddressEvent>()?.Publish(DeviceAddressHelper.GetDeviceAddressProperties(Model, mDeviceInfo, deviceAdressPropVm, mVariableService, this.mUnityContainer, this.eventAggregator));
                }
                else if (propertyName.Equals("Retentive"))
                {
                    OnPropertyChanged(nameof(RetentiveEnabled));
                }
                else if (propertyName.Equals("Min") ||
                    propertyName.Equals("Max"))
                {
                    OnPropertyChanged(() => Lower);
                    OnPropertyChanged(() => Upper);
                }
                else if (propertyName == "DeviceAddress" || propertyName == "Address")
                {
                    OnPropertyChanged(nameof(Address));
                }
            }

            // Dependent conditional properties are refreshed for every event, including those with
            // no name.
            this.HandleConditionalProperties(propertyName);
        }

        /// <summary>
        /// Raise the property changed event when the source property of the variable has been modified.
        /// </summary>
        public void RaiseOnPropertyChangedEvent()
        {
            OnPropertyChanged(() => Sources);
        }

        /// <summary>
        /// Sets the device address properties required to be displayed under device properties view.
        /// </summary>
        public void SetDeviceAddressProperties()
        {
            if (Model != null && !string.IsNullOrEmpty(Source))
            {
                if (IsInternal)
                {
                    if (ArrayEnabled)
                    {
                        // For an internal array that uses a base address, the children's own
                        // addresses are cleared; each clear is recorded as an undo entry by the
                        // child's Address setter.
                        if (BaseAddressEnabled.HasValue && BaseAddressEnabled.Value)
                        {
                            foreach (var item in Children)
                            {
                                item.Address = string.Empty;
                            }
                        }
                    }

                    CheckForTagNode();
                }
                else
                {
                    CheckForTagNode();
                }

                // Publishes the cached list; UpdateDeviceAddressProperties is the path that builds
                // a fresh one.
                eventAggregator.GetEvent<VariableAddressEvent>()?.Publish(SelectedVariableDeviceAddressProperties);
            }
        }

        /// <summary>
        /// Function to invoke from xaml file to enable device address (It will use from INotifyPropertyChanged interface)
        /// </summary>
        /// <param name="value">flag indicate that set or not set it</param>
        /// <param name="isInitializing">same as above</param>
        public void SetIsDeviceAddressEnable(bool value, bool isInitializing = false)
        {
            // During initialisation the field is set without a change notification, so nothing
            // reacts before the view is bound.
            if (isInitializing)
            {
                _isDeviceAddressEnabled = value;
            }
            else
            {
                IsDeviceAddressEnabled = value;
            }
        }

        /// <summary>
        /// Subscribes the property change.
        /// </summary>
        public void SubscribePropertyChange()
        {
            // Properties may be null, in which case only the weak handler on the model is added.
            if (Model?.Properties != null)
            {
                Model.Properties.PropertyChanged += OnPropertiesPropertyChanged;
            }

            // A weak handler is used for the model, so the model does not keep this view model
            // alive.
            WeakEventManager<INotifyPropertyChanged, System.ComponentModel.PropertyChangedEventArgs>.AddHandler(Model, "PropertyChanged", new EventHandler<System.ComponentModel.PropertyChangedEventArgs>(this.OnVariablePropertyChanged));
        }

        /// <summary>
        /// Unsubscribe the device address details popup when window closing.
        /// </summary>
        public void Unsubscribe()
        {
            deviceAdressPropVm?.Unsubscribe();
        }

        /// <summary>
        /// Updates the device address properties.
        /// </summary>
        /// <param name="variable">variable object</param>
        public void UpdateDeviceAddressProperties(IVariable variable)
        {
            // Only the event for this variable's id is handled; others are ignored.
            if (variable != null && variable.Id == Model?.Id)
            {
                // The popup view model is unsubscribed before it subscribes again, so its handlers
                // are not added twice.
                deviceAdressPropVm.Unsubscribe();
                deviceAdressPropVm.InitializeEvent();
                mVariableService.UpdateDeviceAddressProperties(variable.DriverId, variable.EquipmentId, variable.Id);
                // The cached list is replaced so SelectedVariableDeviceAddressProperties returns
                // the new properties from now on.
                _selectedVariableDeviceAddressProperties = DeviceAddressHelper.GetDeviceAddressProperties(Model, mDeviceInfo, deviceAdressPropVm, mVariableService, mUnityContainer, eventAggregator);
                eventAggregator.GetEvent<VariableAddressEvent>()?.Publish(_selectedVariableDeviceAddressProperties);
            }
        }

        public void UpdateVariableSourcesProperty(VariableSourceUpdatedDetails eventArgs)
        {
            // Targets are matched by full name, so only the view model for that variable takes the
            // new list.
            if (eventArgs.TargetVariable != null && eventArgs.TargetVariable.Equals(this.FullName))
            {
                // Sources is set before Source, so the selected value is in the list when the view
                // checks it.
                this.Sources = eventArgs.Sources;
                this.Source = eventArgs.SourceSelected;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Arrays the dimension changed.
        /// </summary>
        private void ArrayDimensionChanged(string value)
        {
            eventAggregator.GetEvent<SelectedVariableChanged>().Publish(this);
            OnPropertyChanged(() => Type);
            OnPropertyChanged(() => ArrayElementCount);
        }

        /// <summary>
        /// Arrays the enabled changed.
        /// </summary>
        /// <param name="value">If set to true, array enabled otherwise not.</param>
        private void ArrayEnabledChanged(bool value)
        {
            OnPropertyChanged(() => Type);
            OnPropertyChanged(() => ArrayElementCount);
            OnPropertyChanged(() => ArrayDimension);
            OnPropertyChanged(() => InitialValue);
            OnPropertyChanged(() => Lower);
            OnPropertyChanged(() => Upper);
            OnPropertyChanged(() => RetentiveEnabled);
            OnPropertyChanged(() => TypeEditable);

            eventAggregator.GetEvent<SelectedVariableChanged>().Publish(this);
            this.eventAggregator.GetEvent<UpdateUniverseItemCount>().Publish(null);
        }

        /// <summary>
        /// Checks for tag node.
        /// </summary>
        private void CheckForTagNode()
        {
            // When the driver can allocate addresses by itself, the parent address is enabled and
            // the children follow below.
            this.IsDeviceAddressEnabled = mVariableService.CanAutoAllocateDeviceAddressDriver(Model);
            UpdateDeviceAddressEnableDisableForChildren(IsDeviceAddressEnabled);
        }

        /// <summary>
        /// Sets DeviceAddress Enable/Disable for children based in DeviceAddress property of Parent.
        /// </summary>
        /// <param name="parentAddress">Parent Device Address property.</param>
        private void UpdateDeviceAddressEnableDisableForChildren(bool parentAddress)
        {
            if (Children != null)
            {
                foreach (var item in this.Children)
                {
                    // A child address is editable only when the child is not internal and the
                    // parent does not allocate addresses itself.
                    item.IsDeviceAddressEnabled = !item.IsInternal && !parentAddress;
                }
            }
        }

        /// <summary>
        /// Creates the child view.
        /// </summary>
        private void CreateChildView()
        {
            // Each direct child is flattened with its own descendants by the variable service; the
            // details button is shown only when some child passed the filter.
            if (Model?.Children != null)
            {
                foreach (var v in Model.Children)
                {
                    GetAllChildVariables(v);
                }

                if (_children.Count > 0)
                {
                    IsDetailsButtonVisible = true;
                }
            }
        }

        /// <summary>
        /// Creates a undoable command using the specified <see cref="IVariable"/>, property name, old and new value.
        /// </summary>
        /// <param name="variable">The <see cref="IVariable"/>.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>The <see cref="UndoableCommand"/>.</returns>
        private BRASANO.MiviTia.Interfaces.Internal.UndoableCommand CreateUndoableCommand(IVariable variable, string propertyName,
            object oldValue, object newValue)
        {
            return OnCreateVariableUndoableCommand(variable, propertyName,
                oldValue, newValue, isUnderPropertyCollection: true, isOnlyViewModelChange: true, viewModelPropertyName: propertyName);
        }

        /// <summary>
        /// Creates the undoable command.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="isUnderPropertyCollection"></param>
        /// <param name="isOnlyViewModelChange"></param>
        /// <param name="viewModelPropertyName"></param>
        /// <returns>The new <see cref="UndoableCommand" />.</returns>
        private UndoableCommand CreateUndoableCommand(string propertyName, object oldValue, object newValue,
            bool isUnderPropertyCollection = true, bool isOnlyViewModelChange = false, [System.Runtime.CompilerServices.CallerMemberName] string viewModelPropertyName = null)
        {
            // With no model no command is made, and PushPropertyChangedUndoableCommand then pushes
            // nothing.
            return Model != null ? OnCreateVariableUndoableCommand(Model, propertyName,
                 oldValue, newValue, isUnderPropertyCollection: isUnderPropertyCollection, isOnlyViewModelChange: isOnlyViewModelChange, viewModelPropertyName: viewModelPropertyName) : null;
        }

        /// <summary>
        /// Deregister events.
        /// </summary>
        private void DeregisterEvents()
        {
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.PropertyChanged -= UILocalization_Changed;
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(Model, "PropertyChangedCancelEvent", new EventHandler<PropertyChangedCancelEventArgs>(this.OnCancelPropertyChanged));

            if (Model != null)
            {
                WeakEventManager<INotifyPropertyChanged, System.ComponentModel.PropertyChangedEventArgs>.RemoveHandler(Model, "PropertyChanged", new EventHandler<System.ComponentModel.PropertyChangedEventArgs>(this.OnVariablePropertyChanged));
                if (Model.Properties != null)
                    Model.Properties.PropertyChanged -= OnPropertiesPropertyChanged;

                deviceAdressPropVm?.Unsubscribe();
            }
        }

        /// <summary>
        /// Gets the name of the folder.
        /// </summary>
        /// <returns>Full path of the folder.</returns>
        private string GetFolderName()
        {
            // Folder id 0 marks the root; a missing folder gives an empty name.
            IVariableFolder f = mVariableService?.FindFolderById(FolderId,0);

            if (f == null)
            {
                return string.Empty;
            }

            var fPath = f.Name;

            // Walks up the parent chain and puts each parent name in front, so folders A, B and C
            // give "A.B.C".
            while (f.ParentId != 0)
            {
                f = mVariableService?.FindFolderById(f.ParentId, 0);
                fPath = f.Name + "." + fPath;
            }

            return fPath;
        }

        /// <summary>
        /// Gets a value indicating whether [source editable].
        /// </summary>
        /// <returns><c>true</c> if [source editable]; otherwise, <c>false</c>.</returns>
        private bool GetSourceEnabled()
        {
            // A variable inside a symbol folder never has an editable source.
            var folder = _targetService.VariableService.FindFolderById(FolderId, 0);
            if (folder?.IsSymbolFolder == true)
            {
                return false;
            }

            // A child element whose base address is switched off and which has no UDT type keeps
            // an editable source.
            if (Model.BaseAddressEnabled == false && Model.VariableParent != null && Model.UdtType == null)
            {
                return true;
            }

            // If BaseAddressEnabled is non-zero and previously selected backing types
            // is UDT type, enable source
            if ((Model.BaseAddressEnabled == false && Model.UdtType == null) || (Model.BaseAddressEnabled == true && Model.UdtType != null))
            {
                return true;
            }

            // A top-level variable with no UDT type keeps an editable source.
            if (Model.Parent == null && Model.UdtType == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is variable name exists] [the specified name].
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns><c>true</c> if [is variable name exists] [the specified name]; otherwise, <c>false</c>.</returns>
        private bool IsVariableNameExists(string name)
        {
            // Returns true when the name is free in the variable's folder, and also when no
            // variable service is set, so without a service the uniqueness rule is not enforced.
            return mVariableService == null || mVariableService.QueryProvider.IsNameUniqueForVariableInFolder(name, Model.FolderId);
        }

        /// <summary>
        /// Runs before the model commits a property change and can veto it through e.Cancel; only
        /// renames are checked here.
        /// </summary>
        private void OnCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            if (e.Name == "Name")
            {
                var model = sender as IVariable;
                string newName = e.Value?.ToString();

                int? folderId = model?.FolderId;
                // Only top-level variables and parent variables are checked for folder uniqueness;
                // child elements of an array or structure are left alone.
                if (model?.Parent == null || model.IsParent)
                {
                    if (folderId != null)
                    {
                        e.Cancel = !mVariableService.QueryProvider.IsNameUniqueForVariableInFolder(newName, (int)folderId);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the <see cref="VariableUndoableCommand"/>.
        /// </summary>
        /// <param name="variable">The <see cref="IVariable"/>.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="isUnderPropertyCollection"></param>
        /// <param name="isOnlyViewModelChange"></param>
        /// <param name="viewModelPropertyName"></param>
        /// <returns>The <see cref="VariableUndoableCommand"/>.</returns>
        private VariableUndoableCommand OnCreateVariableUndoableCommand(IVariable variable, string propertyName,
            object oldValue, object newValue, bool isUnderPropertyCollection, bool isOnlyViewModelChange, string viewModelPropertyName)
        {
            // The undo arguments identify the variable by folder id and full name, so the command
            // can find it again after the view model is gone.
            var variableFoldersAndVariableNames = new Dictionary<int, List<string>> { { variable.FolderId, new List<string> { variable.FullName } } };
            var args = new VariableUndoableCommandArgs(UndoableAction.VariablePropertyChanged, mVariableService, variableFoldersAndVariableNames, this.mUnityContainer, false)
            {
                PropertyName = propertyName,
                OldValue = UndoRedoHelper.GetValueData(oldValue),
                NewValue = UndoRedoHelper.GetValueData(newValue),
                IsUnderPropertyCollection = isUnderPropertyCollection,
                ViewModelPropertyName = viewModelPropertyName,
                IsOnlyViewModelChange = isOnlyViewModelChange,
                FolderId = this.FolderId,
            };

            return new VariableUndoableCommand(args);
        }

        /// <summary>
        /// Called when [variable property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnVariablePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change of UDT type changes the shown type text, so Type is raised again.
            if (e.PropertyName.Equals("UdtType"))
            {
                OnPropertyChanged(() => Type);
            }
        }

        /// <summary>
        /// Pushes a undoable command onto the <see cref="IUndoRedoStack"/> using the specified property and value data.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="isUnderPropertyCollection" />
        /// <param name="isOnlyViewModelChange" />
        /// <param name="viewModelPropertyName" />
        private void PushPropertyChangedUndoableCommand(string propertyName, object oldValue, object newValue,
            bool isUnderPropertyCollection = true, bool isOnlyViewModelChange = false, [System.Runtime.CompilerServices.CallerMemberName] string viewModelPropertyName = null)
        {
            // The caller's member name becomes the view model property name, so undo can tell
            // which setter made the change.
            var undoableCommand = CreateUndoableCommand(propertyName, oldValue, newValue, isUnderPropertyCollection: isUnderPropertyCollection, isOnlyViewModelChange: isOnlyViewModelChange, viewModelPropertyName: viewModelPropertyName);
            if (undoableCommand != null)
            {
                UndoRedoStack.Push(undoableCommand);
            }
        }

        /// <summary>
        /// Sets the source and related properties
        /// </summary>
        /// <param name="newSource">Value to set as the source</param>
        /// <param name="dictionary">Binding details like Type and Value</param>
        private void SetSource(string newSource, IDictionary<string, object> dictionary)
        {
            // SetSource compares against INTERNAL with exact case, unlike IsInternal.
            if (string.Equals(newSource, INTERNAL))
            {
                // Internal variables have no device address, so it is cleared whenever the source
                // becomes internal.
                Model.Address = string.Empty;
            }

            // Retention is switched off for internal variables; the change goes straight to the
            // model and records no undo entry.
            if (string.Equals(newSource, INTERNAL) && Model.RetentiveEnabled)
            {
                Model.RetentiveEnabled = false;
            }

            // Only a variable with children passes its source on; an internal source is copied as
            // is, any other takes the Value entry of the binding dictionary.
            if (!NotArrayParent)
            {
                if (string.Equals(newSource, INTERNAL))
                {
                    mVariableService.SetSourcePropertyForChildren(newSource, Model);
                }
                else if (dictionary != null && dictionary.Any() && dictionary.ContainsKey("Value"))
                {
                    var value = dictionary["Value"];
                    var childSourceDic = new Dictionary<string, object>() { { "Source", value } };

                    mVariableService.SetSourcePropertyForChildren(childSourceDic, Model);
                }
            }

            // Runs last so that address availability reflects the new source and the children
            // already updated above.
            this.IsDeviceAddressEnabled = mVariableService.CanAutoAllocateDeviceAddressDriver(Model);
        }

        /// <summary>
        /// Uis the localization changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void UILocalization_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The device address property labels are localised, so the list is raised again when
            // the UI language changes.
            base.OnPropertyChanged(nameof(SelectedVariableDeviceAddressProperties));
        }

        /// <summary>
        /// Upper and lower editable change event.
        /// </summary>
        /// <param name="value"></param>
        private void UpperLowerEditableChanged(bool value)
        {
            // Passing false also empties Upper and Lower in the model, and passing true lets the
            // model apply its default bounds.
            this.upperLowerEditable = value;
            Model.InputRange = value;
            base.OnPropertyChanged(nameof(InputRange));
            base.OnPropertyChanged(nameof(UpperLowerEditable));

            // Bounds are emptied only when the range is switched off, so turning it off and on
            // again gives default bounds, not the earlier ones.
            if (!value)
            {
                Model.Upper = string.Empty;
                Model.Lower = string.Empty;
                base.OnPropertyChanged(nameof(Upper));
                base.OnPropertyChanged(nameof(Lower));
            }
            else
            {
                Model.SetDefaultUpperLower();
            }
        }
        #endregion
    }
}
