namespace Bellero.DomainLayer.Models.Binding.Alarm
{
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Services;
    using Bellero.DomainLayer.Services.Binding;
    using Bellero.Utilities;
    using System.Collections.Generic;

    /// <summary>
    /// The definition of AlarmRecordBindingStore.
    /// </summary>
    internal class AlarmRecordBindingStore
    {
        /// <summary>
        /// The alarm record dictionary.
        /// </summary>
        public readonly Dictionary<Interface.Services.Binding.BindingSourceKeyValuePair, WeakCollection<IBindingSource>> _alarmRecordDictionary;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmRecordBindingStore" /> class.
        /// </summary>
        public AlarmRecordBindingStore()
        {
            // Keys are matched through AlarmBindingSourceKeyComparer, so a lookup by id and a
            // lookup by "VarName|Level" reach their entries only through that comparer's rules.
            this._alarmRecordDictionary = new Dictionary<Interface.Services.Binding.BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(new AlarmBindingSourceKeyComparer());
        }

        /// <summary>
        /// Add binding source to alarm record dictionary.
        /// </summary>
        /// <param name="id">The AlarmId.</param>
        /// <param name="bindingSource">The binding source.</param>
        /// <param name="targetService">The target service interface.</param>
        public void AddBindingSource(int id, IBindingSource bindingSource, Interface.Services.ITargetService targetService)
        {
            // Maps each alarm key to the screen bindings that reference it. Binding sources are
            // held in weak collections.
            if (bindingSource == null)
            {
                return;
            }

            var keyPair = new Interface.Services.Binding.BindingSourceKeyValuePair();
            var source = bindingSource.SourceValue;
            // A source without VariableName and Level is stored under the default key pair.
            if (source.ContainsKey("VariableName") && source.ContainsKey("Level"))
            {
                var alarmVarName = source["VariableName"].ToString();
                var alarmLevel = source["Level"].ToString();
                // A numeric Level is normalized to its AlarmType name, so keys match whether the
                // level was stored as a number or as a name.
                if (int.TryParse(source["Level"].ToString(), out int level))
                {
                    System.Enum.TryParse(level.ToString(System.Globalization.CultureInfo.InvariantCulture), out AlarmType alarmType);
                    alarmLevel = alarmType.ToString();
                }

                // With an id of -1 the alarm is looked up by name and level; otherwise it is
                // looked up by id.
                if (id == -1)
                {
                    var alarm = targetService.AlarmService.FindByAlarmParameters(alarmVarName, alarmLevel);
                    keyPair = this.udpateAlarmRecord(bindingSource, source, alarmVarName, alarmLevel, alarm);
                }
                else
                {
                    var alarm = targetService.AlarmService.FindById(id);
                    keyPair = this.udpateAlarmRecord(bindingSource, source, alarmVarName, alarmLevel, alarm);
                }
            }

            // Bindings that resolve to the same key share one collection.
            if (this._alarmRecordDictionary.ContainsKey(keyPair) && this._alarmRecordDictionary[keyPair] != null)
            {
                this._alarmRecordDictionary[keyPair].Add(bindingSource);
            }
            else
            {
                this._alarmRecordDictionary.Add(keyPair, new WeakCollection<IBindingSource> { bindingSource });
            }
        }

