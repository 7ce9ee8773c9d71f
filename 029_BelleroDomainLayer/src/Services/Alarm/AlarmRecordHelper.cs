/*
 * Converts alarm data in both directions between flat database-style records (groups, state and
 * type labels, alarm base rows, bool and level alarm rows) and domain objects (IAlarmGroup,
 * IAlarm). On load, CreateAlarms builds the alarms first, and CreateAlarmGroups then builds the
 * groups and hands those alarms to UpdateAlarms. UpdateAlarms attaches each alarm to its group
 * using the group_id in each AlarmRecord. On save, the To*Records methods walk the groups and
 * their alarms and emit one record type each. Several lookups sort a list first and then
 * binary-search it, so the sort key and the search comparison must agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Models.Alarm;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Alarm
{
    /// <summary>
    /// Stateless helpers; every method is static and no state is kept between calls.
    /// </summary>
    public static class AlarmRecordHelper
    {
        /// <summary>
        /// Returns an empty list if any record collection or the alarm collection is null;
        /// alarmFactory is not checked. Each group record yields one group, in input order. The
        /// alarms passed in are then attached to the groups.
        /// </summary>
        public static IEnumerable<IAlarmGroup> CreateAlarmGroups(IEnumerable<AlarmGroupRecord>    groups,
                                                                 IEnumerable<StateLabelRecord>   stateLabelRecords,
                                                                 IEnumerable<TypeLabelRecord>    typeLabelRecords,
                                                                 IEnumerable<AlarmRecord>        alarmRecords,
                                                                 IEnumerable<IAlarm>             alarms,
                                                                 IAlarmFactory                   alarmFactory)
        {
            if (IsNullParameter(groups, stateLabelRecords, typeLabelRecords, alarmRecords, alarms))
                return new List<IAlarmGroup>();

            var alarmGroups = new List<IAlarmGroup>();

            // Grouping by group_id lets each alarm group receive all of its state labels, or all
            // of its type labels, as one IGrouping.
            var stateRecords = stateLabelRecords.GroupBy(x => x.group_id);
            var typeRecords  = typeLabelRecords.GroupBy(x => x.group_id);

            foreach (AlarmGroupRecord record in groups)
            {
                // Picks the grouping whose records carry this group's id, which is in effect the
                // grouping keyed by group_id. With no label rows for the group, FirstOrDefault
                // gives null, and that null is passed to the factory. Example: label rows for
                // groups 1, 1 and 4 form groupings 1 and 4, so group 2 gets null.
                IGrouping<int, StateLabelRecord> stateRecord = stateRecords.FirstOrDefault(x => x.Count(y => y.group_id == record.group_id) > 0);
                IGrouping<int, TypeLabelRecord>  typeRecord  = typeRecords.FirstOrDefault(x => x.Count(y => y.group_id == record.group_id) > 0);

                var group = alarmFactory.CreateAlarmGroup(record.group_id, record.group_name, stateRecord, typeRecord);
                group.Parameter = record.parameter;
                // Only the exact AllAlarm code maps to AllAlarm; any other stored integer, unknown
                // values included, falls back to Alarm.
                if (record.group_type == (int)AlarmGroupType.AllAlarm)
                {
                    group.GroupType = AlarmGroupType.AllAlarm;
                }
                else
                {
                    group.GroupType = AlarmGroupType.Alarm;
                }

                alarmGroups.Add(group);
            }

            // Must run after every group exists, because alarms are matched to groups by ModelId
            // within alarmGroups.
            UpdateAlarms(alarmRecords, alarms, alarmGroups);

            return alarmGroups;
        }

        public static IEnumerable<IAlarm> CreateAlarms(IEnumerable<AlarmRecord>         alarms,
                                                       IEnumerable<BoolAlarmRecord>     boolAlarms,
                                                       IEnumerable<LevelAlarmRecord>    levelAlarms,
                                                       IEnumerable<IVariable>           variables,
                                                       IAlarmFactory                    alarmFactory)
        {
            // Any null input gives an empty result rather than an exception; alarmFactory itself
            // is not checked.
            if (alarms == null || boolAlarms == null || levelAlarms == null || variables == null)
                return new List<IAlarm>();

            // Both lists are sorted here because CreateAlarmsCore locates entries by binary
            // search. Records are searched by alarm_id and variables by Name.
            var alarmRecords = alarms.OrderBy(x => x.alarm_id).ToList();
            // The sort uses the same ordinal comparison as the later name search. A different
            // ordering here would make that search miss variables that do exist.
            var vars         = variables.OrderBy(x => x, new GenericComparer<IVariable>((x, y) => VariableNameCompare(x.Name, y.Name))).ToList();
            return CreateAlarmsCore(alarmRecords, boolAlarms, levelAlarms, vars, alarmFactory);
        }

        /// <summary>
        /// Prefers the "VariableName" entry in the save dictionary of the binding held by the
        /// alarm's "VariableName" property. It falls back to alarm.VariableName when there is no
        /// such property, the value is not a binding, the source is null, or the entry is absent.
        /// </summary>
        public static string GetAlarmVariableName(this IAlarm alarm)
        {
            var property = alarm.Properties?.FirstOrDefault(x => x.Name == "VariableName");
            var binding = property?.Value as IBinding;
            if (binding?.Source != null)
            {
                var saveDictionary = binding.Source.GetSaveDictionary();
                if (saveDictionary != null && saveDictionary.ContainsKey("VariableName"))
                {
                    return saveDictionary["VariableName"].ToString();
                }
            }

            return alarm.VariableName;
        }

        /// <summary>
        /// Returns true only when the "VariableName" property holds a binding whose source is not a
        /// variable binding source with both SourceObject and SourceProperty set. A missing
        /// property or a non-binding value gives false.
        /// </summary>
        public static bool IsUndefinedBinding(IAlarm alarm)
        {
            var property = alarm.Properties?.FirstOrDefault(x => x.Name == "VariableName");
            if (property?.Value is IBinding)
            {
                var binding = property.Value as IBinding;
                if (binding.Source is IVariableBindingSource source)
                {
                    if (source.SourceObject != null && source.SourceProperty != null)
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        public static IEnumerable<AlarmGroupRecord> ToAlarmGroupRecords(IEnumerable<IAlarmGroup> alarmGroups)
        {
            if (alarmGroups == null)
                return new List<AlarmGroupRecord>();

            // Lazy projection; GroupType is written back as its integer code, the same code
            // CreateAlarmGroups reads.
            return alarmGroups.Select(x => new AlarmGroupRecord
            {
                group_id   = x.ModelId,
                group_name = x.Name,
                parameter  = x.Parameter,
                group_type = (int)x.GroupType });
        }

        public static IEnumerable<AlarmRecord> ToAlarmRecords(IEnumerable<IAlarmGroup> alarmGroups, IVariableService variableService)
        {
            if (alarmGroups == null)
                return new List<AlarmRecord>();

            return ToAlarmRecordsCore(alarmGroups, variableService);
        }

        public static IEnumerable<BoolAlarmRecord> ToBoolAlarmRecords(IEnumerable<IAlarmGroup> alarmGroups)
        {
            if (alarmGroups == null)
                return new List<BoolAlarmRecord>();

            return ToBoolAlarmRecordsCore(alarmGroups);
        }

        /// <summary>
        /// Written as an iterator, so unlike its sibling methods the null check and the record
        /// building happen only when the result is enumerated. A null input then yields an empty
        /// sequence.
        /// </summary>
        public static IEnumerable<LevelAlarmRecord> ToLevelAlarmRecords(IEnumerable<IAlarmGroup> alarmGroups)
        {
            if (alarmGroups == null)
                yield break;

            // Flattens every group's alarms and keeps only level alarms. Bool alarms are emitted
            // separately by ToBoolAlarmRecords.
            foreach (ILevelAlarm alarm in alarmGroups.SelectMany(x => x.Alarms).OfType<ILevelAlarm>())
            {
                yield return new LevelAlarmRecord
                {
                    alarm_id = alarm.Id,
                    level    = alarm.Level,
                    deadband = alarm.Deadband
                };
            }
        }

        public static IEnumerable<StateLabelRecord> ToStateLabelRecords(IEnumerable<IAlarmGroup> alarmGroups)
        {
            if (alarmGroups == null)
                return new List<StateLabelRecord>();

            return ToStateLabelRecordsCore(alarmGroups);
        }

        public static IEnumerable<TypeLabelRecord> ToTypeLabelRecords(IEnumerable<IAlarmGroup> alarmGroups)
        {
            if (alarmGroups == null)
                return new List<TypeLabelRecord>();

            return ToTypeLabelRecordsCore(alarmGroups);
        }

        /// <summary>
        /// Lazy; yields all bool alarms first, then all level alarms, each in the order of its
        /// input sequence. A bool or level row whose alarm_id has no base AlarmRecord is skipped
        /// silently. The alarms list must be sorted by alarm_id and vars by ordinal Name, which
        /// CreateAlarms ensures.
        /// </summary>
        private static IEnumerable<IAlarm> CreateAlarmsCore(List<AlarmRecord>       alarms,
                                                            IEnumerable<BoolAlarmRecord> boolAlarms,
                                                            IEnumerable<LevelAlarmRecord> levelAlarms, 
                                                            List<IVariable>             vars,
                                                            IAlarmFactory               alarmFactory)
        {
            foreach (var alarm in boolAlarms)
            {
                // The code treats a negative index as no match, so each hit is the base record for
                // this alarm_id.
                var iRecord = alarms.BinarySearchBy(x => x.alarm_id, alarm.alarm_id, (x, y) => x - y);
                if (iRecord >= 0)
                {
                    var iVar = vars.BinarySearchBy(x => x.Name, alarms[iRecord].variable, VariableNameCompare);
                    var result = alarmFactory.CreateBoolAlarm(alarms[iRecord].alarm_id, alarms[iRecord], alarm);
                    // The record's variable name is copied onto the alarm only when no variable
                    // with that exact ordinal name exists. Otherwise VariableName is left as the
                    // factory set it.
                    if (iVar < 0)
                    {
                        result.VariableName = alarms[iRecord].variable;
                    }
                    // The message comes straight from the stored text and index, with
                    // Bindable.None.
                    result.Message = new AlarmMessage(alarms[iRecord].msg, alarms[iRecord].msg_index, Bindable.None);
                    yield return result;
                }
            }

            // Same steps as the bool loop above, but uses the level factory method with the level
            // row.
            foreach (var alarm in levelAlarms)
            {
                var iRecord = alarms.BinarySearchBy(x => x.alarm_id, alarm.alarm_id, (x, y) => x - y);
                if (iRecord >= 0)
                {
                    var iVar = vars.BinarySearchBy(x => x.Name, alarms[iRecord].variable, VariableNameCompare);
                    var result = alarmFactory.CreateLevelAlarm(alarms[iRecord].alarm_id, alarms[iRecord], alarm);
                    if (iVar < 0)
                    {
                        result.VariableName = alarms[iRecord].variable;
                    }
                    result.Message = new AlarmMessage(alarms[iRecord].msg, alarms[iRecord].msg_index, Bindable.None);
                    yield return result;
                }
            }
        }

        /// <summary>
        /// Splits a message property into a numeric index and a text. For a binding, the index is
        /// parsed from the source's SourceValue "Expression" entry, and the text is the binding's
        /// Data as a string. Example: "Expression" holding "3" gives index 3. A null source or
        /// unparsable text gives index 0, not null. For any other value, the index is null, and the
        /// text is the StringValue's Value, or null when the value is not a StringValue.
        /// </summary>
        private static void GetAlarmMessageInfo(IProperty alarmMessage, out int? messageIndex, out string message)
        {
            if (alarmMessage.Value is IBinding)
            {
                int value = 0;
                var source = (alarmMessage.Value as IBinding).Source;
                int.TryParse(source == null ? null : source.SourceValue["Expression"].ToString(), out value);
                messageIndex = value;
                message = (alarmMessage.Value as IBinding)?.Data?.ToString();
            }
            else
            {
                messageIndex = null;
                message = (alarmMessage.Value as StringValue)?.Value;
            }
        }

        private static bool IsNullParameter(IEnumerable<AlarmGroupRecord> groups,
                                            IEnumerable<StateLabelRecord> stateLabelRecords,
                                            IEnumerable<TypeLabelRecord>  typeLabelRecords, 
                                            IEnumerable<AlarmRecord>      alarmRecords,
                                            IEnumerable<IAlarm>           alarms)
        {
            return groups           == null ||
                   stateLabelRecords == null ||
                   typeLabelRecords  == null ||
                   alarmRecords      == null ||
                   alarms            == null;
        }

        /// <summary>
        /// Lazy; emits one record per alarm, group by group, carrying the group's ModelId as
        /// group_id.
        /// </summary>
        private static IEnumerable<AlarmRecord> ToAlarmRecordsCore(IEnumerable<IAlarmGroup> alarmGroups, IVariableService variableService)
        {
            foreach (IAlarmGroup group in alarmGroups)
            {
                foreach (IAlarm alarm in group.Alarms)
                {
                    var name   = alarm.GetAlarmVariableName();
                    // When the variable is found, its own Name and Id replace the resolved name.
                    // Otherwise the name is kept as text and variable_id is -1.
                    var value  = variableService.FindByName(name);
                    int varId  = -1;
                    if (value != null)
                    {
                        name  = value.Name;
                        varId = value.Id;
                    }

                    // equ_name is the variable's Source only when the variable exists and has a
                    // non-null Properties collection; in every other case it is an empty string.
                    var source = (value?.Properties == null) ? string.Empty : value.Source;

                    var messageProperty      = alarm.Properties?.FirstOrDefault(x => x.Name == "Message");
                    // Without a "Message" property the record gets a null index and an empty
                    // message.
                    int? messageIndex        = null;
                    string message           = string.Empty;
                    if (messageProperty != null)
                    {
                        GetAlarmMessageInfo(messageProperty, out messageIndex, out message);
                    }

                    yield return new AlarmRecord
                    {
                        alarm_id    = alarm.Id,
                        group_id    = group.ModelId,
                        type_id     = (int)alarm.AlarmType,
                        variable    = name,
                        variable_id = varId,
                        equ_name    = source,
                        msg         = message,
                        msg_index   = messageIndex,
                        severity    = alarm.Severity,
                        parameter   = alarm.Parameter
                    };
                }
            }
        }

        private static IEnumerable<BoolAlarmRecord> ToBoolAlarmRecordsCore(IEnumerable<IAlarmGroup> alarmGroups)
        {
            // Only IBoolAlarm instances are emitted; IsOnTrigger is stored as 1 for true and 0 for
            // false.
            foreach (IBoolAlarm alarm in alarmGroups.SelectMany(x => x.Alarms).OfType<IBoolAlarm>())
            {
                yield return new BoolAlarmRecord
                {
                    alarm_id  = alarm.Id,
                    condition = alarm.IsOnTrigger ? 1 : 0
                };
            }
        }

        private static IEnumerable<StateLabelRecord> ToStateLabelRecordsCore(IEnumerable<IAlarmGroup> alarmGroups)
        {
            //각 알람그룹에 대하여 상태에 따르는 레이블을 만든다.
            foreach (IAlarmGroup item in alarmGroups)
            {
                // Tries every AlarmState value, but a record is emitted only when the group has a
                // property named after that state. A group with no such properties contributes no
                // rows.
                foreach (var state in Enum.GetValues(typeof(AlarmState)).OfType<AlarmState>())
                {
                    var messageProperty = item.Properties?.FirstOrDefault(x => x.Name == state.ToPropertyName());
                    int? messageIndex = null;
                    string message = string.Empty;

                    if (messageProperty != null)
                    {
                        GetAlarmMessageInfo(messageProperty, out messageIndex, out message);

                        yield return new StateLabelRecord
                        {
                            group_id          = item.ModelId,
                            state_id          = (int)state,
                            state_label       = message,
                            state_label_index = messageIndex
                        };
                    }
                }
            }
        }

        private static IEnumerable<TypeLabelRecord> ToTypeLabelRecordsCore(IEnumerable<IAlarmGroup> alarmGroups)
        {
            foreach (IAlarmGroup item in alarmGroups)
            {
                foreach (var t in Enum.GetValues(typeof(AlarmType)).OfType<AlarmType>())
                {
                    // As with state labels, only alarm types that have a matching property on the
                    // group produce a record.
                    var messageProperty = item.Properties?.FirstOrDefault(x => x.Name == t.ToPropertyName());

                    if (messageProperty != null)
                    {
                        GetAlarmMessageInfo(messageProperty, out var messageIndex, out var message);

                        yield return new TypeLabelRecord
                        {
                            group_id         = item.ModelId,
                            type_id          = (int)t,
                            type_label       = message,
                            type_label_index = messageIndex
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Sorting by Id is required for the binary search below. Records are processed per
        /// group_id, and records whose group_id matches no group are ignored.
        /// </summary>
        private static void UpdateAlarms(IEnumerable<AlarmRecord> alarmRecords, IEnumerable<IAlarm> alarms, IEnumerable<IAlarmGroup> alarmGroups)
        {
            List<IAlarm> slmList = alarms.OrderBy(x => x.Id).ToList();
            foreach (var records in alarmRecords.GroupBy(x => x.group_id))
            {
                // Every grouping from GroupBy holds at least one record, so First() always has an
                // element to read the shared group_id from.
                var slt = alarmGroups.FirstOrDefault(x => x.ModelId == records.First().group_id);
                if (slt != null)
                {
                    foreach (var condition in records)
                    {
                        // Records whose alarm_id matches no alarm are skipped. A matched alarm
                        // gets the group's ModelId as AlarmGroupId before it is added to the
                        // group.
                        var iAlarm = slmList.BinarySearchBy(x => x.Id, condition.alarm_id, (x, y) => x - y);
                        if (iAlarm >= 0)
                        {
                            IAlarm alarm = slmList[iAlarm];
                            if (alarm != null)
                            {
                                alarm.AlarmGroupId = slt.ModelId;
                                slt.AddAlarm(alarm);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ordinal comparison is case-sensitive and culture-independent. For example, "Abc" sorts
        /// before "abc" because 'A' (65) is less than 'a' (97). Sorting and searching variables
        /// both use it so that their orders match.
        /// </summary>
        private static int VariableNameCompare(string x, string y)
        {
            return string.Compare(x, y, StringComparison.Ordinal);
        }
    }
}
