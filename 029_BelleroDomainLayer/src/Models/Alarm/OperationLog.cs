using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.DomainLayer.Models.Alarm
{
    /// <summary>
    /// OperationLog data model
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Interface.Models.Alarm.IOperationLog" />
    internal class OperationLog : DataModel, IOperationLog
    {
        /// <summary>
        /// The lua property name dictionary:
        /// This dictionary is for mapping a property name in the model with the property name in the Lua
        /// </summary>
        private static Dictionary<string, string> LuaPropertyNameMapper = new Dictionary<string, string>()
        {
            { "OutputFileName", "OutputFileName" },
            { "FolderName", "OutputFolderName"},
            { "SaveStatus", "SaveStatus" },
            { "ErrorStatus", "ErrorStatus" }
        };

        /// <summary>
        /// Initializes a new instance of the OperationLog class.
        /// </summary>
        /// <param name="scriptService">The script service.</param>
        /// <param name="publisher">The publisher.</param>
        public OperationLog(IScriptAccessService scriptService, IEventPublisher publisher) : base(scriptService, publisher)
        {
        }

        /// <summary>
        /// Gets the data source.
        /// </summary>
        /// <value>The data source.</value>
        public DataLocation DataLocation
        {
            get
            {
#pragma warning disable CC0022 // Should dispose object.
                var dataLocationProperty = Properties.GetProperty(new[] { "DataLocation" });
#pragma warning restore CC0022 // Should dispose object.
                return dataLocationProperty != null ? (DataLocation)Properties["DataLocation"] : DataLocation.Internal;
            }
        }

        /// <summary>
        /// Gets a value indicating whether encryption is enabled (when data source is SQLite).
        /// </summary>
        /// <value>True if encrption is enabled, false if not.</value>
        public bool Encryption
        {
            get
            {
#pragma warning disable CC0022 // Should dispose object.
                return Properties.GetProperty(new[] { "EncryptDatabase" }) != null && (bool)Properties["EncryptDatabase"];
            }
#pragma warning restore CC0022 // Should dispose object.
        }

        /// <summary>
        /// The identifier is the enum name formatted with the invariant culture, so it does not
        /// depend on the machine's culture.
        /// </summary>
        public override string FeedbackItemIdentifier { get { return string.Format(CultureInfo.InvariantCulture, "{0}", FeedbackItemType.OperationLog); } }

        public override FeedbackItemType FeedbackItemType { get { return FeedbackItemType.OperationLog; } }

        /// <summary>
        /// Gets or sets the group id.
        /// </summary>
        /// <value>The group id.</value>
        public int GroupId
        {
            // GroupId is an alias of Id, so both always hold the same value.
            get { return Id; }
            set { Id = value; }
        }

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        /// <value>The name of the group.</value>
        public string GroupName
        {
            // GroupName is an alias of Name.
            get { return Name; }
            set { Name = value; }
        }

        public AlarmGroupType GroupType { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="System.Object"/> value of given key.
        /// </summary>
        /// <value>The <see cref="System.Object"/> value.</value>
        /// <param name="key">The key.</param>
        /// <returns>The value of the property.</returns>
        public object this[string key]
        {
            get
            {
                return Properties[key];
            }

            set
            {
                Properties[key] = value;
            }
        }

        public static string PropertyNameMapper(string propertyName)
        {
            // Only the four listed names are renamed. For example, "FolderName" maps to
            // "OutputFolderName". Any other name is passed through unchanged.
            if (LuaPropertyNameMapper.ContainsKey(propertyName))
            {
                return LuaPropertyNameMapper[propertyName];
            }
            else
            {
                return propertyName;
            }

        }
        /// <summary>
        /// Returns the Save Dictionary.
        /// </summary>
        /// <returns>IDictionary</returns>
        public IDictionary<string, object> GetBindingSaveDictionary()
        {
            var outerDict = new Dictionary<string, object>();
            var operationLogDictionary = new Dictionary<string, object>();
            var propertyCollectionList = new List<object>();

            // Only properties changed from their defaults and holding a value are considered for
            // the binding data.
            var bindingProperties = Properties.Where(x => !x.IsDefault && x.Value != null);

            foreach (var property in bindingProperties)
            {
                var propertyCollection = GetPropertyCollection(property);
                // Union drops entries equal to ones already in the list. For dictionaries that is
                // reference equality, so each new dictionary is kept.
                propertyCollectionList = propertyCollectionList.Union(propertyCollection).ToList();
            }

            // When there are no bindings, an empty dictionary is returned with no "OperationLog"
            // key.
            if (propertyCollectionList.Count > 0)
            {
                operationLogDictionary["Id"] = Id;
                operationLogDictionary["Properties"] = propertyCollectionList;
                outerDict["OperationLog"] = operationLogDictionary;
            }

            return outerDict;
        }

        /// <summary>
        /// Gets a dictionary of the Alarm data to save.
        /// </summary>
        /// <returns>A dictionary of Alarm data.</returns>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var props = new List<object>();
            IDictionary<string, object> alarm = new Dictionary<string, object>();
            alarm["Type"] = Type;
            alarm["Name"] = Name;
            foreach (var prop in Properties)
            {
                props.Add(prop.GetSaveDictionary());
            }

            alarm.Add("Properties", props);
            return alarm;
        }

        /// <summary>
        /// Gets the validation function for this model.
        /// </summary>
        /// <returns>A dictionary of validation with the property paths as the keys.</returns>
        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            return OperationLoggingValidators.GetAllValidationFunctions();
        }

        /// <summary>
        /// Sets the defaults.
        /// </summary>
        /// <param name="props">The property list.</param>
        public void SetDefaults(IList<IProperty> props)
        {
            Properties.Defaults = props;
            // Validation runs right after the defaults are set, so errors reflect the new values.
            ValidateProperties(props);
        }

        /// <summary>
        /// Creates feedback item with given information.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorIdentifier">The error identifier.</param>
        /// <returns>The feedback item.</returns>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new OperationLogFeedbackItem(errorIdentifier, propertyName);
        }
        /// <summary>
        /// This method return the property list with all the dependent properties for the given property name. For example, there is a validation logic
        /// with "Port" property that is dependent on "Connectiom" property. So if the changed of "Port" property could couse a validation error of "Port".
        /// If the property name is "Connection", then the return collection will contain both "Connection" and "Port", and the validators will be triggers
        /// for both of this properties.
        /// </summary>
        /// <param name="propertyName">The full name of property.</param>
        /// <returns>A enumeration of full name of the properties.</returns>
        protected override List<string> GetDependentProperties(string propertyName)
        {
            var dependentProperties = new List<string>();

            // Turning export on or off affects WriteDataTo validation, so WriteDataTo is
            // re-validated in place of the toggle itself.
            if (propertyName == "ExportData.Enabled")
            {
                dependentProperties.Add("ExportData.WriteDataTo");
            }
            else
            {
                dependentProperties.Add(propertyName);
            }

            return dependentProperties;
        }

        /// <summary>
        /// Raise the data changed event.
        /// </summary>
        /// <param name="propertyName">The full name of a property.</param>
        protected override void RaiseDataChanged(string propertyName)
        {
            // The publisher is resolved from the service locator rather than the one passed to the
            // constructor. If it cannot be resolved, no events are sent.
            var publisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();
            publisher?.Publish(new AlarmServiceDataChangedArgs());
            // A general alarm data-changed event goes out first, then the property-specific event,
            // and only after that the base class handling.
            publisher?.Publish(new OperationLogPropertyChanged(propertyName));

            base.RaiseDataChanged(propertyName);
        }
        protected override void UpdatePropertyErrors(IPropertyObject propertyObject, List<IFeedbackItem> errs, IProperty validateProperty, IDictionary<string, object> parameter)
        {
            if (validateProperty != null)
            {
                // Validators read the target service from the parameters. Add throws if the key is
                // already there.
                parameter.Add("TargetService", TargetService);
                var results = Validate(propertyObject, validateProperty, parameter);
                results?.ForEach(error => errs.Add(CreateFeedbackItem(validateProperty.GetFullName(), error)));
            }
        }

        /// <summary>
        /// Validates the specified property.
        /// </summary>
        /// <param name="propertyName">The name of the property to validate.</param>
        /// <returns>A collection of errors related to a specified property.
        /// It will not return a null. If the there is not error found, an empty collection would return.</returns>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            var errs = new List<IFeedbackItem>();
            if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
            {
#pragma warning disable CC0022 // Should dispose object.
                errs.AddRange(ValidationHelper.ValidateName(DataModel.ValidateNameFunc, Name, (x) => CreateFeedbackItem(propertyName, x)));
            }
            else
            {
                // The name is split on dots into a property path. A path that matches nothing
                // gives no errors.
                var validateProperty = this.Properties?.GetProperty(propertyName.Split(new[] { '.' }));
#pragma warning restore CC0022 // Should dispose object.
                if (validateProperty != null)
                {
                    var parameter = new Dictionary<string, object>
                    {
                        { "OperationLog", this },
                        { "Properties", Properties },
                        { "PropertyName", propertyName }
                    };
                    UpdatePropertyErrors(this, errs, validateProperty, parameter);
                }
            }

            // This runs whether or not a matching property was found.
            SkipValidation(propertyName);
            return errs;
        }

        /// <summary>
        /// Returns SaveDictionary of a given property
        /// </summary>
        /// <param name="property">Property</param>
        /// <returns>A list of key/value</returns>
        private Dictionary<string, object> GetBindingPropInfo(IProperty property)
        {
            var propertyDictionary = new Dictionary<string, object>();

            // Only binding values are saved here. Other values give an empty dictionary, which the
            // caller then skips.
            if (property.Value != null && property.Value is IBinding)
            {
                propertyDictionary["Name"] = property.Name;
                propertyDictionary["Value"] = property.Value.GetSaveDictionary();
            }

            return propertyDictionary;
        }

        /// <summary>
        /// This function gets the property collection for the given property, including childrens.
        /// </summary>
        /// <param name="property">Property</param>
        /// <returns>Property collection</returns>
        private List<object> GetPropertyCollection(IProperty property)
        {
            var propertyCollection = new List<object>();

            // Only the children are collected; the property's own value is not included.
            if (property.Children != null && property.Children.Any())
            {
                foreach (var p in property.Children)
                {
                    var proDict = GetBindingPropInfo(p);

                    if (proDict.Count > 0)
                    {
                        propertyCollection.Add(proDict);
                    }
                }
            }

            return propertyCollection;
        }
    }
}
