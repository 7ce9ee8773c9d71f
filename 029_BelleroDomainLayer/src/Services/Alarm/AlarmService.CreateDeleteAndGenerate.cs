/*
 * Creates, wires and removes the alarm model of the service. Alarm groups and level or bool alarms
 * come from the alarm database connector and are added to the group collection. Each gets
 * property-change handlers and is announced on the event publisher, so binding and validation
 * listeners stay in step. Import rows go through CreateAlramFromImportData, which runs four
 * threshold kinds through CreateAlarmFromData; any group that is missing by name is created before
 * a mapped factory builds the alarm. After load, stored bindings are applied back onto groups and
 * alarms. Lua export files, intellisense filter chains and a cached write-option list are also
 * produced here.
 */
namespace Bellero.DomainLayer.Services.Alarm
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.SQLite;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Bellero.DomainLayer.Constants;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Alarm;
    using Bellero.DomainLayer.Interface.Services.Intellisense;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Interfaces;
    using Bellero.DomainLayer.Models.Events;
    using Bellero.DomainLayer.Services.Intellisense;
    using Bellero.DomainLayer.Services.Variable;
    using Bellero.Infrastructure.Helpers;
    using Bellero.ScriptServices.ScriptHost.Helper;
    using Bellero.SharedInterfaces;
    using Bellero.SharedInterfaces.Helper;
    using Bellero.SharedInterfaces.Interfaces;
    using StringConstants = Bellero.DomainLayer.Constants.StringConstants;

    internal sealed partial class AlarmService : CoreServiceBase, IAlarmService
    {
        /// <summary>
        /// Builds a variable name from an import row. If a FolderName column is mapped and its cell
        /// is non-empty, the result is folder + "." + name; for example, "Tanks" and "Level1" give
        /// "Tanks.Level1". Otherwise only the Name cell is used. A mapping without "Name" throws
        /// KeyNotFoundException from the dictionary indexer.
        /// </summary>
        private static string GetVariableName(ImportRow item, Dictionary<string, int> mapping)
        {
            if (!mapping.TryGetValue("FolderName", out var folderNameIndex) && !mapping.TryGetValue("FolderName", out folderNameIndex))
            {
                // No FolderName column is mapped, so the plain Name cell is the whole result.
                return item.RowValues[mapping["Name"]];
            }

            return string.IsNullOrEmpty(item.RowValues[folderNameIndex]) ? item.RowValues[mapping["Name"]] : item.RowValues[folderNameIndex] + "." + item.RowValues[mapping["Name"]];
        }

        /// <summary>
        /// Turns import text into an optional integer. Null, empty or unparsable text such as "abc"
        /// gives null, and "12" gives 12.
        /// </summary>
        private static int? ParameterFrom(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            if (int.TryParse(value, out var parsedValue))
            {
                return parsedValue;
            }
            return null;
        }

        /// <summary>
        /// Registers a group with the service; a null group is ignored without any side effect. The
        /// group's property changes mark the service dirty through OnGroupPropertyChanged.
        /// isGroupisAlreadyAdded skips only the collection insert, not the subscription or the
        /// events.
        /// </summary>
        private void addAlarmGroup(IAlarmGroup group, bool raiseEvent, bool isGroupisAlreadyAdded = false)
        {
            if (group == null)
            {
                return;
            }

            IsModified = true;

            group.PropertyChanged += OnGroupPropertyChanged;
            if (!isGroupisAlreadyAdded)
            {
                alarmGroups.Add(group);
            }

            // Only when raiseEvent is set do listeners get, in this order, the group's validation
            // errors (or an empty set), a Synchronize call on the group, an added event carrying
            // its name and id as one-element lists, and a changed event.
            if (raiseEvent)
            {
                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((group as IValidate).GetErrorsOrEmpty()));
                group.Synchronize();

                EventPublisher.Publish(new AlarmGroupsAddedEvent(new Tuple<IEnumerable<string>, IEnumerable<int>>(
                                                                     new List<string> { group.Name },
                                                                     new List<int> { group.ModelId })));

                EventPublisher.Publish(new AlarmGroupChangedArgs(group.Name, null, group.ModelId));
            }

            // bind service logic, please do not delete or modify
            List<AlarmRecordInfo> alarmRecordCollection = new List<AlarmRecordInfo>();
            // A group whose Alarms is null still produces the binding event below, with an empty
            // record list.
            if (group.Alarms != null)
            {
                foreach (var alarm in group.Alarms)
                {
                    alarmRecordCollection.Add(new AlarmRecordInfo
                    {
                        AlarmRecordId = alarm.Id,
                        AlarmRecordVarName = AlarmRecordHelper.GetAlarmVariableName(alarm),
                        AlarmRecordLevel = alarm.AlarmType.ToString(),
                    });
                }
            }

            // Published whether or not raiseEvent is set, so the binding side always learns the
            // group's id, name and current alarm records.
            EventPublisher.Publish(new AlarmGroupModifiedBindingEvent(new AlarmGroupInfo
            {
                AlarmGroupId = group.ModelId,
                AlarmGroupName = group.Name,
                AlarmRecordCollection = alarmRecordCollection,
            }));
            // Runs after the insert, so the count includes the group just added.
            ValidateAlarmGroupCount("AlarmGroupCount", AlarmGroups.Count());
        }

        /// <summary>
        /// Makes sure a group named alarmGroupName exists, matching names by exact, case-sensitive
        /// comparison. A new group is created without events and appended to alarmGroupList, which
        /// lets the caller announce all new groups together. When no group id is free,
        /// createAlarmGroupWithName returns null and null is appended.
        /// </summary>
        private void AddAlarmGroupList(string alarmGroupName, List<IAlarmGroup> alarmGroupList)
        {
            var alarmGroup = AlarmGroups.Where(a => a.Name == alarmGroupName).FirstOrDefault();
            if (alarmGroup == null)
            {
                var newAlarmGroup = createAlarmGroupWithName(alarmGroupName, false);
                alarmGroupList.Add(newAlarmGroup);
            }
        }

        /// <summary>
        /// Only a change of the alarm's Type property re-publishes its binding record, since that
        /// changes the level name sent to the binding side. Senders that are not IAlarm are
        /// ignored. An unknown group id gives a null group name in the event.
        /// </summary>
        private void Alarm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is IAlarm alarm))
            {
                return;
            }

            if (e.PropertyName == nameof(alarm.Type))
            {
                var group = FindGroupById(alarm.AlarmGroupId);
                EventPublisher?.Publish(new AlarmRecordModifiedBindingEvent(alarm.AlarmGroupId, group?.Name, alarm.Id, AlarmRecordHelper.GetAlarmVariableName(alarm), alarm.AlarmType.ToString(), null));
            }
        }

        /// <summary>
        /// Any property change in the overall alarm configuration marks the service as modified.
        /// </summary>
        private void AllAlarmConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsModified = true;
        }

        /// <summary>
        /// Builds a free-standing level alarm with id 0 that is not attached to any group. The
        /// parameter text goes through ParameterFrom, so a non-numeric value becomes null. The
        /// message is built by CreateAlarmMessage with null as its second argument.
        /// </summary>
        private ILevelAlarm CreateAlarm(AlarmType alarmTypes, string level, int deadband, string message, int severity, string parameter)
        {
            var alarm = _alarmDbConnector.CreateLevelAlarm(0);

            alarm.AlarmType = alarmTypes;
            alarm.Level = level;
            alarm.Deadband = deadband;

            alarm.Severity = severity;
            alarm.Parameter = ParameterFrom(parameter);
            alarm.Message = CreateAlarmMessage(message, null);
            return alarm;
        }

        /// <summary>
        /// Intellisense chain for alarms: the alarm item leads to the variable property filter
        /// first, then the alarm property filter.
        /// </summary>
        private IFilterItem CreateAlarmFilterHierarchy()
        {
            var alarmFilterItem = new AlarmFilterItem(this);
            var alarmPropertyFilterItem = new AlarmPropertyFilterItem();
            var variablePropertyFilterItem = new PropertyFilterItem();
            alarmFilterItem.NextItems = new List<IFilterItem>
            {
                variablePropertyFilterItem,
                alarmPropertyFilterItem,
            };

            return alarmFilterItem;
        }

        /// <summary>
        /// Handles one threshold kind for one import row. groupName is both the column key in
        /// mapping and the key into alarmMethodMapper. Nothing happens if that column is not mapped
        /// or its cell is empty. The message comes from the messageName column when it is mapped,
        /// and is empty otherwise.
        /// </summary>
        private void CreateAlarmFromData(
            bool isReplace,
            IVariableService service,
            Dictionary<string, int> mapping,
            List<IAlarmGroup> alarmGroupList,
            ImportRow item,
            string groupName,
            string messageName,
            AddedAlarmType addedAlarmType)
        {
            if (mapping.ContainsKey(groupName))
            {
                var alarmGroupName = item.RowValues[mapping[groupName]];
                if (!string.IsNullOrEmpty(alarmGroupName))
                {
                    // The group is created before the alarm is built. If the factory then returns
                    // null, the new group stays in place with no alarm from this row.
                    AddAlarmGroupList(alarmGroupName, alarmGroupList);
                    // alarmMethodMapper must hold every group column key that can appear in
                    // mapping; a missing key throws KeyNotFoundException.
                    var alarm = alarmMethodMapper[groupName].Invoke(item, mapping);
                    var message = string.Empty;
                    if (mapping.TryGetValue(messageName, out var msgIndex))
                    {
                        message = item.RowValues[msgIndex];
                    }

                    if (alarm != null)
                    {
                        onAlarmGroupLevelVariableAdded(item, isReplace, service, alarmGroupName, alarm, message, mapping, addedAlarmType);
                    }
                }
            }
        }

        /// <summary>
        /// Intellisense chain for alarm groups: the group item leads to its property filter, a
        /// folder filter built with 0, and the all-variable hierarchy.
        /// </summary>
        private IFilterItem CreateAlarmGroupFilterHierarchy()
        {
            AlarmGroupFilterItem alarmGroupFilterItem = new AlarmGroupFilterItem(this);
            PropertyFilterItem alarmGroupPropertyiteam = new PropertyFilterItem();
            var alarmFolderFilterItem = new Services.Alarm.Intellisense.AlarmFolderFilterItem(this, 0);
            var alarmVariableFilterItem = this.CreateAllVariableFilterHierarchy();
            alarmGroupFilterItem.NextItems = new List<IFilterItem>
            {
                alarmGroupPropertyiteam,
                alarmFolderFilterItem,
                alarmVariableFilterItem,
            };

            return alarmGroupFilterItem;
        }

        /// <summary>
        /// Returns null when no group id is free, and in that case nothing is registered. Otherwise
        /// the id is converted to int through invariant-culture text, for example 7 to "7" to 7, so
        /// a value outside the int range makes int.Parse throw OverflowException. The group is
        /// registered through addAlarmGroup.
        /// </summary>
        private IAlarmGroup createAlarmGroupWithName(string name, bool raiseEvent)
        {
            var id = GetNextAvailableGroupID();
            if (!id.HasValue)
            {
                return null;
            }

            var parsedId = int.Parse(id.Value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            var group = _alarmDbConnector.CreateAlarmGroup(parsedId, name);
            addAlarmGroup(group, raiseEvent);
            return group;
        }

        /// <summary>
        /// The message text must be an integer that is a language-table id. Non-numeric text makes
        /// Convert.ToInt32 throw FormatException. The parameters nest as Source, then a
        /// LanguageTable binding, then an IdentifierName expression holding the id. The result is
        /// null when _targetService is null.
        /// </summary>
        private IBinding CreateAlarmMessageBinding(string message)
        {
            var parameters = new Dictionary<string, object>();

            var converter = new Dictionary<string, object>();

            int id = Convert.ToInt32(message, CultureInfo.InvariantCulture);
            converter.Add("Type", "IdentifierName");
            converter.Add("ObjectType", "LanguageTable");
            converter.Add("Expression", id);

            var expressionSource = new Dictionary<string, object>
            {
                ["Type"] = "Binding",
                ["BindingType"] = "LanguageTable",
                ["Source"] = converter,
            };

            parameters.Add("Source", expressionSource);

            return _targetService?.BindingService.Create("LanguageTable", parameters);
        }

        /// <summary>
        /// Intellisense chain covering all variables. Its next items come from
        /// FilterHelper.CreateNextAlarmFilter.
        /// </summary>
        private IFilterItem CreateAllVariableFilterHierarchy()
        {
            AlarmAllVariableFilterItem variableAlarmFilterItem = new AlarmAllVariableFilterItem(this);
            PropertyFilterItem siVariableHierarchyPropertyFilterItem = new PropertyFilterItem();
            variableAlarmFilterItem.NextItems = FilterHelper.CreateNextAlarmFilter();
            return variableAlarmFilterItem;
        }

        /// <summary>
        /// Runs the four threshold kinds in a fixed order: HiHi, Hi, Lo, Lolo. Each kind is
        /// independent, so one row can produce up to four alarms, possibly in four different
        /// groups.
        /// </summary>
        private void CreateAlramFromImportData(bool isReplace, IVariableService service, Dictionary<string, int> mapping, List<IAlarmGroup> alarmGroupList, ImportRow item, AddedAlarmType addedAlarmType)
        {
            CreateAlarmFromData(isReplace, service, mapping, alarmGroupList, item, "HiHiThresholdAlarmGroup", "HiHiThresholdMessageMode", addedAlarmType);
            CreateAlarmFromData(isReplace, service, mapping, alarmGroupList, item, "HiThresholdAlarmGroup", "HiThresholdMessageMode", addedAlarmType);
            CreateAlarmFromData(isReplace, service, mapping, alarmGroupList, item, "LoThresholdAlarmGroup", "LoThresholdMessageMode", addedAlarmType);
            CreateAlarmFromData(isReplace, service, mapping, alarmGroupList, item, "LoloThresholdAlarmGroup", "LoloThresholdMessageMode", addedAlarmType);
        }

        /// <summary>
        /// A null parent throws ArgumentNullException. When no alarm id is free, null is returned
        /// and the parent is left untouched. The alarm is added to the parent before any event, so
        /// listeners already find it in the group. The error-state event, the AlarmCount check and
        /// the Type handler apply even when raiseEvent is false.
        /// </summary>
        private IBoolAlarm createBoolAlarm(IAlarmGroup parent, bool raiseEvent, AddedAlarmType addedAlarmType)
        {
            if (parent == null)
            {
                throw new ArgumentNullException();
            }

            var id = GetNextAvailableAlarmID();
            if (!id.HasValue)
            {
                return null;
            }

            int parsedId = int.Parse(id.Value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            IBoolAlarm alarm = _alarmDbConnector.CreateBoolAlarm(parsedId);
            alarm.AlarmGroupId = parent.ModelId;
            parent.AddAlarm(alarm);

            if (raiseEvent)
            {
                this.RaiseEventForAddedAlarms(new List<IAlarm> { alarm }, addedAlarmType);
            }

            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((alarm as IValidate).GetErrorsOrEmpty()));

            // Runs after AddAlarm, so the parent's AlarmCount already includes the new alarm.
            ValidateProperty("AlarmCount", parent?.AlarmCount, parent?.ModelId);

            alarm.PropertyChanged += Alarm_PropertyChanged;

            return alarm;
        }

        /// <summary>
        /// Same order of steps as createBoolAlarm, but it produces a level alarm through the
        /// connector's level factory.
        /// </summary>
        private ILevelAlarm createLevelAlarm(IAlarmGroup parent, bool raiseEvent, AddedAlarmType addedAlarmType)
        {
            if (parent == null)
            {
                throw new ArgumentNullException();
            }

            var id = GetNextAvailableAlarmID();
            if (!id.HasValue)
            {
                return null;
            }

            int parsedId = int.Parse(id.Value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            ILevelAlarm alarm = _alarmDbConnector.CreateLevelAlarm(parsedId);
            alarm.AlarmGroupId = parent.ModelId;
            parent.AddAlarm(alarm);
            if (raiseEvent)
            {
                this.RaiseEventForAddedAlarms(new List<IAlarm> { alarm }, addedAlarmType);
            }

            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((alarm as IValidate).GetErrorsOrEmpty()));
            ValidateProperty("AlarmCount", parent?.AlarmCount, parent?.ModelId);
            alarm.PropertyChanged += Alarm_PropertyChanged;
            return alarm;
        }

        /// <summary>
        /// Operation-log intellisense chain: the log item has a single property filter below it.
        /// </summary>
        private IFilterItem CreateOperationLogFilter()
        {
            OperationLogFilterItem operationLofFilterItem = new OperationLogFilterItem(this);
            PropertyFilterItem logItemPropertyFilterItem = new PropertyFilterItem();
            operationLofFilterItem.NextItems = new List<IFilterItem>
            {
                logItemPropertyFilterItem,
            };

            return operationLofFilterItem;
        }

        /// <summary>
        /// Takes the current fixedID and then increments it. The operation log group and the system
        /// error group therefore get consecutive ids in the order they are created. Unlike the
        /// system error group, this group is hooked to OnGroupPropertyChanged.
        /// </summary>
        private IOperationLog CreateOperationLogGroup()
        {
            var id = fixedID++;
            var group = _alarmDbConnector.CreateOperationLogGroup(id, StringConstants.OperationLoggingGroup);
            group.PropertyChanged += OnGroupPropertyChanged;
            return group;
        }

        /// <summary>
        /// Also draws its id from fixedID. The property type tag is set only when the group is an
        /// IPropertyObject. The group type is set only when the connector returned a group;
        /// otherwise null is returned.
        /// </summary>
        private IAlarmGroup CreateSystemErrorGroup()
        {
            var id = fixedID++;
            var group = _alarmDbConnector.CreateSystemAlarmGroup(id, StringConstants.SystemErrorGroup);
            if (group is IPropertyObject property)
            {
                property.Type = "SystemErrorGroup";
            }

            if (group != null)
            {
                group.GroupType = AlarmGroupType.SystemError;
            }

            return group;
        }

        /// <summary>
        /// Removes Alarm.db from internal storage, then the SD card, then USB storage. An exception
        /// from one File.Delete stops the locations after it.
        /// </summary>
        private void DeleteDatabase()
        {
            DeleteDatabase(DataLocation.Internal);
            DeleteDatabase(DataLocation.SDCard);
            DeleteDatabase(DataLocation.USBStorage);
        }

        /// <summary>
        /// A missing file is skipped. File.Delete can still throw IOException or
        /// UnauthorizedAccessException, for example on a locked file.
        /// </summary>
        private void DeleteDatabase(DataLocation dataLocation)
        {
            var path = Path.Combine(AppService.ExternalTransferPath(dataLocation), "Alarm.db");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Generate AlarmExport.lua file to output folder
        /// </summary>
        /// <param name="outputPath">output folder</param>
        private void GenerateAlarmExportLua(string outputPath)
        {
            var alarmExportGenerator = new AlarmExportLuaGenerator();
            // The content is built from the whole AllAlarmConfig, not from the group collection.
            var luaContent = alarmExportGenerator.GenerateAlarmExportLua(AllAlarmConfig);
            LuaCompiler.WriteFile(Path.Combine(outputPath, "AlarmExport.lua"), luaContent);
        }

        private void GenerateOperationLogLua(string outputPath)
        {
            var bindingExportMappings = new Dictionary<string, object>();

            var operationLogGenerator = new OperationLogLuaGenerator();
            // The content comes only from OperationLogGroup and is written as OperationLog.lua in
            // the output folder.
            var luaContent = operationLogGenerator.GenerateOperationLogLua(OperationLogGroup);

            LuaCompiler.WriteFile(Path.Combine(outputPath, "OperationLog.lua"), luaContent);
        }

        /// <summary>
        /// Applies stored bindings to a loaded model. For an alarm group, its bindings are looked
        /// up by ModelId under "AlarmGroup", and then each alarm's bindings by Id under "Alarm".
        /// For an operation log, they are looked up by GroupId under "OperationLog". Any other
        /// ICommonAlarmGroup is left untouched.
        /// </summary>
        private void GetBindingSource(ICommonAlarmGroup alarmInfo)
        {
            if (alarmInfo is IAlarmGroup alarmGroup)
            {
                // Group
                var groupResult = this._targetService?.BindingService?.GetGlobalLoadData(alarmGroup.ModelId.ToString(CultureInfo.InvariantCulture), "AlarmGroup");
                if (groupResult != null)
                {
                    this.GetBindingSourceInfo(groupResult, alarmGroup);
                }

                // Alarm
                foreach (var alarm in alarmGroup.Alarms)
                {
                    // Loaded alarms get the Type-change handler here, the same one createBoolAlarm
                    // and createLevelAlarm attach. Each alarm's binding record is published before
                    // its own bindings are applied.
                    alarm.PropertyChanged += Alarm_PropertyChanged;

                    EventPublisher?.Publish(new AlarmRecordModifiedBindingEvent(alarm.AlarmGroupId, alarmGroup?.Name, alarm.Id, AlarmRecordHelper.GetAlarmVariableName(alarm), alarm.AlarmType.ToString(), null));
                    var alarmResult = this._targetService?.BindingService?.GetGlobalLoadData(alarm.Id.ToString(CultureInfo.InvariantCulture), "Alarm");
                    if (alarmResult != null)
                    {
                        this.GetBindingSourceInfo(alarmResult, alarm);
                    }
                }
            }
            else if (alarmInfo is IOperationLog logInfo)
            {
                var result = this._targetService?.BindingService.GetGlobalLoadData(logInfo.GroupId.ToString(CultureInfo.InvariantCulture), "OperationLog");
                if (result != null)
                {
                    this.GetBindingSourceInfo(result, logInfo);
                }
            }
        }

        /// <summary>
        /// Each key in collectionList names a property. The property is looked up first among the
        /// top-level Properties and then through GetProperty; keys that match neither are skipped.
        /// The source type is picked by the first matching binding-source kind, so a variable
        /// source gives "Variable". The binding is then recreated through BindingService.Create.
        /// </summary>
        private void GetBindingSourceInfo(IDictionary<string, Dictionary<string, IBindingSource>> collectionList, IPropertyObject alarmItem)
        {
            foreach (var value in collectionList)
            {
                var property = alarmItem.Properties.FirstOrDefault(x => x.Name == value.Key);
                if (property == null)
                {
                    property = GetProperty(alarmItem.Properties, value.Key);
                }

                if (property != null)
                {
                    string sourceType = string.Empty;
                    var parameters = new Dictionary<string, object>();
                    if (value.Value.ContainsKey("Source"))
                    {
                        var bindingSource = value.Value["Source"];
                        if (bindingSource is IVariableBindingSource)
                        {
                            sourceType = "Variable";
                        }
                        else if (bindingSource is ITargetBindingSource)
                        {
                            sourceType = "Target";
                        }
                        else if (bindingSource is IRecipeControlBindingSource || bindingSource is IRecipeIngredientBindingSource)
                        {
                            sourceType = "Recipe";
                        }
                        else if (bindingSource is IAlarmBindingSource)
                        {
                            sourceType = "Alarm";
                        }
                        else if (bindingSource != null && bindingSource.SourceValue["BindingType"].Equals("LanguageTable"))
                        {
                            sourceType = "LanguageTable";
                        }

                        if (bindingSource != null)
                        {
                            parameters.Add("Source", bindingSource.SourceValue);
                        }
                    }

                    if (value.Value.ContainsKey("Converter"))
                    {
                        Dictionary<string, object> converter = new Dictionary<string, object>();
                        var converterSource = value.Value["Converter"];
                        // The converter's raw SourceValue is wrapped as {"Source": value} under
                        // the "Converter" parameter.
                        converter.Add("Source", converterSource.SourceValue);
                        parameters.Add("Converter", converter);
                    }

                    // Called even when sourceType is empty or neither Source nor Converter was
                    // present, in which case parameters is an empty dictionary.
                    var bindingValue = this._targetService.BindingService.Create(sourceType, parameters);

                    // Top-level properties are replaced through the Properties indexer. Properties
                    // found through GetProperty get their Value set directly.
                    if (alarmItem.Properties.Any(x => x.Name == value.Key))
                    {
                        alarmItem.Properties[value.Key] = bindingValue;
                    }
                    else
                    {
                        property.Value = bindingValue;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the list once from every WriteDataTo value as (numeric value, name, description
        /// attribute) and caches it read-only in _writeOption. Later calls return the same cached
        /// list, and the list always describes WriteDataTo.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetEnumValueItem(Type enumType)
        {
            if (this._writeOption == null)
            {
                Array battleRoles = Enum.GetValues(typeof(WriteDataTo));
                List<EnumValueItem> enums = new List<EnumValueItem>(battleRoles.Length);
                enums.AddRange(battleRoles.Cast<WriteDataTo>().Select(v => new EnumValueItem((int)v, v.ToString(), EnumHelper.GetEnumDescriptionAttributeValue(v), null)));
                this._writeOption = enums.AsReadOnly();
            }

            return this._writeOption;
        }
    }
}
