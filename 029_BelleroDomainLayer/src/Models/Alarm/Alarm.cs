/*
 * Defines the base alarm model, which keeps most of its data in a named property collection and
 * its identity (group id and alarm id) in plain fields. Property setters raise change
 * notifications, which lead to RaiseDataChanged, which publishes service events and keeps one
 * subscription to the bound variable source. Validation runs per property, and its findings are
 * stored as alarm feedback items keyed by alarm id, group id, type string and property name.
 * Saving produces nested dictionaries: a full save form and a form holding only the bound
 * properties. Dispose drops the source subscription before it releases the references it holds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.DomainLayer.Models.Alarm
{
    [Serializable]
    internal abstract class Alarm : DataModel, IAlarm
    {
        #region static

        /// <summary>
        /// Runs once per type, before any alarm is created, so the simulation validation list for
        /// "Alarm" is registered before any instance is validated.
        /// </summary>
        static Alarm()
        {
            UpdateValidationFunctions();
        }

        #endregion static

        #region constructor

        /// <summary>
        /// Both constructors turn off name support and keep the publisher in a field of their own,
        /// next to the one given to the base, so that alarm service events can be sent.
        /// </summary>
        protected Alarm(IAlarmFactory alarmFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            NameSupported = false;
            _alarmFactory = alarmFactory;
            _eventHandler = publisher;
        }

        protected Alarm(IEnumerable<IProperty> defaults,  IAlarmFactory alarmFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(defaults, scriptService, publisher)
        {
            NameSupported = false;
            _alarmFactory = alarmFactory;
            _eventHandler = publisher;
        }

        #endregion constructor

        #region Properties

        public abstract string AlarmTypeString { get; }

        /// <summary>
        /// Id and AlarmGroupId are held in fields rather than in the property collection, so they
        /// are copied by hand in Clone and written as separate keys when saved.
        /// </summary>
        public int AlarmGroupId
        {
            get { return this.alarmGroupId; }
            set { this.SetProperty(ref this.alarmGroupId, value); }
        }

        public AlarmType AlarmType
        {
            // The type is stored as an int in the collection, and the setter compares the int
            // values, so writing the same type raises no "Type" change.
            get { return  (AlarmType)Properties["Type"]; }
            set
            {
                if ((int)Properties["Type"] != (int)value)
                {
                    Properties["Type"] = (int)value;
                    OnPropertyChanged("Type");
                }
            }
        }

        public override string FeedbackItemIdentifier
        {
            get
            {
                // Key shape is Alarm_group_type_id, for example "Alarm_3_<Type>_12"
                // for group 3 and alarm 12; it must stay unique per alarm to match feedback
                // entries.
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}", FeedbackItemType.Alarm, AlarmGroupId, Type, Id);
            }
        }

        public override FeedbackItemType FeedbackItemType
        {
            get { return FeedbackItemType.Alarm; }
        }

        public int Id
        {
            get { return this.id; }
            set { this.SetProperty(ref this.id, value); }
        }
        
        /// <summary>
        /// A null message, or one whose Message is null, is stored in the field but leaves the
        /// collection's "Message" entry as it was.
        /// </summary>
        public IMessage Message
        {
            get { return this.message; }
            set
            {
                this.SetProperty(ref this.message, value);
                if (value != null && value.Message != null)
                {
                    Properties["Message"] = value.Message;
                }
            }
        }

        public int? Parameter
        {
            get
            {
                // A missing or null "Parameter" entry reads as null, never as zero.
                var parameter = Properties["Parameter"];

                if (parameter == null)
                {
                    return null;
                }

                return (int?)parameter;
            }

            set
            {
                // Old and new values are read back through the getter, so the change event fires
                // only when the value that can be read actually changes.
                var oldValue = Parameter;

                if (value == null)
                {
                    Properties["Parameter"] = null;
                }
                else
                {
                    if (Properties["Parameter"] != null)
                    {
                        Properties["Parameter"] = value; // Property already exists, set the new value.
                    } else
                    {
                        Properties["Parameter"] = new NullableIntValue(value.Value); // New alarm widget. Need to create new HMI custom property to hold parameter.
                    }
                }

                var newValue = Parameter;

                if (oldValue != newValue)
                {
                    OnPropertyChanged("Parameter");
                }
            }
        }

        public int Severity
        {
            // The getter unboxes directly to int, so the "Severity" entry must hold an int.
            get { return (int)Properties["Severity"]; }
            set
            {
                if ((int)Properties["Severity"] != value)
                {
                    Properties["Severity"] = value;
                    OnPropertyChanged("Severity");
                }
            }
        }

        public string VariableName
        {
            get
            {                
                return GetVariableName();
            }
            set
            {
                // The setter writes the raw property even when the variable is bound, while the
                // getter prefers the binding, so the value written may not be the value read back.
                string propertyVarName = (string)Properties["VariableName"];

                if (propertyVarName != value)
                {
                    Properties["VariableName"] = value;
                    OnPropertyChanged("VariableName");
                }
            }
        }

        #endregion Properties

        #region methods

        /// <summary>
        /// Gets a deep clone version of this object.
        /// </summary>
        /// <returns>Cloned version of the object.</returns>
        public object Clone()
        {
            // The factory is told whether this is a level alarm. If its result is not an Alarm,
            // null is returned and nothing is copied.
            var clone = this._alarmFactory.CloneAlarm(this, this is ILevelAlarm) as Alarm;

            if (clone != null)
            {
                // These fields are reference assignments, so the clone shares the same variable
                // and message instances with this alarm.
                clone.variable = this.variable;
                clone.message = this.message;

                clone.alarmGroupId = this.alarmGroupId;
            }

            return clone;
        }

        private string GetVariableName()
        {
            // A property named "VariableName" is expected to exist, because its Value is read
            // without a null check.
            IBinding binding = GetVariableNameProperty().Value as IBinding;
            if (binding != null)
            {
                // If bound, varaiable name is in the binding
                return binding.ElementName;
            } 
            else
            {
                // If not, it's in the "VariableName" property
                return (string)Properties["VariableName"];
            }
        }

        /// <summary>
        /// Returns the first property whose name matches exactly, or null if there is none.
        /// </summary>
        private IProperty GetVariableNameProperty()
        {
            return Properties.FirstOrDefault(x => x.Name == "VariableName");
        }

        public override bool Equals(object obj)
        {
            // Checks go from cheap to costly: id, severity, type, variable name, message, then
            // parameter. This agrees with GetHashCode, because equal alarms always share an Id.
            Alarm alarm = obj as Alarm;
            if (alarm == null)
            {
                return false;
            }

            if (ReferenceEquals(this, alarm))
            {
                return true;
            }

            if (Id != alarm.Id)
            {
                return false;
            }

            if (Severity != alarm.Severity)
            {
                return false;
            }

            if (AlarmType != alarm.AlarmType)
            {
                return false;
            }

            if (this.VariableName != alarm.VariableName)
            {
                return false;
            }

            // Two null messages count as equal. One null message against a non-null one does not,
            // and two non-null messages are compared with the message's own Equals.
            if (this.Message == null)
            {
                if (alarm.Message != null)
                {
                    return false;
                }
            }
            else
            {
                if (alarm.Message == null)
                {
                    return false;
                }
                else if (!this.Message.Equals(alarm.Message))
                {
                    return false;
                }
            }

            if (this.Parameter != alarm.Parameter)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// If no property holds a binding, the result is an empty dictionary with no "Id" key.
        /// Otherwise it holds the Id and a list of name/value pairs for each bound property.
        /// </summary>
        public IDictionary<string, object> GetBindingSaveDictionary()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            List<object> properties = new List<object>();

            // Only properties that have been bound are serialized
            foreach (IProperty property in Properties)
            {
                if (null != property.Value && property.Value is IBinding)
                {
                    properties.Add(GetPropertyCollection(property));
                }
            }

            if (properties.Count > 0)
            {
                result["Id"] = Id;
                result["Properties"] = properties;
            }

            return result;
        }

        public override int GetHashCode()
        {
            return this.Id;
        }

        /// <summary>
        /// Properties whose value is null are left out. "Children" is added only when there is at
        /// least one property object, so loaders must handle the key being absent.
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();

            result["AlarmGroupId"] = AlarmGroupId;
            result["Id"] = Id;
            result["VariableName"] = GetVariableName();
            result["AlarmTypeString"] = this.AlarmTypeString;

            List<object> properties = new List<object>();

            if (this.Properties != null)
            {
                foreach (IProperty property in this.Properties.Where(x => x.Value != null))
                {
                    properties.Add(property.GetSaveDictionary());
                }
            }

            result.Add("Properties", properties);

            if (this.PropertyObjects != null && this.PropertyObjects.Count > 0)
            {
                List<object> children = new List<object>();

                foreach (IPropertyObject dataObject in this.PropertyObjects)
                {
                    children.Add(dataObject.GetSaveDictionary());
                }

                result.Add("Children", children);
            }

            return result;
        }

        public void SetDefaults(IList<IProperty> defaults)
        {
            // A null list is ignored and the existing defaults are kept.
            if (defaults == null)
            {
                return;
            }

            this.Properties.Defaults = defaults;
        }

        public override void SetProperties(IPropertyCollection collection)
        {
            // Validation runs after the base has applied the collection, so it checks the new
            // values.
            base.SetProperties(collection);
            ValidatePropertiesCollection(collection);
        }

        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // If the value is unchanged, the method returns false without assigning or validating
            // anything.
            if (object.Equals(property.Value, value))
            {
                return false;
            }

            // Validation functions receive this alarm and its property collection under the keys
            // "Alarm" and "Properties".
            var subs = new Dictionary<string, object>();
            subs.Add("Alarm", this);
            subs.Add("Properties", Properties);

            List<IFeedbackItem> result = new List<IFeedbackItem>();
            Properties[property.Name] = value;
            // update the error for the specific property, true for live update
            UpdatePropertyErrors(this, result, property, subs);
            UpdateValidationResults(property.Name, result, true);
            // Returns true only when the live validation of this property produced no feedback
            // items.
            return !result.Any();
        }

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            var alarmFeedbackItem = new AlarmFeedbackItem(errorIdentifier, this.Id, this.AlarmGroupId, this.AlarmTypeString, propertyName);

            return alarmFeedbackItem;
        }

        /// <summary>
        /// The method unsubscribes from the bound source before clearing the fields, so that source
        /// no longer calls back into a disposed alarm.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            unsubscribeSourceEvent();
            _eventHandler = null;
            variable = null;

            (message as IDisposable)?.Dispose();
            message = null;

            base.Dispose(disposing);
        }

        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // An alarm without a positive id or group id has no stored errors and gets null. If
            // there is no target service, the base lookup is used instead.
            if (this.Id <= 0 || this.AlarmGroupId <= 0)
            {
                return null;
            }

            var results = TargetService?.GetFeedbackItemsByType(FeedbackItemType.Alarm)
                                .Cast<AlarmFeedbackItem>()
                                .Where(alarmFeedbackItem => alarmFeedbackItem.AlarmID == this.Id &&
                                                            alarmFeedbackItem.AlarmGroupID == this.AlarmGroupId &&
                                                            alarmFeedbackItem.PropertyName == propertyName &&
                                                            alarmFeedbackItem.AlarmType == this.AlarmTypeString);

            return results ?? base.GetExistingErrors(propertyName);
        }

        protected override void RaiseDataChanged(string propertyName)
        {
            // Every data change publishes a service-wide event first, whichever property changed.
            _eventHandler?.Publish(new AlarmServiceDataChangedArgs());

            if (propertyName == "VariableName")
            {
                IBinding binding = GetVariableNameProperty().Value as IBinding;
                if (binding != null)
                {
                    INotifyVariableBindingSource source = binding.Source as INotifyVariableBindingSource;
                    if (source != null)
                    {
                        // The previous source is detached before the new one is attached, so the
                        // alarm listens to at most one bound source at a time.
                        unsubscribeSourceEvent();

                        source.VariableObjectUpdated += VariableBindingVariableValueUpdated;
                        oldSource = source;
                    }
                }
                else
                {
                    // When the variable is no longer bound, any earlier source subscription is
                    // removed.
                    unsubscribeSourceEvent();
                }
            }

            base.RaiseDataChanged(propertyName);
        }

        private Dictionary<string, object> GetPropertyCollection(IProperty property)
        {
            return 
                new Dictionary<string, object>()
                {
                    { "Name", property.Name },
                    { "Value", property.Value.GetSaveDictionary() }
                };
        }

        void unsubscribeSourceEvent()
        {
            if (null != oldSource)
            {
                oldSource.VariableObjectUpdated -= VariableBindingVariableValueUpdated;
                oldSource = null;
            }
        }

        /// <summary>
        /// Sends the group id and alarm id through the base publisher, so listeners know which
        /// alarm's variable was updated.
        /// </summary>
        void VariableBindingVariableValueUpdated(object sender, EventArgs e)
        {
            EventPublisher?.Publish(new AlarmDataChangedEvent(new AlarmDataChangedArgs(this.AlarmGroupId, this.id)));
        }

        #endregion methods

        #region validate

        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            return AlarmValidator.GetAllValidationFunctions();
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            List<IFeedbackItem> feedbackItems = new List<IFeedbackItem>();

            // Alarms with a zero group id or id are not validated yet, and an empty list is
            // returned.
            if (AlarmGroupId == 0 || Id == 0)
            {
                return feedbackItems;
            }

            if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
            {
                return feedbackItems;
            }

            // A dotted property name such as "A.B" is split into path parts to find a nested
            // property.
            IProperty prop = Properties?.GetProperty(propertyName.Split('.'));
            if (prop != null)
            {
                Dictionary<string, object> interrupt = new Dictionary<string, object>();
                interrupt.Add("Alarm", this);
                interrupt.Add("Properties", this.Properties);

                UpdatePropertyErrors(this, feedbackItems, prop, interrupt);

                // When the bound property passes its own checks, stored binding errors are carried
                // over if they include a type-mismatch or undefined-variable key, so these errors
                // stay reported.
                if (prop.Value is IBinding && feedbackItems != null && !feedbackItems.Any())
                {
                    List<IFeedbackItem> bindingErrors = new List<IFeedbackItem>();

                    if (this.errors.TryGetValue(propertyName, out bindingErrors))
                    {
                        foreach (IFeedbackItem item in bindingErrors)
                        {
                            if (item.Identifier.ErrorMessageKey == "ERROR_MESSAGE_TYPE_MISMATCH" || item.Identifier.ErrorMessageKey == "ERROR_MESSAGE_UNDEFINED")
                            {
                                feedbackItems.AddRange(bindingErrors);
                            }
                        }
                    }
                }
            }

            SkipValidation(propertyName);

            return feedbackItems;
        }

        private static void UpdateValidationFunctions()
        {
            ValidationHelper.AddSimulationValidationProperties("Alarm", new List<string>()
            {
                "VariableName",
                "Type",
                "Level"
            });
        }

        #endregion validate

        private IAlarmFactory _alarmFactory;

        [NonSerialized]
        private IEventPublisher _eventHandler;

        private int alarmGroupId;
        private int id;
        private IMessage message;
        private IVariable variable;
        private INotifyVariableBindingSource oldSource;
    }
}
