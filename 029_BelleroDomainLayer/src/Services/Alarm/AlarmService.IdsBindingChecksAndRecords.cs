/*
 * Part of the alarm service that hands out ids for new alarms and groups and recognises the alarm,
 * alarm group and operation log binding strings by splitting them on '.'. It also imports level
 * alarms from import rows, optionally replacing an alarm for the same variable and type. Removal
 * detaches and disposes alarms and publishes events listing the removed alarm records. Other
 * members turn dotted binding paths or alarms into alarm record dictionaries, publish validation
 * functions, and revalidate storage settings when the target changes.
 */
namespace Bellero.DomainLayer.Services.Alarm
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Resources;
    using System.Threading.Tasks;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Models.Project;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Alarm;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Interfaces;
    using Bellero.DomainLayer.Models;
    using Bellero.DomainLayer.Models.Events;
    using Bellero.DomainLayer.Models.Project;
    using Bellero.DomainLayer.Properties;
    using Bellero.Logging;
    using Bellero.SharedInterfaces.Extensions;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;

    #endregion

    /// <summary>
    /// This service is used to handle alarm groups, alarms and the operation log
    /// </summary>
    internal sealed partial class AlarmService : CoreServiceBase, IAlarmService
    {
        #region CreateId methods
        /// <summary>
        /// Returns one more than the highest alarm id across all groups, so ids stay unique over
        /// the whole service, not only within a group. With groups holding ids {3, 7} and {5}, the
        /// result is 8. When groups exist but none holds an alarm, the result is 1. With no groups
        /// or a null collection, null is returned.
        /// </summary>
        private int? GetNextAvailableAlarmID()
        {
            int maxID = 0;
            if (alarmGroups?.Count() > 0)
            {
                alarmGroups.ForEach(alarmGroup =>
                {
                    // Empty groups are skipped because Max on an empty sequence throws.
                    if (alarmGroup.AlarmCount > 0)
                    {
                        int groupMaxID = alarmGroup.Alarms.Select(y => y.Id).Max();
                        maxID = (groupMaxID > maxID) ? groupMaxID : maxID;
                    }
                });

                return maxID + 1;
            }

            return null;
        }

        private int? GetNextAvailableGroupID()
        {
            // The ids already used by groups are put in a set, so duplicate group ids count once,
            // and passed on with fixedID to the shared id helper.
            return GetNextAvailableIdCore(this.fixedID, new HashSet<int>(this.AlarmGroups.Select(x => x.GroupId)));
        }
        #endregion

        #region Private Validation methods

        /// <summary>
        /// Searches depth first: first the given level for an exact, case-sensitive name match,
        /// then each child list in order, recursing until a match is found. Returns null when no
        /// property at any depth has the name.
        /// </summary>
        private IProperty GetProperty(IEnumerable<IProperty> properties, string name)
        {
            IProperty result = null;
            result = properties.FirstOrDefault(x => x.Name.Equals(name));
            if (result == null)
            {
                foreach (var prop in properties)
                {
                    if (prop.Children != null && prop.Children.Any())
                    {
                        result = GetProperty(prop.Children, name);
                        if (result != null) { break; }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Accepts paths of at least two segments whose first segment is exactly "Alarm". The
        /// remaining segments must resolve as a property path under AllAlarmConfig, or the second
        /// segment must be "LogCount". For example, "Alarm.LogCount" is accepted and "Alarm" alone
        /// is rejected.
        /// </summary>
        private bool IsAlarmBindingString(string bindingValue)
        {
            string[] split = bindingValue.Split('.');
            if (!split.Any() || split.Length < 2)
            {
                return false;
            }
            string category = split.FirstOrDefault();
            if (category == null || !category.Equals("Alarm"))
            {
                return false;
            }

            string alarmName = split.Skip(1).FirstOrDefault();

            // The array overload of GetProperty on the property collection resolves the whole
            // remaining path, not just one name.
            return (AllAlarmConfig.Properties.GetProperty(split.Skip(1).ToArray()) != null)
                || (alarmName != null && alarmName.Equals("LogCount"));
        }

        /// <summary>
        /// True only for a bare group name with no dot, such as "Group1", when a group with that
        /// name exists. "Group1.X" is not an object binding.
        /// </summary>
        private bool IsAlarmGroupObjectBinding(string bindingValue)
        {
            string[] split = bindingValue.Split('.');
            var group = FindGroupByName(split.FirstOrDefault());
            if (group != null && split.Length == 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True only for exactly two segments, an existing group name followed by the exact name of
        /// one of that group's own properties. Nested property paths are not accepted here.
        /// </summary>
        private bool IsAlarmGroupPropertyBinding(string bindingValue)
        {
            string[] split = bindingValue.Split('.');
            var group = FindGroupByName(split.FirstOrDefault());
            if (group != null && split.Length == 2)
            {
                var property = split.Skip(1).FirstOrDefault();
                if (property != null && group.Properties.Any(x => x.Name == property))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The first segment is compared with the operation log group's name using the current
        /// culture. The rest of the path must then resolve through its properties. A single segment
        /// yields no property name and is rejected.
        /// </summary>
        private bool IsOperationLogBinding(string bindingValue)
        {
            string[] split = bindingValue.Split('.');
            var logGroup = split.FirstOrDefault();
            if (string.Equals(logGroup, OperationLogGroup.Name, StringComparison.CurrentCulture))
            {
                var propName = split.Skip(1).FirstOrDefault();
                if (propName != null && OperationLogGroup.Properties.GetProperty(split.Skip(1).ToArray()) != null)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Imports one level alarm into the named group for the variable that the import row maps
        /// to. The new alarm takes the message, type, parameter, severity, level and deadband of
        /// levelAlarm. When isReplace is set, an alarm for the same variable and alarm type is
        /// removed first. If the variable is not found, the alarm is still created but gets no
        /// VariableName binding.
        /// </summary>
        private void onAlarmGroupLevelVariableAdded(ImportRow item, bool isReplace, IVariableService service, string alarmGroupName, ILevelAlarm levelAlarm, String messageMode, Dictionary<string, int> mapping, AddedAlarmType addedAlarmType)
        {
            string variableName = GetVariableName(item, mapping);
            IVariable variable = service.QueryProvider.FindByName(variableName);

            if (!isReplace)
            {
                var alarm = createLevelAlarm(AlarmGroups.FirstOrDefault(a => a.Name == alarmGroupName), false, addedAlarmType);
                if (levelAlarm.Message != null)
                {
                    // A message mode of "Language Text" turns the message into a binding instead
                    // of using it as literal text.
                    SetAlarmMessage(alarm, messageMode, levelAlarm.Message.Message);
                }
                else
                {
                    alarm.Message = CreateAlarmMessage(string.Empty);
                }

                alarm.AlarmType = levelAlarm.AlarmType;
                alarm.Parameter = levelAlarm.Parameter;
                alarm.Severity = levelAlarm.Severity;
                alarm.Level = levelAlarm.Level;
                alarm.Deadband = levelAlarm.Deadband;

                if (variable != null)
                {
                    // The variable is bound one way by full name and id, so the alarm reads from
                    // the variable.
                    var binding = BindingHelper.CreateVariableBindingData(variable.FullName, variable.Id, _targetService.BindingService, BindingMode.OneWay);
                    alarm.Properties["VariableName"] = binding;
                }
            }
            else
            {
                // Matches on the variable name with its value suffix trimmed, compared with the
                // variable's full name, and on the same alarm type.
                var variableAlarm = AlarmGroups.FirstOrDefault(a => a.Name == alarmGroupName)?.Alarms.Where(a => a.VariableName.TrimValueSuffix() == variable?.FullName && a.AlarmType == levelAlarm.AlarmType);
                if (variableAlarm != null && variableAlarm.Any())
                {
                    // Only the first matching alarm is removed. The dictionary maps alarm id to
                    // its AlarmGroupId, which Remove compares with each group's ModelId. Passing
                    // false suppresses AlarmsRemovedEvent for this internal replacement.
                    var result = new Dictionary<int, int> { { variableAlarm.FirstOrDefault().Id, variableAlarm.FirstOrDefault().AlarmGroupId } };
                    Remove(result, false);
                }

                var alarm = createLevelAlarm(AlarmGroups.FirstOrDefault(a => a.Name == alarmGroupName), false, addedAlarmType);
                if (levelAlarm.Message != null)
                {
                    SetAlarmMessage(alarm, messageMode, levelAlarm.Message.Message);
                }
                else
                {
                    alarm.Message = CreateAlarmMessage(string.Empty);
                }

                alarm.AlarmType = levelAlarm.AlarmType;
                alarm.Parameter = levelAlarm.Parameter;
                alarm.Severity = levelAlarm.Severity;
                alarm.Level = levelAlarm.Level;
                alarm.Deadband = levelAlarm.Deadband;

                if (variable != null)
                {
                    var binding = BindingHelper.CreateVariableBindingData(variable.FullName, variable.Id, _targetService.BindingService, BindingMode.OneWay);
                    alarm.Properties["VariableName"] = binding;
                }
            }
        }

        /// <summary>
        /// Any property change on a group marks the whole service as modified.
        /// </summary>
        void OnGroupPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            IsModified = true;
        }

        /// <summary>
        /// Keys are alarm ids and values are the ModelId of the owning group. Pairs whose group or
        /// alarm is not found are skipped. A null or empty dictionary does nothing and publishes no
        /// events. Because it is a dictionary, each alarm id can be listed only once.
        /// </summary>
        private void Remove(IDictionary<int, int> removeIds, bool raiseEvent)
        {
            if (removeIds != null && removeIds.Count > 0)
            {
                IAlarmGroup selectedAlarmGroup = null;
                List<string> alarmGroupNames = new List<string>();
                List<IAlarm> removedAlarms = new List<IAlarm>();
                List<AlarmGroupInfo> alarmGroupInfoList = new List<AlarmGroupInfo>();

                foreach (var item in removeIds)
                {
                    selectedAlarmGroup = AlarmGroups?.FirstOrDefault(x => x.ModelId == item.Value);

                    if (selectedAlarmGroup != null)
                    {
                        IAlarm alarmToRemove = selectedAlarmGroup.Alarms?.FirstOrDefault(x => x.Id == item.Key);
                        if (alarmToRemove != null)
                        {
                            removedAlarms.Add(alarmToRemove);
                            selectedAlarmGroup.RemoveAlarm(alarmToRemove);

                            // The removed alarm's errors are published as old errors, so error
                            // views drop them.
                            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((alarmToRemove as IValidate).GetErrorsOrEmpty()));

                            // A group name is added once per removed alarm, so the list can repeat
                            // a name.
                            alarmGroupNames.Add(selectedAlarmGroup.Name);
                            // The count check runs for each removed alarm, so it always sees the
                            // group's current alarm count.
                            this.ValidateProperty("AlarmCount", selectedAlarmGroup?.AlarmCount, selectedAlarmGroup?.ModelId);

                            //add alarm record info
                            if (alarmGroupInfoList.Any(x => x.AlarmGroupId == selectedAlarmGroup.ModelId))
                            {
                                alarmGroupInfoList.FirstOrDefault(x => x.AlarmGroupId == selectedAlarmGroup.ModelId).AlarmRecordCollection.Add(new AlarmRecordInfo
                                {
                                    AlarmRecordId = alarmToRemove.Id,
                                    AlarmRecordVarName = AlarmRecordHelper.GetAlarmVariableName(alarmToRemove),
                                    AlarmRecordLevel = alarmToRemove.AlarmType.ToString()
                                });
                            }
                            else
                            {
                                List<AlarmRecordInfo> listAlarmInfo = new List<AlarmRecordInfo>();
                                listAlarmInfo.Add(new AlarmRecordInfo
                                {
                                    AlarmRecordId = alarmToRemove.Id,
                                    AlarmRecordVarName = AlarmRecordHelper.GetAlarmVariableName(alarmToRemove),
                                    AlarmRecordLevel = alarmToRemove.AlarmType.ToString()
                                });
                                alarmGroupInfoList.Add(new AlarmGroupInfo
                                {
                                    AlarmGroupId = selectedAlarmGroup.ModelId,
                                    AlarmGroupName = selectedAlarmGroup.Name,
                                    AlarmRecordCollection = listAlarmInfo
                                });
                            }

                            // The handler is detached so a removed alarm no longer reaches this
                            // service.
                            alarmToRemove.PropertyChanged -= Alarm_PropertyChanged;
                        }
                    }
                }

                if (raiseEvent)
                {
                    // The event carries every requested key, including ids that were not found and
                    // not removed.
                    EventPublisher.Publish(new AlarmsRemovedEvent(Tuple.Create(alarmGroupNames.AsEnumerable(), removeIds.Keys.AsEnumerable())));
                }

                // Disposal comes after AlarmsRemovedEvent but before the last two events. The
                // record info they carry was copied into AlarmRecordInfo objects beforehand.
                removedAlarms.ForEach(x => x?.Dispose());

                EventPublisher.Publish(new AlarmServiceDataChangedArgs());
                EventPublisher.Publish(new AlarmRecordRemoveBindingEvent(alarmGroupInfoList));
            }
        }

        /// <summary>
        /// Only the exact, case-sensitive mode "Language Text" stores a binding in the Message
        /// property and builds the message from the binding's element name. Any other mode uses the
        /// text as given. messageMode must not be null, since Equals is called on it.
        /// </summary>
        private void SetAlarmMessage(IAlarm alarm, string messageMode, string message)
        {
            if (messageMode.Equals("Language Text"))
            {
                var binding = CreateAlarmMessageBinding(message);
                alarm.Properties["Message"] = binding;
                alarm.Message = CreateAlarmMessage(binding.ElementName);
            }
            else
            {
                alarm.Message = CreateAlarmMessage(message);
            }
        }

        /// <summary>
        /// Fills an alarm record dictionary from an alarm, or from the default values when alarm is
        /// null. The first five keys are added with Add, so target must not already hold them,
        /// while Name and Property are overwritten. For variable "V1" and type text "A", Name
        /// becomes "V1-A".
        /// </summary>
        private void UpdateAlarmRecordDictionary(Dictionary<string, object> target, IAlarm alarm, string propertyName, string defaultAlarmGroupName, string defaultVariableName, string defaultAlarmType)
        {
            var variableName = alarm != null ? AlarmRecordHelper.GetAlarmVariableName(alarm) : defaultVariableName;
            target.Add("VariableName", variableName);

            var alarmType = alarm != null ? alarm.AlarmType.ToString() : defaultAlarmType;
            target.Add("Level", alarmType);

            // The alarm id is stored under "Expression", and -1 stands for no alarm.
            target.Add("Expression", alarm != null ? alarm.Id : -1);

            var groupId = alarm != null ? alarm.AlarmGroupId : -1;
            // With no alarm the id -1 is looked up. The default group name is used unless a group
            // is found for it.
            var group = this.FindGroupById(groupId);
            target.Add("AlarmGroupId", groupId);
            target.Add("AlarmGroupName", group != null ? group.Name : defaultAlarmGroupName);

            var name = variableName + "-" + alarmType;
            target["Name"] = name;
            target["Property"] = new Dictionary<string, object>()
            {
                ["Name"] = propertyName
            };
        }

        /// <summary>
        /// Expects a binding split as group, variable segments, alarm type, property. For
        /// ["G","Tank","Temp","T","Value"], the variable is "Tank.Temp", the type "T" and the
        /// property "Value". When fewer than three segments exist, Take gets a count of zero or
        /// less and the variable name is empty.
        /// </summary>
        private void UpdateAlarmRecordDictionary(Dictionary<string, object> target, string[] binding)
        {
            var variableSplit = binding.Skip(1).Take(binding.Length - 3);
            string variableName = string.Join(".", variableSplit);

            var groupName = binding.FirstOrDefault();
            var alarmGroup = FindGroupByName(groupName);

            // A single segment has no property, so the property is empty.
            var property = binding.Skip(1).Any() ? binding.LastOrDefault() : string.Empty;

            // The alarm type is taken as the first segment that is not the group, the property or
            // a variable segment. Except also drops repeated values, so a type spelled like one of
            // those segments is removed and no alarm will match.
            var type = binding.Except(new List<string>(variableSplit) { groupName, property });
            // The alarm type's text is compared ordinally with the type segment, and the variable
            // name must match exactly as well.
            var alarm = (alarmGroup != null) ? alarmGroup.Alarms.FirstOrDefault(x => AlarmRecordHelper.GetAlarmVariableName(x) == variableName && string.Equals(x.AlarmType.ToString(), type.FirstOrDefault(), StringComparison.Ordinal)) : null;

            var alarmType = (alarm != null) ? alarm.AlarmType.ToString() : String.Empty;
            target.Add("Level", alarmType);

            target.Add("Expression", alarm != null ? alarm.Id : -1);

            var groupId = (alarm != null) ? alarm.AlarmGroupId : -1;
            target.Add("AlarmGroupId", groupId);
            // When the group is not found, the raw first segment is kept as the group name.
            target.Add("AlarmGroupName", alarmGroup != null ? alarmGroup.Name : groupName);

            var name = variableName + "-" + alarmType;
            target["Name"] = name;

            // Without a matching alarm, the variable name is rebuilt from every segment except
            // group and property, type included. The example above then gives "Tank.Temp.T".
            if (alarm == null)
            {
                var remain = binding.Except(new List<string>() { groupName, property });
                if (remain.Any())
                {
                    variableName = string.Join(".", remain);
                }
            }
            target.Add("VariableName", variableName);

            target["Property"] = new Dictionary<string, object>()
            {
                ["Name"] = property
            };
        }
        #endregion

        #region Validation
        /// <summary>
        /// Runs on a thread-pool task that is not awaited, so callers return before the events are
        /// published. For each of "AlarmCount" and "AlarmGroupCount" whose validation function
        /// exists, an event registers it together with a summary that holds this service under
        /// "Service".
        /// </summary>
        private void UpdateValidationFunctions()
        {
            Task.Run(() =>
            {
                var validationFunction = AlarmServiceValidator.GetValidationFunction("AlarmCount");
                Dictionary<string, object> summary = new Dictionary<string, object>();

                summary.Add("Service", this);
                if (validationFunction != null)
                {
                    EventPublisher.Publish(new ServiceValidationAddedEvent(this, "AlarmCount", validationFunction, new ReadOnlyDictionary<string, object>(summary)));
                }

                var groupCountValidation = AlarmServiceValidator.GetValidationFunction("AlarmGroupCount");
                Dictionary<string, object> groupCountSummary = new Dictionary<string, object>();

                groupCountSummary.Add("Service", this);
                if (groupCountValidation != null)
                {
                    EventPublisher.Publish(new ServiceValidationAddedEvent(this, "AlarmGroupCount", groupCountValidation, new ReadOnlyDictionary<string, object>(groupCountSummary)));
                }
            });
        }

        /// <summary>
        /// Runs the validator, if set, on the given property and value and wraps each error as a
        /// feedback item with the given parameters. An empty list is passed on when there is no
        /// validator, it returns null or it finds no errors.
        /// </summary>
        private void ValidateAlarmGroupCount(string property, object value, params object[] parameter)
        {
            List<IFeedbackItem> feedbackErrors = new List<IFeedbackItem>();
            Validator?.Validate(this, property, value)
                     ?.ForEach(error => { feedbackErrors.Add(CreateFeedbackItem(error, property, parameter)); });

            UpdateValidationError(property, feedbackErrors);
        }
        #endregion
        #region ITargetChanged implementations
        /// <summary>
        /// Revalidates the data location and data storage settings of the alarms and the operation log for the new target.
        /// </summary>
        /// <param name="target">
        /// The new target.
        /// </param>
        public void TargetChanged(ITarget target)
        {
            // The alarm configuration and the operation log are revalidated separately, first
            // their DataLocation and then their export write target. Each export path is built as
            // a dotted two-part name with the invariant culture.
            ValidateSaveInOnTargetchange(allAlarmConfig, "DataLocation", target);
            ValidateSaveInOnTargetchange(this._operationLogGroup, "DataLocation", target);

            ValidateDataStorageOnTargetchange(allAlarmConfig, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}", "ExportData", "WriteDataTo"), target);
            ValidateDataStorageOnTargetchange(this._operationLogGroup, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1}", "ExportData", "WirteDataTo"), target);
        }

        #endregion
    }
}
