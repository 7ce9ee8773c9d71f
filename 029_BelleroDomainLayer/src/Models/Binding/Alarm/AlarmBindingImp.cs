/*
 * Manages alarm bindings: it creates them and their sources from saved dictionaries, keeps each
 * new source registered so it can be resynchronized, and reacts to alarm group and record events.
 * Group, record and group-objects sources go to an AlarmBindingStore. All-alarms and operation-log
 * sources are kept in two dictionaries of their own. Event subscriptions made in the constructor
 * forward renames, deletions and data changes to the store. SynchronizeAll walks the store and
 * both dictionaries, and Dispose clears everything before releasing the subscriptions and the
 * store.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services.Binding;

using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.Binding.Alarm
{
    public class AlarmBindingImp : IBindingImp
    {
        /// <summary>
        /// Holds group, record and group-objects sources; it is created once in the constructor and
        /// released in Dispose.
        /// </summary>
        protected AlarmBindingStore _alarmBindingStore;
        /// <summary>
        /// Each dictionary is only ever used with one fixed key, so it holds at most one entry, and
        /// that entry's collection gathers every source of its kind.
        /// </summary>
        private readonly Dictionary<string, WeakCollection<IBindingSource>> _allAlarmsDictionary; //"Alarm"
        private readonly Dictionary<string, WeakCollection<IBindingSource>> _operationLogDictionary; //"OperationLog"

        private readonly IEventSubscriptionToken alarmGroupModifiedBindingEventToken;
        private readonly IEventSubscriptionToken alarmGroupRemoveBindingEventToken;
        private readonly IEventSubscriptionToken alarmRecordModifiedBindingEventToken;
        private readonly IEventSubscriptionToken alarmRecordRemoveBindingEventToken;
        private readonly IEventSubscriptionToken alarmDataChangedToken;
        internal AlarmBindingStore AlarmBindingStore => _alarmBindingStore;
        internal Dictionary<string, WeakCollection<IBindingSource>> AllAlarmsDictionary => _allAlarmsDictionary;
        internal Dictionary<string, WeakCollection<IBindingSource>> OperationLogDictionary => _operationLogDictionary;

        public AlarmBindingImp(IServiceEventHandler eventHandler)
        {
            _allAlarmsDictionary = new Dictionary<string, WeakCollection<IBindingSource>>();
            _operationLogDictionary = new Dictionary<string, WeakCollection<IBindingSource>>();

            // With a null event handler no subscription is made and every token stays null, which
            // Dispose tolerates through its null-conditional calls.
            alarmGroupModifiedBindingEventToken = eventHandler?.Subscribe<AlarmGroupModifiedBindingEvent>(x => UpdateAlarmGroupOnRename(x.EventArgs.AlarmGroupName, x.EventArgs.AlarmGroupId, x.EventArgs.AlarmRecordCollection));
            alarmGroupRemoveBindingEventToken = eventHandler?.Subscribe<AlarmGroupRemoveBindingEvent>(x => this.DeleteAlarmGroup(x.EventArgs));
            alarmRecordModifiedBindingEventToken = eventHandler?.Subscribe<AlarmRecordModifiedBindingEvent>(x => UpdateAlarmRecordOnRename(x.AlarmGroupId, x.AlarmGroupName, x.AlarmRecordId, x.AlarmRecordVarName, x.AlarmRecordLevel, x.OldName));
            alarmRecordRemoveBindingEventToken = eventHandler?.Subscribe<AlarmRecordRemoveBindingEvent>(x => this.DeleteAlarmRecord(x.EventArgs));
            // Data changes are passed on to the store by group id and alarm id.
            alarmDataChangedToken = eventHandler?.Subscribe<AlarmDataChangedEvent>(x => HandleAlarmDataChanged(x.EventArgs.AlarmGroupId, x.EventArgs.AlarmId));

            _alarmBindingStore = new AlarmBindingStore();
        }
        private void HandleAlarmDataChanged(int alarmGroupId, int alarmId) => _alarmBindingStore?.UpdateOnAlarmDataChanged(alarmGroupId, alarmId);

        /// <summary>
        /// Drops the registrations held here and in the store; event subscriptions stay in place.
        /// </summary>
        public void Clear()
        {
            _allAlarmsDictionary.Clear();
            _operationLogDictionary.Clear();
            _alarmBindingStore.Clear();
        }

        public IBinding Create(IDictionary<string, object> data)
        {
            // A Source entry that is not a dictionary yields null, and nothing is registered.
            IDictionary<string, object> sourceData = data["Source"] as IDictionary<string, object>;
            if (sourceData == null)
                return null;

            AlarmBinding newAlarmBinding = new AlarmBinding(data);

            // Here the type is read only from the top level and parsed case-sensitively; if
            // parsing fails, the value is the enum's default.
            Enum.TryParse(data["AlarmBindObjectType"].ToString(), out AlarmBindObjectType alarmBindObjType);

            switch (alarmBindObjType)
            {
                case AlarmBindObjectType.AlarmGroup:
                    // For a group, the Expression value is the group id; e.g. "12" in the source
                    // data becomes 12 by invariant-culture conversion.
                    _alarmBindingStore.AddAlarmGroupBindingSource(Convert.ToInt32(sourceData["Expression"], CultureInfo.InvariantCulture), newAlarmBinding?.Source, newAlarmBinding);
                    break;
                case AlarmBindObjectType.AlarmRecord:
                    // A record is registered under its group id, with Expression converted as the
                    // record id.
                    _alarmBindingStore.AddAlarmRecordBindingSource(Convert.ToInt32(sourceData["AlarmGroupId"], CultureInfo.InvariantCulture), Convert.ToInt32(sourceData["Expression"], CultureInfo.InvariantCulture), newAlarmBinding?.Source);
                    break;
                case AlarmBindObjectType.Alarm:
                    CreateAllAlarmsBindingSource(newAlarmBinding?.Source);
                    break;
                case AlarmBindObjectType.OperationLog:
                    CreateOperationLogBindingSource(newAlarmBinding?.Source);
                    break;
                case AlarmBindObjectType.AlarmGroupObjects:
                    _alarmBindingStore.AddAlarmGroupObjectsBindingSource(newAlarmBinding?.Source);
                    break;
            }

            // A type value not matched above still returns the binding, only without any
            // registration.
            return newAlarmBinding;
        }

        public IBindingSource CreateBindingSource(IDictionary<string, object> data)
        {
            // Without a type the source kind cannot be chosen, so null is returned; a type value
            // that no case matches also gives null.
            if (!data.ContainsKey("AlarmBindObjectType"))
            {
                return null;
            }
            IBindingSource bindingSource = null;

            Enum.TryParse(data["AlarmBindObjectType"].ToString(), out AlarmBindObjectType alarmBindObjType);
            switch (alarmBindObjType)
            {
                case AlarmBindObjectType.AlarmGroup:
                    bindingSource = new AlarmGroupBindingSource(data, alarmBindObjType);
                    break;
                case AlarmBindObjectType.AlarmGroupObjects:
                    bindingSource = new AlarmGroupObjectsBindingSource(data, alarmBindObjType);
                    break;
                case AlarmBindObjectType.AlarmRecord:
                    bindingSource = new AlarmRecordBindingSource(data, alarmBindObjType);
                    break;
                case AlarmBindObjectType.Alarm:
                    bindingSource = new AllAlarmsBindingSource(data, alarmBindObjType);
                    break;
                case AlarmBindObjectType.OperationLog:
                    bindingSource = new OperationLogBindingSource(data, alarmBindObjType);
                    break;
            }
            return bindingSource;
        }

        /// <summary>
        /// The store is synchronized first, then the operation-log sources, then the all-alarms
        /// sources.
        /// </summary>
        public void SynchronizeAll()
        {
            _alarmBindingStore.SynchronizeAlarm();

            if (_operationLogDictionary != null && _operationLogDictionary.Count > 0)
            {
                foreach (KeyValuePair<string, WeakCollection<IBindingSource>> collection in _operationLogDictionary)
                {
                    foreach (IBindingSource source in collection.Value)
                    {
                        source.Synchronize();
                    }
                }
            }

            if (_allAlarmsDictionary != null && _allAlarmsDictionary.Count > 0)
            {
                foreach (KeyValuePair<string, WeakCollection<IBindingSource>> collection in _allAlarmsDictionary)
                {
                    foreach (IBindingSource source in collection.Value)
                    {
                        source.Synchronize();
                    }
                }
            }
        }

        /// <summary>
        /// Each deleted group updates the group bindings, which also receive the group's record
        /// list, and then the group-objects bindings.
        /// </summary>
        protected virtual void DeleteAlarmGroup(List<AlarmGroupInfo> targets)
        {
            foreach (AlarmGroupInfo holder in targets)
            {
                _alarmBindingStore.UpdateDeleteAlarmGroup(holder.AlarmGroupId, holder.AlarmGroupName, holder.AlarmRecordCollection);
                _alarmBindingStore.UpdateDeleteAlarmGroupObjects(holder.AlarmGroupId, holder.AlarmGroupName);
            }
        }
        /// <summary>
        /// Every record of every group is passed on one at a time, together with its group's id and
        /// name.
        /// </summary>
        protected virtual void DeleteAlarmRecord(List<AlarmGroupInfo> targets)
        {
            foreach (AlarmGroupInfo holder in targets)
            {
                foreach (AlarmRecordInfo record in holder.AlarmRecordCollection)
                {
                    _alarmBindingStore.UpdateDeleteAlarmRecord(holder.AlarmGroupId, holder.AlarmGroupName, record.AlarmRecordId, record.AlarmRecordVarName, record.AlarmRecordLevel);
                }
            }
        }
        /// <summary>
        /// A group rename is handled as an add with the new name, for both group and group-objects
        /// bindings.
        /// </summary>
        protected virtual void UpdateAlarmGroupOnRename(string newName, int id, List<AlarmRecordInfo> alarmRecordCollection)
        {
            _alarmBindingStore.UpdateAddAlarmGroup(id, newName, alarmRecordCollection);
            _alarmBindingStore.UpdateAddAlarmGroupObjects(id, newName);
        }
        /// <summary>
        /// Passes the record's group, new variable name and level together with its old name.
        /// </summary>
        protected virtual void UpdateAlarmRecordOnRename(int alarmGroupId, string alarmGroupName, int alarmRecordId, string alarmRecordVarName, string alarmRecordLevel, string oldName)
        {
            _alarmBindingStore.UpdateAddAlarmRecord(alarmGroupId, alarmGroupName, alarmRecordId, alarmRecordVarName, alarmRecordLevel, oldName);
        }

        /// <summary>
        /// Null sources are ignored; otherwise the source joins the single "Alarm" collection,
        /// which is created on first use.
        /// </summary>
        private void CreateAllAlarmsBindingSource(IBindingSource bindingSource)
        {
            if (bindingSource == null)
            {
                return;
            }

            _allAlarmsDictionary.TryGetValue("Alarm", out WeakCollection<IBindingSource> value);
            if (value != null)
                value.Add(bindingSource);
            else
                _allAlarmsDictionary.Add("Alarm", new WeakCollection<IBindingSource>() { bindingSource });
        }
        /// <summary>
        /// Follows the same pattern as the all-alarms case, under the "OperationLog" key.
        /// </summary>
        private void CreateOperationLogBindingSource(IBindingSource bindingSource)
        {
            if (bindingSource == null)
            {
                return;
            }

            _operationLogDictionary.TryGetValue("OperationLog", out WeakCollection<IBindingSource> value);
            if (value != null)
                value.Add(bindingSource);
            else
                _operationLogDictionary.Add("OperationLog", new WeakCollection<IBindingSource>() { bindingSource });

        }

        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Registrations are cleared before the tokens are released, and the store is disposed
        /// last; nothing happens when disposing is false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Clear();
                alarmGroupModifiedBindingEventToken?.Dispose();
                alarmGroupRemoveBindingEventToken?.Dispose();
                alarmRecordModifiedBindingEventToken?.Dispose();
                alarmRecordRemoveBindingEventToken?.Dispose();
                alarmDataChangedToken?.Dispose();
                _alarmBindingStore.Dispose();
            }
        }
    }
}
