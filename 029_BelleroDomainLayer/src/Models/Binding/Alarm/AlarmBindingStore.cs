/*
 * Tracks which binding sources refer to alarm groups and alarm records, and rewrites their source
 * values when groups are created or deleted. Group-level sources sit in one map, and record-level
 * sources sit in per-group AlarmRecordBindingStore instances. Both maps are keyed by the group's
 * Id, or by Id -1 plus the group name while no such group exists. Sources listing several groups
 * share one fixed key and are edited entry by entry. The UpdateAdd and UpdateDelete methods move
 * entries between the name key and the Id key, so later lookups by Id find them, and then ask
 * ScreenGeneratorHelper to refresh screen ids.
 */
namespace Bellero.DomainLayer.Models.Binding.Alarm
{
    #region Using Directives

    using Bellero.DomainLayer.Interface;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Binding;
    using Bellero.DomainLayer.Services;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;

    #endregion

    public sealed class AlarmBindingStore : IDisposable
    {
        /// <summary>
        /// Record-level sources per group. A group's store is created on its first record binding
        /// and is moved as a whole, never rebuilt, when the group's key changes.
        /// </summary>
        private readonly Dictionary<BindingSourceKeyValuePair, AlarmRecordBindingStore> _alarmGroupAndRecordMap;

        /// <summary>
        /// Group-level sources whose value names the group in its Name and Expression entries. Both
        /// group-keyed maps use AlarmBindingSourceKeyComparer, so a key built fresh from an Id or a
        /// name finds the stored entry.
        /// </summary>
        private readonly Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> _alarmGroupDictionary;

        /// <summary>
        /// Only ever holds the key AlarmGroupObjects. Its sources carry a Contents list of
        /// Name/Expression dictionaries, one per referenced group.
        /// </summary>
        private readonly Dictionary<string, WeakCollection<IBindingSource>> _alarmGroupObjectsDictionary;

        private readonly ITargetService _targetService;

        internal Dictionary<BindingSourceKeyValuePair, AlarmRecordBindingStore> AlarmGroupAndRecordMap
        {
            get
            {
                return _alarmGroupAndRecordMap;
            }
        }

        internal Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> AlarmGroupDictionary
        {
            get
            {
                return _alarmGroupDictionary;
            }
        }

        internal Dictionary<string, WeakCollection<IBindingSource>> AlarmGroupObjectsDictionary
        {
            get
            {
                return _alarmGroupObjectsDictionary;
            }
        }

        public AlarmBindingStore()
        {
            _alarmGroupDictionary =
                new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(
                    new AlarmBindingSourceKeyComparer());
            _alarmGroupAndRecordMap =
                new Dictionary<BindingSourceKeyValuePair, AlarmRecordBindingStore>(new AlarmBindingSourceKeyComparer());
            _alarmGroupObjectsDictionary = new Dictionary<string, WeakCollection<IBindingSource>>();
            // Resolved once here; each group lookup in the add methods goes through its
            // AlarmService.
            _targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
        }

        public void AddAlarmGroupBindingSource(
            int alarmGroupId,
            IBindingSource bindingSource,
            IBinding binding = null)
        {
            if (bindingSource == null)
            {
                return;
            }
            // If the group id is -1 and the source has no Name entry, neither branch runs: the
            // source value is left unchanged and the source is filed under this key as
            // constructed.
            var alarmKeyPair = new BindingSourceKeyValuePair();
            var source = bindingSource.SourceValue;
            // When the lookup finds no group, udpateAlarmGroupExpresstion keys the source by its
            // Name with Id -1. That is the entry UpdateAddAlarmGroup later moves once a group with
            // that name is created.
            if (alarmGroupId != -1)
            {
                var alarmGroup = _targetService.AlarmService.FindGroupById(alarmGroupId);
                udpateAlarmGroupExpresstion(bindingSource, alarmKeyPair, source, alarmGroup);
            }
            else if (source.ContainsKey("Name"))
            {
                var name = source["Name"].ToString();
                var alarmGroup = _targetService.AlarmService.FindGroupByName(name);
                udpateAlarmGroupExpresstion(bindingSource, alarmKeyPair, source, alarmGroup);
            }


            // Sources for the same group share one weak collection; this appends to it, or starts
            // the collection for the first source.
            if (_alarmGroupDictionary.ContainsKey(alarmKeyPair) && _alarmGroupDictionary[alarmKeyPair] != null)
            {
                _alarmGroupDictionary[alarmKeyPair].Add(bindingSource);
            }
            else
            {
                _alarmGroupDictionary.Add(alarmKeyPair, new WeakCollection<IBindingSource> { bindingSource });
            }
        }

