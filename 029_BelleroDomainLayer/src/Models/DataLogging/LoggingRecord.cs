using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.DataLogging;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Bellero.DomainLayer.Models.DataLogging
{
    /// <summary>
    /// Defines a local logging record
    /// </summary>
    /// <seealso cref="DataModel" />
    /// <seealso cref="ILoggingRecord" />
    internal class LoggingRecord : DataModel, ILoggingRecord
    {
        #region Fields

        private ILoggingFactory _LoggingFactory;
        private int id;
        private int loggingGroupId;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingRecord" /> class.
        /// </summary>
        /// <param name="LoggingFactory">The logging factory.</param>
        /// <param name="scriptService">The script service.</param>
        /// <param name="publisher">The publisher.</param>
        public LoggingRecord(ILoggingFactory LoggingFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            _LoggingFactory = LoggingFactory;
            NameSupported = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingRecord" /> class.
        /// </summary>
        /// <param name="defaults">The defaults.</param>
        /// <param name="LoggingFactory">The logging factory.</param>
        /// <param name="scriptService">The script service.</param>
        /// <param name="publisher">The publisher.</param>
        public LoggingRecord(IEnumerable<IProperty> defaults, ILoggingFactory LoggingFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(defaults, scriptService, publisher)
        {
            _LoggingFactory = LoggingFactory;
            NameSupported = false;
        }

        #endregion

        #region Interface Properties

        /// <summary>
        /// Gets the feedback item identifier.
        /// </summary>
        /// <value>
        /// The feedback item identifier.
        /// </value>
        public override string FeedbackItemIdentifier
        {
            get
            {
                // The identifier combines type, group and record, e.g. group 2 and record 5 give
                // "LoggingRecord_2_5", so records with the same Id in different groups stay
                // distinct.
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", FeedbackItemType.LoggingRecord, LoggingGroupId, Id);
            }
        }

        /// <summary>
        /// Gets the type of the feedback item.
        /// </summary>
        /// <value>
        /// The type of the feedback item.
        /// </value>
        public override FeedbackItemType FeedbackItemType
        {
            get
            {
                return FeedbackItemType.LoggingRecord;
            }
        }

        /// <inheritdoc />
        public int Id
        {
            get { return id; }
            set
            {
                // Name follows Id only when the value actually changes; an Id of zero or below
                // gives the bare name "Record" without a number, e.g. Id 7 gives "Record7".
                if (SetProperty(ref id, value, "Id"))
                {
                    Name = "Record" + (value > 0 ? value.ToString(CultureInfo.InvariantCulture) : string.Empty);
                }
            }
        }

        /// <inheritdoc />
        public int LoggingGroupId
        {
            get { return loggingGroupId; }
            set { SetProperty(ref loggingGroupId, value, "LoggingGroupId"); }
        }

        /// <summary>
        /// Gets the model id. Same as id.
        /// </summary>
        /// <returns>
        /// Returns the model id for the datamodel.
        /// </returns>
        public override int ModelId
        {
            get { return Id; }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public override string Type
        {
            get
            {
                return "LoggingRecord";
            }
            set
            {
                // The type is defined
            }
        }

        /// <inheritdoc />
        public string VariableName
        {
            get { return CheckForBinding("VariableName"); }
            set
            {
                // Writing the same value again raises no change notification.
                if (!object.Equals(Properties["VariableName"], value))
                {
                    Properties["VariableName"] = value;
                    OnPropertyChanged("VariableName");
                }
            }
        }

        #endregion

        #region Other methods

        /// <summary>
        /// Gets the save dictionary.
        /// </summary>
        /// <returns>Returns a dictionary with the data needed for writing to Xml</returns>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var returnItem = new Dictionary<string, object>
            {
                { "Name", Name },
                { "LoggingGroupId", LoggingGroupId },
                { "Id", Id }
            };

            var props = new List<object>();
            if (Properties != null)
            {
                // Properties whose value is null are left out of the saved data.
                foreach (var prop in Properties.Where(x => x.Value != null))
                {
                    props.Add(prop.GetSaveDictionary());
                }
            }

            returnItem.Add("Properties", props);

            // The "Children" entry is written only when there is at least one property object.
            if (PropertyObjects != null && PropertyObjects.Count > 0)
            {
                var childrenList = new List<object>();
                foreach (var child in PropertyObjects)
                {
                    childrenList.Add(child.GetSaveDictionary());
                }

                returnItem.Add("Children", childrenList);
            }

            return returnItem;
        }

        /// <summary>
        /// Sets the default entries
        /// </summary>
        /// <param name="defaults">List of generic fixed properties</param>
        public void SetDefaults(IList<IProperty> defaults)
        {
            // A null list keeps the current defaults.
            if (defaults == null)
            {
                return;
            }

            Properties.Defaults = defaults;
        }

        internal void FromDictionary(IDictionary<string, object> data, IPropertyFactory _propFactory)
        {
            // Defaults with a value form the starting list, and the stored properties are merged
            // over them, so a saved file without some property still gets its default.
            var def = new List<object>();

            if (Properties != null && Properties.Defaults != null)
            {
                foreach (var prop in Properties.Defaults.Where(x => x.Value != null))
                {
                    def.Add(prop.GetSaveDictionary());
                }
            }

            if (data.ContainsKey("Properties"))
            {
                // A "Properties" entry that is not a list of objects reaches the merge as null.
                Common.MergeData(def, data["Properties"] as IList<object>);
            }

            // The merged list is wrapped in the same shape that GetSaveDictionary writes, under
            // the "Properties" key.
            var props = _propFactory.GetPropertiesFromData(new Dictionary<string, object> { { "Properties", def } });
            props?.ForEach(p => Properties.Add(p));
            (props as System.IDisposable)?.Dispose();

            // The collection is validated only after every loaded property has been added.
            ValidatePropertiesCollection(Properties);
        }

        /// <summary>
        /// Checks for the binding.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Returns the element name when the property value is of type IBinding</returns>
        private string CheckForBinding(string propertyName)
        {
            if (Properties != null)
            {
                // Only the first property is inspected to decide whether the whole set holds
                // bindings; when it does, the named property's binding element name is returned
                // instead of the stored string.
                if (Properties.FirstOrDefault()?.Value is IBinding)
                {
                    // Returns null when no property has the given name or its value is not a
                    // binding.
                    return (Properties.FirstOrDefault(prop => prop.Name == propertyName)?.Value as IBinding)?.ElementName;
                }

                // Without bindings the stored value of the named property is returned as text.
                return Properties[propertyName]?.ToString();
            }

            // With no property collection the result is an empty string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Gets the validation function.
        /// </summary>
        /// <returns>Will contain one or more interface validation functions</returns>
        public override IDictionary<string, System.Func<object, IReadOnlyDictionary<string, object>, IEnumerable<Bellero.DomainLayer.Interface.Models.Validations.ErrorIdentifier>>> GetValidationFunction()
        {
            return LoggingRecordValidators.GetAllValidationFunctions();
        }

        /// <summary>
        /// Creates the feedback item.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorIdentifier">The error identifier.</param>
        /// <returns>Returns the feedbackitem no matter what level has been set</returns>
        protected override Bellero.DomainLayer.Interface.Models.Validations.IFeedbackItem CreateFeedbackItem(string propertyName, Bellero.DomainLayer.Interface.Models.Validations.ErrorIdentifier errorIdentifier)
        {
            return new LoggingRecordFeedbackItem(errorIdentifier, Id, propertyName, LoggingGroupId);
        }

        /// <summary>
        /// Gets the existing errors for the item
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Returns a feedback item if there already is one</returns>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // A record without a positive Id cannot be matched to stored feedback items, so no
            // existing errors are reported.
            if (Id <= 0)
            {
                return null;
            }

            // The cast requires every logging record feedback item from the target service to be a
            // LoggingRecordFeedbackItem; matching is by group, record and property name together.
            var feedBackItems = TargetService?.GetFeedbackItemsByType(FeedbackItemType.LoggingRecord)?.Cast<LoggingRecordFeedbackItem>().Where(item => item.LoggingGroupID == LoggingGroupId && item.LoggingRecordID == Id && item.PropertyName == propertyName);

            // Falls back to the base lookup only when there is no target service or it returns no
            // sequence.
            return feedBackItems ?? base.GetExistingErrors(propertyName);
        }

        /// <summary>
        /// Notify that data has been changed
        /// </summary>
        /// <param name="propertyName">Name of changed property</param>
        protected override void RaiseDataChanged(string propertyName)
        {
            // The logging service change notice goes through the publisher from the service
            // locator on every change, before the record-specific event.
            var eventPublisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();
            eventPublisher?.Publish(new Bellero.DomainLayer.Interface.EventHandlers.LoggingServiceDataChangedArgs());

            // Only a change of the bound variable raises the record changed event, carrying this
            // record's Id and group.
            if (propertyName == "VariableName")
            {
                EventPublisher?.Publish(new Bellero.DomainLayer.Interface.EventHandlers.LoggingRecordChangedEvent(new Bellero.DomainLayer.Interface.EventHandlers.LoggingRecordEventArgs(Id, LoggingGroupId)));
            }

            base.RaiseDataChanged(propertyName);
        }

        /// <summary>
        /// Updates the property errors.
        /// </summary>
        /// <param name="propertyObject">The property object array.</param>
        /// <param name="errs">Passed in list of found errors</param>
        /// <param name="validateProperty">The validation property.</param>
        /// <param name="parameter">Parameter consisting of newly added objects</param>
        protected override void UpdatePropertyErrors(IPropertyObject propertyObject, List<IFeedbackItem> errs, IProperty validateProperty, IDictionary<string, object> parameter)
        {
            if (validateProperty != null)
            {
                // The validator registered for the property takes priority, and this record's own
                // validator is used only when none is found.
                var validator = Validator.GetValidator(propertyObject, validateProperty) ?? GetValidator(propertyObject, validateProperty);
                var errors = Validator.ValidateWithParameters(propertyObject, validateProperty, CheckForBinding(validateProperty.Name), new System.Collections.ObjectModel.ReadOnlyDictionary<string, object>(parameter), validator);

                errors?.ForEach(error =>
                {
                    errs.Add(CreateFeedbackItem(validateProperty.Name, error));
                });
            }
        }

        /// <summary>
        /// This will validate the properties
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// Returns the list of <see cref="IFeedbackItem" /> messages.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">propertyName</exception>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            // An empty name is rejected with the same exception as a null one.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new System.ArgumentNullException(nameof(propertyName));
            }

            var errors = new List<IFeedbackItem>();

            // Name is checked with the name rules; every other property is validated through its
            // entry in the property collection, and an unknown name yields no errors.
            if (string.Equals(propertyName, nameof(Name), System.StringComparison.Ordinal))
            {
                errors.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, Name, x => CreateFeedbackItem(propertyName, x)));
            }
            else
            {
                var itemToValidate = Properties.FirstOrDefault(prop => prop.Name == propertyName);

                if (itemToValidate != null)
                {
                    // The validator receives this record and its whole property collection, so
                    // rules can compare against other properties.
                    UpdatePropertyErrors(this, errors, itemToValidate, new Dictionary<string, object> { { "LoggingRecord", this }, { "Properties", Properties } });
                }
            }

            // Called after the errors are collected, whichever branch produced them.
            SkipValidation(propertyName);

            return errors;
        }

        #endregion
    }
}
