namespace Bellero.DomainLayer.Models.DataLogging
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.DataLogging;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Services.DataLogging;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Services;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using Bellero.SharedInterfaces.Extensions;

    #endregion Usings

    /// <summary>
    /// Representation of the LoggingGroup.
    /// </summary>
    internal sealed class LoggingGroup : DataModel, ILoggingGroup
    {
        #region Fields

        /// <summary>
        /// Stores the property factory
        /// </summary>
        private IPropertyFactory _propFactory;

        /// <summary>
        /// Stores the id.
        /// </summary>
        private int id;

        /// <summary>
        /// Stores the name.
        /// </summary>
        private string name;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets a value indicating whether AppendDateTime or not.
        /// </summary>
        public bool AppendDateTime => Convert.ToBoolean(Properties["ExportData;AppendDateTime"], CultureInfo.InvariantCulture);

        /// <summary>
        /// gets / sets a condition
        /// </summary>
        public Condition Condition
        {
            get
            {
                return (Condition)Properties["Condition"];
            }
            set
            {
                // Compares against the stored value first so PropertyChanged is raised only on a
                // real change; setting the same condition again is silent.
                if ((Condition)Properties["Condition"] != value)
                {
                    // Stored as int, not as the enum, so the getter's unboxing cast to the enum
                    // keeps working after a save and load.
                    Properties["Condition"] = (int)value;
                    OnPropertyChanged("Condition");
                }
            }
        }

        /// <summary>
        /// gets / sets a condition type
        /// </summary>
        public ConditionTypes ConditionType
        {
            get
            {
                return (ConditionTypes)Properties["ConditionType"];
            }
            set
            {
                if ((ConditionTypes)Properties["ConditionType"] != value)
                {
                    Properties["ConditionType"] = (int)value;
                    OnPropertyChanged("ConditionType");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether data needs to be encrypted.
        /// </summary>
        public bool DataEncrypt
        {
            get
            {
                return (bool)Properties["EncryptDatabase"];
            }
            set
            {
                if ((bool)Properties["EncryptDatabase"] != value)
                {
                    Properties["EncryptDatabase"] = value;
                    OnPropertyChanged("EncryptDatabase");
                }
            }
        }

        /// <summary>
        /// Gets or sets the destination folder.
        /// </summary>
        public string DestinationFolder
        {
            get { return Properties["DestinationFolder"].ToString(); }
            set
            {
                Properties["DestinationFolder"] = value;
                OnPropertyChanged("DestinationFolder");
            }
        }

        /// <summary>
        /// Gets a value indicating whether DetectModification or not.
        /// </summary>
        public bool DetectModification => Convert.ToBoolean(Properties["ExportData;DetectModification"], CultureInfo.InvariantCulture);

        /// <summary>
        /// Gets a value indicating whether is enabled or not.
        /// defaults to Export Data 
        /// </summary>
        public bool Enabled => Convert.ToBoolean(Properties["ExportData;Enabled"], CultureInfo.InvariantCulture);

        /// <summary>
        /// Gets the ErrorStatus
        /// defaults to Export Status
        /// </summary>
        public int ErrorStatus => Convert.ToInt32(Properties["ExportStatus;ErrorStatus"], CultureInfo.InvariantCulture);

        /// <summary>
        /// Gets or sets a value indicating whether is enabled or not.
        /// </summary>
        public bool ExportData
        {
            get
            {
                return (bool)Properties["ExportData"];
            }
            set
            {
                if ((bool)Properties["ExportData"] != value)
                {
                    Properties["ExportData"] = value;
                    OnPropertyChanged("ExportData");
                }
            }
        }

        /// <summary>
        /// Gets the DataModelFeedbackItemIdentifier.
        /// </summary>
        public override string FeedbackItemIdentifier
        {
            get
            {
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}_{1}",
                    FeedbackItemType.LoggingGroup,
                    Id);
            }
        }

        /// <summary>
        /// Gets FeedbackItemType.
        /// </summary>
        public override FeedbackItemType FeedbackItemType
        {
            get
            {
                return FeedbackItemType.LoggingGroup;
            }
        }

        /// <summary>
        /// Gets the FileName.
        /// </summary>
        public string FileName => Convert.ToString(Properties["ExportData;FileName"], CultureInfo.InvariantCulture);

        /// <summary>
        /// Gets the FolderName.
        /// </summary>
        public string FolderName => Convert.ToString(Properties["ExportData;FolderName"], CultureInfo.InvariantCulture) ??
                                    string.Empty;

        /// <summary>
        /// Gets or sets the Frequency.
        /// </summary>
        public int Frequency
        {
            get
            {
                return (int)Properties["Frequency"];
            }
            set
            {
                if ((int)Properties["Frequency"] != value)
                {
                    Properties["Frequency"] = value;
                    OnPropertyChanged("Frequency");
                }
            }
        }

        /// <summary>
        /// gets / sets the Id.
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                SetProperty(ref id, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Interlock is enabled or not.
        /// </summary>
        public bool Interlock
        {
            get
            {
                return (bool)Properties["Interlock"];
            }

            set
            {
                if ((bool)Properties["Interlock"] != value)
                {
                    Properties["Interlock"] = value;
                    OnPropertyChanged("Interlock");
                }
            }
        }

        /// <summary>
        /// Gets or sets for LogCount
        /// </summary>
        public int LogCount
        {
            get
            {
                return (int)Properties["LogCount"];
            }
            set
            {
                if ((int)Properties["LogCount"] != value)
                {
                    Properties["LogCount"] = value;
                    OnPropertyChanged("LogCount");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating the number of LoggingRecords in this group.
        /// </summary>
        public int LoggingRecordCount
        {
            get
            {
                // The collection is null after Dispose; the count then reads 0, while
                // LoggingRecordList and LoggingRecords do not guard this.
                if (_loggingRecords == null)
                {
                    return 0;
                }

                return _loggingRecords.Count;
            }
        }

        /// <summary>
        /// gets Logging Records enumerator.
        /// </summary>
        public IList<ILoggingRecord> LoggingRecordList => _loggingRecords.ToList();

        /// <summary>
        /// gets all loggingRecords.
        /// </summary>
        public IEnumerable<ILoggingRecord> LoggingRecords => _loggingRecords;

        /// <summary>
        /// Gets or sets a value indicating whether To Log start time or not.
        /// </summary>
        public bool LogStartTime
        {
            get
            {
                return (bool)Properties["LogStartTime"];
            }
            set
            {
                if ((bool)Properties["LogStartTime"] != value)
                {
                    Properties["LogStartTime"] = value;
                    OnPropertyChanged("LogStartTime");
                }
            }
        }

        /// <summary>
        /// Gets Maximum Size of Record limit.
        /// </summary>
        public int MaxRecord
        {
            get
            {
                // Returns 0 when the group has no MaxRecord property, so callers cannot tell an
                // absent limit from a limit of 0.
                if (Properties.GetProperty("MaxRecord") != null)
                {
                    return (int)Properties["MaxRecord"];
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the model id.
        /// </summary>
        public override int ModelId => id;

        /// <summary>
        /// gets / sets the name.
        /// </summary>
        public override string Name
        {
            get
            {
                return name;
            }

            set
            {
                var oldName = name;
                // A null or empty name is ignored and the old name stays in place.
                if (!string.IsNullOrEmpty(value))
                {
                    // A first assignment from null counts as no change, so setting the name during
                    // load publishes no rename event.
                    var nameChanged = name != null && value != null && name != value;
                    // A single & is used so SetProperty always runs and stores the name, even when
                    // nameChanged is false; the event and rename notice fire only when both are
                    // true.
                    if (SetProperty(ref name, value) & nameChanged)
                    {
                        var pub = DomainServiceLocator.Default.Resolve<IEventPublisher>();
                        // The tuple carries the new name, then the old name, then true; the
                        // publisher may be absent, in which case no event is sent.
                        pub?.Publish(new LoggingGroupChangedArgs(new List<Tuple<string, string, bool>>(1) { new Tuple<string, string, bool>(value, oldName, true) }));
                        OnNameChanged(oldName, value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets SaveStatus
        /// </summary>
        public int SaveStatus => Convert.ToInt32(Properties["ExportStatus;SaveStatus"], CultureInfo.InvariantCulture);

        /// <summary>
        /// gets / sets the selected data location.
        /// </summary>
        public DataLocation SelectedDataLocation
        {
            get
            {
                return (DataLocation)Properties["DataLocation"];
            }
            set
            {
                if ((DataLocation)Properties["DataLocation"] != value)
                {
                    Properties["DataLocation"] = (int)value;
                    OnPropertyChanged("DataLocation");
                }
            }
        }

        /// <summary>
        /// gets / sets the selected time unit.
        /// </summary>
        public Units SelectedUnit
        {
            get
            {
                return (Units)Properties["Units"];
            }
            set
            {
                if ((Units)Properties["Units"] != value)
                {
                    Properties["Units"] = (int)value;
                    OnPropertyChanged("Units");
                }
            }
        }

        /// <summary>
        /// Gets when exceed limit.
        /// </summary>
        public WhenExceedLimit SelectedWhenExceedLimit
        {
            // The stored value is cast straight to the enum, so the key must hold an int; the
            // setter always writes the int form to keep that true.
            get
            {
                return (WhenExceedLimit)Properties["WhenExceedLimit"];
            }
            set
            {
                if ((WhenExceedLimit)Properties["WhenExceedLimit"] != value)
                {
                    Properties["WhenExceedLimit"] = (int)value;
                    OnPropertyChanged("WhenExceedLimit");
                }
            }
        }

        /// <summary>
        /// Gets enum selected write option.
        /// </summary>
        public WriteDataTo SelectedWriteOption => (WriteDataTo)Properties["ExportData;WriteDataTo"];
            
        /// <summary>
        /// Gets or sets CountStartTime
        /// </summary>
        public CountStartTime StartTime
        {
            get
            {
                return (CountStartTime)Properties["CountStartTime"];
            }
            set
            {
                if ((CountStartTime)Properties["CountStartTime"] != value)
                {
                    Properties["CountStartTime"] = (int)value;
                    OnPropertyChanged("CountStartTime");
                }
            }
        }

        /// <summary>
        /// gets / sets the trigger variable.
        /// </summary>
        public string TriggerVariable
        {
            get
            {
                return CheckForBinding("TriggerVariable");
            }
            set
            {
                // Writes the raw value; reading back through the getter may give a binding's
                // element name instead.
                if (!object.Equals(Properties["TriggerVariable"], value))
                {
                    Properties["TriggerVariable"] = value;
                    OnPropertyChanged("TriggerVariable");
                }
            }
        }

        #endregion Properties
        #region Methods

        private string CheckForBinding(string propertyName)
        {
            // A property whose value is a binding reports the bound element's name instead of a
            // plain string.
            var bindingInstance = Properties?.FirstOrDefault(prop => prop.Name == propertyName)?.Value as IBinding;

            // Without a binding the stored value must be a string or null, or the cast throws.
            return bindingInstance == null ? (string)Properties[propertyName] : bindingInstance.ElementName;
        }

        #endregion
        #region Fields

        private LoggingRecordObservableCollection _loggingRecords = new LoggingRecordObservableCollection();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingGroup"/> class.
        /// </summary>
        /// <param name="scriptservice">The script service.</param>
        /// <param name="publisher">The event publisher.</param>
        public LoggingGroup(IScriptAccessService scriptservice, IEventPublisher publisher)
            : base(scriptservice, publisher)
        {
            Type = "LoggingGroup";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingGroup"/> class.
        /// </summary>
        /// <param name="propFactory">The property factory.</param>
        /// <param name="scriptService">The script service.</param>
        /// <param name="publisher">The event publisher.</param>
        public LoggingGroup(IPropertyFactory propFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            Type = "LoggingGroup";
            _propFactory = propFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingGroup" /> class.
        /// </summary>
        /// <param name="defaults">The defaults.</param>
        /// <param name="scriptservice">The script service.</param>
        /// <param name="publisher">The event publisher.</param>
        public LoggingGroup(IEnumerable<IProperty> defaults, IScriptAccessService scriptservice, IEventPublisher publisher)
            : base(defaults, scriptservice, publisher)
        {
            Type = "LoggingGroup";
            ValidateProperties(Properties);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingGroup" /> class.
        /// </summary>
        /// <param name="defaults">The defaults.</param>
        /// <param name="propFactory">The property factory.</param>
        /// <param name="scriptService">The script service.</param>
        /// <param name="publisher">The event publisher.</param>
        public LoggingGroup(IEnumerable<IProperty> defaults, IPropertyFactory propFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(defaults, scriptService, publisher)
        {
            Type = "LoggingGroup";
            _propFactory = propFactory;
            ValidateProperties(Properties);
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Updates this instance using the dictionary properties.
        /// </summary>
        /// <param name="data">The data.</param>
        public void FromDictionary(IDictionary<string, object> data)
        {
            // Name and Type are read first, before the properties are rebuilt from defaults and
            // saved data.
            SetProperties(data);
            var items = new List<object>();
            // Starts from every default that has a value, so keys absent from the saved data still
            // get their default.
            if (Properties?.Defaults != null)
            {
                foreach (var property in Properties.Defaults.Where(x => x.Value != null))
                {
                    items.Add(property.GetSaveDictionary());
                }
            }

            // Saved entries are merged over the defaults; with no "Properties" key the group gets
            // only its defaults.
            if (data.ContainsKey("Properties"))
            {
                Common.MergeData(items, data["Properties"] as IList<object>);
            }

            // Needs the factory passed in by a constructor that takes one; otherwise this line
            // throws.
            var properties = _propFactory.GetPropertiesFromData(new Dictionary<string, object> { { "Properties", items } });

            properties?.ForEach(p => Properties.Add(p));

            (properties as IDisposable)?.Dispose();
        }
  
        /// <summary>
        /// Gets a dictionary of properties to save.
        /// </summary>
        /// <returns>
        /// Dictionary of object properties
        /// </returns>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var saveDictionary = new Dictionary<string, object>();
            saveDictionary["Type"] = Type;
            saveDictionary["Name"] = Name;
            saveDictionary["GroupId"] = Id;
            List<object> propertiesToSave = new List<object>();
            if (Properties != null)
            {
                foreach (var prop in Properties)
                {
                    // Hidden properties are skipped unless they are FileName or FolderName;
                    // properties with a null value are never saved.
                    if ((prop.Value != null && !prop.Hidden) || 
                        (prop.Value != null && (prop.Name.Equals("FileName") || prop.Name.Equals("FolderName"))))
                    {
                        propertiesToSave.Add(prop.GetSaveDictionary());
                    }
                }
            }

            saveDictionary.Add("Properties", propertiesToSave);
            // The "Children" key is written only when there is at least one property object, so
            // loaders must treat it as optional.
            if (PropertyObjects != null && PropertyObjects.Count > 0)
            {
                var children = new List<object>();
                foreach(var propertyObject in PropertyObjects)
                {
                    children.Add(propertyObject.GetSaveDictionary());
                }
                saveDictionary.Add("Children", children);
            }
            return saveDictionary;
        }

        /// <summary>
        /// This method sets defaults for this Logging Group. Any mismatches between
        /// the ModelProperties and the defaults passed are ignored. 
        /// </summary>
        /// <param name="defaults">logging group default properties</param>
        public void SetDefaults(IList<IProperty> defaults)
        {
            // A null list leaves the current defaults in place.
            if (defaults == null)
            {
                return;
            }
            Properties.Defaults = defaults;
            ValidateProperties(defaults);                      
        }

        /// <summary>
        /// Sets the specified properties.
        /// </summary>
        /// <param name="collection">The collection.</param>
        public override void SetProperties(IPropertyCollection collection)
        {
            base.SetProperties(collection);

            ValidateProperties(collection);
        }

        /// <summary>
        /// Sets the specified properties.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <exception cref="System.ArgumentException"></exception>
        public void SetProperties(IDictionary<string, object> data)
        {
            // Type is required; a dictionary without it, or null, is rejected before anything
            // changes.
            if (data == null || !data.ContainsKey("Type"))
            {
                throw new ArgumentException();
            }
            // A Type value that is not a string is stored as null.
            Type = data["Type"] as string;
            if (data.ContainsKey("Name"))
            {
                Name = data["Name"] as string;
            }
            ValidateProperties(Properties);
        }

        /// <summary>
        /// Determines whether we can skip the validation for a property marked as CanSkipValidation
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// true if we can skip validation since the value is the default, else; false
        /// </returns>
        protected override bool CanSkipValidation(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return true;
            }

            // Dotted names such as "ExportData.Enabled" are split to reach nested properties.
            var property = Properties?.GetProperty(propertyName.Split('.'));
            if (property != null)
            {
                // A TriggerVariable still at its default is never skipped, so an unset trigger is
                // always checked.
                if (propertyName == "TriggerVariable")
                {
                    if (property.Value.IsSame(this.DefaultOf(property)?.Value))
                    {
                        return false;
                    }
                }

                // Any other property is skipped only while it equals its default.
                return property.Value.IsSame(this.DefaultOf(property)?.Value);
            }
            // A name with no matching property is skipped unless it is in the list of properties
            // to validate.
            return !validatePropertyList.Contains(propertyName);
        }

        /// <summary>
        /// Creates from the specified error
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorIdentifier">The error identifier.</param>
        /// <returns>IFeedback item</returns>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new LoggingGroupFeedbackItem(errorIdentifier, Id, propertyName);
        }

        /// <summary>
        /// Gets the existing errors.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            //If the Id <= 0 then the LoggingGroup has not been saved, do not look up the errors
            if (Id <= 0)
            {
                return null;
            }

            // Only feedback for this group's Id and the same property name is returned.
            var results = TargetService?.GetFeedbackItemsByType(FeedbackItemType.LoggingGroup)?
                                        .Cast<LoggingGroupFeedbackItem>()
                                        .Where(item => item.LoggingGroupID == Id && item.PropertyName == propertyName);

            // Falls back to the base lookup only when there is no target service or it returns no
            // items.
            return results ?? base.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// Updates the property errors.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <param name="errs">The errs.</param>
        /// <param name="validateProperty">The validate property.</param>
        /// <param name="parameter">The parameter.</param>
        protected override void UpdatePropertyErrors(IPropertyObject propertyObject, List<IFeedbackItem> errs, IProperty validateProperty, IDictionary<string, object> parameter)
        {
            if (validateProperty != null)
            {
                // Add throws if the dictionary already holds "TargetService", so each call needs a
                // fresh parameter dictionary.
                parameter.Add("TargetService", TargetService);
                // validate the property. 
                IEnumerable<ErrorIdentifier> validationResults = Validate(propertyObject, validateProperty, parameter);

                // Feedback uses the property's full name so nested properties are reported under
                // their dotted path.
                validationResults?.ForEach(error => errs.Add(CreateFeedbackItem(validateProperty.GetFullName(), error)));
            }
        }

        /// <summary>
        /// Validates the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">propertyName</exception>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            var errs = new List<IFeedbackItem>();

            // The check comes after the list is created but before any use, so empty names throw.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            // Name is checked by the name rule, not by the property validators.
            if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
            {
                errs.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, Name, x => CreateFeedbackItem(propertyName, x)));
            }
            else
            {
                var property = Properties?.GetProperty(propertyName.Split('.'));
                if (property != null)
                {
                    var parameter = new Dictionary<string, object>
                    {
                        { "LoggingGroup", this },
                        { nameof(Properties), Properties },
                        { "PropertyName", propertyName }
                    };
                    UpdatePropertyErrors(this, errs, property, parameter);
                }
            }
            // Runs after validation in both branches, even when no property matched.
            SkipValidation(propertyName);
            return errs;
        }

        /// <summary>
        /// Gets the validation function.
        /// </summary>
        /// <returns></returns>
        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            return LoggingGroupValidators.GetAllValidationFunctions();
        }

        /// <summary>
        /// Raises the data changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected override void RaiseDataChanged(string propertyName)
        {
            // The logging service is told first, then the base class raises its own change.
            EventPublisher?.Publish(new LoggingServiceDataChangedArgs());
            base.RaiseDataChanged(propertyName);
        }

        /// <summary>
        /// Add a single logging record.
        /// </summary>
        /// <param name="loggingRecord">The logging record.</param>
        public void AddLoggingRecord(ILoggingRecord loggingRecord)
        {
            _loggingRecords.Add(loggingRecord);
        }

        /// <summary>
        /// Removes all logging records in the group.
        /// </summary>
        public void ClearLoggingRecords()
        {
            _loggingRecords.Clear();
        }

        /// <summary>
        /// Looks for a logging record by id and returns it.
        /// </summary>
        /// <param name="loggingRecordId">The loggingRecord id.</param>
        /// <returns>loggingRecordId</returns>
        public ILoggingRecord FindById(int loggingRecordId)
        {
            ILoggingRecord rc;
            // Leaves rc at its not-found value when no record has this id, so callers must check
            // for null.
            _loggingRecords.TryFindItemById(loggingRecordId, out rc);

            return rc;
        }

        /// <summary>
        /// Gets the next available id.
        /// </summary>
        /// <returns></returns>
        public int GetAvailableLoggingRecordId()
        {
            return _loggingRecords.GetNextAvailableId();
        }

        /// <summary>
        /// Indexes the of logging record.
        /// </summary>
        /// <param name="loggingRecord">The loggingRecord.</param>
        /// <returns></returns>
        public int IndexOfLoggingRecord(ILoggingRecord loggingRecord)
        {
            return _loggingRecords.IndexOf(loggingRecord);
        }

        /// <summary>
        /// Remove a single logging record.
        /// </summary>
        /// <param name="loggingRecord">The logging record.</param>
        public void RemoveLoggingRecord(ILoggingRecord loggingRecord)
        {
            _loggingRecords.Remove(loggingRecord);
        }

        /// <summary>
        /// Dispose for LoggingGroup.
        /// </summary>
        /// <param name="disposing">Indicates Nested call</param>
        protected override void Dispose(bool disposing)
        {
            // Free ManagedResource
            if (_loggingRecords != null)
            {
                foreach (var record in _loggingRecords)
                {
                    record?.Dispose();
                }

                // Setting the field to null makes later calls that use the collection fail, except
                // LoggingRecordCount.
                _loggingRecords = null;
            }

            // Do Base class release activity
            base.Dispose(disposing);
        }

        /// <summary>
        /// Return a list of dependent properties for the property being processed
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// list of dependent properties
        /// </returns>
        protected override List<string> GetDependentProperties(string propertyName)
        {
            List<string> dependentProperties = new List<string>();
            switch (propertyName)
            {
                // A condition type change also revalidates the trigger variable, as its rule
                // depends on the type.
                case "ConditionType":
                    dependentProperties.Add("ConditionType");
                    dependentProperties.Add("TriggerVariable");
                    break;
                // Turning export on or off revalidates the file and folder names it needs.
                case "ExportData":
                    dependentProperties.Add("FileName");
                    dependentProperties.Add("FolderName");
                    break;
                // Enabling export revalidates where data is written to.
                case "ExportData.Enabled":
                    dependentProperties.Add("ExportData.WriteDataTo");
                    break;
                // Any other property revalidates only itself.
                default:
                    dependentProperties.Add(propertyName);
                    break;
            }
            return dependentProperties;
        }

        #endregion Methods
    }
}
