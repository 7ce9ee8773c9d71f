/*
 * Tracks which converter binding sources refer to which converter, and keeps them consistent as
 * converters are renamed, removed or edited. CreateSource registers each new source in a map. The
 * key is the converter id when the converter can be resolved, or the converter name with id -1
 * when it cannot. Handlers subscribed in the constructor move sources between id keys and name
 * keys, rewrite their stored "ConverterName" and "Expression" values, and then ask the screen
 * generator helper to refresh screen ids. Dispose drops the four subscriptions.
 */
namespace Bellero.DomainLayer.Models.Binding.Converter
{
    using System.Collections.Generic;
    using System.Linq;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Binding;
    using Bellero.DomainLayer.Models.Binding.Variable;
    using Bellero.DomainLayer.Services;
    using Bellero.Utilities;

    internal sealed class ConverterBindingImp : IConverterBindingImp
    {
        /// <summary>
        /// Maps a converter key to the sources bound to it. A resolved key carries only the id; an
        /// unresolved one carries id -1 plus the converter name. Key equality comes from
        /// VariablePairCollectionComparer. The field is public and can be replaced or set to null
        /// from outside, which is why most methods test it for null first.
        /// </summary>
        public Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> ConverterObjectSourceCollection;

        /// <summary>
        /// Tokens for the four subscriptions. Each is null when the constructor got a null event
        /// handler, and Dispose passes them back to Unsubscribe.
        /// </summary>
        private readonly IEventSubscriptionToken bindingToken;
        private readonly IEventSubscriptionToken propertyToken;
        private readonly IEventSubscriptionToken removeToken;
        private readonly IEventSubscriptionToken renameToken;
        private readonly IServiceEventHandler serviceEventHandler;
        private readonly ITargetService targetService;

        /// <summary>
        /// A null eventHandler is accepted: then no events are subscribed. The target service is
        /// resolved once from the domain service locator and is used for every converter lookup and
        /// screen update.
        /// </summary>
        public ConverterBindingImp(IServiceEventHandler eventHandler)
        {
            this.renameToken = eventHandler?.Subscribe<ConverterModifiedBindingEvent>(
                x => this.UpdateSourceOnRename(x.NewName, x.Id));
            this.removeToken = eventHandler?.Subscribe<ConverterRemoveBindingEvent>(x => this.DeleteSource(x.EventArgs));
            this.bindingToken = eventHandler?.Subscribe<ConverterPropertyChangedBindingEvent>(
                x => this.UpdateSourceOnConverterPropertyChange(x.Id));
            this.propertyToken = eventHandler?.Subscribe<ConverterPropertyChangedEvent>(x => this.OnConverterPropertyChanged(x.Id));
            this.serviceEventHandler = eventHandler;
            this.ConverterObjectSourceCollection = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(
                new VariablePairCollectionComparer());
            this.targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
        }

        /// <summary>
        /// Builds a source from data as given, without reading a "Source" sub-dictionary and
        /// without registering it in the map, so no event handler ever updates it; CreateSource is
        /// the registering path.
        /// </summary>
        public IBindingSource CreateBindingSource(IDictionary<string, object> data)
        {
            return new ConverterBindingSource(data);
        }

        public void Clear()
        {
            // Empties the map without disposing the sources or unsubscribing events, so the
            // instance keeps listening and can register new sources.
            this.ConverterObjectSourceCollection.Clear();
        }

        public IBindingSource CreateSource(IDictionary<string, object> data)
        {
            // Recreates the map with the same comparer the constructor uses when it has been set
            // to null from outside.
            if (this.ConverterObjectSourceCollection == null)
            {
                this.ConverterObjectSourceCollection = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(
                    new VariablePairCollectionComparer());
            }

            // The source is built from the "Source" sub-dictionary; when that entry is absent the
            // source gets null data and is returned unregistered.
            data.TryGetValue("Source", out IDictionary<string, object> dataRoot);
            var source = new ConverterBindingSource(dataRoot);
            if (data.ContainsKey("Source") && data["Source"] is IDictionary<string, object> dictionary)
            {
                // The "Source" dictionary must hold both "Expression" and "ConverterName",
                // otherwise the indexer throws. A non-numeric Expression leaves id at 0, which is
                // then looked up as id 0.
                int.TryParse(dictionary["Expression"].ToString(), out var id);
                var name = dictionary["ConverterName"].ToString();
                var variableKeyValuePair = new BindingSourceKeyValuePair();
                // Expression -1 is the by-name form that GetSaveDictionary writes, so the
                // converter is looked up by name; any other value is treated as a converter id.
                var item = id == -1
                               ? this.targetService.ConverterService.QueryProvider.FindByName(name)
                               : this.targetService.ConverterService.QueryProvider.FindById(id);
                // Unresolved converters are keyed by name with id -1, so UpdateSourceOnRename can
                // find them later when a converter takes that name; resolved ones are keyed by id
                // alone with the name unset. Example: {"Expression": -1, "ConverterName": "Speed"}
                // with an existing converter "Speed" of id 4 is registered under id 4; with no
                // such converter it goes under (-1, "Speed").
                if (item == null)
                {
                    variableKeyValuePair.Id = -1;
                    variableKeyValuePair.Name = name;
                }
                else
                {
                    variableKeyValuePair.Id = item.Id;
                }

                // Sources with the same key share one weak collection, created here for the first
                // of them.
                if (this.ConverterObjectSourceCollection.ContainsKey(variableKeyValuePair))
                {
                    this.ConverterObjectSourceCollection[variableKeyValuePair].Add(source);
                }
                else
                {
                    this.ConverterObjectSourceCollection.Add(
                        variableKeyValuePair,
                        new WeakCollection<IBindingSource> { source });
                }
            }

            return source;
        }

