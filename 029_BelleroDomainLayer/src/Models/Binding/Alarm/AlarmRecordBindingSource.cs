/*
 * Binds a target property to one alarm inside an alarm group, and to a property of that alarm. The
 * reference is kept in SourceValue as "Expression" (the alarm id), "AlarmGroupId",
 * "AlarmGroupName", "VariableName", "Level" and "Property". An id of -1 means that item is
 * resolved from the stored names instead. SynchronizeSourceObject finds the group through
 * GetAlarmGroupInfo and then the alarm within that group. Synchronize follows this with the
 * property lookup and the undefined check. GetSaveDictionary turns ids into names for saving, and
 * Clone builds from that form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Binding.Alarm
{
    [Serializable]
    internal sealed class AlarmRecordBindingSource : AlarmBindingSource, IAlarmRecordBindingSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmRecordBindingSource"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="alarmType">Type of the alarm.</param>
        public AlarmRecordBindingSource(IDictionary<string, object> data, AlarmBindObjectType alarmType)
            : base(alarmType)
        {
            // A null definition becomes an empty dictionary, which SynchronizeSourceObject skips
            // because it only acts on a non-empty SourceValue.
            SetSourceValue(data ?? new Dictionary<string, object>(), false);
        }

        /// <summary>
        /// Gets name of alarm binding source.
        /// </summary>
        public override string ElementName
        {
            get
            {
                // Resolved form is "Group.Variable.AlarmType.Property". The group name comes from
                // a live lookup and falls back to the stored AlarmGroupName.
                if (SourceObject is IAlarm alarmObject && SourceProperty != null)
                {
                    var variableName = AlarmRecordHelper.GetAlarmVariableName(alarmObject);
                    var alarmGroup = this.GetAlarmGroupInfo(alarmObject.AlarmGroupId);
                    var groupName = alarmGroup != null ? alarmGroup.Name : this.SourceValue["AlarmGroupName"];
                    return FormattableString.Invariant($"{groupName}.{variableName}.{alarmObject.AlarmType}.{SourceProperty.FullNameOf()}");
                }

                // Each non-blank stored part gets a trailing dot from GetValueFromSource, and
                // TrimEnd drops the last one. For example, group "G", variable "V", level "High"
                // and no property give "[undefined]G.V.High".
                var propertyName = string.Empty;
                if (SourceValue.ContainsKey("Property") && SourceValue["Property"] is Dictionary<string, object> sourceProperty)
                {
                    propertyName = sourceProperty["Name"].ToString();
                }

                // ReSharper disable once UseFormatSpecifierInFormatString
                return $"[undefined]{this.GetValueFromSource("AlarmGroupName")}{this.GetValueFromSource("VariableName")}{this.GetValueFromSource("Level")}{propertyName}".TrimEnd('.');
            }
        }

        /// <inheritdoc/>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            var dict = this.SourceValue.ToDictionary();
            // Conversion needs both keys and a group id other than -1, and the alarm id is
            // converted only inside this branch. For example, AlarmGroupId 3 and Expression 12
            // store group 3's name, then alarm 12's variable name and level, and set both ids to
            // -1.
            if (this.SourceValue.ContainsKey("Expression") && this.SourceValue.ContainsKey("AlarmGroupId")
                && int.TryParse(this.SourceValue["AlarmGroupId"].ToString(), out int groupId)
                && groupId != -1)
            {
                var groupInfo = BindingSource.TargetService.AlarmService.FindGroupById(groupId);
                if (groupInfo != null)
                {
                    // A group that isn't found leaves the stored name unchanged, while the id
                    // below is still set to -1.
                    dict["AlarmGroupName"] = groupInfo.Name;
                }

                dict["AlarmGroupId"] = -1;
                if (int.TryParse(this.SourceValue["Expression"].ToString(), out int expression)
                    && expression != -1)
                {
                    var alarmRecord = BindingSource.TargetService.AlarmService.FindById(expression);
                    if (alarmRecord != null)
                    {
                        dict["VariableName"] = AlarmRecordHelper.GetAlarmVariableName(alarmRecord);
                        dict["Level"] = alarmRecord.AlarmType.ToString();
                    }

                    dict["Expression"] = -1;
                }
            }

            // An existing type entry is kept as it is.
            if (!dict.ContainsKey("AlarmBindObjectType"))
            {
                dict.Add("AlarmBindObjectType", AlarmBindObjectType.AlarmRecord.ToString());
            }

            return dict;
        }

        /// <inheritdoc />
        public override void Synchronize()
        {
            // The alarm must be resolved before the property, because GetSourceProperty reads
            // SourceObject.
            this.SynchronizeSourceObject();
            this.SourceProperty = BindingHelper.GetSourceProperty(this.SourceValue, this.SourceObject, this.SourceProperty);
            this.UndefinedValidation(this.SourceObject, this.SourceProperty);
        }

        /// <summary>
        /// Synchronize source object.
        /// </summary>
        /// <returns>Synchronized source object.</returns>
        public IPropertyObject SynchronizeSourceObject()
        {
            var expression = 0;
            var groupId = 0;
            IAlarm alarm = null;
            IAlarmGroup alarmGroup = null;

            if (this.SourceValue != null && this.SourceValue.Count > 0)
            {
                // If either key is missing, both values stay 0, so the lookups below run by id 0.
                if (this.SourceValue.ContainsKey("Expression") && this.SourceValue.ContainsKey("AlarmGroupId"))
                {
                    int.TryParse(this.SourceValue["Expression"].ToString(), out expression);
                    int.TryParse(this.SourceValue["AlarmGroupId"].ToString(), out groupId);
                }

                // The alarm is searched only inside the resolved group, so a missing group also
                // leaves the alarm null.
                alarmGroup = this.GetAlarmGroupInfo(groupId);
                if (expression == -1)
                {
                    // Level may be stored as a name or as a number. A numeric level is converted
                    // through AlarmType so it compares with x.AlarmType.ToString().
                    var alarmLevel = this.SourceValue["Level"].ToString();
                    if (int.TryParse(this.SourceValue["Level"].ToString(), out int level))
                    {
                        Enum.TryParse(level.ToString(CultureInfo.InvariantCulture), out AlarmType alarmType);
                        alarmLevel = alarmType.ToString();
                    }

                    alarm = alarmGroup?.Alarms.FirstOrDefault(x => AlarmRecordHelper.GetAlarmVariableName(x) == this.SourceValue["VariableName"].ToString()
                        && x.AlarmType.ToString() == alarmLevel);
                    // The found Id and AlarmGroupId are written back, so the next synchronization
                    // takes the id path.
                    if (alarm != null)
                    {
                        var sourceContents = this.SourceValue.ToDictionary();
                        sourceContents["Expression"] = alarm.Id;
                        sourceContents["AlarmGroupId"] = alarm.AlarmGroupId;
                        this.SetSourceValue(sourceContents);
                    }
                }
                else
                {
                    alarm = alarmGroup?.Alarms.FirstOrDefault(x => x.Id == expression);
                }

                // An alarm with an empty variable name counts as unresolved. SourceProperty is
                // left for Synchronize to recompute.
                if (alarm == null || AlarmRecordHelper.GetAlarmVariableName(alarm) == string.Empty)
                {
                    this.SourceObject = null;
                }
                else
                {
                    this.SourceObject = alarm;
                }
            }

            return this.SourceObject;
        }

        /// <summary>
        /// Synchronize source property.
        /// </summary>
        public void SynchronizeSourceProperty()
        {
            // The property is looked up from the stored property data. With no SourceObject,
            // SourceProperty keeps its current value.
            var sourceData = BindingHelper.PropertyDataFrom(this.SourceValue.ToDictionary()) as IDictionary<string, object>;
            if (this.SourceObject != null)
            {
                this.SourceProperty = BindingHelper.Find(this.SourceObject.Properties, sourceData);
            }
        }

        /// <inheritdoc />
        public override IBindingSource Clone()
        {
            // The copy is built from the save form, so ids present here are copied as names with
            // -1 ids.
            return new AlarmRecordBindingSource(this.GetSaveDictionary(), AlarmBindType);
        }

        /// <summary>
        /// Get alarm group info by ID.
        /// </summary>
        /// <param name="alarmGroupId">The alarm group id.</param>
        /// <returns>Alarm group info.</returns>
        private IAlarmGroup GetAlarmGroupInfo(int alarmGroupId)
        {
            // Group id -1 resolves by the stored AlarmGroupName. Any other value is matched
            // against ModelId, and a null service gives null.
            if (alarmGroupId == -1)
            {
                return BindingSource.TargetService?.AlarmService?.AlarmGroups.FirstOrDefault(x => x.Name == this.SourceValue["AlarmGroupName"].ToString());
            }

            return BindingSource.TargetService?.AlarmService?.AlarmGroups.FirstOrDefault(x => x.ModelId == alarmGroupId);
        }

        /// <summary>
        /// Get value from bindingsource dictionary.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>Splitted content.</returns>
        private string GetValueFromSource(string key)
        {
            // A missing or blank value yields an empty string; otherwise the value is returned
            // with a trailing dot, for example "V" gives "V.".
            return this.SourceValue.TryGetValue(key, out string valueString) && !string.IsNullOrWhiteSpace(valueString) ? $"{valueString}." : string.Empty;
        }
    }
}