        public void AddAlarmGroupObjectsBindingSource(IBindingSource bindingSource)
        {
            if (bindingSource == null)
            {
                return;
            }

            // Every group-list source goes into the same collection, whatever groups it lists, and
            // the Objects update methods scan all of them.
            if (_alarmGroupObjectsDictionary.ContainsKey("AlarmGroupObjects")
                && _alarmGroupObjectsDictionary["AlarmGroupObjects"] != null)
            {
                _alarmGroupObjectsDictionary["AlarmGroupObjects"].Add(bindingSource);
            }
            else
            {
                _alarmGroupObjectsDictionary.Add("AlarmGroupObjects", new WeakCollection<IBindingSource> { bindingSource });
            }
        }

        public void UpdateAddAlarmGroup(
            int alarmGroupId,
            string alarmGroupName,
            List<AlarmRecordInfo> alarmRecordCollection)
        {
            // An empty name can never have been used as a name key, so there is nothing to move.
            if (string.IsNullOrEmpty(alarmGroupName))
            {
                return;
            }
            // Sources filed while the group did not exist were keyed by Id -1 and this name, so
            // this key finds them.
            var alarmKeyPair = new BindingSourceKeyValuePair { Id = -1, Name = alarmGroupName };

            if (_alarmGroupDictionary.ContainsKey(alarmKeyPair) && _alarmGroupDictionary[alarmKeyPair] != null)
            {
                var bindingSources = _alarmGroupDictionary[alarmKeyPair];
                foreach (var bindingSource in bindingSources)
                {
                    if (bindingSource.SourceValue != null)
                    {
                        // Each source's value is rewritten to point at the new Id and set back.
                        // For example, Name Pumps with Expression -1 becomes Name Pumps with
                        // Expression 12 for group 12.
                        var dictSource = bindingSource.SourceValue.ToDictionary();
                        dictSource["Name"] = alarmGroupName;
                        dictSource["Expression"] = alarmGroupId;
                        bindingSource.SetSourceValue(dictSource);
                    }
                }

                // The collection moves from the name key to the Id key. If sources are already
                // bound to that Id, they are merged in one by one; otherwise the same collection
                // object is reused.
                _alarmGroupDictionary.Remove(alarmKeyPair);

                var idKeyPair = new BindingSourceKeyValuePair { Id = alarmGroupId };
                if (_alarmGroupDictionary.ContainsKey(idKeyPair) && _alarmGroupDictionary[idKeyPair] != null)
                {
                    foreach (var bindingSource in bindingSources)
                    {
                        _alarmGroupDictionary[idKeyPair].Add(bindingSource);
                    }
                }
                else
                {
                    _alarmGroupDictionary[idKeyPair] = bindingSources;
                }

                // update screen id
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromAlarmGroup(
                    alarmGroupId,
                    null,
                    null,
                    GetAlarmGroupBinding());
            }
            else
            {
                var idKeyPair = new BindingSourceKeyValuePair { Id = alarmGroupId };
                // Even with nothing to move, sources already bound by Id still get their screen
                // ids refreshed.
                if (_alarmGroupDictionary.ContainsKey(idKeyPair))
                {
                    // update screen id
                    ScreenGeneratorHelper.Instance.UpdateScreenIdFromAlarmGroup(
                        alarmGroupId,
                        null,
                        null,
                        GetAlarmGroupBinding());
                }
            }


            // Record stores filed under the name key move the same way. Each record of the group
            // is first passed to the store, so its record sources are updated. A null record list
            // returns here, which leaves the store under the name key.
            if (_alarmGroupAndRecordMap.ContainsKey(alarmKeyPair))
            {
                var alarmRecordBindingStore = _alarmGroupAndRecordMap[alarmKeyPair];

                if (alarmRecordCollection == null)
                {
                    return;
                }

                foreach (var alarmRecordInfo in alarmRecordCollection)
                {
                    alarmRecordBindingStore.UpdateAddAlarmRecord(
                        alarmRecordInfo.AlarmRecordId,
                        alarmRecordInfo.AlarmRecordVarName,
                        alarmRecordInfo.AlarmRecordLevel,
                        alarmGroupId,
                        alarmGroupName,
                        null);
                }

                _alarmGroupAndRecordMap.Remove(alarmKeyPair);

                var idKeyPair = new BindingSourceKeyValuePair { Id = alarmGroupId };
                // Unlike the group map, a store already under the Id key is replaced rather than
                // merged.
                if (_alarmGroupAndRecordMap.ContainsKey(idKeyPair))
                {
                    _alarmGroupAndRecordMap[idKeyPair] = alarmRecordBindingStore;
                }
                else
                {
                    _alarmGroupAndRecordMap.Add(idKeyPair, alarmRecordBindingStore);
                }
            }
        }

