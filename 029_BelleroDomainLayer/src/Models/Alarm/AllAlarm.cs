using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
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
    /// Implements the AllAlarm data model.
    /// </summary>
    internal class AllAlarm : DataModel, ICommonAlarmGroup, IAllAlarm
    {
        /// <summary>
        /// Initializes a new instance of the AllAlarm class.
        /// </summary>
        /// <param name="scriptService">The script service.</param>
        /// <param name="publisher">The publisher.</param>
        public AllAlarm(IScriptAccessService scriptService, IEventPublisher publisher) : base(scriptService, publisher)
        {
            // The group type is fixed here so code that handles alarm groups can tell this model
            // apart from ordinary alarm groups.
            GroupType = AlarmGroupType.AllAlarm;
            // Export-all settings have no user-editable name, so name handling is turned off for
            // this model.
            NameSupported = false;
        }

        /// <summary>
        /// Initializes a new instance of the AllAlarm class.
        /// </summary>
        /// <param name="defaults">The defaults.</param>
        /// <param name="scriptService">The script service.</param>
        /// <param name="publisher">The publisher.</param>
        public AllAlarm(IEnumerable<IProperty> defaults, IScriptAccessService scriptService, IEventPublisher publisher) : base(defaults, scriptService, publisher)
        {
            // Set the same way as in the other constructor, so both ways of building the model
            // give the same group type and name support.
            GroupType = AlarmGroupType.AllAlarm;
            NameSupported = false;
        }

        /// <summary>
        /// Gets a value indicating whether append date time to the file name.
        /// </summary>
        /// <value>True if append date time to the file name, false if not.</value>
        public bool AppendDateTime
        {
            get 
            {
                // Convert.ToBoolean with a null value gives false, so an unset flag reads as off
                // instead of throwing.
                return Convert.ToBoolean(Properties["ExportData;AppendDateTime"], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the data location.
        /// </summary>
        /// <value>The data location.</value>
        public DataLocation DataLocation
        {
            get
            {
#pragma warning disable CC0022 // Should dispose object.
                // The property may be absent from the collection, so its presence is checked
                // before the value is cast; without the check the cast could fail on a missing
                // entry.
                var dataLocationProperty = Properties.GetProperty(new[] { "DataLocation" });
#pragma warning restore CC0022 // Should dispose object.
                // When no DataLocation property exists, Internal is the fallback value.
                return dataLocationProperty != null ? (DataLocation)Properties["DataLocation"] : DataLocation.Internal;            
            }
        }

        /// <summary>
        /// Gets a value indicating whether modification is allowed.
        /// </summary>
        /// <value>True if modification is allowed, false if not.</value>
        public bool DetectModification
        {
            get
            {   
                return Convert.ToBoolean(Properties["ExportData;DetectModification"], CultureInfo.InvariantCulture);              
            }
        }

        /// <summary>
        /// Gets a value indicating whether enabled.
        /// </summary>
        /// <value>True if enabled, false if not.</value>
        public bool Enabled
        {
            get
            {
                return Convert.ToBoolean(Properties["ExportData;Enabled"], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets a value indicating whether encryption is enabled.
        /// </summary>
        /// <value>True if encrption is enabled, false if not.</value>
        public bool Encryption
        {
            get
            {
#pragma warning disable CC0022 // Should dispose object.
                // The short-circuit keeps the unboxing cast from running when EncryptDatabase is
                // absent; a missing property reads as no encryption.
                return Properties.GetProperty(new[] { "EncryptDatabase" }) != null && (bool)Properties["EncryptDatabase"];
#pragma warning restore CC0022 // Should dispose object.
            }
        }

        /// <summary>
        /// Gets the error status.
        /// </summary>
        /// <value>The error status.</value>
        public int ErrorStatus
        {
            get
            {
                // Convert.ToInt32 with a null value gives 0, so an unset status reads as 0.
                return Convert.ToInt32(Properties["ExportStatus;ErrorStatus"], CultureInfo.InvariantCulture);                
            }
        }

        /// <summary>
        /// Gets the folder name.
        /// </summary>
        /// <value>The folder name.</value>
        public string FolderName
        {
            get
            {
                // The null-coalescing operator keeps this getter from returning null, so callers
                // can use the result as a string straight away.
                return Convert.ToString(Properties["ExportData;FolderName"], CultureInfo.InvariantCulture) ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int GroupId { get; set; }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        /// <value>The name of the group.</value>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets the type of this alarm group.
        /// </summary>
        /// <value>The type of the group.</value>
        public AlarmGroupType GroupType { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; }

        /// <summary>
        /// Gets the maximum record.
        /// </summary>
        /// <value>The maximum record.</value>
        public int MaxRecord
        {
            get
            {
#pragma warning disable CC0022 // Should dispose object.
                // MaxRecord is optional, so 0 is returned when the property is absent; the cast
                // only runs once the property is known to exist.
                var maxRecordProperty = Properties.GetProperty(new[] { "MaxRecord" });
#pragma warning restore CC0022 // Should dispose object.
                return maxRecordProperty != null ? (int)Properties["MaxRecord"] : 0;
            }
        }

        /// <summary>
        /// Gets the output filename.
        /// </summary>
        /// <value>The output filename.</value>
        public string OutputFileName
        {
            get
            {
                // Unlike FolderName, this getter has no empty-string fallback.
                return Convert.ToString(Properties["ExportData;OutputFileName"], CultureInfo.InvariantCulture);                
            }
        }

        /// <summary>
        /// Gets the save status.
        /// </summary>
        /// <value>The save status.</value>
        public int SaveStatus
        {
            get
            {
                return Convert.ToInt32(Properties["ExportStatus;SaveStatus"], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the selected write option.
        /// </summary>
        /// <value>The write option.</value>
        public WriteDataTo SelectedWriteOption 
        {
            get
            {   
                // This is a direct cast with no presence check, so the stored value has to be a
                // boxed WriteDataTo or its underlying type.
                return (WriteDataTo)Properties["ExportData;WriteDataTo"];
            }
        }

        /// <summary>
        /// Gets the files to save when the maximum record request has been reached.
        /// </summary>
        /// <value>The when exceed limit definition.</value>
        public WhenExceedLimit WhenExceedLimit
        {
            get
            {
#pragma warning disable CC0022 // Should dispose object.
                var whenExceedLimitProperty = Properties.GetProperty(new[] { "WhenExceedLimit" });
#pragma warning restore CC0022 // Should dispose object.
                // None is the fallback when the WhenExceedLimit property is absent.
                return whenExceedLimitProperty != null ? (WhenExceedLimit)Properties["WhenExceedLimit"] : WhenExceedLimit.None;
            }
        }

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

        /// <summary>
        /// Gets the property data for saving.
        /// </summary>
        /// <returns>A list of key/value.</returns>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            // Each property writes its own save dictionary, and the list keeps the collection's
            // enumeration order.
            var props = new List<object>();
            IDictionary<string, object> alarm = new Dictionary<string, object>();
            alarm["Type"] = Type;
            alarm["Name"] = Name;
            foreach (var prop in Properties)
            {
                props.Add(prop.GetSaveDictionary());
            }

            // Add throws if the key already exists; "Properties" is not set earlier in this
            // method.
            alarm.Add("Properties", props);
            return alarm;
        }

        /// <summary>
        /// Gets the validation function for this model.
        /// </summary>
        /// <returns>A dictionary of validation with the property paths as the keys.</returns>
        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            return AlarmValidator.GetAllValidationFunctions();
        }

        /// <summary>
        /// Sets the properties.
        /// </summary>
        /// <param name="props">The properties.</param>
        public override void SetProperties(IPropertyCollection props)
        {
            // Defaults are set before subscribing. The subscription goes through the same
            // collection that was used on the line above, so the null check after it only affects
            // the subscription.
            Properties.Defaults = props;

            if (Properties != null)
            {
                // Each call subscribes once more. Calling this more than once without Dispose
                // raises the handler several times per change.
                Properties.PropertyChanged += Properties_PropertyChanged;
            }
        }

        /// <summary>
        /// Creates feedback item with given information.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorIdentifier">The error identifier.</param>
        /// <returns>The feedback item.</returns>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // No row or column applies to this model, so both position values are 0.
            return new AlarmFeedbackItem(errorIdentifier, 0, 0, Type, propertyName);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or
        ///             resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">If disposing equals to true, dispose all managed and unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (Properties != null)
            {
                // Unsubscribing stops the collection from keeping this model alive after disposal
                // and from firing into it.
                Properties.PropertyChanged -= Properties_PropertyChanged;
            }

            CleanUp();
        }

        protected override List<string> GetDependentProperties(string propertyName)
        {
            var dependentProperties = new List<string>();
            // Turning export on or off can change whether WriteDataTo is valid, so WriteDataTo is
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
        /// Updates the property errors.
        /// </summary>
        /// <param name="propertyObject">The property object.</param>
        /// <param name="errs">The errors.</param>
        /// <param name="validateProperty">The validate property.</param>
        /// <param name="parameter">The parameter.</param>
        protected override void UpdatePropertyErrors(IPropertyObject propertyObject, List<IFeedbackItem> errs, IProperty validateProperty, IDictionary<string, object> parameter)
        {
            if (validateProperty != null)
            {
                // Validators get the target service through the parameter dictionary. Add throws
                // if the caller already put "TargetService" in it.
                parameter.Add("TargetService", TargetService);
                var results = Validate(propertyObject, validateProperty, parameter);
                // Each error is reported under the property's full dotted name, so feedback lines
                // up with GetDependentProperties names.
                results?.ForEach(error => errs.Add(CreateFeedbackItem(validateProperty.GetFullName(), error)));
            }
        }

        /// <summary>
        /// Validates the specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// The validation result of the specified property.
        /// </returns>
        /// <exception cref="ArgumentNullException">If the property name is empty.</exception>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                // A null or empty name cannot pick either the Name check or a property path.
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
                // Dotted names are split into path segments. For example, "ExportData.Enabled"
                // becomes ["ExportData", "Enabled"]. An unknown path gives no errors.
                var validateProperty = this.Properties?.GetProperty(propertyName.Split(new[] { '.' }));
#pragma warning restore CC0022 // Should dispose object.
                if (validateProperty != null)
                {
                    var parameter = new Dictionary<string, object>
                    {
                        { "Alarm", this },
                        { "Properties", Properties },
                        { "PropertyName", propertyName }
                    };
                    UpdatePropertyErrors(this, errs, validateProperty, parameter);
                }
            }

            // This runs on both branches, including when no matching property was found.
            SkipValidation(propertyName);
            return errs;
        }

        #region private method declaration
        /// <summary>
        /// Properties the changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Properties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedWithNameEventArgs args = e as PropertyChangedWithNameEventArgs;
            // PropertyChangedWithNameEventArgs carries the full property name. Plain events fall
            // back to PropertyName.
            var actualPropertyName = args == null ? e.PropertyName : args.ActualPropertyName;
            OnPropertyChanged(actualPropertyName, null);
        }

        #endregion
    }
}
