/*
 * Registers alarm-related binding sources for a panel that is not loaded, and keeps its lookup
 * tables keyed consistently as alarm groups and records are deleted or renamed.
 * LoadAlarmGroupSourceFromPanel reads the object type from the serialized value list and
 * dispatches to one loader per type. Each loader files the source under a fresh Guid in the shared
 * BindingSourceMapper, points the graphic target's "Source" slot at that Guid, and, for most
 * types, records the Guid in AlarmSourceCollection. Entries there use either an id key (group id,
 * record id) or a name key (group id -1 with group name, record id -1 with "variable-level"). The
 * delete overrides move entries from id keys to name keys, and the rename overrides move them
 * back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.Binding.Alarm;
using Bellero.DomainLayer.Models.Binding.GraphicObject;
using Bellero.DomainLayer.Models.Variable;
using Bellero.ScriptServices;
using Sqlite3CipherIF;

namespace Bellero.DomainLayer.Services.Binding
{
    /// <summary>
    /// Alarm panel unloaded binding.
    /// </summary>
    public sealed class AlarmPanelUnloadedBinding : AlarmBindingImp
    {
        /// <summary>
        /// Supplies both shared tables, BindingSourceMapper and AlarmSourceCollection, so every
        /// change made here is visible to whoever else holds the same data object.
        /// </summary>
        private readonly IPanelUnloadedBindingData _panelUnloadedBindingData;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmPanelUnloadedBinding"/> class.
        /// </summary>
        /// <param name="panelUnloadedBindingData">Panel Unloaded data</param>
        public AlarmPanelUnloadedBinding(IPanelUnloadedBindingData panelUnloadedBindingData) : 
            base(DomainServiceLocator.Default.Resolve<IServiceEventHandler>())
        {
            // The base class gets its event handler from the service locator, so the locator must
            // be set up before this constructor runs.
            _panelUnloadedBindingData = panelUnloadedBindingData;
        }

        /// <summary>
        /// Gets the binding source mapper.
        /// </summary>
        /// <value>The binding source mapper</value>
        private Dictionary<BindingSourceKeyValuePair, Dictionary<Guid, IBindingSource>> BindingSourceMapper =>
            _panelUnloadedBindingData.BindingSourceMapper;
            
        /// <summary>
        /// Method used to save the binding value from alarm groups.
        /// </summary>
        /// <param name="graphicTarget">Target graphic</param>
        /// <param name="bindingKeyValuePair">Binding Data</param>
        /// <param name="valueList">All alarm Value List</param>
        public bool LoadAlarmGroupSourceFromPanel(GraphicObjectBindingTarget graphicTarget,
            BindingSourceKeyValuePair bindingKeyValuePair, Dictionary<string, object> valueList)
        {
            // Throws rather than returning false if "Source" is absent or is not a string-keyed
            // dictionary; only a missing or unparsable type yields false.
            var sourceList = (Dictionary<string, object>)valueList["Source"];
            AlarmBindObjectType objectType;
            // The type is read from the nested source dictionary first, with the outer value list
            // as a fallback. If neither holds "AlarmBindObjectType", nothing is registered and the
            // method returns false.
            if (sourceList.ContainsKey("AlarmBindObjectType"))
            {
                if (!this.TryGetObjectType(sourceList, out objectType)) return false;
            }
            else
            {
                if (valueList.ContainsKey("AlarmBindObjectType"))
                {
                    if (!this.TryGetObjectType(valueList, out objectType)) return false;
                }
                else
                {
                    return false;
                }
            }

            // Each branch builds the concrete source from the nested source dictionary, not the
            // outer list, and reports success once the loader has run.
            if (objectType == AlarmBindObjectType.AlarmGroup)
            {
                var groupSourceSource =
                    new AlarmGroupBindingSource(sourceList, AlarmBindObjectType.AlarmGroup);
                this.LoadAlarmGroupSource(graphicTarget, bindingKeyValuePair, groupSourceSource);
                return true;
            }

            if (objectType == AlarmBindObjectType.AlarmRecord)
            {
                var alarmRecordSource = new AlarmRecordBindingSource(sourceList, AlarmBindObjectType.AlarmRecord);

                this.LoadAlarmRecordSourceFromPanel(graphicTarget, bindingKeyValuePair, alarmRecordSource);
                return true;
            }

            if (objectType == AlarmBindObjectType.AlarmGroupObjects)
            {
                var groupObjectsSourceSource =
                    new AlarmGroupObjectsBindingSource(sourceList, AlarmBindObjectType.AlarmGroupObjects);
                this.LoadAlarmGroupObjectsSource(graphicTarget, bindingKeyValuePair, groupObjectsSourceSource);
                return true;
            }

            if (objectType == AlarmBindObjectType.Alarm)
            {
                var allAlarmSource = new AllAlarmsBindingSource(sourceList, AlarmBindObjectType.Alarm);
                // Alarm and OperationLog share one loader; the string passed in becomes the group
                // name of their name-only key in AlarmSourceCollection.
                this.LoadAlarmAndOperationLogSource(graphicTarget, bindingKeyValuePair, allAlarmSource, "Alarm");
                return true;
            }

            if (objectType == AlarmBindObjectType.OperationLog)
            {
                var operationLogSource =
                    new OperationLogBindingSource(sourceList, AlarmBindObjectType.OperationLog);
                this.LoadAlarmAndOperationLogSource(graphicTarget, bindingKeyValuePair, operationLogSource, "OperationLog");
                return true;
            }

            // Reached when the text parsed into a value that matches none of the handled types.
            // One way is a numeric string, which Enum.TryParse accepts even when it is not a
            // defined member.
            return false;
        }

        private bool TryGetObjectType(IDictionary<string, object> source, out AlarmBindObjectType objectType)
        {
            // The indexer requires the key to be present, which both callers check first. A null
            // value gives a null string, which TryParse rejects, so the method returns false.
            if (Enum.TryParse(source["AlarmBindObjectType"]?.ToString(),
                out objectType)) 
                return true;
            return false;
        }

        /// <summary>
        /// Method used to save the binding value from alarm records.
        /// </summary>
        /// <param name="graphicTarget">Target graphic</param>
        /// <param name="bindingKeyValuePair">Binding Data</param>
        /// <param name="variableSource">Alarm value source</param>
        public void LoadAlarmRecordSourceFromPanel(GraphicObjectBindingTarget graphicTarget,
            BindingSourceKeyValuePair bindingKeyValuePair, IBindingSource variableSource)
        {
            // Get the new binding Guid
            var bindingSourceId = Guid.NewGuid();

            // Add Source to Mapper.
            if (BindingSourceMapper.ContainsKey(bindingKeyValuePair))
            {
                // Each call creates a fresh Guid, so repeated loads of the same binding key add
                // new entries and never overwrite earlier ones.
                BindingSourceMapper[bindingKeyValuePair].Add(bindingSourceId, variableSource);
            }
            else
            {
                var newSourceMapper =
                    new Dictionary<Guid, IBindingSource> { { bindingSourceId, variableSource } };
                BindingSourceMapper.Add(bindingKeyValuePair, newSourceMapper);
            }

            // Update the GraphicObject
            graphicTarget.SourceGuids["Source"] = bindingSourceId;

            // The record store is indexed by the integer group id and record id ("Expression"),
            // parsed culture-invariantly. It is filled even when the typed reads below fail.
            var valueList = variableSource.SourceValue.ToDictionary();

            AlarmBindingStore.AddAlarmRecordBindingSource(
                Convert.ToInt32(valueList["AlarmGroupId"],
                    CultureInfo.InvariantCulture),
                Convert.ToInt32(
                    valueList["Expression"],
                    CultureInfo.InvariantCulture),
                variableSource);
            // The same source is also tracked in AlarmSourceCollection, but only when both
            // "AlarmGroupId" and "Expression" can be read as integers; otherwise the Guid is in
            // the mapper and store only.
            var sourceValue = variableSource.SourceValue;
            var recordKey = new AlarmRecordBindingSourceKeyValuePair();
            if (sourceValue.TryGetValue("AlarmGroupId",
                    out int alarmGroupId) &&
                sourceValue.TryGetValue("Expression", out int recordId))
            {
                recordKey.AlarmGroupId = alarmGroupId;
                recordKey.Id = recordId;

                // A record id of -1 marks a record identified by name. The key then takes the
                // name-key shape used by DeleteAlarmRecord, for example VariableName "Tank1" and
                // Level "High" give Name "Tank1-High". If "AlarmGroupName" is missing, the parsed
                // group id stays in the key.
                if (recordId == -1)
                {
                    if (sourceValue.TryGetValue("AlarmGroupName", out string alarmGroupName))
                    {
                        recordKey.AlarmGroupId = -1;
                        recordKey.AlarmGroupName = alarmGroupName;
                    }

                    if (sourceValue.TryGetValue("VariableName",
                            out string alarmRecordVarName) && sourceValue.TryGetValue(
                            "Level", out string alarmRecordLevel))
                    {
                        recordKey.Name = alarmRecordVarName + "-" + alarmRecordLevel;
                    }
                }

                // Sources for the same record accumulate in one Guid list. If the stored list is
                // null, the null-conditional call skips the Guid without adding a new list.
                if (_panelUnloadedBindingData.AlarmSourceCollection.ContainsKey(recordKey))
                {
                    _panelUnloadedBindingData.AlarmSourceCollection[recordKey]?.Add(bindingSourceId);
                }
                else
                {
                    _panelUnloadedBindingData.AlarmSourceCollection.Add(recordKey,
                        new List<Guid> { bindingSourceId });
                }
            }
        }

        /// <summary>
        /// Method used to save the binding source from Alarm
        /// </summary>
        /// <param name="graphicTarget">Target graphic</param>
        /// <param name="bindingKeyValuePair">Binding Data</param>
        /// <param name="alarmSource">Alarm value source</param>
        /// <param name="keyName">Name used as the alarm source key</param>
        private void LoadAlarmAndOperationLogSource(GraphicObjectBindingTarget graphicTarget,
            BindingSourceKeyValuePair bindingKeyValuePair, AlarmBindingSource alarmSource, string keyName)
        {
            // Get the new binding Guid
            var bindingSourceId = Guid.NewGuid();

            // Add Source to Mapper.
            if (BindingSourceMapper.ContainsKey(bindingKeyValuePair))
            {
                BindingSourceMapper[bindingKeyValuePair].Add(bindingSourceId, alarmSource);
            }
            else
            {
                var newSourceMapper =
                    new Dictionary<Guid, IBindingSource> { { bindingSourceId, alarmSource } };
                BindingSourceMapper.Add(bindingKeyValuePair, newSourceMapper);
            }

            // Update the GraphicObject
            graphicTarget.SourceGuids["Source"] = bindingSourceId;
            // All-alarm and operation-log sources are tracked under a name-only key: group id -1
            // with "Alarm" or "OperationLog" as the group name.
            var key = new AlarmRecordBindingSourceKeyValuePair()
            {
                AlarmGroupId = -1,
                AlarmGroupName = keyName,
            };
            if (_panelUnloadedBindingData.AlarmSourceCollection.ContainsKey(key))
            {
                _panelUnloadedBindingData.AlarmSourceCollection[key]?.Add(bindingSourceId);
            }
            else
            {
                _panelUnloadedBindingData.AlarmSourceCollection.Add(key,
                    new List<Guid> { bindingSourceId });
            }
        }

        /// <summary>
        /// Method used to save the binding value from alarm group objects.
        /// </summary>
        /// <param name="graphicTarget">Target graphic</param>
        /// <param name="bindingKeyValuePair">Binding Data</param>
        /// <param name="alarmGroupObjectsSource">Alarm group objects value source</param>
        private void LoadAlarmGroupObjectsSource(GraphicObjectBindingTarget graphicTarget,
            BindingSourceKeyValuePair bindingKeyValuePair, AlarmGroupObjectsBindingSource alarmGroupObjectsSource)
        {
            // Get the new binding Guid
            var bindingSourceId = Guid.NewGuid();
            // Add Source to Mapper.
            if (BindingSourceMapper.ContainsKey(bindingKeyValuePair))
            {
                BindingSourceMapper[bindingKeyValuePair].Add(bindingSourceId, alarmGroupObjectsSource);
            }
            else
            {
                var newSourceMapper =
                    new Dictionary<Guid, IBindingSource> { { bindingSourceId, alarmGroupObjectsSource } };
                BindingSourceMapper.Add(bindingKeyValuePair, newSourceMapper);
            }

            // Update the GraphicObject
            graphicTarget.SourceGuids["Source"] = bindingSourceId;
            // Group-object sources go only to the mapper and the alarm store, not to
            // AlarmSourceCollection. Their screen references are refreshed through
            // ScreenGeneratorHelper in the delete and rename overrides.
            AlarmBindingStore.AddAlarmGroupObjectsBindingSource(alarmGroupObjectsSource);
        }

        /// <summary>
        /// Method used to save the binding value from alarm group.
        /// </summary>
        /// <param name="graphicTarget">Target graphic</param>
        /// <param name="bindingKeyValuePair">Binding Data</param>
        /// <param name="alarmGroupSource">Alarm group value source</param>
        private void LoadAlarmGroupSource(GraphicObjectBindingTarget graphicTarget,
            BindingSourceKeyValuePair bindingKeyValuePair, AlarmGroupBindingSource alarmGroupSource)
        {
            // Get the new binding Guid
            var bindingSourceId = Guid.NewGuid();

            // Add Source to Mapper.
            if (BindingSourceMapper.ContainsKey(bindingKeyValuePair))
            {
                BindingSourceMapper[bindingKeyValuePair].Add(bindingSourceId, alarmGroupSource);
            }
            else
            {
                var globalSourceMapper =
                    new Dictionary<Guid, IBindingSource> { { bindingSourceId, alarmGroupSource } };
                BindingSourceMapper.Add(bindingKeyValuePair, globalSourceMapper);
            }

            // Update the GraphicObject
            graphicTarget.SourceGuids["Source"] = bindingSourceId;
            // Without an "Expression" entry the group is stored under id -1.
            int groupId = -1;
            if (alarmGroupSource.SourceValue.ContainsKey("Expression"))
            {
                groupId = Convert.ToInt32(alarmGroupSource.SourceValue["Expression"], CultureInfo.InvariantCulture);
            }

            AlarmBindingStore.AddAlarmGroupBindingSource(groupId, alarmGroupSource, null);
            var sourceValue = alarmGroupSource.SourceValue;
            var recordKey = new AlarmRecordBindingSourceKeyValuePair();
            // Only sources whose "Expression" reads as an integer are tracked in
            // AlarmSourceCollection. A group id of -1 together with a "Name" gives the name key
            // that DeleteAlarmGroup produces and UpdateAlarmGroupOnRename looks for.
            if (sourceValue.TryGetValue("Expression", out int alarmGroupId))
            {
                recordKey.AlarmGroupId = alarmGroupId;
                if (alarmGroupId == -1 &&
                    sourceValue.TryGetValue("Name",
                        out string alarmGroupName))
                {
                    recordKey.AlarmGroupName = alarmGroupName;
                }

                if (_panelUnloadedBindingData.AlarmSourceCollection.ContainsKey(recordKey))
                {
                    _panelUnloadedBindingData.AlarmSourceCollection[recordKey]?.Add(bindingSourceId);
                }
                else
                {
                    _panelUnloadedBindingData.AlarmSourceCollection.Add(recordKey,
                        new List<Guid> { bindingSourceId });
                }
            }
        }

        /// <summary>
        /// Deletes an alarm group.
        /// </summary>
        /// <param name="targets">List of targeted alarm group Infos</param>
        protected override void DeleteAlarmGroup(List<AlarmGroupInfo> targets)
        {
            // Each deleted group's tracked Guids are moved from its id key to a name key, so they
            // can be rebound when a group with that name reappears through
            // UpdateAlarmGroupOnRename.
            base.DeleteAlarmGroup(targets);
            foreach (var target in targets)
            {
                // Sets only the group id, matching the group key that LoadAlarmGroupSource builds
                // for a group with a positive id.
                var newKey = new AlarmRecordBindingSourceKeyValuePair()
                {
                    AlarmGroupId = target.AlarmGroupId,
                };
                var groupKey = new AlarmRecordBindingSourceKeyValuePair
                {
                    AlarmGroupId = -1,
                    AlarmGroupName = target.AlarmGroupName
                };

                if (_panelUnloadedBindingData.AlarmSourceCollection.TryGetValue(newKey, out var bingIdList))
                {
                    _panelUnloadedBindingData.AlarmSourceCollection.Remove(newKey);

                    // The indexer assignment replaces any list already parked under the same name
                    // key instead of merging with it.
                    _panelUnloadedBindingData.AlarmSourceCollection[groupKey] = bingIdList;
                }

                // Each record of the deleted group is also moved from (group id, record id) to the
                // name-key shape, for example record "Tank1" at level "High" in group "Pumps"
                // becomes (-1, "Pumps", -1, "Tank1-High").
                foreach(var record in target.AlarmRecordCollection)
                {
                    var subKey = new AlarmRecordBindingSourceKeyValuePair()
                    {
                        AlarmGroupId = target.AlarmGroupId,
                        Id = record.AlarmRecordId,
                    };
                    if (_panelUnloadedBindingData.AlarmSourceCollection.TryGetValue(subKey, out var subBindingIdList))
                    {
                        var subPutKey = new AlarmRecordBindingSourceKeyValuePair()
                        {
                            AlarmGroupId = -1,
                            AlarmGroupName = target.AlarmGroupName,
                            Id = -1,
                            Name = record.AlarmRecordVarName + "-" + record.AlarmRecordLevel
                        };

                        _panelUnloadedBindingData.AlarmSourceCollection.Remove(subKey);

                        _panelUnloadedBindingData.AlarmSourceCollection[subPutKey] = subBindingIdList;
                    }
                }
                // Runs once per deleted group, whether or not any entry was moved, passing the
                // group name with id -1.
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromAlarmGroupObjects(groupKey.AlarmGroupName, groupKey.AlarmGroupId, BindingSourceMapper);
            }
        }

        /// <summary>
        /// Deletes an alarm record.
        /// </summary>
        /// <param name="targets">Alarm record targets</param>
        protected override void DeleteAlarmRecord(List<AlarmGroupInfo> targets)
        {
            base.DeleteAlarmRecord(targets);
            foreach (var target in targets)
            {
                // Moves only records that have tracked Guids under their id key; records with no
                // bindings are skipped.
                foreach (var record in target.AlarmRecordCollection)
                {
                    var key = new AlarmRecordBindingSourceKeyValuePair()
                    {
                        AlarmGroupId = target.AlarmGroupId,
                        Id = record.AlarmRecordId,
                    };
                    if (_panelUnloadedBindingData.AlarmSourceCollection.ContainsKey(key))
                    {
                        var newKey = new AlarmRecordBindingSourceKeyValuePair()
                        {
                            AlarmGroupId = -1,
                            AlarmGroupName = target.AlarmGroupName,
                            Id = -1,
                            Name = record.AlarmRecordVarName + "-" + record.AlarmRecordLevel
                        };
                        var bindingIds = _panelUnloadedBindingData.AlarmSourceCollection[key];
                        _panelUnloadedBindingData.AlarmSourceCollection.Remove(key);
                        // The group name comes from the target, so the resulting key matches what
                        // UpdateAlarmRecordOnRename rebuilds from the group and record names.
                        _panelUnloadedBindingData.AlarmSourceCollection[newKey] = bindingIds;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the alarm group.
        /// </summary>
        /// <param name="newName">Alarm group new name</param>
        /// <param name="id">Alarm group id</param>
        /// <param name="alarmRecordCollection">Alarm records</param>
        protected override void UpdateAlarmGroupOnRename(string newName, int id, List<AlarmRecordInfo> alarmRecordCollection)
        {
            base.UpdateAlarmGroupOnRename(newName, id,alarmRecordCollection);
            // The screen references of group-object bindings are refreshed with the new name and
            // real id before the tracked keys are moved.
            ScreenGeneratorHelper.Instance.UpdateScreenIdFromAlarmGroupObjects(newName, id, BindingSourceMapper);
            // Looks for Guids parked under the new group name by a delete or by a name-based load,
            // and rebinds them to the id key of the renamed group.
            var key = new AlarmRecordBindingSourceKeyValuePair()
            {
                AlarmGroupId =-1,
                AlarmGroupName = newName,
            };
            if (_panelUnloadedBindingData.AlarmSourceCollection.ContainsKey(key))
            {
                var putKey = new AlarmRecordBindingSourceKeyValuePair()
                {
                    AlarmGroupId = id,
                };
                var bindingIds = _panelUnloadedBindingData.AlarmSourceCollection[key];
                _panelUnloadedBindingData.AlarmSourceCollection.Remove(key);
                // Replaces any list already held under the id key rather than merging the two.
                _panelUnloadedBindingData.AlarmSourceCollection[putKey] = bindingIds;
            }
            // The records are handled the same way: parked "variable-level" name keys under the
            // new group name move back to (group id, record id).
            foreach (AlarmRecordInfo record in alarmRecordCollection)
            {
                var recordKey = new AlarmRecordBindingSourceKeyValuePair
                {
                    AlarmGroupId = -1,
                    AlarmGroupName = newName,
                    Id = -1,
                    Name = record.AlarmRecordVarName + "-" + record.AlarmRecordLevel,
                };
                if (_panelUnloadedBindingData.AlarmSourceCollection.ContainsKey(recordKey))
                {
                    var putKey = new AlarmRecordBindingSourceKeyValuePair()
                    {
                        AlarmGroupId = id,
                        Id = record.AlarmRecordId,
                    };
                    var bindingIds = _panelUnloadedBindingData.AlarmSourceCollection[recordKey];
                    _panelUnloadedBindingData.AlarmSourceCollection.Remove(recordKey);
                    _panelUnloadedBindingData.AlarmSourceCollection[putKey] = bindingIds;
                }
            }
        }

        /// <summary>
        /// Updates the alarm record.
        /// </summary>
        /// <param name="alarmGroupId">Alarm record group id</param>
        /// <param name="alarmGroupName">Alarm record group name</param>
        /// <param name="alarmRecordId">Alarm record id</param>
        /// <param name="alarmRecordVarName">Alarm record variable name</param>
        /// <param name="alarmRecordLevel">Alarm record level</param>
        /// <param name="oldName">Old name</param>
        protected override void UpdateAlarmRecordOnRename(int alarmGroupId, string alarmGroupName, int alarmRecordId,
            string alarmRecordVarName, string alarmRecordLevel, string oldName)
        {
            base.UpdateAlarmRecordOnRename(alarmGroupId,alarmGroupName, alarmRecordId,alarmRecordVarName,alarmRecordLevel,oldName);
            // Rebuilds the name key from the record's group name, variable name and level, the
            // shape produced by DeleteAlarmRecord and by name-based record loads. Entries parked
            // under it move to the record's id key.
            var loadedKey = new AlarmRecordBindingSourceKeyValuePair
            {
                AlarmGroupId = -1,
                AlarmGroupName = alarmGroupName,
                Id = -1,
                Name = alarmRecordVarName + "-" + alarmRecordLevel,
            };
            if (_panelUnloadedBindingData.AlarmSourceCollection.ContainsKey(loadedKey))
            {
                var putKey = new AlarmRecordBindingSourceKeyValuePair()
                {
                    AlarmGroupId = alarmGroupId,
                    Id = alarmRecordId
                };
                var bindingIds = _panelUnloadedBindingData.AlarmSourceCollection[loadedKey];
                _panelUnloadedBindingData.AlarmSourceCollection.Remove(loadedKey);
                // Overwrites any list already stored under the id key.
                _panelUnloadedBindingData.AlarmSourceCollection[putKey] = bindingIds;
            }
        }
    }
}