        public void UpdateAddAlarmGroupObjects(int alarmGroupId, string alarmGroupName)
        {
            if (string.IsNullOrEmpty(alarmGroupName) || !_alarmGroupObjectsDictionary.ContainsKey("AlarmGroupObjects")
                || _alarmGroupObjectsDictionary["AlarmGroupObjects"] == null)
            {
                return;
            }

            // Each source's Contents entries are rewritten and then deduplicated by Name and
            // Expression, because one group referenced once by name and once by Id becomes a
            // single entry after the rewrite. For group 12 named Pumps, entries (Pumps, -1) and
            // (Pumps, 12) both become (Pumps, 12), and only the first is kept.
            _alarmGroupObjectsDictionary["AlarmGroupObjects"].ForEach( x =>
            {
                if (x.SourceValue != null)
                {
                    IList<object> contents;
                    List<IDictionary<string, object>> uniqueContents;
                    var dictSource = GetSourceDictionary(x, out contents, out uniqueContents);

                    foreach (IDictionary<string, object> content in contents.OfType<IDictionary<string, object>>())
                    {
                        // Expression is parsed from its string form, so a boxed number and a
                        // numeric string compare alike; a non-numeric Expression makes int.Parse
                        // throw FormatException.
                        var exp = int.Parse(content["Expression"].ToString(), CultureInfo.InvariantCulture);
                        var name = content["Name"].ToString();

                        // Matches by Id or by name, so entries still holding -1 and entries
                        // already holding the Id both take the current name and Id.
                        if (exp.Equals(alarmGroupId) || name.Equals(alarmGroupName))
                        {
                            content["Name"] = alarmGroupName;
                            content["Expression"] = alarmGroupId;
                            // update screen id
                            ScreenGeneratorHelper.Instance.UpdateFromBindingSource(x, null);
                        }

                        // The test uses object.Equals on the stored values, so an Expression kept
                        // as a boxed int and one kept as a string are not treated as duplicates.
                        if (!uniqueContents.Any(y => y["Name"].Equals(content["Name"]) && y["Expression"].Equals(content["Expression"])))
                        {
                            uniqueContents.Add(content);
                        }
                    }

                    // Only dictionary entries survive, since OfType skips any other items in
                    // Contents.
                    dictSource["Contents"] = uniqueContents.Select(c => (object)c).ToList();
                    x.SetSourceValue(dictSource);
                }
            });
        }

