namespace Bellero.DomainLayer.Models.UserDefinedType
{
    #region Namespace references

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Interface.Services.UserDefinedTypes;
    using Bellero.DomainLayer.Interfaces.UserDefinedTypes;
    using Bellero.DomainLayer.Services;
    using Bellero.DomainLayer.Services.UserDefinedType;
    using Bellero.DomainLayer.Services.Validation;
    using Bellero.DomainLayer.Services.Variable;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    #endregion

    /// <summary>
    /// Represents Variable Type structure and validates errors for the properties
    /// </summary>
    [Serializable]
    internal class VariableType : DataModel, IVariableTypeInternal
    {
        #region Private Fields

        /// <summary>
        /// The colon operator.
        /// </summary>
        private const string colonOperator = ":";

        /// <summary>
        /// The event publisher
        /// </summary>
        [field:NonSerialized]
        private static IEventPublisher eventPublisher;

        /// <summary>
        /// Function to validate variable name.
        /// </summary>
        private static Func<string, IEnumerable<ErrorIdentifier>> validateVariableNameFunc;

        /// <summary>
        /// The array dimension list
        /// </summary>
        private IEnumerable<IDimension> _arrayDimensions;

        /// <summary>
        /// The child items observable collection property changed listener
        /// </summary>
        [field:NonSerialized]

        private ObservableCollectionPropertyChangedListener<IVariableType> _childItemsPropertyChangedListener;

        /// <summary>
        /// Child variable types
        /// </summary>
        private ObservableCollection<IVariableType> _children;

        /// <summary>
        /// Backing variable for description
        /// </summary>
        private string _description;

        /// <summary>
        /// The element variable types
        /// </summary>
        private VariableTypes _elementVariableTypes;

        /// <summary>
        /// Backing variable for FolderId
        /// </summary>
        private int _folderId;
 
        /// <summary>
        /// Backing variable for Id
        /// </summary>
        private int _id;

        /// <summary>
        /// Represents variable is symbol
        /// </summary>
        private bool _isSymbol;

        /// <summary>
        /// Backing variable for Name
        /// </summary>
        private string _name;

        /// <summary>
        /// Variable Type Service
        /// </summary>
        [field:NonSerialized]
        private VariableTypeServiceModelHandler _serviceModelHandler;

        /// <summary>
        /// Backing variable for StringLength
        /// </summary>
        private int _stringLength;

        /// <summary>
        /// The variable type factory
        /// </summary>
        [field: NonSerialized]
        private IVariableTypeFactory _variableTypeFactory;

        /// <summary>
        /// Backing variable for VarTypeName
        /// </summary>
        private UdtTypes _varTypeName;

        /// <summary>
        /// Backing variable for IsValidName
        /// </summary>
        private bool isValidName = true;

        /// <summary>
        /// Variable type name changed event handler
        /// </summary>
        [field:NonSerialized]
        public event EventHandler VariableTypeChanged;

        #endregion

        #region Public Properties 

        /// <summary>
        /// Gets or sets the array dimensions.
        /// </summary>
        /// <value>
        /// The array dimensions.
        /// </value>
        public IEnumerable<IDimension> ArrayDimensions
        {
            get
            {
                return _arrayDimensions;
            }

            set
            {
                SetProperty(ref _arrayDimensions, value);
            }
        }

        public virtual string ArrayNoOfElements
        {
            get
            {
                // ToString on the stored value throws when the property holds null.
                return Properties["ArrayNoOfElements"].ToString();
            }

            set
            {
                Properties["ArrayNoOfElements"] = value;
                OnPropertyChanged("ArrayNoOfElements");
            }
        }

        /// <summary>
        /// Gets or sets Child variable types
        /// </summary>
        public ObservableCollection<IVariableType> Children
        {
            get
            {
                return _children;
            }

            set
            {
                SetProperty(ref _children, value);
            }
        }

