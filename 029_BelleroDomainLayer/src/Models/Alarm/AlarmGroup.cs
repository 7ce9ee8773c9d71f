/*
 * Models one alarm group: a list of alarms plus group values such as Id, name, type, Enable and
 * Parameter, most of the latter kept in the inherited Properties collection. Alarms join through
 * AddAlarm and leave through RemoveAlarm or ClearAlarms, and while attached each alarm's
 * PropertyChanged is re-raised as the group's own. Renaming a group that already had a name
 * publishes change and binding events that list every alarm it holds. Data is loaded with
 * FromDictionary and written back by GetSaveDictionary or GetBindingSaveDictionary, and validation
 * results are stored as alarm feedback items keyed by group Id, property name and the "AlarmGroup"
 * marker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using System.Globalization;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;

namespace Bellero.DomainLayer.Models.Alarm
{
    [Serializable]
    sealed class AlarmGroup : DataModel, IAlarmGroup
    {
        #region Property Declarations

        /// <summary>
        /// Each alarm here is subscribed to OnAlarmPropertyChanged; only AddAlarm, RemoveAlarm and
        /// Dispose keep the list and those subscriptions matched.
        /// </summary>
        private List<IAlarm> _alarms;
        private int _id;
        private string _name;

        /// <summary>
        /// Kept outside Properties, so it is saved only through the GroupType entry of
        /// GetSaveDictionary.
        /// </summary>
        private Bellero.DomainLayer.Interface.AlarmGroupType _type;

        #endregion Property Declarations


        #region Constructors
        public AlarmGroup(IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            _alarms = new List<IAlarm>();
        }

        public AlarmGroup(IEnumerable<IProperty> defaults, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(defaults, scriptService, publisher)
        {
            _alarms = new List<IAlarm>();
        }
        #endregion

        #region Properties
        public int AlarmCount
        {
            get { return _alarms.Count; }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so enumerating it while alarms are added or
        /// removed can fail.
        /// </summary>
        public IEnumerable<IAlarm> Alarms
        {
            get { return _alarms; }
        }

        public bool? Enable
        {
            get { return (bool?)Properties["Enable"]; }
            // A null assignment is ignored, so Enable cannot be cleared through this setter.
            set
            {
                if (value != null)
                {
                    Properties["Enable"] = new BoolValue(value.Value);
                }
            }
        }

        public override string FeedbackItemIdentifier
        {
            get
            {
                // With Id 7 this gives "Alarm_7_AlarmGroup_0", the same parts CreateFeedbackItem
                // passes to AlarmFeedbackItem.
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}_{3}",
                    FeedbackItemType.Alarm, Id, "AlarmGroup", 0);
            }
        }

        public override FeedbackItemType FeedbackItemType
        {
            get { return FeedbackItemType.Alarm; }
        }

        /// <summary>
        /// Same storage as Id; GroupId exists as a second name for it, and both are written on
        /// save.
        /// </summary>
        public int GroupId
        {
            get { return Id; }
            set { Id = value; }
        }

        public string GroupName
        {
            get { return Name; }
            set { Name = value; }
        }

        public AlarmGroupType GroupType
        {
            get { return _type; }
            // Raises the change notification on every assignment, even when the value is the same.
            set
            {
                _type = value;
                OnPropertyChanged("GroupType");
            }
        }

        public int Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value, "Id"); }
        }

        public override int ModelId
        {
            get { return Id; }
        }

        public override string Name
        {
            get { return _name; }
            set
            {
                var oldValue = _name;
                // Events fire only on a rename: the first assignment over a null or blank name
                // publishes nothing, nor does re-assigning the same text.
                var isValueChanged = (!string.IsNullOrWhiteSpace(_name) && _name != value);
                var result = SetProperty(ref _name, value, "Name");
                if (result && isValueChanged)
                {
                    // The publisher is resolved from the service locator instead of the injected
                    // one; if none is registered, both events are skipped.
                    var eventPublisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();
                    eventPublisher?.Publish(new AlarmGroupChangedArgs(_name, oldValue, Id));
                    List<AlarmRecordInfo> picItemIdCollection = new List<AlarmRecordInfo>();
                    foreach (var alarm in Alarms)
                    {
                        picItemIdCollection.Add(new AlarmRecordInfo()
                        {
                            AlarmRecordId = alarm.Id,
                            AlarmRecordVarName = AlarmRecordHelper.GetAlarmVariableName(alarm),
                            AlarmRecordLevel = alarm.AlarmType.ToString()
                        });
                    }
                    eventPublisher?.Publish(new AlarmGroupModifiedBindingEvent(new AlarmGroupInfo()
                    {
                        AlarmGroupId = ModelId,
                        AlarmGroupName = Name,
                        AlarmRecordCollection = picItemIdCollection
                    }));
                }
            }
        }


        public int? Parameter
        {
            get { return (int?)Properties["Parameter"]; }
            // A null value clears the entry, an existing entry takes the value directly, and an
            // empty slot gets a new IntValue; e.g. null then 5 stores IntValue(5) and, because
            // null differs from 5, raises "Parameter".
            set
            {
                var oldValue = Parameter;
                if (value == null)
                {
                    Properties["Parameter"] = null;
                }
                else if (Properties["Parameter"] != null)
                {
                    Properties["Parameter"] = value;
                }
                else
                {
                    Properties["Parameter"] = new IntValue(value.Value);
                }
                if (oldValue != Parameter)
                {
                    OnPropertyChanged("Parameter");
                }
            }
        }

        public override IEnumerable<IValidate> ValidateTargets
        {
            // Adds every held alarm that implements IValidate to the base targets, with Distinct
            // removing repeats.
            get { return base.ValidateTargets.Union(_alarms.OfType<IValidate>()).Distinct(); }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Forwards the alarm's property name unchanged, so listeners on the group cannot tell
        /// whether the group or one of its alarms changed.
        /// </summary>
        private void OnAlarmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Nulls are ignored; there is no duplicate check, so adding the same alarm twice stores it
        /// twice and subscribes twice.
        /// </summary>
        public void AddAlarm(IAlarm alarm)
        {
            if (alarm == null)
            {
                return;
            }

            alarm.PropertyChanged += OnAlarmPropertyChanged;
            _alarms.Add(alarm);
            OnPropertyChanged("AlarmGroups");
        }

        /// <summary>
        /// Goes through Dispose, so the alarms are disposed as well as removed, and CleanUp runs
        /// too.
        /// </summary>
        public void ClearAlarms()
        {
            Dispose(true);
            OnPropertyChanged("AlarmGroups");
        }

        /// <summary>
        /// A shallow copy: the clone shares the same alarm list and other references with the
        /// original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Two groups are equal when Id, Name (ordinal), Parameter, the alarm-state and alarm-type
        /// properties, and the alarms sorted by Id all match; list order does not matter.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as AlarmGroup;
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (Id != other.Id)
            {
                return false;
            }

            if (!string.Equals(Name, other.Name, StringComparison.Ordinal))
            {
                return false;
            }
            if (!Parameter.HasValue)
            {
                if (other.Parameter.HasValue)
                {
                    return false;
                }
            }
            else
            {
                if (!other.Parameter.HasValue)
                {
                    return false;
                }
                if (Parameter.Value != other.Parameter.Value)
                {
                    return false;
                }
            }

            if (!EqualsAlarmState(other))
            {
                return false;
            }
            if (!EqualsAlarmType(other))
            {
                return false;
            }

            var count = _alarms.Count;
            if (count != other._alarms.Count)
            {
                return false;
            }

            // Sorting by Id pairs alarms by identity; with equal counts, [3,1] and [1,3] compare
            // position by position as [1,3].
            IAlarm[] mine = Alarms.OrderBy(x => x.Id).ToArray();
            IAlarm[] others = other.Alarms.OrderBy(x => x.Id).ToArray();
            for (int i = 0; i < count; i++)
            {
                if (!Equals(mine[i], others[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Scalar keys are applied first, then the same data goes to the shared extension for the
        /// rest of the property values.
        /// </summary>
        public void FromDictionary(IDictionary<string, object> data, IPropertyFactory propFactory, bool isNewGroup)
        {
            SetProperties(data, isNewGroup);
            DataModelExtension.FromDictionary(this, data, propFactory, true);
        }

        /// <summary>
        /// Only properties whose value is a binding are written; with none, and no alarm returning
        /// bound data, the result is an empty map with no Id.
        /// </summary>
        public IDictionary<string, object> GetBindingSaveDictionary()
        {
            var map = new Dictionary<string, object>();

            var bindingPropCollection = new List<object>();
            foreach (var prop in Properties)
            {
                if (prop.Value != null)
                {
                    if (prop.Value is IBinding)
                        bindingPropCollection.Add(GetPropertyCollection(prop));
                }
            }

            if (bindingPropCollection.Count > 0)
            {
                map["Id"] = Id;
                map["Properties"] = bindingPropCollection;
            }


            if (Alarms != null)
            {
                var alarms = new List<object>();
                foreach (var alarm in Alarms)
                {
                    var saveAlarm = alarm.GetBindingSaveDictionary();
                    if (saveAlarm != null && saveAlarm.Count > 0)
                        alarms.Add(saveAlarm);
                }

                if (alarms.Count > 0)
                    map["Alarms"] = alarms;
            }

            return map;
        }
        /// <summary>
        /// Returns only Id, which Equals always compares, so equal groups share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// GroupId/Id and GroupName/Name read the same fields, so each pair carries one value
        /// twice; GroupType is saved as the enum name.
        /// </summary>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var map = new Dictionary<string, object>();
            map["GroupId"] = GroupId;
            map["Id"] = Id;
            map["GroupName"] = GroupName;
            map["GroupType"] = GroupType.ToString();
            map["Name"] = Name;
            map["Type"] = Type;

            var props = new List<object>();
            if (Properties != null)
            {
                foreach (var prop in Properties.Where(x => x.Value != null))
                    props.Add(prop.GetSaveDictionary());
            }

            // "Properties" is always written, empty if nothing is set, while "Children" appears
            // only when the group has alarms.
            map.Add("Properties", props);

            // alarm
            if (Alarms != null && Alarms.Count() > 0)
            {
                var children = new List<object>();
                foreach (var child in Alarms)
                    children.Add(child.GetSaveDictionary());
                map.Add("Children", children);
            }

            return map;
        }

        /// <summary>
        /// Unsubscribes and removes the first matching entry without disposing the alarm, so the
        /// caller still owns it.
        /// </summary>
        public void RemoveAlarm(IAlarm alarm)
        {
            if (alarm == null)
            {
                return;
            }

            alarm.PropertyChanged -= OnAlarmPropertyChanged;
            _alarms.Remove(alarm);
            OnPropertyChanged("AlarmGroups");
        }

        public void SetDefaults(IList<IProperty> props)
        {
            this.Properties.Defaults = props;
        }

        public override void SetProperties(IPropertyCollection collection)
        {
            base.SetProperties(collection);
            ValidatePropertiesCollection(collection);
        }

        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // Every Enable write publishes the new value before it is compared or applied, even
            // when the value is unchanged.
            if (property.Name.Equals("Enable"))
            {
                EventPublisher.Publish(new SystemErrorGroupEvent(((ValueProperty<bool>)value).Value));
            }
            // An unchanged value returns false before storing, so no validation runs for it.
            if (Equals(property.Value, value))
            {
                return false;
            }

            Properties[property.Name] = value;
            var errors = ValidateProperty(property.Name);
            UpdateValidationResults(property.Name, errors, true);
            // True only when validation produced a non-null list with no errors; a stored value
            // that fails validation still stays stored.
            return (errors != null && !errors.Any());
        }
        #endregion

        #region Virtual Methods
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new AlarmFeedbackItem(errorIdentifier, 0, Id, "AlarmGroup", propertyName);
        }

        /// <summary>
        /// The disposing flag is not consulted; each alarm is unsubscribed before it is disposed,
        /// then the list is emptied for reuse by ClearAlarms.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_alarms != null)
            {
                foreach (var alarm in _alarms)
                {
                    alarm.PropertyChanged -= OnAlarmPropertyChanged;
                    alarm.Dispose();
                }
                _alarms.Clear();
            }

            CleanUp();
            GC.SuppressFinalize(this);
        }

        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // Falls back to the base only when the service or its result is null; a query matching
            // nothing returns an empty set, not the base errors.
            var cached = TargetService?.GetFeedbackItemsByType(FeedbackItemType.Alarm)?.Cast<AlarmFeedbackItem>()?
                .Where(item => item.AlarmGroupID == Id && item.PropertyName == propertyName && item.AlarmType == "AlarmGroup");
            return cached ?? base.GetExistingErrors(propertyName);
        }

        protected override Action GetUpdateErrors(List<IFeedbackItem> errs, IProperty validateProperty)
        {
            // The action runs later, and passes this group under the key "AlarmGroup" to the
            // shared error updater.
            var parameter = new Dictionary<string, object>();
            parameter.Add("AlarmGroup", this);
            return () => { UpdatePropertyErrors(this, errs, validateProperty, parameter); };
        }
        #endregion

        #region Private Methods
        private bool EqualsAlarmState(AlarmGroup group)
        {
            // Range(2, 3) yields 2, 3 and 4, so three AlarmState values are checked; a property
            // absent on both groups counts as equal, since both sides give null.
            foreach (var state in Enumerable.Range(2, 3).Select(x => (AlarmState)x))
            {
                if (!Equals(
                    Properties.FirstOrDefault(p => p.Name == state.ToPropertyName())?.Value,
                    group.Properties.FirstOrDefault(p => p.Name == state.ToPropertyName())?.Value))
                {
                    return false;
                }
            }

            return true;
        }

        private bool EqualsAlarmType(AlarmGroup group)
        {
            // Range(1, 4) yields AlarmType values 1 through 4, each compared by its property name
            // the same way as the states.
            foreach (var alarmType in Enumerable.Range(1, 4).Select(x => (AlarmType)x))
            {
                if (!Equals(
                    Properties.FirstOrDefault(p => p.Name == alarmType.ToPropertyName())?.Value,
                    group.Properties.FirstOrDefault(p => p.Name == alarmType.ToPropertyName())?.Value))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Called only for properties already known to have a non-null value, so the Value lookup
        /// does not need a null check.
        /// </summary>
        private Dictionary<string, object> GetPropertyCollection(IProperty property)
        {
            return new Dictionary<string, object>()
            {
                { "Name", property.Name },
                { "Value",property.Value.GetSaveDictionary()}
            };

        }

        /// <summary>
        /// Keys are optional and applied in order, so "GroupName" overwrites "Name" and "GroupId"
        /// overwrites "Id"; the Name setter can publish rename events here too.
        /// </summary>
        private void SetProperties(IDictionary<string, object> data, bool isNewGroup)
        {
            if (data == null)
                return;

            if (data.ContainsKey("Type"))
                Type = data["Type"] as string;

            if (data.ContainsKey("Name"))
                Name = data["Name"] as string;

            if (data.ContainsKey("GroupName"))
                GroupName = data["GroupName"] as string;

            if (data.ContainsKey("Id") && data["Id"] != null)
            {
                // A new group gets -1 whatever the stored Id, but only when the key exists with a
                // non-null value; otherwise Id keeps its current value.
                if (isNewGroup)
                    Id = -1;
                else
                    Id = Convert.ToInt32(data["Id"].ToString(), CultureInfo.InvariantCulture);
            }

            if (data.ContainsKey("GroupId") && data["GroupId"] != null)
            {
                if (isNewGroup)
                    GroupId = -1;
                else
                    GroupId = Convert.ToInt32(data["GroupId"].ToString(), CultureInfo.InvariantCulture);
            }

            if (data.ContainsKey("GroupType") && data["GroupType"] != null)
            {
                AlarmGroupType groupType;
                // Text that does not parse leaves GroupType as it was, with no error reported.
                if (Enum.TryParse(data["GroupType"].ToString(), out groupType))
                    GroupType = groupType;
            }
        }
        #endregion


        /// <summary>
        /// Validation rules come from the alarm group validator's full map, keyed by the same
        /// property names that ValidateProperty checks.
        /// </summary>
        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            return Services.Alarm.AlarmGroupValidator.GetAllValidationFunctions();
        }
    }

    /// <summary>
    /// A flat record with snake_case names; group type and parameter are nullable, while Id and
    /// name are not.
    /// </summary>
    public class AlarmGroupRecord
    {
        public int group_id { get; set; }
        public string group_name { get; set; }
        public int? group_type { get; set; }
        public int? parameter { get; set; }
    }
}