        /// <summary>
        /// Reverses UpdateAddAlarmGroup for a removed group. Sources bound to the Id are rewritten
        /// to Expression -1 with the given name and moved to the name key, where a later group with
        /// that name would find them.
        /// </summary>
        public void UpdateDeleteAlarmGroup(
            int alarmGroupId,
            string latestAlarmGroupName,
            List<AlarmRecordInfo> alarmRecordCollection)
        {
            var alarmKeyPair = new BindingSourceKeyValuePair { Id = alarmGroupId };
            if (_alarmGroupDictionary.ContainsKey(alarmKeyPair) && _alarmGroupDictionary[alarmKeyPair] != null)
            {
                var bindingSources = _alarmGroupDictionary[alarmKeyPair];
                foreach (var bindingSource in bindingSources)
                {
                    if (bindingSource.SourceValue != null)
                    {
                        var dictSource = bindingSource.SourceValue.ToDictionary();
                        dictSource["Name"] = latestAlarmGroupName;
                        dictSource["Expression"] = -1;
                        bindingSource.SetSourceValue(dictSource);
                    }
                }

                _alarmGroupDictionary.Remove(alarmKeyPair);

                var nameKeyPair = new BindingSourceKeyValuePair { Id = -1, Name = latestAlarmGroupName };
                // Indexer assignment replaces any collection already under that name instead of
                // merging with it.
                _alarmGroupDictionary[nameKeyPair] = bindingSources;


                // update screen id
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromAlarmGroup(
                    -1,
                    latestAlarmGroupName,
                    null,
                    GetAlarmGroupBinding());
            }
            
            AlarmRecordBindingStore alarmRecordBindingStore = null;
            // The record store is told first, so its record sources are rewritten; it is then
            // moved to the name key, again replacing any store already there.
            if (_alarmGroupAndRecordMap.ContainsKey(alarmKeyPair))
            {
                alarmRecordBindingStore = _alarmGroupAndRecordMap[alarmKeyPair];
                alarmRecordBindingStore.UpdateDeleteAlarmGroup(
                    alarmRecordCollection,
                    latestAlarmGroupName,
                    alarmGroupId);

                _alarmGroupAndRecordMap.Remove(alarmKeyPair);

                var nameKeyPair = new BindingSourceKeyValuePair { Id = -1, Name = latestAlarmGroupName };
                _alarmGroupAndRecordMap[nameKeyPair] = alarmRecordBindingStore;
            }
        }

        /// <summary>
        /// Only entries holding the deleted group's Id are rewritten, to Expression -1 and the
        /// latest name; entries are then deduplicated as in UpdateAddAlarmGroupObjects.
        /// </summary>
        public void UpdateDeleteAlarmGroupObjects(int alarmGroupId, string latestAlarmGroupName)
        {
            if (!_alarmGroupObjectsDictionary.ContainsKey("AlarmGroupObjects")
                || _alarmGroupObjectsDictionary["AlarmGroupObjects"] == null)
            {
                return;
            }

            _alarmGroupObjectsDictionary["AlarmGroupObjects"].ForEach(x =>
            {
                if (x.SourceValue != null)
                {
                    IList<object> contents;
                    List<IDictionary<string, object>> uniqueContents;
                    var dictSource = GetSourceDictionary(x, out contents, out uniqueContents);

                    foreach (IDictionary<string, object> content in contents.OfType<IDictionary<string, object>>())
                    {
                        var exp = int.Parse(content["Expression"].ToString(), CultureInfo.InvariantCulture);

                        if (exp.Equals(alarmGroupId))
                        {
                            content["Name"] = latestAlarmGroupName;
                            content["Expression"] = -1;
                        }

                        if (!uniqueContents.Any(y => y["Name"].Equals(content["Name"]) && y["Expression"].Equals(content["Expression"])))
                        {
                            uniqueContents.Add(content);
                        }
                    }

                    dictSource["Contents"] = uniqueContents.Select(c => (object)c).ToList();
                    x.SetSourceValue(dictSource);
                }
            });
        }

        /// <summary>
        /// Only the store under the Id key is reached, so record sources of a group still filed by
        /// name are not notified.
        /// </summary>
        public void UpdateOnAlarmDataChanged(int alarmGroupId, int alarmId)
        {
            var alarmKeyPair = new BindingSourceKeyValuePair { Id = alarmGroupId };
            if (_alarmGroupAndRecordMap.ContainsKey(alarmKeyPair))
            {
                var alarmRecordStore = _alarmGroupAndRecordMap[alarmKeyPair];
                if (alarmRecordStore != null)
                {
                    alarmRecordStore.UpdateOnAlarmDataChanged(alarmGroupId, alarmId);
                }
            }
        }

