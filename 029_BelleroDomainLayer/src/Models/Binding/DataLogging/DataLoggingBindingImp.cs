/*
 * Keeps a registry of data-logging binding sources grouped by the logging group they point at, and
 * rewrites those sources when groups are added or removed. Create resolves a new binding's group
 * by id or by name. It files the source under the group id when the group is found, or under id -1
 * plus the name when it is not. A group-removed event moves an id entry to a name entry, and a
 * group-added event moves a matching name entry back to the new id; each move edits the sources'
 * Name and Expression values. Record events only call the screen helper, and SynchronizeAll walks
 * every filed source.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Services;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.Binding.DataLogging
{
    internal sealed class DataLoggingBindingImp : IBindingImp
    {
        /// <summary>
        /// The key is the group id for a resolved group, or id -1 with the group name for an
        /// unresolved one; each value lists every source bound to that group.
        /// </summary>
        public Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> DataLoggingSourceCollection;

        private ITargetService _targetService;

        public DataLoggingBindingImp(IServiceEventHandler eventHandler)
        {
            // The added-group event goes to UpdateSourceOnRename, which reattaches sources that
            // were waiting under the new group's name.
            eventHandler?.Subscribe<LoggingGroupAddedBindingEvent>(x => UpdateSourceOnRename(x.EventArgs));
            eventHandler?.Subscribe<LoggingGroupRemovedBindingEvent>(x => DeleteSource(x.EventArgs));

            // Added and removed records pass an empty name to the screen helper, while a changed
            // record passes null.
            eventHandler?.Subscribe<LoggingRecordAddedEvent>(x => HandleLoggingRecordChanged(x.EventArgs));
            eventHandler?.Subscribe<LoggingRecordRemovedEvent>(x => HandleLoggingRecordChanged(x.EventArgs));
            eventHandler?.Subscribe<LoggingRecordChangedEvent>(x => HandleLoggingRecordVariableChanged(x.EventArgs));

            DataLoggingSourceCollection = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(new VariablePairCollectionComparer());

            _targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
        }

        public void Clear()
        {
            // Only forgets registrations; the bindings themselves are untouched and are filed
            // again only through a later Create.
            DataLoggingSourceCollection.Clear();
        }

        public IBinding Create(IDictionary<string, object> data)
        {
            // The field is public, so it may have been set to null; it is rebuilt here before use.
            if (DataLoggingSourceCollection == null)
            {
                DataLoggingSourceCollection = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(new VariablePairCollectionComparer());
            }

            DataLoggingBinding binding = new DataLoggingBinding(data);

            var source = binding.Source.SourceValue;
            BindingSourceKeyValuePair key = new BindingSourceKeyValuePair();

            // try to get the group name from the sourceValue to extract the logging group from Logging group Manager

            string name;
            // An id of -1 means the group must be found by the returned name instead of by id.
            int id = BindingHelper.GetSourceValueIdAndName(source, out name);

            ILoggingGroup loggingGroup;

            if (id == -1)
            {
                loggingGroup = _targetService.DataLoggingService.FindLoggingGroupByName(name);
            }
            else
            {
                loggingGroup = _targetService.DataLoggingService.FindLoggingGroupByID(id);
            }

            // For example, a source naming an unknown group "Temp" is filed under (-1, "Temp");
            // for a found group only the group id is set and the name stays unset.
            if (loggingGroup == null)
            {
                key.Id = -1;
                key.Name = name;
            }
            else
            {
                key.Id = loggingGroup.Id;
            }

            // Several bindings to one group share one entry, so a second binding to group 5 is
            // appended to the list under key 5.
            if (DataLoggingSourceCollection.ContainsKey(key))
            {
                DataLoggingSourceCollection[key].Add(binding.Source);
            }
            else
            {
                DataLoggingSourceCollection.Add(key, new WeakCollection<IBindingSource>() { binding.Source});
            }
            return binding;
        }

        public IBindingSource CreateBindingSource(IDictionary<string, object> data)
        {
            return new DataLoggingSource(data);
        }

        public void SynchronizeAll()
        {
            // Every source of every group is resynchronized, whether its group was resolved or
            // not.
            if (DataLoggingSourceCollection != null && DataLoggingSourceCollection.Count > 0)
            {
                foreach (var keyValuePairs in DataLoggingSourceCollection)
                {
                    foreach (IBindingSource bindingSource in keyValuePairs.Value)
                    {
                        bindingSource.Synchronize();
                    }
                }
            }
        }

        private void DeleteSource(Dictionary<int, string> ids)
        {
            foreach (KeyValuePair<int, string> loggingItem in ids)
            {
                BindingSourceKeyValuePair keyValuePair = new BindingSourceKeyValuePair() { Id = loggingItem.Key };
                // Only groups that had sources filed under their id are re-keyed; the screen
                // helper below runs for every removed group regardless.
                if (DataLoggingSourceCollection != null && DataLoggingSourceCollection.ContainsKey(keyValuePair) && DataLoggingSourceCollection[keyValuePair] != null)
                {
                    WeakCollection<IBindingSource> bingingSources = DataLoggingSourceCollection[keyValuePair];
                    // The entry is removed before the key object is given the name and id -1, so
                    // the removal still finds it under the old id.
                    DataLoggingSourceCollection.Remove(keyValuePair);
                    keyValuePair.Name = loggingItem.Value;
                    keyValuePair.Id = -1;
                    foreach (var bindingSource in bingingSources)
                    {
                        if (bindingSource.SourceValue != null)
                        {
                            var dic = bindingSource.SourceValue.ToDictionary();
                            // Each source now refers to the group only by its last name with
                            // Expression -1, so it can be matched again under (-1, name) if a
                            // group with that name is added.
                            dic["Name"] = loggingItem.Value;
                            dic["Expression"] = -1;
                            bindingSource.SetSourceValue(dic);
                        }
                    }
                    // A list already filed under that name is overwritten by the moved one rather
                    // than merged.
                    if (DataLoggingSourceCollection.ContainsKey(keyValuePair))
                    {
                        DataLoggingSourceCollection[keyValuePair] = bingingSources;
                    }
                    else
                    {
                        DataLoggingSourceCollection.Add(keyValuePair, bingingSources);
                    }
                }
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromDataLogging(-1, loggingItem.Value, _targetService.BindingService, DataLoggingSourceCollection);
            }
        }

        /// <summary>
        /// Record events change no registrations here; they only hand the group id and the current
        /// map to the screen helper.
        /// </summary>
        private void HandleLoggingRecordChanged(LoggingRecordEventArgs args)
        {
            ScreenGeneratorHelper.Instance.UpdateScreenIdFromDataLogging(args.LoggingGroupId, string.Empty, _targetService.BindingService, DataLoggingSourceCollection);
        }

        private void HandleLoggingRecordVariableChanged(LoggingRecordEventArgs args)
        {
            ScreenGeneratorHelper.Instance.UpdateScreenIdFromDataLogging(args.LoggingGroupId, null, _targetService.BindingService, DataLoggingSourceCollection);
        }

        private void UpdateSourceOnRename(IEnumerable<ILoggingGroup> groups)
        {
            foreach (ILoggingGroup group in groups)
            {
                // A null map skips the group entirely, including the screen helper call at the
                // end.
                if (DataLoggingSourceCollection == null)
                {
                    continue;
                }

                BindingSourceKeyValuePair keyValuePair = new BindingSourceKeyValuePair() { Id = -1, Name = group.Name };
                if (DataLoggingSourceCollection.ContainsKey(keyValuePair) && DataLoggingSourceCollection[keyValuePair] != null)
                {
                    WeakCollection<IBindingSource> bindingSources = DataLoggingSourceCollection[keyValuePair];

                    foreach (IBindingSource bindingSource in bindingSources)
                    {
                        if (bindingSource.SourceValue != null)
                        {
                            var dic = bindingSource.SourceValue.ToDictionary();
                            dic["Name"] = group.Name;
                            // Expression changes from -1 to the group's id, which turns the name
                            // reference back into an id reference.
                            dic["Expression"] = group.Id;
                            bindingSource.SetSourceValue(dic);
                        }
                    }
                    DataLoggingSourceCollection.Remove(keyValuePair);
                    BindingSourceKeyValuePair idKeyPair = new BindingSourceKeyValuePair() { Id = group.Id };
                    // If sources were already filed under the id, the moved ones are appended;
                    // otherwise the moved list becomes the entry.
                    if (DataLoggingSourceCollection.ContainsKey(idKeyPair))
                    {
                        foreach (IBindingSource bindingSource in bindingSources)
                        {
                            DataLoggingSourceCollection[idKeyPair].Add(bindingSource);
                        }
                    }
                    else
                    {
                        DataLoggingSourceCollection.Add(idKeyPair, bindingSources);
                    }
                }
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromDataLogging(group.Id, null, _targetService.BindingService, DataLoggingSourceCollection);
            }
        }
    }
}
