/*
 * Answers alarm queries, builds binding dictionaries for "@AllAlarm." expressions, imports alarm
 * settings from variable import rows and runs the service's part of the project lifecycle. Shared
 * state ties these together: allAlarmConfig, _operationLogGroup and alarmGroups are filled while a
 * project is created or its variables are loaded, read by the query methods, and unsubscribed,
 * disposed and cleared when the project closes. During import, ImportVariableAlarmData sends BOOL
 * variables that have a threshold group column to onAlarmGroupBoolVariableAdded and every other
 * row to CreateAlramFromImportData, and ImportCompleted then publishes a refresh event.
 * OnVariablesLoaded must run before the groups exist, so queries made earlier see no groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Alarm
{
    internal sealed partial class AlarmService : CoreServiceBase, IAlarmService
    {
        public IEnumerable<string> GetAllAlarmVariableNames()
        {
            // Returns null, not an empty sequence, when AlarmGroups is null; otherwise yields one
            // name from AlarmRecordHelper for each alarm whose VariableName is non-empty.
            return AlarmGroups?.SelectMany(x => x.Alarms)?.Where(alarm => !string.IsNullOrEmpty(alarm.VariableName))?.Select(x => AlarmRecordHelper.GetAlarmVariableName(x));
        }

        public IDictionary<string, object> GetBindingDictionary(string expression)
        {
            // The prefix is removed without regard to case, so "@allalarm.G1.Tank.Level.Hi.Name"
            // becomes "G1.Tank.Level.Hi.Name", which splits into five segments.
            expression = expression.RemoveIfStartsWith("@AllAlarm.", StringComparison.OrdinalIgnoreCase);
            string[] expNameList = expression.Split('.');
            var dict = new Dictionary<string, object>
            {
                { BindingKey.Type, BindingKey.TypeValue },
                { BindingKey.BindingType, BindingType.Alarm },
                { BindingKey.Source, GraphicObjectBindingHelper.DictionaryFromStringList(expNameList.ToList()) }
            };
            // The name read here is the group part of the expression that selects one of three
            // branches: plain alarm, operation log, or a group or record.
            var source = dict[BindingKey.Source] as Dictionary<string, object>;
            if (source != null)
            {
                string alarmName = source[BindingKey.Name].ToString();

                // This comparison is case-sensitive, while the operation log name match below
                // ignores case.
                if (alarmName.Equals("Alarm"))
                {
                    dict[BindingKey.AlarmBindObjectType] = AlarmBindObjectType.Alarm.ToString();
                }
                else if (OperationLogGroup.Name.Equals(alarmName, StringComparison.OrdinalIgnoreCase))
                {
                    source[BindingKey.Expression] = OperationLogGroup.GroupId;
                    dict[BindingKey.AlarmBindObjectType] = AlarmBindObjectType.OperationLog.ToString();
                }
                else
                {
                    IAlarmGroup alarmGroup = FindGroupByName(alarmName);
                    // Everything after the first dot; with no dot IndexOf gives -1, so Remove(0,
                    // 0) leaves the whole expression.
                    string recordName = expression.Remove(0, expression.IndexOf(".", StringComparison.CurrentCulture) + 1);
                    // && binds tighter than ||, so this is an Alarm binding when the group exists
                    // and has a property named recordName, or when no group matches and there are
                    // exactly two segments, as in "Unknown.Foo".
                    if (alarmGroup != null && alarmGroup.Properties.Any(x => x.Name == recordName) || alarmGroup == null && expNameList.Count() == 2)
                    {
                        // -1 marks a group that could not be found.
                        source[BindingKey.Expression] = alarmGroup?.ModelId ?? -1;
                        dict[BindingKey.AlarmBindObjectType] = AlarmBindObjectType.Alarm.ToString();
                    }
                    else
                    {
                        dict[BindingKey.AlarmBindObjectType] = AlarmBindObjectType.AlarmRecord.ToString();

                        // Trace "G1.Tank.Level.Hi.Name": groupName is "Name"; removing "G1" and
                        // trimming dots leaves "Tank.Level.Hi.Name", then "Tank.Level.Hi";
                        // alarmType is "Hi" and variableName is "Tank.Level", so dotted variable
                        // names stay whole.
                        if (expNameList.Count() > 3)
                        {
                            string groupName = expNameList.Last();
                            string remainder = expression;
                            remainder = remainder.RemoveIfStartsWith(alarmName, StringComparison.OrdinalIgnoreCase);
                            remainder = remainder.TrimStart('.');
                            remainder = remainder.RemoveIfEndsWith(groupName, StringComparison.OrdinalIgnoreCase);
                            remainder = remainder.TrimEnd('.');
                            string alarmType = remainder.Substring(remainder.LastIndexOf('.') + 1);
                            remainder = remainder.RemoveIfEndsWith(alarmType, StringComparison.OrdinalIgnoreCase);
                            remainder = remainder.TrimEnd('.');
                            string variableName = remainder;
                            // Matches the variable name after its value suffix is trimmed, and the
                            // alarm type as text. The result is null when the group is missing or
                            // nothing matches, and it is passed on in either case.
                            IAlarm alarm = alarmGroup?.Alarms.FirstOrDefault(x => x.VariableName.TrimValueSuffix() == variableName && x.AlarmType.ToString() == alarmType);

                            UpdateAlarmRecordDictionary(source, alarm, groupName, alarmName, variableName, alarmType);
                        }
                        else
                        {
                            // Three or fewer segments give a record binding with placeholder
                            // values. Dictionary.Add throws if DictionaryFromStringList already
                            // put any of these keys into source.
                            source.Add(BindingKey.AlarmGroupName, alarmName);
                            source.Add(BindingKey.AlarmType, string.Empty);
                            source.Add(BindingKey.VariableName, string.Empty);
                            source.Add(BindingKey.AlarmGroupId, -1);
                            source.Add(BindingKey.Expression, -1);
                        }
                    }
                }
            }

            // Callers receive Source → {Type, BindingType, AlarmBindObjectType, Source → segment
            // dictionary}, one level deeper than dict.
            return new Dictionary<string, object>
            {
                { BindingKey.Source, dict }
            };
        }

        /// <summary>
        /// The checks run in order and the first match wins; any string that matches none of them
        /// is treated as an alarm record binding.
        /// </summary>
        public string GetBindingTypeByString(string bindingValue)
        {
            if (IsAlarmBindingString(bindingValue))
            {
                return AlarmBindObjectType.Alarm.ToString();
            }

            if (IsAlarmGroupPropertyBinding(bindingValue))
            {
                return AlarmBindObjectType.Alarm.ToString();
            }

            if (IsOperationLogBinding(bindingValue))
            {
                return AlarmBindObjectType.OperationLog.ToString();
            }

            if (IsAlarmGroupObjectBinding(bindingValue))
            {
                return AlarmBindObjectType.AlarmGroupObjects.ToString();
            }

            return AlarmBindObjectType.AlarmRecord.ToString();
        }

        public Dictionary<string, Dictionary<string, List<IAlarm>>> GetCachedAlarmDictionary()
        {
            // Hands out the service's own cache instance, so changes made by callers change the
            // cache itself.
            return _alarmCache;
        }

        public IDictionary<string, object> GetDBDataLocationValues()
        {
            var res = new Dictionary<string, object>();
            // Before any all-alarm configuration exists the result is empty; otherwise it holds
            // the keys "DataLocation" and "EncryptDatabase".
            if (allAlarmConfig != null)
            {
                res.Add("DataLocation", allAlarmConfig.DataLocation);
                res.Add("EncryptDatabase", allAlarmConfig.Encryption);
            }

            return res;
        }

        public ISearchResult GetItem(IEnumerable<string> tokens, string searchString, int count)
        {
            var filters = new List<IFilterItem>();
            // Group, alarm and operation log filters are passed to ExecuteFilter in this order.
            filters.Add(CreateAlarmGroupFilterHierarchy());
            filters.Add(CreateAlarmFilterHierarchy());
            filters.Add(CreateOperationLogFilter());
            return ExecuteFilter(tokens, searchString, count, filters);
        }

        public int GetMaximumAlarmCount()
        {
            return maxAlarmRecord;
        }

        public int GetMaximumAlarmGroupCount()
        {
            return maxAlarmGroup;
        }

        public IDictionary<string, object> GetOperationLogDataLocationValues()
        {
            var res = new Dictionary<string, object>();
            if (_operationLogGroup != null)
            {
                res.Add("DataLocation", _operationLogGroup.DataLocation);
                res.Add("EncryptDatabase", _operationLogGroup.Encryption);
            }

            return res;
        }

        public IAllAlarm GetOrCreateAllAlarm()
        {
            // The configuration is created once, on first request. The method returns null while
            // no group ID is free, and the handler is attached only when creation succeeds.
            if (allAlarmConfig == null)
            {
                var nextID = GetNextAvailableGroupID();
                if (!nextID.HasValue) return null;

                // Turns the nullable ID into a plain int through its invariant text form.
                var nextIDValue = int.Parse(nextID.ToString(), CultureInfo.InvariantCulture);

                allAlarmConfig = _alarmDbConnector.CreateAllAlarm(nextIDValue, "AllAlarm");
                if (allAlarmConfig != null)
                {
                    allAlarmConfig.PropertyChanged += AllAlarmConfig_PropertyChanged;
                }
            }

            return allAlarmConfig;
        }
        public string GetSuggestedName(string suggestedName, CopyModelType copyModelType)
        {
            // Returns an empty string whatever arguments are given.
            return String.Empty;
        }

        public void ImportCompleted()
        {
            // A null payload is sent once, after the import, rather than once per row.
            EventPublisher.Publish(new AlarmsUniverseRefreshEvent(null));
        }

        public bool ImportVariableAlarmData(
            List<ImportRow> importedData,
            bool isReplace, IVariableService service,
            Dictionary<string, int> mapping)
        {
            const string TrueStr = "true";
            const string HasAlarm = nameof(HasAlarm);
            // The HasAlarm cell is compared ordinally with "TRUE", so cells reading "true" or
            // "True" are skipped.
            var TrueStrValue = TrueStr.ToUpper(CultureInfo.InvariantCulture);

            int alarmIndex = -1;
            // Without a HasAlarm column nothing is imported and the method returns false.
            if (!mapping.TryGetValue(HasAlarm, out alarmIndex))
            {
                return false;
            }

            const string AlarmGroupId = nameof(AlarmGroupId);

            int alarmGroupIdIndex = -1;
            if (mapping.TryGetValue(AlarmGroupId, out alarmGroupIdIndex))
            {
                // When a group ID column is mapped, rows whose cell is missing or empty are
                // dropped and the rest are sorted in ascending numeric order, so cells "10", "2"
                // are processed as 2 then 10. A non-numeric cell makes int.Parse throw.
                importedData = importedData
                    .Where(v => v.RowValues.Count() > alarmGroupIdIndex && !string.IsNullOrEmpty(v.RowValues[alarmGroupIdIndex]))
                    .OrderBy(v1 => int.Parse(v1.RowValues[alarmGroupIdIndex], CultureInfo.InvariantCulture)).ToList();
            }

            bool hasRecord = false;
            var alarmGroupList = new List<IAlarmGroup>();

            foreach (ImportRow item in importedData)
            {
                // Only variable and variable-block rows can carry alarms.
                if (item.RowType != RowType.VariableBlock.ToString() &&
                    item.RowType != RowType.Variable.ToString())
                {
                    continue;
                }

                // Assumes every remaining row has a cell at the HasAlarm index.
                var alarm = item.RowValues[alarmIndex];
                if (alarm != TrueStrValue)
                {
                    continue;
                }

                string variableName = GetVariableName(item, mapping);
                IVariable var = service.GetVariableByName(variableName);

                // Names the variable service does not know are skipped and do not count as
                // records.
                if (var == null)
                    continue;

                var thresholdAlarmGroup = -1;
                // Set as soon as any row passes the filters, even if creating its alarm later
                // produces nothing.
                hasRecord = true;

                //this is a variable in bool alarm group
                if (var.DataType == "BOOL" && mapping.TryGetValue("ThresholdAlarmGroup", out thresholdAlarmGroup))
                {
                    // TryGetValue has put the column index into thresholdAlarmGroup, and that
                    // column holds the target group name.
                    AddAlarmGroupList(item.RowValues[thresholdAlarmGroup], alarmGroupList);

                    IBoolAlarm boolAlarm = SetBoolAlarmModel(item, mapping);
                    if (boolAlarm != null)
                    {
                        // The bool path runs only when SetBoolAlarmModel returns a model.
                        onAlarmGroupBoolVariableAdded(item, isReplace, service, item.RowValues[thresholdAlarmGroup], boolAlarm, mapping, AddedAlarmType.ImportedAlarms);
                    }
                }
                else
                {
                    // Non-BOOL variables, and BOOL variables when no ThresholdAlarmGroup column is
                    // mapped, take this path.
                    CreateAlramFromImportData(isReplace, service, mapping, alarmGroupList, item, AddedAlarmType.ImportedAlarms);
                }

            }

            // True means at least one row named a known variable with HasAlarm set to "TRUE".
            return hasRecord;
        }

        public bool IsInvalidError(AlarmFeedbackItem item)
        {
            string propertyName = item.PropertyName;

            // Only an invalid-format error on a Level property that still holds its default value
            // is handled; it is re-added to the alarm as a warning with an empty argument.
            if (propertyName == "Level")
            {
                IAlarm alarm = FindById(item.AlarmID);
                IProperty property = alarm?.Properties.Where(x => x.Name == "Level").FirstOrDefault();

                if (property != null && property.IsDefault)
                {
                    if (item.Identifier?.ErrorMessageKey == "ERROR_MESSAGE_INVALID_FORMAT")
                    {
                        List<AlarmFeedbackItem> recordFeedbackItems = new List<AlarmFeedbackItem>();
                        var feedback = new AlarmFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, item.Identifier?.ErrorMessageKey, new object[] { string.Empty }),
                                                             item.AlarmID,
                                                             item.AlarmGroupID,
                                                             item.AlarmType,
                                                             item.PropertyName);

                        recordFeedbackItems.Add(feedback);

                        (alarm as IValidate)?.AddError(property.Name, recordFeedbackItems);
                        // True tells the caller the error has been downgraded; every other case
                        // returns false.
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsOperationLogEnabled()
        {
            // Unboxes the group's "Operation Log;Enabled" value, so a null value or a value that
            // is not a bool throws.
            return (bool)OperationLogGroup["Operation Log;Enabled"];
        }

        public void onAlarmGroupBoolVariableAdded(ImportRow item, bool isReplace, IVariableService service, string alarmGroupName, IBoolAlarm boolAlarm, Dictionary<string, int> mapping, AddedAlarmType addedAlarmType)
        {
            string variableName = GetVariableName(item, mapping);
            IVariable variable = service.QueryProvider.FindByName(variableName);

            // Append mode adds a new record to the group with an exact name match and an empty
            // message, copying type, trigger, parameter and severity from the parsed model. If no
            // group matches, null is passed to CreateBoolAlarm.
            if (!isReplace)
            {
                var alarmRecord = CreateBoolAlarm(AlarmGroups.Where(a => a.Name == alarmGroupName).FirstOrDefault(), addedAlarmType);
                alarmRecord.Message = CreateAlarmMessage(string.Empty);
                alarmRecord.AlarmType = boolAlarm.AlarmType;
                alarmRecord.IsOnTrigger = boolAlarm.IsOnTrigger;
                alarmRecord.Parameter = boolAlarm.Parameter;
                alarmRecord.Severity = boolAlarm.Severity;

                if (variable != null)
                {
                    IBinding varBinding = BindingHelper.CreateVariableBindingData(
                                                variable.FullName,
                                                variable.Id,
                                                _targetService.BindingService,
                                                BindingMode.TwoWay);
                    // A two-way binding on the variable's full name and ID becomes the record's
                    // VariableName property.
                    alarmRecord.Properties["VariableName"] = varBinding;
                }
            }
            else
            {
                // Replace mode first removes any existing record of the same variable from the
                // named group. When variable is null, the comparison is made against null.
                IAlarmGroup alarmGroup = AlarmGroups.Where(a => a.Name == alarmGroupName).FirstOrDefault();
                if (alarmGroup != null)
                {
                    var existRecord = alarmGroup.Alarms.Where(a => a.VariableName.TrimValueSuffix() == variable?.FullName);
                    if (existRecord.Any())
                    {
                        var pairs = new Dictionary<int, int>();
                        // Only the first match is removed, keyed by record ID and holding its
                        // group ID.
                        pairs.Add(existRecord.FirstOrDefault().Id, existRecord.FirstOrDefault().AlarmGroupId);

                        Remove(pairs);
                    }
                }

                var alarmRecord = CreateBoolAlarm(AlarmGroups.Where(a => a.Name == alarmGroupName).FirstOrDefault(), addedAlarmType);
                // Only replace mode takes a message from the import, and only when the parsed
                // model has one and a ThresholdMessageMode column is mapped.
                if (boolAlarm.Message != null && mapping.ContainsKey("ThresholdMessageMode"))
                {
                    var mode = item.RowValues[mapping["ThresholdMessageMode"]];
                    SetAlarmMessage(alarmRecord, mode, boolAlarm.Message.Message);
                }
                else
                {
                    alarmRecord.Message = CreateAlarmMessage(string.Empty);
                }

                alarmRecord.AlarmType = boolAlarm.AlarmType;
                alarmRecord.IsOnTrigger = boolAlarm.IsOnTrigger;
                alarmRecord.Parameter = boolAlarm.Parameter;
                alarmRecord.Severity = boolAlarm.Severity;

                if (variable != null)
                {
                    IBinding varBinding = BindingHelper.CreateVariableBindingData(
                                                variable.FullName,
                                                variable.Id,
                                                _targetService.BindingService,
                                                BindingMode.TwoWay);
                    alarmRecord.Properties["VariableName"] = varBinding;
                }
            }
        }

        public override void OnClosingProject()
        {
            // Handlers are detached before Dispose, and the fields are nulled so that
            // GetOrCreateAllAlarm and OnVariablesLoaded build fresh objects for the next project.
            ClearAlarmGroup();

            if (_operationLogGroup != null)
            {
                _operationLogGroup.PropertyChanged -= OnGroupPropertyChanged;
                _operationLogGroup?.Dispose();
                _operationLogGroup = null;
            }

            if (allAlarmConfig != null)
            {
                allAlarmConfig.PropertyChanged -= AllAlarmConfig_PropertyChanged;
                allAlarmConfig?.Dispose();
                allAlarmConfig = null;
            }

            // Each project starts counting fixed IDs at 1 again.
            fixedID = 1; //New project, new fixed id.

            IsDirty = false;

            // The base call comes last, after all alarm state is cleared.
            base.OnClosingProject();
        }

        public override void OnProjectCreating(string path)
        {
            // Create runs even for an empty path; loading the configuration and the system error
            // group happens only when a path is given.
            _alarmDbConnector.Create(path);

            if (!string.IsNullOrEmpty(path))
            {
                var nextID = GetNextAvailableGroupID();
                if (nextID.HasValue)
                {
                    var nextIDValue = int.Parse(nextID.ToString(), CultureInfo.InvariantCulture);

                    allAlarmConfig = _alarmDbConnector.LoadAllAlarm(path, nextIDValue);
                    if (allAlarmConfig != null)
                    {
                        // Detaching before attaching leaves a single subscription, even if this
                        // instance was already subscribed.
                        allAlarmConfig.PropertyChanged -= AllAlarmConfig_PropertyChanged;
                        allAlarmConfig.PropertyChanged += AllAlarmConfig_PropertyChanged;
                    }
                }
                systemErrorGroup = CreateSystemErrorGroup();

                if (AppEnvironmentService != null && systemErrorGroup != null)
                {
                    // The enabled flag comes from the application's project cache path, not from
                    // path.
                    systemErrorGroup.Enable = _alarmDbConnector.LoadSystemErrorGroup(AppEnvironmentService.CurrentProjectCachePath);
                }
            }

            foreach (var group in AlarmGroups)
            {
                // Announces each group with an empty record list, then each of its records with a
                // null old name, so binding listeners learn every existing name.
                EventPublisher?.Publish(new AlarmGroupModifiedBindingEvent(new AlarmGroupInfo()
                {
                    AlarmGroupId = group.ModelId,
                    AlarmGroupName = group.Name,
                    AlarmRecordCollection = new List<AlarmRecordInfo>()
                }));

                foreach (var record in group.Alarms)
                {
                    EventPublisher?.Publish(new AlarmRecordModifiedBindingEvent(
                        record.AlarmGroupId,
                        group.Name,
                        record.Id,
                        AlarmRecordHelper.GetAlarmVariableName(record),
                        record.AlarmType.ToString(),
                        oldName: null));
                }
            }

            // Cleared after the announcements so the project starts unmodified.
            IsModified = false;

            base.OnProjectCreating(path);
        }

        /// <summary>
        /// Rebuilding forces a save; a normal save runs Save before the base handler.
        /// </summary>
        public override void OnRebuildingAllProject() { ForceSave(); }
        public override void OnSavingProject()
        {
            Save();
            base.OnSavingProject();
        }

        public void OnVariablesLoaded(string path, IEnumerable<IVariable> variables)
        {
            // The operation log group is created once and reused across loads; only its contents
            // are reloaded from path.
            if (_operationLogGroup == null)
            {
                _operationLogGroup = CreateOperationLogGroup();
            }

            _alarmDbConnector.LoadOperationLog(path, _operationLogGroup);

            // Operation log bindings are resolved before the alarm groups are loaded.
            GetBindingSource(OperationLogGroup);

            // Replaces the whole group list with what the connector loads from path.
            alarmGroups = _alarmDbConnector.Load(path).ToList();
            foreach (IAlarmGroup group in alarmGroups)
            {
                // Each loaded group publishes its current validation errors, or an empty set,
                // before its change handler is attached and its binding source is resolved.
                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((group as IValidate).GetErrorsOrEmpty()));
                group.PropertyChanged += OnGroupPropertyChanged;

                GetBindingSource(group);
            }

            // Loading counts as unmodified.
            IsModified = false;
        }
    }
}