        /// <summary>
        /// Returns the source value as a dictionary for the caller to edit and set back. The
        /// contents list is null when the Contents entry is not an IList&lt;object&gt;.
        /// </summary>
        private static IDictionary<string, object> GetSourceDictionary(IBindingSource x, out IList<object> contents, out List<IDictionary<string, object>> uniqueContents)
        {
            var dictSource = x.SourceValue.ToDictionary();
            contents = dictSource["Contents"] as IList<object>;
            uniqueContents = new List<IDictionary<string, object>>();
            return dictSource;
        }

        /// <summary>
        /// Mirrors AddAlarmGroupBindingSource for record-level sources, but reads and writes the
        /// AlarmGroupName and AlarmGroupId entries. The source is filed in its group's
        /// AlarmRecordBindingStore, which is created on first use.
        /// </summary>
        public void AddAlarmRecordBindingSource(int alarmGroupId, int alarmRecordId, IBindingSource bindingSource)
        {
            if (bindingSource == null)
            {
                return;
            }
            var alarmSourcePair = new BindingSourceKeyValuePair();
            var source = bindingSource.SourceValue;
            if (alarmGroupId != -1)
            {
                var alarmGroup = _targetService.AlarmService.FindGroupById(alarmGroupId);
                udpateAlarmGroup(bindingSource, alarmSourcePair, source, alarmGroup);
            }
            else if (source.ContainsKey("AlarmGroupName"))
            {
                var name = source["AlarmGroupName"].ToString();
                var alarmGroup = _targetService.AlarmService.FindGroupByName(name);
                udpateAlarmGroup(bindingSource, alarmSourcePair, source, alarmGroup);
            }

            AlarmRecordBindingStore alarmRecordStore;
            if (_alarmGroupAndRecordMap.ContainsKey(alarmSourcePair) && _alarmGroupAndRecordMap[alarmSourcePair] != null)
            {
                alarmRecordStore = _alarmGroupAndRecordMap[alarmSourcePair];
            }
            else
            {
                alarmRecordStore = new AlarmRecordBindingStore();
                _alarmGroupAndRecordMap.Add(alarmSourcePair, alarmRecordStore);
            }

            alarmRecordStore.AddBindingSource(alarmRecordId, bindingSource, _targetService);
        }

        public void UpdateAddAlarmRecord(
            int alarmGroupId,
            string alarmGroupName,
            int alarmRecordId,
            string alarmRecordVarName,
            string alarmRecordLevel,
            string oldName)
        {
            // Tries the Id key first and falls back to the name key, so a record added to a group
            // still filed by name is delivered.
            var alarmKeyPair = new BindingSourceKeyValuePair { Id = alarmGroupId };

            if (!_alarmGroupAndRecordMap.ContainsKey(alarmKeyPair))
            {
                alarmKeyPair = new BindingSourceKeyValuePair { Id = -1, Name = alarmGroupName };
            }

            if (_alarmGroupAndRecordMap.ContainsKey(alarmKeyPair))
            {
                var alarmRecordStore = _alarmGroupAndRecordMap[alarmKeyPair];
                alarmRecordStore?.UpdateAddAlarmRecord(
                    alarmRecordId,
                    alarmRecordVarName,
                    alarmRecordLevel,
                    alarmGroupId,
                    alarmGroupName,
                    oldName);
            }
        }

        public void UpdateDeleteAlarmRecord(
            int alarmGroupId,
            string alarmGroupName,
            int alarmRecordId,
            string alarmRecordVarName,
            string alarmRecordLevel)
        {
            // Only the Id key is searched here, unlike UpdateAddAlarmRecord.
            var alarmKeyPair = new BindingSourceKeyValuePair { Id = alarmGroupId };

            if (_alarmGroupAndRecordMap.ContainsKey(alarmKeyPair))
            {
                var alarmRecordStore = _alarmGroupAndRecordMap[alarmKeyPair];
                alarmRecordStore?.UpdateDeleteAlarmRecord(
                    alarmRecordId,
                    alarmRecordVarName,
                    alarmRecordLevel,
                    alarmGroupName);
            }
        }

