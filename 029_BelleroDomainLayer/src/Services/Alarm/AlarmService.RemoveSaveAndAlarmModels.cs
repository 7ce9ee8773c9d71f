/*
 * Manages the alarm groups held by the service: it announces added alarms, removes groups while
 * detaching their handlers and clearing their errors, persists bindings and alarm data, and builds
 * alarm models from imported table rows. Removal and setter methods set IsModified, and Save
 * writes the system error group, the operation log group and the global alarm configuration only
 * while that flag is set, then clears it. Limit setters and Validate re-run validation.
 * GetPropertyKey, CreateFeedbackItem and GetErrorModel turn validation errors into feedback items
 * and map those items back to the model that owns the error. Import methods read cells through a
 * mapping from column name to index in ImportRow.RowValues.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Variable;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Bellero.DomainLayer.Services.Alarm
{
    /// <summary>
    /// 告警服务
    /// </summary>
    internal sealed partial class AlarmService : CoreServiceBase, IAlarmService
    {
        #region constructor and method

        public void RaiseEventForAddedAlarms(IEnumerable<IAlarm> addedAlarms, AddedAlarmType addedAlarmType)
        {
            // Count() enumerates the sequence. An empty input returns without publishing any
            // event.
            if (addedAlarms.Count() <= 0)
                return;
            // Reused on each pass. Only its value inside the loop matters.
            IAlarmGroup alarmGroup = null;
            // Gets one entry per alarm whose group is found, so a name repeats for each alarm in
            // that group. Alarms with no matching group add nothing, so this list is not
            // index-aligned with the alarms.
            var groupNames = new List<string>();
            foreach (var alarm in addedAlarms)
            {
                // Groups are matched by ModelId against the alarm's AlarmGroupId. If AlarmGroups
                // is null, the lookup yields null and no name is added.
                alarmGroup = AlarmGroups?.FirstOrDefault(x => x.ModelId == alarm.AlarmGroupId);
                if (alarmGroup != null)
                    groupNames.Add(alarmGroup.Name);
            }
            // Group names and alarms go out together in one tuple, along with how they were added.
            EventPublisher.Publish(new AlarmsAddedEvent(new Tuple<IEnumerable<string>, IEnumerable<IAlarm>>(groupNames,addedAlarms),addedAlarmType));
        }

        public void Remove(IDictionary<int, int> removeIds)
        {
            // Delegates to the two-argument overload and always passes true.
            Remove(removeIds, true);
        }

        public void RemoveAlarmGroups(IEnumerable<IAlarmGroup> groups)
        {
            // A null collection returns without any event or validation. An empty collection still
            // publishes both removal events with empty lists and re-validates the group count.
            if (groups == null)
                return;
            IList<string> names = new List<string>();
            IList<int> ids = new List<int>();
            var removedItems = new List<AlarmGroupInfo>();

            foreach (var group in groups)
            {
                names.Add(group.Name);
                ids.Add(group.ModelId);
                // Detaching handlers first stops property changes on the removed group or its
                // alarms from calling back into this service.
                group.PropertyChanged -= OnGroupPropertyChanged;
                #region clear errors
                // Publishing the group's current errors as old ones clears them from the error
                // state before the model goes away.
                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((group as IValidate).GetErrorsOrEmpty()));
                var records = new List<AlarmRecordInfo>();
                foreach (var alarmConfig in group.Alarms)
                {
                    // Captures id, variable name and alarm type of each alarm while the alarm is
                    // still reachable. AlarmGroupRemoveBindingEvent uses these records later.
                    records.Add(new AlarmRecordInfo
                    {
                        AlarmRecordId = alarmConfig.Id,
                        AlarmRecordVarName = AlarmRecordHelper.GetAlarmVariableName(alarmConfig),
                        AlarmRecordLevel = alarmConfig.AlarmType.ToString()
                    });
                    EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((alarmConfig as IValidate).GetErrorsOrEmpty()));
                    alarmConfig.PropertyChanged -= Alarm_PropertyChanged;
                }
                #endregion

                removedItems.Add(new AlarmGroupInfo
                {
                    AlarmGroupId = group.ModelId,
                    AlarmGroupName = group.Name,
                    AlarmRecordCollection = records
                });

                // Removes the group from the backing list and then disposes it. IsModified makes
                // the next Save persist the shrunken set.
                alarmGroups.Remove(group);
                (group as IDisposable)?.Dispose();
                this.IsModified = true;

                // A null second argument in the change event reports this group by name and id as
                // having no replacement.
                EventPublisher.Publish(new AlarmGroupChangedArgs(group.Name, null, group.ModelId));
            }

            // After the loop, removal is announced once for the whole batch, with names and ids in
            // matching order.
            EventPublisher.Publish(
                new AlarmGroupsRemovedEvent(new Tuple<IEnumerable<string>, IEnumerable<int>>(names, ids)));
            EventPublisher.Publish(new AlarmGroupRemoveBindingEvent(removedItems));

            // Re-checks the group count against maxAlarmGroup, so a "too many groups" error can
            // clear once enough groups are removed.
            ValidateAlarmGroupCount("AlarmGroupCount", AlarmGroups.Count());
        }

        /// <summary>
        /// 保存组的BindingConfig, allarmConfig和alarmGroup数据
        /// 保存所有的Alarm组
        /// </summary>
        public void Save()
        {
            // Without an environment service, nothing is written, neither the binding file nor the
            // database.
            if (AppEnvironmentService == null)
                return;
            #region save binding.config
            // Each entry is one binding dictionary. Groups whose dictionary is null or empty are
            // left out.
            var bindingDic = new List<object>();
            foreach (var alarmGroup in this.alarmGroups)
            {
                var dic = alarmGroup.GetBindingSaveDictionary();
                if (dic != null && dic.Count > 0)
                    bindingDic.Add(dic);
            }
            //保存全局告警中绑定的变量
            var dicAll = this.OperationLogGroup.GetBindingSaveDictionary();
            // The operation log group's bindings go last, after all alarm groups.
            if (dicAll != null && dicAll.Count > 0)
                bindingDic.Add(dicAll);
            var projectName = AppEnvironmentService.CurrentProjectCachePath;
            // When the cache path is empty, the binding file step is skipped, but the database
            // saves below still run.
            if (!string.IsNullOrEmpty(projectName))
            {
                var bindingFile = Path.Combine(projectName, "Alarm.Binding.dat");
                // Writes the binding file when there are bindings. Otherwise it deletes any
                // existing file so that old bindings are not left on disk.
                if (bindingDic.Count > 0)
                {
                    var json = JsonHelper.Serialize(bindingDic, false);
                    File.WriteAllText(bindingFile, json);
                }
                else
                {
                    if (File.Exists(bindingFile))
                        File.Delete(bindingFile);
                }
            }
            #endregion

            // Alarm groups are written on every call. The writes below depend on IsModified.
            _alarmDbConnector.Save(alarmGroups);

            if (IsModified)
            {
                this._alarmDbConnector.SaveSystemErrorGroup(this.SystemErrorGroup);
                this._alarmDbConnector.Save(this._operationLogGroup);
                this._alarmDbConnector.Save(this.allAlarmConfig);

                // The database file is compacted only after a modified save, and the flag is then
                // reset.
                this._alarmDbConnector.RunVacuum(Path.Combine(this.AppEnvironmentService.CurrentProjectCachePath, "Alarm.db"));
                this.IsModified = false;
            }
        }
        /// <summary>
        /// 设置布尔告警参数
        /// </summary>
        /// <param name="item">导入数据</param>
        /// <param name="mapping"></param>
        /// <returns></returns>
        public IBoolAlarm SetBoolAlarmModel(ImportRow item, Dictionary<string, int> mapping)
        {
            AlarmType alarmType;
            var message = string.Empty;
            var parameter = string.Empty;
            var alarmState = string.Empty;
            var severity = 0;

            // Without a ThresholdType column, the row is not treated as a bool alarm and null is
            // returned.
            if (!mapping.ContainsKey("ThresholdType"))
                return null;
            var alarm = item.RowValues[mapping["ThresholdType"]];
            if (mapping.ContainsKey("ThresholdMessage"))
                message = item.RowValues[mapping["ThresholdMessage"]];
            // A blank or missing severity cell leaves severity at 0. A non-numeric value makes
            // Convert.ToInt32 throw FormatException.
            if (mapping.ContainsKey("ThresholdSeverity") && !string.IsNullOrWhiteSpace(item.RowValues[mapping["ThresholdSeverity"]]))
                severity = Convert.ToInt32(item.RowValues[mapping["ThresholdSeverity"]], CultureInfo.InvariantCulture);

            if (mapping.ContainsKey("ThresholdParameter"))
                parameter = item.RowValues[mapping["ThresholdParameter"]];
            if (mapping.ContainsKey("ThresholdState"))
                alarmState = item.RowValues[mapping["ThresholdState"]];

            // If the text does not name an AlarmType member, TryParse leaves alarmType at the
            // enum's default value and the row is still imported.
            Enum.TryParse(alarm, out alarmType);
            var boolAlarm = this._alarmDbConnector.CreateBoolAlarm(0);
            boolAlarm.AlarmType = alarmType;
            // severity is already an int, so this conversion returns it unchanged.
            boolAlarm.Severity = Convert.ToInt32(severity, CultureInfo.InvariantCulture);
            boolAlarm.Parameter = ParameterFrom(parameter);
            // Only the exact, case-sensitive text "Enabled" turns trigger-on on. Any other value,
            // including a missing column, turns it off.
            boolAlarm.IsOnTrigger = alarmState == "Enabled" ? true : false;
            boolAlarm.Message = CreateAlarmMessage(message);

            return boolAlarm;
        }
        /// <summary>
        /// 设置开关告警参数 HIHI
        /// </summary>
        /// <param name="item">导入数据</param>
        /// <param name="mapping">配置选项</param>
        /// <returns>告警参数配置对象</returns>
        public ILevelAlarm SetHIHILevelAlarmModel(ImportRow item, Dictionary<string, int> mapping)
        {
            AlarmType alarmType;
            int deadband;
            string level, message, parameter, alarmtype;
            // Resets every field to its default (severity 0, deadband 0, empty strings) before the
            // row's columns overwrite them.
            var severity = AlarmIntialization(out deadband, out level, out message, out parameter, out alarmtype);
            // Without the type column, the row yields null for this level.
            if (!mapping.ContainsKey("HiHiThreshold"))
                return null;


            alarmtype = item.RowValues[mapping["HiHiThreshold"]];
            if (mapping.ContainsKey("HiHiThresholdValue"))
                level = item.RowValues[mapping["HiHiThresholdValue"]];
            // Deadband has no blank check, unlike severity. When this column is mapped, its cell
            // must convert to an int.
            if (mapping.ContainsKey("HiHiThresholdDeadBand"))
                deadband = Convert.ToInt32(item.RowValues[mapping["HiHiThresholdDeadBand"]], CultureInfo.InvariantCulture);
            if (mapping.ContainsKey("HiHiThresholdMessage"))
                message = item.RowValues[mapping["HiHiThresholdMessage"]];
            if (mapping.ContainsKey("HiHiThresholdSeverity") && !string.IsNullOrWhiteSpace(item.RowValues[mapping["HiHiThresholdSeverity"]]))
                severity = Convert.ToInt32(item.RowValues[mapping["HiHiThresholdSeverity"]], CultureInfo.InvariantCulture);

            if (mapping.ContainsKey("HiHiThresholdParameter"))
                parameter = item.RowValues[mapping["HiHiThresholdParameter"]];

            Enum.TryParse(alarmtype, out alarmType);

            // All parsed values go to CreateAlarm. Unmapped columns keep their defaults, for
            // example an empty level and a deadband of 0.
            return CreateAlarm(alarmType, level, deadband, message, severity, parameter);
        }

        /// <summary>
        /// 设置开关告警参数 HI
        /// </summary>
        /// <param name="item">导入数据</param>
        /// <param name="mapping">配置选项</param>
        /// <returns>告警参数配置对象</returns>
        public ILevelAlarm SetHILevelAlarmModel(ImportRow item, Dictionary<string, int> mapping)
        {
            AlarmType alarmType;
            int deadband;
            string level, message, parameter, alarmtype;
            // Follows the same steps as SetHIHILevelAlarmModel, but reads the HiThreshold columns.
            var severity = AlarmIntialization(out deadband, out level, out message, out parameter, out alarmtype);
            if (!mapping.ContainsKey("HiThreshold"))
                return null;


            alarmtype = item.RowValues[mapping["HiThreshold"]];
            if (mapping.ContainsKey("HiThresholdValue"))
                level = item.RowValues[mapping["HiThresholdValue"]];
            if (mapping.ContainsKey("HiThresholdDeadBand"))
                deadband = Convert.ToInt32(item.RowValues[mapping["HiThresholdDeadBand"]], CultureInfo.InvariantCulture);
            if (mapping.ContainsKey("HiThresholdMessage"))
                message = item.RowValues[mapping["HiThresholdMessage"]];
            if (mapping.ContainsKey("HiThresholdSeverity") && !string.IsNullOrWhiteSpace(item.RowValues[mapping["HiThresholdSeverity"]]))
                severity = Convert.ToInt32(item.RowValues[mapping["HiThresholdSeverity"]], CultureInfo.InvariantCulture);

            if (mapping.ContainsKey("HiThresholdParameter"))
                parameter = item.RowValues[mapping["HiThresholdParameter"]];

            Enum.TryParse(alarmtype, out alarmType);

            return CreateAlarm(alarmType, level, deadband, message, severity, parameter);
        }

        /// <summary>
        /// 设置开关告警参数 LO
        /// </summary>
        /// <param name="item">导入数据</param>
        /// <param name="mapping">配置选项</param>
        /// <returns>告警参数配置对象</returns>
        public ILevelAlarm SetLOLevelAlarmModel(ImportRow item, Dictionary<string, int> mapping)
        {
            AlarmType alarmType;
            int deadband;
            string level, message, parameter, alarmtype;
            // Follows the same steps as the other level imports, but reads the columns keyed with
            // the Lolo prefix.
            var severity = AlarmIntialization(out deadband, out level, out message, out parameter, out alarmtype);
            if (!mapping.ContainsKey("LoloThreshold"))
                return null;

            alarmtype = item.RowValues[mapping["LoloThreshold"]];
            if (mapping.ContainsKey("LoloThresholdValue"))
                level = item.RowValues[mapping["LoloThresholdValue"]];
            if (mapping.ContainsKey("LoloThresholdDeadBand"))
                deadband = Convert.ToInt32(item.RowValues[mapping["LoloThresholdDeadBand"]], CultureInfo.InvariantCulture);
            if (mapping.ContainsKey("LoloThresholdMessage"))
                message = item.RowValues[mapping["LoloThresholdMessage"]];
            if (mapping.ContainsKey("LoloThresholdSeverity") && !string.IsNullOrWhiteSpace(item.RowValues[mapping["LoloThresholdSeverity"]]))
                severity = Convert.ToInt32(item.RowValues[mapping["LoloThresholdSeverity"]], CultureInfo.InvariantCulture);

            if (mapping.ContainsKey("LoloThresholdParameter"))
                parameter = item.RowValues[mapping["LoloThresholdParameter"]];

            Enum.TryParse(alarmtype, out alarmType);

            return CreateAlarm(alarmType, level, deadband, message, severity, parameter);
        }

        /// <summary>
        /// 设置开关告警参数 LOLO
        /// </summary>
        /// <param name="item">导入数据</param>
        /// <param name="mapping">配置选项</param>
        /// <returns>告警参数配置对象</returns>
        public ILevelAlarm SetLOLOLevelAlarmModel(ImportRow item, Dictionary<string, int> mapping)
        {
            AlarmType alarmType;
            int deadband;
            string level, message, parameter, alarmtype;
            // Follows the same steps as the other level imports, but reads the columns keyed with
            // the Lo prefix.
            var severity = AlarmIntialization(out deadband, out level, out message, out parameter, out alarmtype);
            if (!mapping.ContainsKey("LoThreshold"))
                return null;

            alarmtype = item.RowValues[mapping["LoThreshold"]];
            if (mapping.ContainsKey("LoThresholdValue"))
                level = item.RowValues[mapping["LoThresholdValue"]];
            if (mapping.ContainsKey("LoThresholdDeadBand"))
                deadband = Convert.ToInt32(item.RowValues[mapping["LoThresholdDeadBand"]], CultureInfo.InvariantCulture);
            if (mapping.ContainsKey("LoThresholdMessage"))
                message = item.RowValues[mapping["LoThresholdMessage"]];
            if (mapping.ContainsKey("LoThresholdSeverity") && !string.IsNullOrWhiteSpace(item.RowValues[mapping["LoThresholdSeverity"]]))
                severity = Convert.ToInt32(item.RowValues[mapping["LoThresholdSeverity"]], CultureInfo.InvariantCulture);

            if (mapping.ContainsKey("LoThresholdParameter"))
                parameter = item.RowValues[mapping["LoThresholdParameter"]];

            Enum.TryParse(alarmtype, out alarmType);

            return CreateAlarm(alarmType, level, deadband, message, severity, parameter);
        }

        /// <summary>
        /// 设定最大告警组个数
        /// </summary>
        /// <param name="count"></param>
        public void SetMaxAlarmGroup(int count)
        {
            // Re-validating right away makes existing group-count errors reflect the new limit. A
            // null AlarmGroups passes a null count.
            maxAlarmGroup = count;
            this.ValidateAlarmGroupCount("AlarmGroupCount", this.AlarmGroups?.Count());
        }
        /// <summary>
        /// 设定最大告警记录个数
        /// </summary>
        /// <param name="count"></param>
        public void SetMaxAlarmRecords(int count)
        {
            // Each group's alarm count is checked again against the new limit. The group's ModelId
            // is passed so the error key carries the group name.
            maxAlarmRecord = count;
            foreach (var group in alarmGroups)
            {
                this.ValidateProperty("AlarmCount", group?.Alarms?.Count(), group?.ModelId);
            }
        }
        /// <summary>
        /// 设置IAlarm的变量
        /// </summary>
        /// <param name="alarm"></param>
        /// <param name="binding"></param>
        public void SetVariable(IAlarm alarm, IBinding binding)
        {
            // Read before the binding is replaced, so the event carries both the previous and the
            // new variable name.
            var defaultVarPath = AlarmRecordHelper.GetAlarmVariableName(alarm);
            alarm.Properties["VariableName"] = binding;
            var group = FindGroupById(alarm.AlarmGroupId);
            EventPublisher?.Publish(new AlarmRecordModifiedBindingEvent(alarm.AlarmGroupId, group?.Name,
                alarm.Id, AlarmRecordHelper.GetAlarmVariableName(alarm), alarm.AlarmType.ToString(),
                defaultVarPath));
        }
        /// <summary>
        /// 更新告警数据
        /// </summary>
        public void UpdateDataStorageValue(IProperty export)
        {
            // Always sets USB storage, whatever the property held. The item list comes from the
            // Storages enum.
            export.Value = new EnumValue((int)Storages.USBStorage, GetEnumValueItem(typeof(Storages)));
        }

        public void UpdateSystemErrorGroup()
        {
            // Only marks the service as modified, so the next Save writes the system error group
            // and the other flagged data.
            this.IsModified = true;
        }

        /// <summary>
        /// 所有的告警组和告警记录
        /// </summary>
        public override void Validate()
        {
            // Builds a temporary lookup from variable name to alarm type string to alarms. For
            // example, two alarms on "V1" with types "A" and "B" give {"V1": {"A": [a1], "B":
            // [b1]}}. The lookup exists only while the loop below runs.
            this._alarmCache = AlarmGroups?.SelectMany(group => group.Alarms).GroupBy(x => x.VariableName).ToDictionary(gdc => gdc.Key, gdc => gdc.GroupBy(x => x.AlarmTypeString).ToDictionary(x => x.Key, y => y.ToList()));    //构造告警缓存

            // Iterates the field, not the AlarmGroups property used above. Each alarm validates
            // itself, with the cache available.
            foreach (var alarmGroup in alarmGroups)
            {
                foreach (var alarmConfig in alarmGroup.Alarms)
                {
                    (alarmConfig as IModelValidate)?.ValidateOnSimulation();
                }
            }

            // Clearing the cache drops references to the alarms once validation ends.
            this._alarmCache = null;    //清理告警缓存
        }
        /// <summary>
        /// 验证IAlarm的数量
        /// </summary>
        /// <param name="alarmCount">IAlarm的数量</param>
        /// <param name="modelId">IAlarm的父亲IModel的Id</param>
        public void ValidateAlarmCount(int alarmCount, int modelId)
        {
            // modelId becomes the first parameter, so GetPropertyKey appends the group's name to
            // "AlarmCount".
            ValidateProperty("AlarmCount", alarmCount, modelId);
        }

        /// <summary>
        /// Maps a feedback item back to the model that owns its error. Item kinds not handled below
        /// give null.
        /// </summary>
        internal override IValidate GetErrorModel(IFeedbackItem feedbackItem)
        {
            IValidate result = null;
            if (feedbackItem is AlarmFeedbackItem)
            {
                var item = feedbackItem as AlarmFeedbackItem;
                // The group is matched by GroupId here, not by ModelId.
                var validate = AlarmGroups.FirstOrDefault(alarmGroup => alarmGroup.GroupId == item.AlarmGroupID);
                // A nonzero AlarmID points to one alarm. Id and type string must both match, so an
                // id alone is not enough to find it.
                if (item.AlarmID != 0)
                {
                    if (validate != null)
                        result = validate.Alarms.FirstOrDefault(
                            alarm => alarm.Id == item.AlarmID && alarm.AlarmTypeString == item.AlarmType) as IValidate;
                }
                else if (item.PropertyName == GetPropertyKey("AlarmCount", item.AlarmGroupID))
                    result = null;
                else
                {
                    // The "AllAlarm" type resolves to the global alarm configuration. Any other
                    // type resolves to the matched group, which may be null.
                    if (item.AlarmType == "AllAlarm")
                        result = AllAlarmConfig as IValidate;
                    else
                        result = validate as IValidate;
                }
            }
            else if (feedbackItem is OperationLogFeedbackItem)
                result = OperationLogGroup as IValidate;

            return result;
        }

        protected override IFeedbackItem CreateFeedbackItem(ErrorIdentifier error, string propertyName,
            params object[] parameter)
        {
            // Group id stays 0 when no parameter is given or the first one does not parse as an
            // integer.
            int groupID = 0;
            if (parameter != null && parameter.Length != 0)
                int.TryParse(Convert.ToString(parameter[0], CultureInfo.InvariantCulture), out groupID);
            // The item is built with an alarm id of 0, so GetErrorModel treats it as group-level
            // rather than a single alarm.
            return new AlarmFeedbackItem(error, 0, groupID, null, propertyName);
        }

        protected override string GetPropertyKey(string property, params object[] parameter)
        {
            var originalPropertyKey = property;
            if (parameter != null && parameter.Length != 0)
            {
                // The first parameter must be a boxed int. The cast does not convert other types.
                int groupID = (int)parameter[0];
                var group = AlarmGroups.FirstOrDefault(x => x.ModelId == groupID);
                // Appends the group's name, for example "AlarmCount" for a group named "G1" gives
                // "AlarmCountG1". If no group has that id, the bare property name is returned.
                if (group != null)
                    originalPropertyKey += group.Name;
            }
            return originalPropertyKey;
        }

        /// <summary>
        /// Sets every out value to its default and returns severity 0. This gives the level import
        /// methods a common starting state.
        /// </summary>
        private static int AlarmIntialization(out int deadband, out string level, out string message, out string parameter, out string alarmtype)
        {
            var severity = 0;
            deadband = 0;
            alarmtype = string.Empty;
            level = string.Empty;
            message = string.Empty;
            parameter = string.Empty;
            return severity;
        }

        #endregion
    }
}