        /// <summary>
        /// Only unsubscribes; the map and its sources are left as they are.
        /// </summary>
        public void Dispose()
        {
            this.serviceEventHandler?.Unsubscribe(this.renameToken);
            this.serviceEventHandler?.Unsubscribe(this.removeToken);
            this.serviceEventHandler?.Unsubscribe(this.bindingToken);
            this.serviceEventHandler?.Unsubscribe(this.propertyToken);
        }

        /// <summary>
        /// Returns the live map itself, so changes made by the caller affect this tracker.
        /// </summary>
        public IDictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> GetConverterBindingSources(int id,
            string name)
        {
            return this.ConverterObjectSourceCollection;
        }

        /// <summary>
        /// Calls Synchronize on every registered source, bucket by bucket; a null or empty map does
        /// nothing.
        /// </summary>
        public void SynchronizeAll()
        {
            if (this.ConverterObjectSourceCollection == null || this.ConverterObjectSourceCollection.Count <= 0)
            {
                return;
            }

            foreach (var bindingSources in this.ConverterObjectSourceCollection)
            {
                foreach (var keyValue in bindingSources.Value)
                {
                    keyValue.Synchronize();
                }
            }
        }

        /// <summary>
        /// Handles converter removal; ids maps each removed converter id to its name. Sources bound
        /// to a removed id are moved to the name key (-1, name), and their stored values are
        /// rewritten to the by-name form, so they stay unresolved until a converter with that name
        /// appears. Example: sources under id 7 when converter 7 "Speed" is removed end up under
        /// (-1, "Speed") with Expression -1 and ConverterName "Speed".
        /// </summary>
        private void DeleteSource(Dictionary<int, string> ids)
        {
            foreach (var converter in ids)
            {
                var variablePairKeyName = new BindingSourceKeyValuePair
                {
                    Id = converter.Key
                };
                // When the id-only key is not found, the first entry whose key has that id is
                // taken, and if its name differs from the removed name it is re-keyed with that
                // name. The entry is removed before its key object is changed and added back
                // afterwards, so the dictionary never holds a key that was altered while stored.
                if (this.ConverterObjectSourceCollection != null
                    && !this.ConverterObjectSourceCollection.ContainsKey(variablePairKeyName))
                {
                    var where =
                        this.ConverterObjectSourceCollection.Where(
                            x => x.Key.Id == converter.Key);
                    var select =
                        where.Select(
                            x => new KeyValuePair<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(x.Key, x.Value)).
                            FirstOrDefault();
                    var key = select.Key;
                    var value = select.Value;

                    // When nothing matched, select is a default KeyValuePair, key is null, and
                    // nothing is re-keyed.
                    if (key != null && key.Id == converter.Key && key.Name != converter.Value)
                    {
                        this.ConverterObjectSourceCollection.Remove(key);
                        key.Name = converter.Value;
                        this.ConverterObjectSourceCollection[key] = value;
                    }
                }

                if (this.ConverterObjectSourceCollection != null
                    && this.ConverterObjectSourceCollection.ContainsKey(variablePairKeyName)
                    && this.ConverterObjectSourceCollection[variablePairKeyName] != null)
                {
                    var bindingSources = this.ConverterObjectSourceCollection[variablePairKeyName];
                    // The bucket is taken out before the shared key object is changed to (-1,
                    // name), and is then stored again under that changed key.
                    this.ConverterObjectSourceCollection.Remove(variablePairKeyName);
                    variablePairKeyName.Name = converter.Value;
                    variablePairKeyName.Id = -1;
                    // Each source's stored value is replaced with a copy whose Expression is -1
                    // and whose ConverterName is the removed name, matching the by-name key it
                    // moves to; sources with a null SourceValue keep theirs.
                    foreach (var source in bindingSources)
                    {
                        if (source.SourceValue != null)
                        {
                            var sourceValue = source.SourceValue.ToDictionary();
                            sourceValue["ConverterName"] = converter.Value;
                            sourceValue["Expression"] = -1;
                            source.SetSourceValue(sourceValue);
                        }
                    }

                    // If a by-name bucket already exists for that name, it is replaced by the
                    // moved bucket rather than merged with it.
                    if (this.ConverterObjectSourceCollection.ContainsKey(variablePairKeyName))
                    {
                        this.ConverterObjectSourceCollection[variablePairKeyName] = bindingSources;
                    }
                    else
                    {
                        this.ConverterObjectSourceCollection.Add(variablePairKeyName, bindingSources);
                    }
                }

                // Runs for every removed converter, whether or not any source moved, passing id -1
                // and the removed name.
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromConverter(
                    -1,
                    converter.Value,
                    this.targetService.BindingService,
                    this.ConverterObjectSourceCollection);
            }
        }