        /// <summary>
        /// Sets the key and the AlarmGroupId entry from the found group. If no group is found, it
        /// uses Id -1 plus the AlarmGroupName entry and sets AlarmGroupId to -1. The group name
        /// stored in the source is left as it is.
        /// </summary>
        private static void udpateAlarmGroup(
            IBindingSource bindingSource,
            BindingSourceKeyValuePair alarmSourcePair,
            IReadOnlyDictionary<string, object> source,
            IAlarmGroup alarmGroup)
        {
            var dictSource = source.ToDictionary();
            if (alarmGroup == null)
            {
                alarmSourcePair.Id = -1;
                alarmSourcePair.Name = dictSource["AlarmGroupName"].ToString();
                dictSource["AlarmGroupId"] = -1;
            }
            else
            {
                alarmSourcePair.Id = alarmGroup.GroupId;
                dictSource["AlarmGroupId"] = alarmGroup.GroupId;
                
            }
            bindingSource.SetSourceValue(dictSource);
        }

        /// <summary>
        /// Works like udpateAlarmGroup for group-level sources, but also overwrites Name with the
        /// found group's name, so a source bound by Id shows the group's current name.
        /// </summary>
        private static void udpateAlarmGroupExpresstion(
           IBindingSource bindingSource,
           BindingSourceKeyValuePair alarmSourcePair,
           IReadOnlyDictionary<string, object> source,
           IAlarmGroup alarmGroup)
        {
            var dictSource = source.ToDictionary();
            if (alarmGroup == null)
            {
                alarmSourcePair.Id = -1;
                alarmSourcePair.Name = dictSource["Name"].ToString();
                dictSource["Expression"] = -1;
            }
            else
            {
                alarmSourcePair.Id = alarmGroup.GroupId;
                dictSource["Expression"] = alarmGroup.GroupId;
                dictSource["Name"] = alarmGroup.Name;
            }
            bindingSource.SetSourceValue(dictSource);
        }

        /// <summary>
        /// Empties the group and record maps only; the group-objects collection keeps its sources.
        /// </summary>
        public void Clear()
        {
            _alarmGroupDictionary.Clear();
            _alarmGroupAndRecordMap.Clear();
        }

        public void Dispose()
        {
            Clear();
        }

        /// <summary>
        /// Calls Synchronize on every group-level source and every record-level source, reaching
        /// the latter through each store's _alarmRecordDictionary. Sources in the group-objects
        /// collection are not visited.
        /// </summary>
        public void SynchronizeAlarm()
        {
            if (_alarmGroupDictionary != null && _alarmGroupDictionary.Count > 0)
            {
                foreach (var bindingSource in _alarmGroupDictionary)
                {
                    foreach (var source in bindingSource.Value)
                    {
                        source.Synchronize();
                    }
                }
            }

            if (_alarmGroupAndRecordMap != null && _alarmGroupAndRecordMap.Count > 0)
            {
                foreach (var alarmBindingSource in _alarmGroupAndRecordMap)
                {
                    var alarmRecordBindingStore = alarmBindingSource.Value;
                    if (alarmRecordBindingStore._alarmRecordDictionary != null
                        && alarmRecordBindingStore._alarmRecordDictionary.Count > 0)
                    {
                        foreach (var alarmGroupBindingSource in alarmRecordBindingStore._alarmRecordDictionary)
                        {
                            foreach (var source in alarmGroupBindingSource.Value)
                            {
                                source.Synchronize();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live map rather than a copy, so callers see moves made just before the call.
        /// </summary>
        internal Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> GetAlarmGroupBinding()
        {
            return _alarmGroupDictionary;
        }

        /// <summary>
        /// Builds a key that carries a name only for Id -1, matching how the comparer uses names.
        /// It returns that group's record-level sources, or an empty map when the group has no
        /// record store.
        /// </summary>
        internal Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> GetPanelIdFromAlarm(
            int alarmGroupId,
            string name)
        {
            var bindingSources = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>();
            if (_alarmGroupAndRecordMap.Any())
            {
                var alarmSourcePair = new BindingSourceKeyValuePair();
                alarmSourcePair.Id = alarmGroupId;
                alarmSourcePair.Name = alarmGroupId == -1 ? name : null;
                if (_alarmGroupAndRecordMap.ContainsKey(alarmSourcePair))
                {
                    bindingSources = _alarmGroupAndRecordMap[alarmSourcePair].GetAlarmBindingSource();
                }
            }

            return bindingSources;
        }
    }
}