        /// <summary>
        /// Gets or sets Description
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                SetProperty(ref _description, value);
                PublishHeaderPropertiesChanged("Description");
            }
        }

        /// <summary>
        /// Gets or sets Dimensions
        /// </summary>
        public virtual string Dimensions
        {
            get
            {
                return Properties["Dimensions"].ToString();
            }

            set
            {
                // Empty text stores the empty value and resets ArrayDimensions to a single
                // Dimension(0, 0), so the list is never left null after this setter runs.
                if (string.IsNullOrEmpty(value))
                {
                    Properties["Dimensions"] = value;
                    ArrayDimensions = new List<IDimension> { new Dimension(0, 0) };
                }
                else
                {
                    // Non-empty text is stored in its rebuilt form, which holds the start values
                    // only. ArrayDimensions is rebuilt from the same text in the same call.
                    string values = PrepareArrayDimension(value, out IEnumerable<IDimension> arrayDimensionList);
                    Properties["Dimensions"] = values;
                    ArrayDimensions = arrayDimensionList;
                }

                // Every assignment raises the type-changed event, even when the value is
                // unchanged.
                RaiseVariableTypeChangedEvent();
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>returns the string value</returns>
        public string GetValue(string value)
        {
            bool result = false;

            // For non-symbol types the text must first pass dimension validation; otherwise null
            // is returned.
            if (!IsSymbol && !VariableHelper.DimensionValidation(value))
            {
                return null;
            }

            // Text that already has "count:start" entries is returned as it is. Raw text is
            // converted first, and this conversion can also update ArrayNoOfElements.
            if (!value.Contains(colonOperator))
            {
                value = CalculateArrayNumberOfElements(value, out result);
            }

            // result stays false when the text already contained a colon, so non-symbol types
            // return null in that case.
            if (!IsSymbol && !result)
            {
                return null;
            }

            return value;
        }

        /// <summary>
        ///     Gets or sets the type name.
        /// </summary>
        public string ElementTypeName
        {
            get                       
            {
                // The name is resolved in this order: a linked user-defined element type, then a
                // built-in element type other than NONE, then the stored property text.
                if (ElementUdtVariableType != null)
                {
                    return ElementUdtVariableType.FullName;
                }
                if (ElementVariableTypes != VariableTypes.NONE)
                {
                    return ElementVariableTypes.ToString();
                }

                return Properties["ElementTypeName"].ToString();
            }

            set
            {
                // Update Type Name value. If element variable changed then raise event.
                SetElementTypeNameValue(value);
            }
        }

        /// <summary>
        ///     Gets or sets variable type
        /// </summary>
        public IVariableType ElementUdtVariableType { get; set; }

        /// <summary>
        /// Gets or sets element variable type
        /// </summary>
        public VariableTypes ElementVariableTypes
        {
            get
            {
                return _elementVariableTypes;
            }

            set
            {
                SetProperty(ref _elementVariableTypes, value);
            }
        }

        /// <summary>
        /// Gets the feedback item id
        /// </summary>
        public override string FeedbackItemIdentifier
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", FeedbackItemType, Id);
            }
        }

        /// <summary>
        /// Gets the feedback item type
        /// </summary>
        public override FeedbackItemType FeedbackItemType
        {
            get
            {
                return FeedbackItemType.VariableType;
            }
        }

        /// <summary>
        /// Gets or sets folder id
        /// </summary>
        public int FolderId
        {
            get
            {
                return _folderId;
            }

            set
            {
                SetProperty(ref _folderId, value);
            }
        }

        /// <summary>
        /// Gets Full Name of the variable type
        /// </summary>
        public string FullName
        {
            // Requires the service model handler created in every constructor.
            get { return _serviceModelHandler.GetFullName(); }
        }

        /// <summary>
        /// Gets or sets Id
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }

            set
            {
                // Assigned before the error update so that errors are keyed by the new Id.
                SetProperty(ref _id, value);
                UpdateErrorsOnIdChanged(value);
            }
        }

        /// <summary>
        /// Gets or sets IsSymbol
        /// </summary>
        public bool IsSymbol
        {
            get
            {
                return _isSymbol;
            }

            set
            {
                // The field is assigned before SetProperty, so SetProperty sees no change and does
                // not raise its change notification.
                _isSymbol = value;
                SetProperty(ref _isSymbol, value);
            }
        }

        /// <summary>
        /// Gets whether the name of the variable type object is valid.
        /// </summary>
        public override bool IsValidName
        {
            get
            {
                // Reading this property does not simply return the stored flag. Structs combine
                // the validity of their children, and other kinds also require a valid element
                // type.
                return this.CheckIsInvalid();
            }

            set
            {
                isValidName = value;
            }
        }

        /// <summary>
        /// Gets VariableType Model Id
        /// </summary>
        public override int ModelId
        {
            get { return Id; }
        }

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        public override string Name
        {
            get
            {
                return _name;
            }

            set
            {
                string oldName = _name;
                // The name-changed events are raised only when SetProperty reports an actual
                // change.
                if (SetProperty(ref _name, value))
                {
                    //Publish event on VariableTypeName change
                    OnNameChanged(oldName, value);
                    PublishHeaderPropertiesChanged("Name", oldName, value);

                    // Raise event for VariableTypeDataAnalyser to update.
                    RaiseVariableTypeNameChangedEvent(new DataModelNameChangedEventArgs(oldName, value));
                }
            }
        }

        /// <summary>
        /// Gets or sets StringLength
        /// </summary>
        public int StringLength
        {
            get
            {
                return _stringLength;
            }

            set
            {
                SetProperty(ref _stringLength, value);
            }
        }

        /// <summary>
        /// Gets or sets Type
        /// </summary>
        public virtual UdtTypes VarTypeName
        {
            get
            {
                return _varTypeName;
            }

            set
            {
                SetProperty(ref _varTypeName, value);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="VariableType" /> class.
        /// </summary>
        /// <param name="scriptService">Script service instance</param>
        /// <param name="publisher">Instance for the Event Publisher</param>
        public VariableType(IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            _children = new ObservableCollection<IVariableType>();
            _childItemsPropertyChangedListener = new ObservableCollectionPropertyChangedListener<IVariableType>(_children, string.Empty);
            _childItemsPropertyChangedListener.PropertyChanged += new PropertyChangedEventHandler(ChildItemsPropertyChangedListenerPropertyChanged);

            // A weak handler lets the children collection raise events without keeping this
            // instance alive through the handler.
            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.AddHandler(_children, "CollectionChanged", OnChildItemsCollectionChanged);

            // eventPublisher is static, so every constructor replaces the publisher for all
            // instances with the latest one passed in.
            eventPublisher = publisher;
            // Created last, after the children collection and its listeners are set up.
            _serviceModelHandler = new VariableTypeServiceModelHandler(this);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="VariableType" /> class.
        /// </summary>
        /// <param name="variableTypeFactory">The variable type factory.</param>
        /// <param name="scriptService">Script service instance</param>
        /// <param name="publisher">Instance for the Event Publisher</param>
        public VariableType(IVariableTypeFactory variableTypeFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : this(scriptService, publisher)
        {
            _variableTypeFactory = variableTypeFactory;
            eventPublisher = publisher;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="VariableType" /> class. 
        /// </summary>
        /// <param name="type">Type of variable</param>
        /// <param name="variableTypeFactory">The variable type factory.</param>
        /// <param name="scriptService">Script service instance</param>
        /// <param name="publisher">Instance for the Event Publisher</param>
        public VariableType(VariableTypes type, IVariableTypeFactory variableTypeFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : this(variableTypeFactory, scriptService, publisher)
        {
            ElementVariableTypes = type;
            eventPublisher = publisher;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="VariableType" /> class.
        /// </summary>
        /// <param name="defaults">Collection of properties</param>
        /// <param name="scriptService">Script service instance</param>
        /// <param name="publisher">Instance for the Event Publisher</param>
        public VariableType(IEnumerable<IProperty> defaults, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(defaults, scriptService, publisher)
        {
            _children = new ObservableCollection<IVariableType>();
            _childItemsPropertyChangedListener = new ObservableCollectionPropertyChangedListener<IVariableType>(_children, string.Empty);
            _childItemsPropertyChangedListener.PropertyChanged += new PropertyChangedEventHandler(ChildItemsPropertyChangedListenerPropertyChanged);

            WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.AddHandler(_children, "CollectionChanged", OnChildItemsCollectionChanged);

            eventPublisher = publisher;
            _serviceModelHandler = new VariableTypeServiceModelHandler(this);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="VariableType" /> class.
        /// </summary>
        /// <param name="defaults">The defaults.</param>
        /// <param name="variableTypeFactory">The variable type factory.</param>
        /// <param name="scriptService">Script service instance</param>
        /// <param name="publisher">Instance for the Event Publisher</param>
        public VariableType(IEnumerable<IProperty> defaults, IVariableTypeFactory variableTypeFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : this(defaults, scriptService, publisher)
        {
            _variableTypeFactory = variableTypeFactory;
            eventPublisher = publisher;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="VariableType" /> class.
        /// </summary>
        /// <param name="defaults">The defaults.</param>
        /// <param name="type">The type.</param>
        /// <param name="variableTypeFactory">The variable type factory.</param>
        /// <param name="scriptService">Script service instance</param>
        /// <param name="publisher">Instance for the Event Publisher</param>
        public VariableType(IEnumerable<IProperty> defaults, VariableTypes type, IVariableTypeFactory variableTypeFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : this(defaults, variableTypeFactory, scriptService, publisher)
        {
            ElementVariableTypes = type;
            eventPublisher = publisher;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets the validation function to validate name of variable
        /// </summary>
        private static Func<string, IEnumerable<ErrorIdentifier>> ValidateVariableNameFunc
        {
            get
            {
                // Created lazily once and shared by all instances, using the script accessor
                // available at first use.
                if (validateVariableNameFunc == null)
                {
                    validateVariableNameFunc = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfVariableObject");
                }

                return validateVariableNameFunc;
            }
        }

        #endregion

        #region Public & Internal Methods

        /// <summary>
        ///     Sets default values of each property
        /// </summary>
        /// <param name="defaults">Default values</param>
        public void SetDefaults(IList<IProperty> defaults)
        {
            if (defaults == null)
            {
                return;
            }

            Properties.Defaults = defaults;
        }

        /// <summary>
        /// Sets the value corresponding to the given property
        /// </summary>
        /// <param name="property">Name of the property</param>
        /// <param name="value">Value to be set</param>
        /// <returns>Status of setting the property</returns>
        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // Assigning an equal value does nothing and returns false.
            if (Equals(property.Value, value))
            {
                return false;
            }

            Dictionary<string, object> validationContext = new Dictionary<string, object>();
            validationContext.Add("Variable", this);
            validationContext.Add("Properties", Properties);
            List<IFeedbackItem> items = new List<IFeedbackItem>();
            // The new value is stored before validation, so it stays in place even when errors are
            // reported.
            Properties[property.Name] = value;

            UpdatePropertyErrors(this, items, property, validationContext);
            UpdateValidationResults(property.Name, items, true);

            // Returns true only when validation raised no feedback items.
            return !items.Any();
        }

        /// <summary>
        /// Creates the feedback item
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="errorIdentifier">Error identifier</param>
        /// <returns>Instance of FeedbackItem</returns>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new VariableTypeFeedbackItem(errorIdentifier, Convert.ToString(VarTypeName, CultureInfo.InvariantCulture), Id, propertyName);
        }

        /// <summary>
        /// Returns the previously raised errors corresponding to the property name
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>List of feedback items</returns>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // Unsaved types (Id <= 0) have no stored errors.
            if (Id <= 0)
            {
                return null;
            }

            IEnumerable<IFeedbackItem> items = TargetService?.GetFeedbackItemsByType(FeedbackItemType.VariableType);
            IEnumerable<VariableTypeFeedbackItem> variableTypeItems = items?.OfType<VariableTypeFeedbackItem>();
            // Errors match only when the Id, the property name and the current VarTypeName text
            // all agree. If the target service is missing, the base lookup is used instead.
            IEnumerable<IFeedbackItem> feedbackItems = variableTypeItems?.Where(item => item.VariableID == Id && item.PropertyName == propertyName && item.Type == Convert.ToString(VarTypeName, CultureInfo.InvariantCulture));
            return feedbackItems ?? base.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// Raises notification when a property value is changed
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        protected override void RaiseDataChanged(string propertyName)
        {
            // Uses the publisher from the service locator rather than the static field.
            var eventPublisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();
            eventPublisher?.Publish(new VariableServiceDataChangedArgs());
            eventPublisher?.Publish(new VariableTypeServiceDataChangedEvent(this));

            if (propertyName == "Dimensions" && Properties[propertyName] != null)
            {
                // Dimension text is converted again only for symbol types, and ArrayDimensions is
                // rebuilt only when the conversion succeeds and the stored text is not blank.
                if (IsSymbol)
                {
                    CalculateArrayNumberOfElements(Dimensions, out bool result);
                    if (result && Properties[propertyName].ToString().Trim() != "")
                    {
                        PrepareArrayDimension(Dimensions, out IEnumerable<IDimension> dimensions);
                        ArrayDimensions = dimensions;
                    }
                }
            }
            else if (propertyName == "ElementTypeName" && Properties[propertyName] != null)
            {
                    // A change to the element type name updates the element variable types through
                    // the handler.
                    _serviceModelHandler.SetElementVariableTypes(Properties[propertyName].ToString());
            }
                   
            base.RaiseDataChanged(propertyName);
        }

        /// <summary>
        /// Validates the property
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>List of feedback items</returns>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            List<IFeedbackItem> items = new List<IFeedbackItem>();
            // Elementary types skip validation before the argument check, so even an empty
            // property name is accepted for them.
            if (VarTypeName.Equals(UdtTypes.Primitive))
            {
                SkipValidation(propertyName);
                return items;
            }
            
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            // Unsaved types are not validated, but SkipValidation is not called for them.
            if (Id <= 0)
            {
                return items;
            }

            if (String.Equals(propertyName, "Name", StringComparison.Ordinal))
            {
                items.AddRange(ValidationHelper.ValidateName(ValidateVariableNameFunc, Name, x => CreateFeedbackItem(propertyName, x)));

                if (items.Any())
                {
                    // The name stays valid when every reported item is below ERROR level. When no
                    // items are reported, the previous flag is kept unchanged.
                    IsValidName = items.All(x => x.Identifier.Level != ErrorLevels.Error);
                }
            }
            else
            {
                IProperty property = Properties.FirstOrDefault(prop => prop.Name == propertyName);
                // Values that are bindings are not validated.
                if (property != null && !(property.Value is IBinding))
                {
                    Dictionary<string, object> validationContext = new Dictionary<string, object>();
                    validationContext.Add("Variable", this);
                    validationContext.Add("Properties", Properties);

                    UpdatePropertyErrors(this, items, property, validationContext);
                }
            }

            SkipValidation(propertyName);

            return items;
        }

        /// <summary>
        /// Returns the validation function dictionary
        /// </summary>
        /// <returns>Validation function dictionary</returns>
        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            return VariableTypeValidators.GetAllValidationFunctions();
        }

        /// <summary>
        /// Updates the is symbol boolean value
        /// </summary>
        public void UpdateIsSymbol(bool value)
        {
            IsSymbol = value;
            if (Children != null)
            {
                // The flag is pushed recursively to every child level.
                Children.ForEach(x => x.UpdateIsSymbol(value));
            }
        }

        /// <summary>
        /// Disposes the object and its dependent objects
        /// </summary>
        /// <param name="disposing">Whether we are disposing or not</param>
        protected override void Dispose(bool disposing)
        {
            if (_childItemsPropertyChangedListener != null)
            {
                _childItemsPropertyChangedListener.PropertyChanged -= new PropertyChangedEventHandler(ChildItemsPropertyChangedListenerPropertyChanged);
            }

            // Throws if the handler is null. This cannot happen through the constructors shown.
            _serviceModelHandler.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Raises the variable type name changed event.
        /// </summary>
        public virtual void RaiseVariableTypeChangedEvent(bool firePropertyChanged = true)
        {
            // The stored element type name is synced to the resolved one before listeners are
            // notified.
            if (Properties.Any())
            {
                Properties["ElementTypeName"] = ElementTypeName;
            }

            VariableTypeChanged?.Invoke(this, EventArgs.Empty);

            if (firePropertyChanged)
            {
                // "VariableTypeChange" is the name that a parent's child listener watches for, so
                // the change travels one level up.
                this.OnPropertyChanged("VariableTypeChange");
            }
        }

        /// <summary>
        /// Raises the variable type name changed event.
        /// </summary>
        public virtual void RaiseVariableTypeNameChangedEvent(PropertyChangedEventArgs args)
        {
            // Only name-change arguments reach VariableTypeChanged; PropertyChanged for "Name" is
            // raised in every case.
            if (args is DataModelNameChangedEventArgs)
            {
                VariableTypeChanged?.Invoke(this, args);
            }

            this.OnPropertyChanged("Name", args);
        }

        /// <summary>
        /// Sets the element type name value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="raiseEvent">if set to <c>true</c> [raise event].</param>
        public virtual void SetElementTypeNameValue(string value, bool raiseEvent = true)
        {
            string elementTypeName = string.Empty;
            // With no properties present, the old value counts as empty.
            if (Properties.Any())
            {
                elementTypeName = Properties["ElementTypeName"].ToString();
            }

            // Skip setting value and raising event in case of no change in new and the old value
            if (elementTypeName != value)
            {
                // The handler is updated and the event is raised before the property is stored.
                // Listeners therefore see ElementTypeName resolved from the handler's new types
                // and write it back into the property first.
                _serviceModelHandler.SetElementVariableTypes(value);
                RaiseVariableTypeChangedEvent();
                Properties["ElementTypeName"] = value;                
            }
        }

        internal VariableType Clone(UdtTypes typeValue)
        {
            // Requires the factory from a constructor that accepts one; otherwise the call throws
            // NullReferenceException. Returns null when the factory yields something other than a
            // VariableType.
            VariableType cloneObj = _variableTypeFactory.CloneVariableType(this, typeValue) as VariableType;
            if (cloneObj != null)
            {
                // Name is copied first, so the clone raises its own name events. Dimensions is
                // copied before ArrayNoOfElements so that the count set last replaces any count
                // the Dimensions setter computed.
                cloneObj.Name = Name;
                cloneObj.VarTypeName = VarTypeName;
                cloneObj.ElementTypeName = ElementTypeName;
                cloneObj.ElementVariableTypes = ElementVariableTypes;
                cloneObj.Dimensions = Dimensions;
                cloneObj.ArrayNoOfElements = ArrayNoOfElements;
            }

            return cloneObj;
        }

        #endregion

        #region Private Methods       

        /// <summary>
        /// Calculates the number of elements
        /// </summary>
        /// <param name="dimensions">The dimension </param>
        /// <param name="result">The result of the calculation</param>
        /// <returns>number of elements</returns>
        private string CalculateArrayNumberOfElements(string dimensions, out bool result)
        {
            if (string.IsNullOrEmpty(dimensions))
            {
                // Not give permission to empty string sets array number of elements
                ArrayNoOfElements = string.Empty;
                result = false;
                return dimensions;
            }

            // The text is split on commas into at most five dimensions; more than five fails with
            // result false and returns the text unchanged.
            string[] dim = dimensions.Split(',');

            if (dim.Length > 5)
            {
                result = false;
                return dimensions;
            }

            var dimension = dim.Take(5).ToArray();
            decimal totalArrayCount = 1;

            // Process array dimension
            if (dimension.Length >= 2)
            {
                string[] splitWith = { ".." };

                // A second entry that is empty, as in "4,", skips the calculation entirely and
                // still reports success without changing ArrayNoOfElements.
                if (!string.IsNullOrEmpty(dimension[1]))
                {
                    int length = dimension.Length > 5 ? 5 : dimension.Length;

                    for (int index = 0; index < length; index++)
                    {
                        string number = dimension[index];
                        if (string.IsNullOrEmpty(number))
                        {
                            result = false;
                            return dimensions;
                        }

                        // Process string separated by double dots
                        if (number.Contains(".."))
                        {
                            // The first ranged dimension clears the input so that only the rebuilt
                            // "count:start" entries remain. Any plain number met before it is
                            // multiplied into the total but dropped from the returned text.
                            if (index == 0)
                            {
                                dimensions = string.Empty;
                            }

                            decimal item = 1;
                            string[] arrayItemList = number.Split(splitWith, StringSplitOptions.None);
                            // Bounds are parsed with the current culture, so the decimal separator
                            // depends on the machine's locale. Text that is not a number throws
                            // FormatException.
                            decimal start = Convert.ToDecimal(arrayItemList[0], CultureInfo.CurrentCulture);
                            decimal end = Convert.ToDecimal(arrayItemList[1], CultureInfo.CurrentCulture);
                            // A range "2..5" becomes "4:2", that is count 4 starting at 2. The
                            // loop below counts the same size a second time into item, so a range
                            // whose end is below its start adds a factor of 1 to the total instead
                            // of a negative one.
                            decimal arrayCount = end - start + 1;
                            dimensions = dimensions + "," + arrayCount + colonOperator + start;
                            for (; start < end; start++)
                            {
                                item++;
                            }

                            totalArrayCount = item * totalArrayCount;
                        }
                        else
                        {
                            // Process simple string
                            totalArrayCount = Convert.ToDecimal(number, CultureInfo.CurrentCulture) * totalArrayCount;
                        }
                    }

                    // The leading comma is trimmed, and the output is cut back to as many entries
                    // as there are input dimensions.
                    dimensions = string.Join(",", dimensions.Trim(',').Split(',').Take(length));
                    // The element count is the product of all dimension sizes and must lie in
                    // 1..2048. For example "1..4,3" gives 4 * 3 = 12 elements.
                    if (totalArrayCount > 2048 || totalArrayCount <= 0)
                    {
                        result = false;
                        return dimensions;
                    }

                    ArrayNoOfElements = totalArrayCount.ToString(CultureInfo.CurrentCulture);
                }
            }
            else if (dimension.Length == 1)
            {
                foreach (string dimensionList in dimension)
                {
                    // A single dimension is split on single dots, so "1..10" yields "1", "", "10".
                    // The first and last parts are the bounds, giving "10:1" and ten elements.
                    dim = dimensionList.Split('.');
                    if (dim.Length > 1)
                    {
                        // Handle when doble dots are not separted
                        dimensions = string.Empty;
                        int arrayDimCount = 0;
                        int start, end;
                        // If either bound fails to parse, the count stays 0 and is still stored.
                        // This range path does not apply the 1..2048 limit.
                        if (int.TryParse(dim.Last(), out end) && int.TryParse(dim.First(), out start))
                        {
                            arrayDimCount = end - start + 1;
                        }

                        dimensions = dimensions + "," + arrayDimCount.ToString(CultureInfo.InvariantCulture) + colonOperator + dim.First();

                        // Assigning total array count if array dimension is specified
                        ArrayNoOfElements = arrayDimCount.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Handling string with no dots eg 12
                        if (!(int.TryParse(dimensions, out int arrayNoOfElements) && arrayNoOfElements <= 2048 && arrayNoOfElements > 0))
                        {
                            result = false;
                            return dimensions;
                        }

                        ArrayNoOfElements = arrayNoOfElements.ToString(CultureInfo.InvariantCulture);
                    }
                }

                dimensions = dimensions.TrimStart(',');
            }

            result = true;
            return dimensions;
        }

        /// <summary>
        /// Check whether the name of the variable type object is invalid or not.
        /// Does not check for the property VarTypeName = STRUCT/ARRAY since for STRUCT and ARRAY the variable type name is always valid after all its children are checked for validity. 
        /// </summary>
        /// <returns>
        /// Returns whether the name of the variable type object is invalid or not.
        /// </returns>
        private bool CheckIsInvalid()
        {
            bool result = true;
            // Structs are valid only when every child reports a valid name; their own flag is
            // ignored. A struct without children is valid.
            if (VarTypeName == UdtTypes.Structure && this.Children != null)
            {
                foreach (var child in this.Children)
                {
                    // Checks whether the children are valid for the STRUCT/ARRAY variable type.
                    result = child.IsValidName;
                    if (!result)
                    {
                        return false;
                    }
                }
            }
            else
            {              
                if(ElementUdtVariableType == null)
                {
                    return this.isValidName;
                }
                else
                {
                    // A type linked to a user-defined element type requires both its own flag and
                    // that element type to be valid.
                    if (this.isValidName && ElementUdtVariableType.IsValidName)
                    {
                        return true;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Child items the property changed listener property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void ChildItemsPropertyChangedListenerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // For Children only, tunnel through children property change. Change in first level children will only be propagated.
            if (e.PropertyName == "VariableTypeChange")
            {
                // Raise event with ElementType change
                RaiseVariableTypeChangedEvent();
            }

            // Child renames are passed upward only when they carry the old and new names.
            if (e.PropertyName == "Name" && e is DataModelNameChangedEventArgs)
            {
                RaiseVariableTypeNameChangedEvent(e);
            }
        }

        /// <summary>
        /// Creates the array dimensions.
        /// </summary>
        /// <param name="data">The data.</param>
        private void CreateArrayDimensions(IDictionary<string, object> data)
        {
            if (data != null && data.ContainsKey("ArrayDimensions"))
            {
                // Dimensions are read only from a List<object> of dictionaries; other entries are
                // skipped. A missing bound defaults to 0.
                List<object> arrayDimensionList = data["ArrayDimensions"] as List<object>;
                if (arrayDimensionList?.Count > 0)
                {
                    List<IDimension> dimensions = new List<IDimension>();
                    foreach (object arrayDimension in arrayDimensionList)
                    {
                        IDictionary<string, object> dicArrayDimension = arrayDimension as IDictionary<string, object>;
                        if (dicArrayDimension != null)
                        {
                            int start = 0;
                            int end = 0;
                            if (dicArrayDimension.ContainsKey("From") && dicArrayDimension["From"] != null)
                            {
                                start = Convert.ToInt32(dicArrayDimension["From"].ToString(), CultureInfo.InvariantCulture);
                            }

                            if (dicArrayDimension.ContainsKey("To") && dicArrayDimension["To"] != null)
                            {
                                end = Convert.ToInt32(dicArrayDimension["To"].ToString(), CultureInfo.InvariantCulture);
                            }

                            dimensions.Add(new Dimension(start, end));
                        }
                    }

                    ArrayDimensions = dimensions;
                }
            }
        }

        /// <summary>
        /// Called when children item collection is changed
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnChildItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Collect Data type name of element
            this.RaiseVariableTypeChangedEvent();
        }

        /// <summary>
        /// Prepares the array dimension.
        /// </summary>
        /// <param name="dimensionString">The array dimension string.</param>
        /// <param name="arrayDimensions">The array dimension list.</param>
        /// <returns>array dimension string</returns>
        private string PrepareArrayDimension(string dimensionString, out IEnumerable<IDimension> arrayDimensions)
        {
            string[] splitWith = { "," };
            string[] dimensions = dimensionString.Split(splitWith, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder dimension = new StringBuilder();

            arrayDimensions = new List<IDimension>();
            List<IDimension> localArrayDimensions = new List<IDimension>();
            for (int index = 0; index < dimensions.Length; index++)
            {
                // Each comma-separated entry has the form "start" or "start:count". An entry whose
                // first part is not an integer is skipped. An entry whose count part is not an
                // integer is skipped as well.
                string[] dim = dimensions[index].Split(':');
                int start;
                if (int.TryParse(dim.First(), out start))
                {
                    int count;
                    if (dim.Length == 1)
                    {
                        count = 0;
                    }
                    else if (!int.TryParse(dim.Last(), out count))
                    {
                        continue;
                    }

                    // The end is start + count - 1. For example "2:4" gives end 5, while a bare
                    // "5" gives count 0 and end 4.
                    var end = start + count - 1;

                    // For a non-positive start the value is recomputed as count - end + 1, which
                    // equals 2 - start. That value is also written into ArrayNoOfElements.
                    if (start <= 0)
                    {
                        start = count - end + 1;
                        ArrayNoOfElements = start.ToString(CultureInfo.CurrentCulture);
                    }

                    dimension.Append(start).Append(',');
                    // The Dimension is built from (count, end), not from (start, end).
                    Dimension dimensionObj = new Dimension(count, end);    
                    localArrayDimensions.Add(dimensionObj);
                }
            }

            arrayDimensions = localArrayDimensions;
            // The returned text holds only the start parts, joined by commas with the trailing
            // comma removed.
            return dimension.ToString().TrimEnd(',');
        }

        /// <summary>
        /// Publishes the change in Description or Variable Type Name
        /// </summary>
        /// <param name="propertyName">Property whose value has been changed</param>
        /// <param name="oldName">Old variable type name</param>
        /// <param name="newName">New variable type name</param>
        private void PublishHeaderPropertiesChanged(string propertyName, string oldName = null, string newName = null)
        {
            if (eventPublisher != null)
            {
                // Both events are published for every header change, so a Description change also
                // sends a name-changed event with null names.
                eventPublisher.Publish(new VariableTypeHeaderPropertiesUpdatedEvent() { PropertyName = propertyName });
                eventPublisher.Publish(new VariableTypeNameChangedEvent(this, oldName, newName));
            }
        }

        /// <summary>
        /// Sets the value of properties with the data passed
        /// </summary>
        /// <param name="data">Dictionary object containing serialized data</param>
        private void SetProperties(IDictionary<string, object> data)
        {
            if (data == null)
            {
                return;
            }

            if (data.ContainsKey("Description") && data["Description"] != null)
            {
                Description = data["Description"].ToString();
            }

            if (data.ContainsKey("IsSymbol") && data["IsSymbol"] != null)
            {
                IsSymbol = Convert.ToBoolean(data["IsSymbol"].ToString(), CultureInfo.InvariantCulture);
            }

            if (data.ContainsKey("StringLength") && data["StringLength"] != null)
            {
                StringLength = Convert.ToInt32(data["StringLength"].ToString(), CultureInfo.InvariantCulture);
            }

            // Values that do not parse as enums keep the current setting.
            if (data.ContainsKey("VarTypeName") && data["VarTypeName"] != null && Enum.TryParse(data["VarTypeName"].ToString(), out UdtTypes variableType))
            {
                VarTypeName = variableType;
            }

            if (data.ContainsKey("ElementVariableTypes") && data["ElementVariableTypes"] != null && Enum.TryParse(data["ElementVariableTypes"].ToString(), out VariableTypes elementVariableType))
            {
                ElementVariableTypes = elementVariableType;
            }

            // ArrayDimensions is replaced only when the data holds at least one dimension entry.
            CreateArrayDimensions(data);
        }       
        #endregion

        /// <summary>
        /// Gets the data stored in the instance for serialization
        /// </summary>
        /// <returns>Dictionary of data</returns>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            // The field is read directly so the raw stored name is saved.
            data["Name"] = this._name;
            data["Id"] = this.Id;
            data["Description"] = this.Description;
            data["FullName"] = this.FullName;
            data["IsSymbol"] = this.IsSymbol;
            data["StringLength"] = this.StringLength;
            data["VarTypeName"] = this.VarTypeName.ToString();
            data["ElementVariableTypes"] = this.ElementVariableTypes.ToString();
            data["Type"] = this.Type;
            if (Parent != null)
            {
                data["Parent"] = this.Parent?.Name;
            }

            List<object> properties = new List<object>();
            if (this.Properties != null)
            {
                foreach (var property in this.Properties.Where(x => x.Value != null))
                {
                    // ElementTypeName is saved with the resolved value rather than the stored one.
                    // Properties with null values are left out.
                    properties.Add(property.Name != "ElementTypeName" ? property.GetSaveDictionary() : VariableHelper.GetPropertySaveDictionary(property, this.ElementTypeName));
                }
            }
            data.Add("Properties", properties);

            if (this.ArrayDimensions != null && this.ArrayDimensions.Count() > 0)
            {
                List<object> arrayDimensions = new List<object>();
                foreach (var dimension in this.ArrayDimensions)
                {
                    arrayDimensions.Add(dimension.GetSaveDictionary());
                }

                data.Add("ArrayDimensions", arrayDimensions);
            }

            if (this.Children != null && this.Children.Count > 0)
            {
                List<object> children = new List<object>();

                foreach (var variableType in this.Children)
                {
                    children.Add(variableType.GetSaveDictionary());
                }

                data.Add("Children", children);
            }

            return data;
        }

        /// <summary>
        /// Sets the value of properties from the data passed
        /// </summary>
        /// <param name="data">Dictionary object containing serialized data</param>
        public void FromDictionary(IDictionary<string, object> data, IPropertyFactory _propFactory)
        {
            List<object> properties = new List<object>();

            // Set Variable type defaults properties to data
            if (this.Properties?.Defaults != null)
            {
                try
                {
                    // To handle enum data
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;
                    foreach (var propertyItem in this.Properties.Defaults.Where(x => x.Value != null))
                    {
                        properties.Add(propertyItem.GetSaveDictionary());
                    }
                }
                finally
                {
                    // Revert to false to compensate the side effect in UDTWrapper FromDictionary
                    IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
                }
            }

            // Merge data with defaults 
            if (data.ContainsKey("Properties"))
            {
                // Saved property entries are merged into the defaults. Without saved entries the
                // defaults alone are used.
                Common.MergeData(properties, data["Properties"] as IList<object>);
            }

            IList<IProperty> typeProperties = _propFactory?.GetPropertiesFromData(new Dictionary<string, object> { { "Properties", properties } });

            typeProperties?.ForEach(p => this.Properties.Add(p));

            // Runs after the properties are added, so setters such as IsSymbol and
            // ElementVariableTypes act on the filled property set.
            SetProperties(data);

            (typeProperties as IDisposable)?.Dispose();
        }
    }
}