        /// <summary>
        /// Update alarm record after alarm updated or added.
        /// </summary>
        /// <param name="id">The Alarm ID.</param>
        /// <param name="varName">Variable name.</param>
        /// <param name="level">Alarm level.</param>
        /// <param name="groupId">Alarm group ID.</param>
        /// <param name="groupName">Alarm group name.</param>
        /// <param name="oldName">Old alarm variable name.</param>
        public void UpdateAddAlarmRecord(int id, string varName, string level, int groupId, string groupName, string oldName)
        {
            var keyPair = this.GetSourcePair(id);
            // An empty new name falls back to the old name, so a name-keyed entry can still be
            // found.
            if (string.IsNullOrEmpty(varName) && !string.IsNullOrEmpty(oldName))
            {
                varName = oldName;
            }

            // Bindings saved while the alarm did not exist are keyed by name, so that key is tried
            // when the id key is missing.
            if (!this._alarmRecordDictionary.ContainsKey(keyPair))
            {
                keyPair = this.GetSourcePair(-1, varName, level);
            }

            if (this._alarmRecordDictionary.ContainsKey(keyPair) && this._alarmRecordDictionary[keyPair] != null)
            {
                var values = this._alarmRecordDictionary[keyPair];

                //update content
                foreach (var item in values)
                {
                    if (item.SourceValue != null)
                    {
                        var source = item.SourceValue.ToDictionary();
                        source["VariableName"] = varName;
                        source["Level"] = level;
                        source["Expression"] = id;
                        source["AlarmGroupId"] = groupId;
                        source["AlarmGroupName"] = groupName;
                        item.SetSourceValue(source);
                    }
                }

                //update dictionary key
                this._alarmRecordDictionary.Remove(keyPair);
                var newKeyPair = this.GetSourcePair(id);
                this._alarmRecordDictionary[newKeyPair] = values;
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromAlarm(groupId, null, id, null, null, this.GetAlarmBindingSource());
            }
        }

        /// <summary>
        /// Update alarm record after alarm deleted.
        /// </summary>
        /// <param name="id">The alarm ID.</param>
        /// <param name="latestVarName">Variable name.</param>
        /// <param name="latestLevel">Alarm level.</param>
        /// <param name="alarmGroupName">Alarm group name.</param>
        public void UpdateDeleteAlarmRecord(int id, string latestVarName, string latestLevel, string alarmGroupName)
        {
            // When an alarm is deleted, its bindings are moved from the id key to a
            // "VarName|Level" key, so they can be re-attached if a matching alarm is added again.
            var keyPair = this.GetSourcePair(id);
            if (this._alarmRecordDictionary == null || !this._alarmRecordDictionary.ContainsKey(keyPair) || this._alarmRecordDictionary[keyPair] == null)
            {
                return;
            }

            //get current alarm record
            var values = this._alarmRecordDictionary[keyPair];

            //remove alarm here
            this._alarmRecordDictionary.Remove(keyPair);

            //update content
            foreach (var item in values)
            {
                if (item.SourceValue != null)
                {
                    var source = item.SourceValue.ToDictionary();
                    if (!string.IsNullOrWhiteSpace(latestVarName))
                    {
                        source["VariableName"] = latestVarName;
                    }
                    else
                    {
                        // A blank new name is taken from the item's stored name, and that name
                        // then becomes the name used for the new key.
                        latestVarName = (string)source["VariableName"];
                    }

                    source["Level"] = latestLevel;
                    source["Expression"] = -1;
                    source["AlarmGroupName"] = alarmGroupName;
                    item.SetSourceValue(source);
                }
            }

            //update dictionary key
            keyPair = this.GetSourcePair(-1, latestVarName, latestLevel);
            this._alarmRecordDictionary[keyPair] = values;
            ScreenGeneratorHelper.Instance.UpdateScreenIdFromAlarm(-1, alarmGroupName, -1, latestVarName + "-" + latestLevel, null, this.GetAlarmBindingSource());
        }

        /// <summary>
        /// Update AlarmRecord binding source when Alarm value change.
        /// </summary>
        /// <param name="groupId">Alarm group ID.</param>
        /// <param name="alarmId">Alarm ID.</param>
        public void UpdateOnAlarmDataChanged(int groupId, int alarmId)
        {
            // Only Id is set, so a match depends on how the comparer handles a key with no Name.
            var bindingKeyPair = new Interface.Services.Binding.BindingSourceKeyValuePair
            {
                Id = alarmId
            };

            if (this._alarmRecordDictionary.ContainsKey(bindingKeyPair))
            {
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromAlarm(groupId, null, alarmId, null, null, this.GetAlarmBindingSource());
            }
        }

