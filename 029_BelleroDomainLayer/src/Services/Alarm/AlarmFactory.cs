/*
 * Builds alarm-domain models: bool and level alarms, alarm groups, system groups, the all-alarm
 * collection and operation-log groups. It can build them from defaults, from stored records, from
 * dictionaries, or by copying an existing alarm. Each model it creates takes its default
 * properties from the alarm property factory and is given the script service and event publisher;
 * alarms also get this factory back. Dictionary-based creation first builds a default model and
 * then overlays the data, merging struct properties member by member into the existing ones. The
 * parameterless constructor resolves every dependency from the domain service locator, so that
 * locator must be populated before it runs.
 */
using Bellero.DomainLayer.Constants;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.Alarm;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Services.Alarm
{
    [Serializable]
    internal class AlarmFactory : IAlarmFactory
    {
        /// <summary>
        /// These three fields are static, so every constructor call replaces them for all
        /// AlarmFactory instances; only the screen-design property factory below is kept per
        /// instance.
        /// </summary>
        private static IEventPublisher _eventPublisher;
        private static IAlarmPropertyFactory _propertyFactory;
        private static IScriptAccessService _scriptService;
        /// <summary>
        /// Screen-design property factory that turns dictionaries into properties. The FromData
        /// methods return null or do nothing when it is null.
        /// </summary>
        private Interface.Services.ScreenDesign.IPropertyFactory _propFactory;

        /// <summary>
        /// Resolves each dependency from DomainServiceLocator.Default and passes them to the
        /// injecting constructor.
        /// </summary>
        public AlarmFactory()
            : this(DomainServiceLocator.Default.Resolve<IAlarmPropertyFactory>(),
                   DomainServiceLocator.Default.Resolve<IScriptAccessService>(),
                   DomainServiceLocator.Default.Resolve<IEventPublisher>(),
                   DomainServiceLocator.Default.Resolve<Interface.Services.ScreenDesign.IPropertyFactory>())
        {
        }

        public AlarmFactory(IAlarmPropertyFactory propertyFactory, IScriptAccessService scriptService, IEventPublisher eventPublisher, 
            Interface.Services.ScreenDesign.IPropertyFactory propFactory)
        {
            _propertyFactory = propertyFactory;
            _scriptService = scriptService;
            _eventPublisher = eventPublisher;
            _propFactory = propFactory;
        }

        /// <summary>
        /// Picks the clone path by the flag, not by the runtime type. Because the cast uses as, a
        /// flag that does not match the target's type yields null, and the clone step then throws
        /// when it reads Id.
        /// </summary>
        public IAlarm CloneAlarm(IAlarm target, bool isLevelAlarm)
        {          
            if (isLevelAlarm)
            {
                var levelAlarm = target as ILevelAlarm;
                return CloneLevelAlarm(levelAlarm);
            }
            else
            {
                var boolAlarm = target as IBoolAlarm;
                return CloneBoolAlarm(boolAlarm);
            }            
        }

        /// <summary>
        /// Creates a bool or level alarm from a serialized dictionary and then overlays the rest of
        /// the dictionary onto it. A null dictionary returns null.
        /// </summary>
        public IAlarm CreateAlarmFromData(IDictionary<string, object> data, IAlarmGroup alarmGroup, bool isNew)
        {
            // These defaults stay 0 or empty when a key is missing or its text does not parse.
            int alarmId = 0;
            int alarmGroupId = 0;
            string valueType = string.Empty;
            Models.Alarm.Alarm alarm = null;
            if (data != null)
            {
                var variableService = DomainServiceLocator.Default.Resolve<Interface.Services.Variable.IVariableService>();                

                if (data.ContainsKey("AlarmGroupId"))
                {
                    int.TryParse(data["AlarmGroupId"].ToString(), out alarmGroupId);
                }
                if (data.ContainsKey("Id"))
                {
                    // When Id is present and isNew is set, -1 replaces the stored id; a missing Id
                    // key leaves 0 whatever isNew is.
                    if (isNew) //For new defunct alarms we use -1
                        alarmId = -1;
                    else
                        int.TryParse(data["Id"].ToString(), out alarmId);
                }
                if (data.ContainsKey("AlarmTypeString"))
                {
                    valueType = data["AlarmTypeString"].ToString();
                }
                if (variableService != null && data.ContainsKey("VariableName")&& data["VariableName"] != null)
                {
                    variableService.FindByName(Common.TrimSuffix(data["VariableName"].ToString(), ".Value"));
                }
                // Only the exact text Bool makes a bool alarm; any other value, including a
                // missing AlarmTypeString, gives a level alarm.
                if (valueType == "Bool")
                {
                    // A supplied group's ModelId takes precedence over the AlarmGroupId parsed
                    // from data.
                    alarm = new BoolAlarm(_propertyFactory.SharedBoolAlarmDefaults(), this, _scriptService, _eventPublisher)
                    {
                        AlarmGroupId = alarmGroup != null ? alarmGroup.ModelId : alarmGroupId,
                        Id = alarmId
                    };
                }
                else
                {
                    alarm = new LevelAlarm(_propertyFactory.SharedLevelAlarmDefaults(), this, _scriptService, _eventPublisher)
                    {
                        AlarmGroupId = alarmGroup != null ? alarmGroup.ModelId : alarmGroupId,
                        Id = alarmId
                    };
                }
                
                // Data is applied after construction, so stored values are written over the shared
                // defaults; the last argument is passed as true whatever isNew is.
                alarm.FromDictionary(data, _propFactory, true);
                
            }
            return alarm;
        }
        /// <summary>
        /// Plain group with the shared alarm-group defaults and Type fixed to AlarmGroup.
        /// </summary>
        public IAlarmGroup CreateAlarmGroup(int id, string name)
        {
            return new AlarmGroup(_propertyFactory.SharedAlarmGroupDefaults(), _scriptService, _eventPublisher)
            {
                Id = id,
                Name = name,
                Type = "AlarmGroup"
            };
        }

        /// <summary>
        /// Builds the plain group first, then replaces its properties with ones derived from the
        /// state and type label records of one group key.
        /// </summary>
        public IAlarmGroup CreateAlarmGroup(int id, string name, IGrouping<int, IStateLabelRecord> stateLabelRecords, IGrouping<int, ITypeLabelRecord> typeLabelRecords)
        {
            var ret = CreateAlarmGroup(id, name);
            var properties = _propertyFactory.GetProperties(stateLabelRecords, typeLabelRecords);            
            ret.SetProperties(properties);

            return ret;
        }   
        
        /// <summary>
        /// Used for CopyPasting Alarmgroup. For Isnew, the data is single alarm data, else its for one alarm group along with its children
        /// </summary>
        public IAlarmGroup CreateAlarmGroupModelFromData(IDictionary<string, object> data, bool isNew, ref List<IDictionary<string, object>> alarmsData)
        {
            // The group is built from defaults and filled from data. Its children are then copied
            // into alarmsData so the caller can create those alarms separately. alarmsData must be
            // non-null whenever data holds a Children list.
            var ret = new AlarmGroup(_propertyFactory.SharedAlarmGroupDefaults(), _scriptService, _eventPublisher);            
            ret.FromDictionary(data, _propFactory, isNew);
            GetAlarmsData(data, ref alarmsData);

            return ret;
        }


        public IAllAlarm CreateAllAlarm(int id, string name)
        {
            // Starts from the all-alarm properties supplied by the alarm property factory rather
            // than the shared alarm defaults.
            var ret = new AllAlarm(_scriptService, _eventPublisher)
            {
                Id = id,
                Name = name,
                Type = "AllAlarm"                
            };

            var properties = _propertyFactory.GetAllAlarmProperties();
            ret.SetProperties(properties);            

            return ret;
        }

        public IAllAlarm CreateAllAlarmFromData(IDictionary<string, object> data, int id)
        {
            // Without the screen-design factory no properties can be read, so null is returned.
            // Data itself must be non-null, since ContainsKey is called on it.
            if (_propFactory == null)
                return null;
            // The name falls back to the AllAlarm constant when data has no Name.
            var defaultName = StringConstants.AllAlarm;
            if (data.ContainsKey("Name"))
            {
                defaultName = data["Name"].ToString();
            }

            // The default all-alarm model is built first so parsed struct values have existing
            // properties to merge into.
            var ret = CreateAllAlarm(id, defaultName);

            var properties = _propFactory.GetPropertiesFromData(data);
            if (properties != null)
            {
                foreach (var property in properties)
                {
                    // Struct properties are merged member by member into the existing struct of
                    // the same name. A sub-property with no existing counterpart is dropped, and a
                    // struct with no counterpart on ret is dropped entirely. For example, incoming
                    // members A and X merged into an existing struct holding A and B set A, leave
                    // B unchanged and ignore X.
                    if (property.Type == "Struct")
                    {
                        if (ret[property.Name] is IPropertyCollectionCore thisProperty)
                        {
                            if (property.Value != null)
                            {
                                if (property.Value is IPropertyCollectionCore subProperty)
                                {
                                    foreach (var sp in subProperty)
                                    {
                                        // Enum options are reloaded on each incoming sub-property
                                        // before its value is copied across.
                                        _propertyFactory.ReloadAllAlarmEnum(sp);
                                        var currentProperty = thisProperty.GetProperty(sp.Name);
                                        if (currentProperty != null)
                                        {

                                            currentProperty.Value = sp.Value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-struct properties are appended to the collection after their enum
                        // options are reloaded.
                        _propertyFactory.ReloadAllAlarmEnum(property);
                        ret.Properties.Add(property);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds a bool alarm from the shared defaults, then writes the stored record fields into
        /// its property bag.
        /// </summary>
        public IBoolAlarm CreateBoolAlarm(int id, IAlarmRecord alarmRecord, IBoolAlarmRecord boolAlarmRecord)
        {
            var ret = new BoolAlarm(_propertyFactory.SharedBoolAlarmDefaults(), this, _scriptService, _eventPublisher)
            {
                        Id = id,
                        Type = "Alarm"
            };

            ret.Properties["VariableName"] = alarmRecord.variable;
            ret.Properties["Type"] = alarmRecord.type_id;
            // Any nonzero condition means on-trigger: 0 gives false, while 1 or 2 gives true.
            ret.Properties["IsOnTrigger"] = boolAlarmRecord.condition == 0 ? false : true;
            ret.Properties["Severity"] = alarmRecord.severity;
            ret.Properties["Parameter"] = alarmRecord.parameter;
            ret.Properties["Message"] = alarmRecord.msg;
            return ret;
        }

        public IBoolAlarm CreateBoolAlarm(int id)
        {
            return new BoolAlarm(_propertyFactory.SharedBoolAlarmDefaults(), this, _scriptService, _eventPublisher)
                       {
                           Id = id,
                           Type = "Alarm"
                       };
        }

        /// <summary>
        /// Same as the bool record path, but copies deadband and level in place of the trigger
        /// condition.
        /// </summary>
        public ILevelAlarm CreateLevelAlarm(int id, IAlarmRecord alarmRecord, ILevelAlarmRecord levelAlarmRecord)
        {
            var ret = new LevelAlarm(_propertyFactory.SharedLevelAlarmDefaults(), this, _scriptService, _eventPublisher)
                          {
                              Id = id,
                              Type = "Alarm"
                          };

            ret.Properties["VariableName"] = alarmRecord.variable;
            ret.Properties["Type"] = alarmRecord.type_id;
            ret.Properties["Deadband"] = levelAlarmRecord.deadband;
            ret.Properties["Level"] = levelAlarmRecord.level;
            ret.Properties["Severity"] = alarmRecord.severity;
            ret.Properties["Parameter"] = alarmRecord.parameter;
            ret.Properties["Message"] = alarmRecord.msg;
            return ret;
        }

        public ILevelAlarm CreateLevelAlarm(int id)
        {
            return new LevelAlarm(_propertyFactory.SharedLevelAlarmDefaults(), this, _scriptService, _eventPublisher)
                       {
                           Id = id,
                           Type = "Alarm"
                       };
        }

        /// <summary>
        /// Operation-log group that takes its defaults from the property factory and is marked with
        /// the OperationLog group type.
        /// </summary>
        public IOperationLog CreateOperationGroup(int id, string name)
        {
            var operationLogState = new OperationLog(_scriptService, _eventPublisher)
                                         {
                                             Id = id,
                                             Name = name,
                                             Type = "OperationLogGroup",
                                         };
                                         

                        
            operationLogState.SetDefaults(_propertyFactory.GetOperationLogDefaultProperties());
                    
            operationLogState.GroupType = AlarmGroupType.OperationLog;
            return operationLogState;
        }

        /// <summary>
        /// Overlays dictionary data onto an existing operation log. It uses the same struct merge
        /// rules as CreateAllAlarmFromData, but with operation-log enum reloads. It returns without
        /// change when the screen-design factory is null, and data must be non-null.
        /// </summary>
        public void CreateOperationGroupFromData(IDictionary<string, object> data, IOperationLog operationLog)
        {
            if (_propFactory == null)
                return;
            var defaultName = StringConstants.OperationLoggingGroup;
            if (data.ContainsKey("Name"))
            {
                defaultName = data["Name"].ToString();
            }
            var properties = _propFactory.GetPropertiesFromData(data);
            if (properties != null)
            {
                foreach (var property in properties)
                {
                    if (property.Type == "Struct")
                    {
                        if (operationLog[property.Name] is IPropertyCollectionCore thisProperty)
                        {
                            if (property.Value != null)
                            {
                                if (property.Value is IPropertyCollectionCore subProperty)
                                {
                                    foreach (var sp in subProperty)
                                    {
                                        _propertyFactory.ReloadOperationLogEnum(sp);
                                        var currentProperty = thisProperty.GetProperty(sp.Name);
                                        if (currentProperty != null)
                                        {

                                            currentProperty.Value = sp.Value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        _propertyFactory.ReloadOperationLogEnum(property);
                        operationLog.Properties.Add(property);
                    }
                }
            }
            
        }

        /// <summary>
        /// Group built from the system-alarm defaults instead of the alarm-group defaults, with
        /// Type set to SystemErrorGroup.
        /// </summary>
        public IAlarmGroup CreateSystemAlarmGroup(int id, string name)
        {
            return new AlarmGroup(_propertyFactory.SharedSystemAlarmDefaults(), _scriptService, _eventPublisher)
            {
                 Id = id,
                 Name = name,
                 Type = "SystemErrorGroup"
             };
        }

        #region Private Methods
        /// <summary>
        /// Copies the configuration values of a bool alarm into a new one built from the shared
        /// defaults; the source's Id is reused, not reassigned.
        /// </summary>
        private IAlarm CloneBoolAlarm(IBoolAlarm target)
        {
            var ret = new BoolAlarm(_propertyFactory.SharedBoolAlarmDefaults(), this, _scriptService, _eventPublisher)
                          {
                              Id = target.Id,
                              Type = "Alarm"
                          };

            ret.Properties["VariableName"] = target.VariableName;
            // AlarmType is stored as its integer value, the same form as the type_id written by
            // the record-based constructors.
            ret.Properties["Type"] = (int)target.AlarmType;
            ret.Properties["IsOnTrigger"] = target.IsOnTrigger;
            ret.Properties["Severity"] = target.Severity;
            ret.Properties["Parameter"] = target.Parameter;
            // Message is copied from the source's property bag rather than through a typed member.
            ret.Properties["Message"] = target.Properties["Message"];

            return ret;
        }

        /// <summary>
        /// Same copy as the bool clone, plus Deadband and Level in place of IsOnTrigger.
        /// </summary>
        private IAlarm CloneLevelAlarm(ILevelAlarm target)
        {
            var ret = new LevelAlarm(_propertyFactory.SharedLevelAlarmDefaults(), this, _scriptService, _eventPublisher)
                          {
                              Id = target.Id,
                              Type = "Alarm",
                          };

            ret.Properties["VariableName"] = target.VariableName;
            ret.Properties["Type"] = (int)target.AlarmType;
            ret.Properties["Deadband"] = target.Deadband;
            ret.Properties["Level"] = target.Level;
            ret.Properties["Severity"] = target.Severity;
            ret.Properties["Parameter"] = target.Parameter;
            ret.Properties["Message"] = target.Properties["Message"];
            return ret;
        }

        /// <summary>
        /// Only a Children value that is exactly a List&lt;object&gt; is read. Each child is added
        /// through an as cast to Dictionary&lt;string,object&gt;, so a child of any other type adds
        /// a null entry.
        /// </summary>
        private void GetAlarmsData(IDictionary<string, object> data, ref List<IDictionary<string, object>> alarmsData)
        {
            if (data.ContainsKey("Children"))
            {
                if (data["Children"] is List<object> children)
                {
                    foreach (var child in children)
                    {
                        alarmsData.Add(child as Dictionary<string,object>);
                    }
                }
            }
        }

        #endregion
    }
}