        /// <summary>
        /// Refreshes screen ids for a changed converter, but only when some registered source is
        /// keyed by that id.
        /// </summary>
        private void OnConverterPropertyChanged(int id)
        {
            var variablePairKeyName = new BindingSourceKeyValuePair
            {
                Id = id
            };
            if (this.ConverterObjectSourceCollection != null
                && this.ConverterObjectSourceCollection.ContainsKey(variablePairKeyName)
                && this.ConverterObjectSourceCollection[variablePairKeyName] != null)
            {
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromConverter(
                    id,
                    null,
                    this.targetService.BindingService,
                    this.ConverterObjectSourceCollection);
            }
        }

        /// <summary>
        /// Each source bound to the id re-applies a copy of its current value through
        /// SetSourceValue, then screen ids are refreshed. Nothing happens when no source is keyed
        /// by that id, and sources that are not IConverterBindingSource are skipped.
        /// </summary>
        private void UpdateSourceOnConverterPropertyChange(int id)
        {
            var variablePairKeyName = new BindingSourceKeyValuePair
            {
                Id = id
            };
            if (this.ConverterObjectSourceCollection != null
                && this.ConverterObjectSourceCollection.ContainsKey(variablePairKeyName)
                && this.ConverterObjectSourceCollection[variablePairKeyName] != null)
            {
                foreach (var variableSource in this.ConverterObjectSourceCollection[variablePairKeyName])
                {
                    if (variableSource is IConverterBindingSource source && source.SourceValue != null)
                    {
                        var data = source.SourceValue.ToDictionary();
                        source.SetSourceValue(data);
                    }
                }

                ScreenGeneratorHelper.Instance.UpdateScreenIdFromConverter(
                    id,
                    null,
                    this.targetService.BindingService,
                    this.ConverterObjectSourceCollection);
            }
        }

        /// <summary>
        /// Binds sources that are still unresolved and waiting for the new name to the renamed
        /// converter's id. Example: a source saved with Expression -1 and ConverterName "Speed"
        /// sits under (-1, "Speed"); when converter 9 is renamed to "Speed", its value becomes
        /// Expression 9 and ConverterName "Speed", and it moves to the id-9 key. Sources already
        /// keyed by id 9 are not changed here.
        /// </summary>
        private void UpdateSourceOnRename(string newName, int id)
        {
            if (this.ConverterObjectSourceCollection != null)
            {
                var keyValue = new BindingSourceKeyValuePair
                {
                    Id = -1,
                    Name = newName
                };
                if (this.ConverterObjectSourceCollection.ContainsKey(keyValue)
                    && this.ConverterObjectSourceCollection[keyValue] != null)
                {
                    var bindingSource = this.ConverterObjectSourceCollection[keyValue];
                    foreach (var source in bindingSource)
                    {
                        if (source.SourceValue != null)
                        {
                            var data = source.SourceValue.ToDictionary();
                            data["ConverterName"] = newName;
                            data["Expression"] = id;
                            source.SetSourceValue(data);
                        }
                    }

                    this.ConverterObjectSourceCollection.Remove(keyValue);
                    var newValue = new BindingSourceKeyValuePair
                    {
                        Id = id
                    };
                    // If a bucket already exists for the id, the moved sources are added to it one
                    // by one; otherwise the moved collection itself becomes the bucket.
                    if (this.ConverterObjectSourceCollection.ContainsKey(newValue))
                    {
                        foreach (var moved in bindingSource)
                        {
                            this.ConverterObjectSourceCollection[newValue].Add(moved);
                        }
                    }
                    else
                    {
                        this.ConverterObjectSourceCollection.Add(newValue, bindingSource);
                    }
                }

                // Screen ids are refreshed for the id on every rename while the map exists, even
                // when no source moved.
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromConverter(
                    id,
                    null,
                    this.targetService.BindingService,
                    this.ConverterObjectSourceCollection);
            }
        }
    }
}