        /// <summary>
        /// Update alarm record:content and alarm record key.
        /// </summary>
        /// <param name="bindingSource">The binding source.</param>
        /// <param name="source">The source.</param>
        /// <param name="alarmVarName">Alarm variable name.</param>
        /// <param name="alarmLevel">Alarm level.</param>
        /// <param name="alarm">Alarm.</param>
        /// <returns>Return alarm record key pair.</returns>
        private Interface.Services.Binding.BindingSourceKeyValuePair udpateAlarmRecord(IBindingSource bindingSource, IReadOnlyDictionary<string, object> source, string alarmVarName, string alarmLevel, IAlarm alarm)
        {
            Interface.Services.Binding.BindingSourceKeyValuePair keyPair;
            var dict = source.ToDictionary();
            if (alarm == null)
            {
                keyPair = this.GetSourcePair(-1, alarmVarName, alarmLevel);
                dict["Expression"] = -1;
            }
            else
            {
                keyPair = this.GetSourcePair(alarm.Id);
                dict["Expression"] = alarm.Id;
            }

            bindingSource.SetSourceValue(dict);
            return keyPair;
        }

        /// <summary>
        /// Get binding source key pair base on AlarmId,Name(VarName|Level).
        /// </summary>
        /// <param name="id">The alarm ID.</param>
        /// <param name="varName">The variable name.</param>
        /// <param name="level">The level.</param>
        /// <returns>Return binding source key pair.</returns>
        private Interface.Services.Binding.BindingSourceKeyValuePair GetSourcePair(int id, string varName = null, string level = null)
        {
            // For example, "Temp" and level "High" give "Temp|High"; a blank name gives null, so
            // the key is id-only.
            var name = !string.IsNullOrWhiteSpace(varName) ? varName + "|" + level : null;
            var keyPair = new Interface.Services.Binding.BindingSourceKeyValuePair()
            {
                Id = id,
                Name = name,
            };
            return keyPair;
        }

        /// <summary>
        /// Update binding source content and store after alarm group is deleted.
        /// </summary>
        /// <param name="alarmRecordCollection">Alarm record Collection.</param>
        /// <param name="latestAlarmGroupName">The latest alarm group name.</param>
        /// <param name="alarmGroupId">Alarm group ID.</param>
        public void UpdateDeleteAlarmGroup(List<AlarmRecordInfo> alarmRecordCollection, string latestAlarmGroupName, int alarmGroupId)
        {
            // Each record of a deleted group is re-keyed by name, and its group reference is set
            // to -1 with the group name stored in its place.
            foreach (var item in alarmRecordCollection)
            {
                var keyPair = this.GetSourcePair(item.AlarmRecordId);
                if (this._alarmRecordDictionary != null && this._alarmRecordDictionary.ContainsKey(keyPair) && this._alarmRecordDictionary[keyPair] != null)
                {
                    var values = this._alarmRecordDictionary[keyPair];

                    //remove alarm here
                    this._alarmRecordDictionary.Remove(keyPair);
                    keyPair = this.GetSourcePair(-1, item.AlarmRecordVarName, item.AlarmRecordLevel);

                    // update content
                    foreach (var value in values)
                    {
                        if (value.SourceValue != null)
                        {
                            var source = value.SourceValue.ToDictionary();
                            source["VariableName"] = item.AlarmRecordVarName;
                            source["Level"] = item.AlarmRecordLevel;
                            source["Expression"] = -1;
                            source["AlarmGroupId"] = -1;
                            source["AlarmGroupName"] = latestAlarmGroupName;
                            value.SetSourceValue(source);
                        }
                    }

                    //update dictionary key
                    this._alarmRecordDictionary[keyPair] = values;
                    ScreenGeneratorHelper.Instance.UpdateScreenIdFromAlarm(-1, null, -1, item.AlarmRecordVarName + "|" + item.AlarmRecordLevel, null, this.GetAlarmBindingSource());
                }
            }
        }

        /// <summary>
        /// Get alarmBinding source base on alarmvarname,alarm level.
        /// </summary>
        /// <returns>Return the intance of AlarmBindingSource.</returns>
        internal Dictionary<Interface.Services.Binding.BindingSourceKeyValuePair, WeakCollection<IBindingSource>> GetAlarmBindingSource()
        {
            return this._alarmRecordDictionary;
        }
    }
}
