/*
 * Keeps the binding sources of graphic objects in a two-level map, first by a panel key built from
 * a screen id and type name, then by object name, and keeps those sources current as screen events
 * arrive. Create registers each new binding's source under its panel key and source name, and
 * SynchronizeAll walks every stored source. Each handler subscribed in the constructor turns a
 * rename, deletion, addition, id change or list count change into rewrites of source values or
 * calls to Synchronize on the matching group. When an object is deleted, its root screen's whole
 * group is also stored in DeletedPanelCollection under that screen's name. A later screen rename
 * to that name moves the group back under the renamed screen's key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.Binding.GraphicObject
{
    /// <summary>
    /// Class which maintains binding logic of graphic objects.
    /// Any logic associated with binding GraphicObject logic is 
    /// accomplished through this class.
    /// </summary>
    internal sealed class GraphicObjectBindingImp : IBindingImp
    {
        /// <summary>
        /// Holds the collection of deleted panels.
        /// </summary>
        public Dictionary<string, BindingSourceDictionary<string, IBindingSource>> DeletedPanelCollection = null;

        /// <summary>
        /// Holds collection of all the graphic objects.
        /// </summary>
        public Dictionary<BindingSourceKeyValuePair, BindingSourceDictionary<string, IBindingSource>>
            GraphicObjectSourceCollection;

        /// <summary>
        /// Represents the service event handler.
        /// </summary>
        private IServiceEventHandler _eventHandler;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceEventHandler">The service event handler to subscribe to.</param>
        public GraphicObjectBindingImp(IServiceEventHandler serviceEventHandler)
        {
            // The handler is only used here. With a null handler nothing is subscribed, and the
            // instance changes only through direct calls such as Create and UpdateSourceOnRename.
            _eventHandler = serviceEventHandler;
            _eventHandler?.Subscribe<PropertyObjectNameChanged>(x =>
            {
                UpdateSourceOnRename(x.EventArgs.Source, x.EventArgs.OldName);
            });
            _eventHandler?.Subscribe<ScreenServiceObjectDeletedArgs>(x =>
            {
                DeleteSource(x.ScreenId, x.OldName, x.PanelType, x.Source);
            });
            _eventHandler?.Subscribe<ScreenServiceObjectAddedArgs>(x =>
            {
                UpdateSourceOnObjectAddition(x.Source);
            });
            _eventHandler?.Subscribe<ScreenServiceObjectDeletedArgs>(x =>
            {
                DeleteScreenSource(x.Source);
            });
            _eventHandler?.Subscribe<ScreenNameChanged>(x =>
            {
                UpdateScreenOnRename(x.EventArgs.Source);
            });
            _eventHandler?.Subscribe<IdChangedEvent>(x =>
            {
                UpdatePanelIdInSource(x.EventArgs.OldId, x.EventArgs.NewId, x.EventArgs.Type);
            });
            _eventHandler?.Subscribe<ListValueDecreaseCountBindingEvent>(x =>
            {
                DeleteListValueChildSource(x.Source);
            });
            _eventHandler?.Subscribe<ListValueIncreaseCountBindingEvent>(x =>
            {
                AddListValueChildSource(x.Source);
            });
            // Panel keys are matched with GraphicPairCollectionComparer rather than default
            // equality, so every lookup below depends on that comparer.
            GraphicObjectSourceCollection = new Dictionary<BindingSourceKeyValuePair, BindingSourceDictionary<string, IBindingSource>>(new GraphicPairCollectionComparer());
            DeletedPanelCollection = new Dictionary<string, BindingSourceDictionary<string, IBindingSource>>();
        }

        /// <summary>
        /// Adds the source to collection for each list value added.
        /// </summary>
        /// <param name="source">The source passed.</param>
        private void AddListValueChildSource(IPropertyObject source)
        {
            // Only AbstractGraphicObjectModel instances are handled. A new list value child is
            // then treated like any added object, along with its descendants.
            if (source != null && source is AbstractGraphicObjectModel)
            {
                UpdateSourceOnObjectAddition(source);
            }
        }

        /// <summary>
        /// Deletes the source from collection for each list value deleted.
        /// </summary>
        /// <param name="source">The source passed.</param>
        private void DeleteListValueChildSource(IPropertyObject source)
        {
            if (source != null && source is AbstractGraphicObjectModel)
            {
                // Without a root screen there is no id or type to build a panel key from, so
                // nothing is synchronized.
                var screen = source.RootScreen();
                if (screen != null)
                {
                    // The screen's Type is passed as the panel type, so the key matches the one
                    // that Create built from ScreenDesignItemType only when the two strings agree
                    // under the comparer.
                    DeleteSource(screen.Id, source.Name, screen.Type, source);
                }
            }
        }

        /// <summary>
        /// Clears the objects in the collection.
        /// </summary>
        public void Clear()
        {
            // Only the live map is emptied. Groups stored in DeletedPanelCollection stay and can
            // still be restored by a screen rename.
            GraphicObjectSourceCollection.Clear();
        }

        /// <summary>
        /// This method creates <see cref="GraphicObjectBinding"/> binding type.
        /// </summary>
        /// <param name="data">Data to be passed to construct the binding to inject dependency.</param>
        /// <returns>Returns the new instance of <see cref="GraphicObjectBinding"/> type.</returns>
        public IBinding Create(IDictionary<string, object> data)
        {
            // A missing PanelId leaves the id at 0. The value is converted with the invariant
            // culture, so a string "12" and an int 12 both give 12.
            int panelId = 0;
            if (data.ContainsKey("PanelId"))
                panelId = Convert.ToInt32(data["PanelId"], CultureInfo.InvariantCulture);
            // Guards against the field having been set to null from outside, since it is public.
            if (GraphicObjectSourceCollection == null)
            {
                GraphicObjectSourceCollection = new Dictionary<BindingSourceKeyValuePair, BindingSourceDictionary<string, IBindingSource>>(new GraphicPairCollectionComparer());
            }

            var graphicObject = new GraphicObjectBinding(data);

            // Unlike PanelId, the Source key is read without a check. If its value is not a
            // dictionary or has no Name, the binding is still returned but is never registered, so
            // no event will update it.
            var sourceData = data["Source"] as IDictionary<string, object>;
            if (sourceData != null && sourceData.ContainsKey("Name") &&
                data.ContainsKey("ScreenDesignItemType"))
            {
                // Example: PanelId 3, ScreenDesignItemType "Screen" and Source Name "Button1" give
                // key (3, "Screen"). graphicObject.Source is then stored under "Button1" in that
                // key's name map.
                var key = new BindingSourceKeyValuePair() { Id = panelId, Name = data["ScreenDesignItemType"].ToString() };
                if (GraphicObjectSourceCollection.ContainsKey(key))
                {
                    var graphicSourceDictionary = GraphicObjectSourceCollection[key];
                    // An entry that exists but holds null is treated like a missing one. The else
                    // branch then calls Add, which relies on the dictionary's own handling of a
                    // key that is already present.
                    if (graphicSourceDictionary.ContainsKey(sourceData["Name"].ToString()) &&
                        graphicSourceDictionary[sourceData["Name"].ToString()] != null)
                    {
                        graphicSourceDictionary[sourceData["Name"].ToString()].Add(graphicObject?.Source);
                    }
                    else
                    {
                        graphicSourceDictionary.Add(sourceData["Name"].ToString(), new WeakCollection<IBindingSource>
                        {
                            graphicObject?.Source
                        });
                    }

                }
                else
                {

                    // Name maps created here ignore case using the current culture, so "button1"
                    // and "Button1" share one entry.
                    var sourcesByName = new BindingSourceDictionary<string, IBindingSource>(StringComparer.CurrentCultureIgnoreCase);
                    if (sourceData.ContainsKey("Name") &&
                        !sourcesByName.ContainsKey(sourceData["Name"].ToString()))
                    {
                        sourcesByName.Add(sourceData["Name"].ToString(),
                            new WeakCollection<IBindingSource>
                            {
                                graphicObject?.Source
                            });
                    }
                    GraphicObjectSourceCollection.Add(key, sourcesByName);
                }
            }

            return graphicObject;
        }

        /// <summary>
        /// This method creates <see cref="GraphicObjectBindingSource"/> bindingSource type.
        /// </summary>
        /// <param name="data">Data to be passed to construct the binding source to inject dependency.</param>
        /// <returns>Returns the new instance of <see cref="GraphicObjectBindingSource"/> type.</returns>
        public IBindingSource CreateBindingSource(IDictionary<string, object> data)
        {
            return new GraphicObjectBindingSource(data);
        }

        /// <summary>
        ///	Synchronizes all the <see cref="GraphicObjectBindingSource"/> of <see cref="Source"/> 
        /// from the collection. It creates bindings to bind its already initialized bindings.
        /// </summary>
        public void SynchronizeAll()
        {
            // Walks panel keys, then names, then each source in the name's collection, and
            // synchronizes every one with no filter on SourceValue.
            if (GraphicObjectSourceCollection != null && GraphicObjectSourceCollection.Count > 0)
            {
                foreach (var graphicObjectCollection in GraphicObjectSourceCollection)
                {
                    foreach (var graphicObjectDictionaryCollection in graphicObjectCollection.Value)
                    {
                        foreach (var graphicObjectBindingSource in graphicObjectDictionaryCollection.Value)
                        {
                            graphicObjectBindingSource.Synchronize();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method will be invoked when we rename a graphic in the collection
        /// </summary>
        /// <param name="source">The graphic object whose name needs to be updated in binding</param>
        /// <param name="oldName">The old name of the graphic object.</param>
        public void UpdateSourceOnRename(IPropertyObject source, string oldName)
        {
            UpdateSourceInfo(source, oldName);
        }

        /// <summary>
        /// This method synchronizes the binding sources of a deleted screen and keeps them by the screen name.
        /// </summary>
        /// <param name="source">The deleted object.</param>
        private void DeleteScreenSource(IPropertyObject source)
        {
            // The key is rebuilt from the root screen with CommonHelper.Parse, the same recipe
            // used in UpdateSourceInfo and UpdateScreenOnRename. A missing screen gives id 0 and
            // whatever Parse returns for null.
            var panelInfo = GetPanelInfo(source);
            var panelId = panelInfo?.Id ?? 0;
            var screenDesignType = CommonHelper.Parse(panelInfo?.Type);
            var key = new BindingSourceKeyValuePair() { Id = panelId, Name = screenDesignType.ToString() };
            if (GraphicObjectSourceCollection.ContainsKey(key) && GraphicObjectSourceCollection[key] != null)
            {
                var graphicSourceDictionary = GraphicObjectSourceCollection[key];
                if (graphicSourceDictionary != null)
                {
                    foreach (var bindingDictionaryCollection in graphicSourceDictionary)
                    {
                        foreach (var graphicObjectBindingSource in bindingDictionaryCollection.Value)
                        {
                            // Sources with no SourceValue are skipped, and only
                            // IGraphicObjectBindingSource instances are synchronized.
                            if (graphicObjectBindingSource.SourceValue != null)
                            {

                                (graphicObjectBindingSource as IGraphicObjectBindingSource)?.Synchronize();
                            }
                        }
                    }
                    if (panelInfo != null)
                    {
                        // The group stays in GraphicObjectSourceCollection as well. An earlier
                        // stored group under the same screen name is overwritten.
                        DeletedPanelCollection[panelInfo.Name] = graphicSourceDictionary;
                    }
                }
            }
        }

        /// <summary>
        /// This method synchronizes the binding sources of a deleted object and its child objects.
        /// </summary>
        /// <param name="screenId">The id of the screen holding the object.</param>
        /// <param name="oldName">The name of the deleted object.</param>
        /// <param name="panelType">The type of the screen holding the object.</param>
        /// <param name="source">The deleted object.</param>
        private void DeleteSource(int screenId, string oldName, string panelType, IPropertyObject source)
        {
            // The key comes from the event's screen id and panel type, not from the object's
            // ancestors, so it also works for an object already detached from its screen.
            var key = new BindingSourceKeyValuePair() { Id = screenId, Name = panelType.ToString() };
            if (GraphicObjectSourceCollection != null && GraphicObjectSourceCollection.ContainsKey(key) && GraphicObjectSourceCollection[key] != null)
            {
                var graphicSourceDictionary = GraphicObjectSourceCollection[key];
                if (graphicSourceDictionary != null)
                {
                    // The deleted object's own name is synchronized first, and then every
                    // descendant is synchronized by name within the same screen group.
                    DeleteSourceSync(oldName, graphicSourceDictionary);
                    if (source.PropertyObjects != null)
                    {
                        IterateSourcePropertyObject(graphicSourceDictionary, source);
                    }
                }
            }
        }

        /// <summary>
        /// This method synchronises the binding.
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="value"></param>
        private void DeleteSourceSync(string oldName, BindingSourceDictionary<string, IBindingSource> value)
        {
            // A missing or null entry for the name leaves everything unchanged.
            if (value.ContainsKey(oldName) && value[oldName] != null)
            {
                foreach (var graphicObjectBindingSource in value[oldName])
                {
                    var x = graphicObjectBindingSource as IGraphicObjectBindingSource;
                    if (x != null && x.SourceValue != null)
                    {
                        x.Synchronize();
                    }
                }
            }
        }

        /// <summary>
        /// This method gets the screen that holds the given object.
        /// </summary>
        /// <param name="source">The object whose screen is looked up.</param>
        /// <returns>Returns the screen, or null if the topmost ancestor is no screen.</returns>
        private IScreen GetPanelInfo(IPropertyObject source)
        {
            // Takes the last element of AncestorsAndSelf, which callers use as the containing
            // screen. If that element is not an IScreen, null is returned.
            var hierarchy = source.AncestorsAndSelf().LastOrDefault();
            return hierarchy as IScreen;
        }

        /// <summary>
        /// This method iterates through the object source binding.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="source"></param>

        private void IterateSourcePropertyObject(BindingSourceDictionary<string, IBindingSource> value,
            IPropertyObject source)
        {
            // Depth first. Example: deleting Group1, which holds Text1, which holds Text2,
            // synchronizes Group1 in DeleteSource and then Text1 and Text2 here, all within one
            // flat name map per screen.
            foreach (var propertyObject in source.PropertyObjects)
            {
                DeleteSourceSync(propertyObject.Name, value);
                if (propertyObject.PropertyObjects != null && propertyObject.PropertyObjects.Any())
                {
                    IterateSourcePropertyObject(value, propertyObject);
                }
            }
        }

        /// <summary>
        /// This method iterates through the object source binding when updation happens.
        /// </summary>
        /// <param name="source"></param>
        private void IterateUpdateSourceObjectAddition(IPropertyObject source)
        {
            foreach (var propertyObject in source.PropertyObjects)
            {
                // An empty old name sends UpdateSource to its second branch, so each descendant
                // only gets its pending sources synchronized under its current name.
                UpdateSourceInfo(propertyObject, "");
                if (propertyObject.PropertyObjects != null && propertyObject.PropertyObjects.Any())
                {
                    IterateUpdateSourceObjectAddition(propertyObject);
                }
            }
        }

        /// <summary>
        /// This method updates the panel ID in source.
        /// </summary>
        /// <param name="oldId"></param>
        /// <param name="newId"></param>
        /// <param name="type"></param>
        private void UpdatePanelIdInSource(int oldId, int newId, string type)
        {
            // Type is used as given here, with no CommonHelper.Parse, so it must already match the
            // key's stored type name.
            var key = new BindingSourceKeyValuePair() { Id = oldId, Name = type };
            if (GraphicObjectSourceCollection != null && GraphicObjectSourceCollection.ContainsKey(key) && GraphicObjectSourceCollection[key] != null)
            {
                var graphicSourceDictionary = GraphicObjectSourceCollection[key];
                // The group is removed before key.Id changes, so the same key can be reused to
                // store the group under the new id.
                GraphicObjectSourceCollection.Remove(key);
                if (graphicSourceDictionary != null)
                {
                    foreach (var bindingSource in graphicSourceDictionary)
                    {
                        foreach (var graphicObjectBindingSource in bindingSource.Value)
                        {
                            var x = graphicObjectBindingSource as IGraphicObjectBindingSource;
                            if (x != null && x.SourceValue != null)
                            {
                                var output = x.SourceValue.ToDictionary();
                                if (output != null)
                                {
                                    // Example: moving from id 5 to id 9 rewrites each source's
                                    // PanelId from 5 to 9 before the group is stored under the key
                                    // with id 9.
                                    output["PanelId"] = newId;
                                }
                                // SetSourceValue is called even when ToDictionary returned null.
                                x.SetSourceValue(output);
                            }
                        }
                    }
                }
                key.Id = newId;
                // Any group that already sits under the new id is replaced, not merged.
                GraphicObjectSourceCollection[key] = graphicSourceDictionary;

            }
        }

        /// <summary>
        /// This method updates the source screen on rename.
        /// </summary>
        /// <param name="source"></param>
        private void UpdateScreenOnRename(IPropertyObject source)
        {
            var panelInfo = GetPanelInfo(source);
            var panelId = panelInfo?.Id ?? 0;
            var screenDesignType = CommonHelper.Parse(panelInfo?.Type);
            var key = new BindingSourceKeyValuePair() { Id = panelId, Name = screenDesignType.ToString() };
            // A stored group is only picked up when the screen's new name equals the name a
            // deleted screen had. Example: after "Main" is deleted, renaming screen 7 of type X to
            // "Main" rewrites PanelId to 7, Type to X and PanelName to "Main".
            if (panelInfo != null && DeletedPanelCollection.ContainsKey(panelInfo.Name))
            {
                var bindingSource = DeletedPanelCollection[panelInfo.Name];
                if (bindingSource != null)
                {
                    foreach (var bindingDictionary in bindingSource)
                    {
                        foreach (var graphicObjectBindingSource in bindingDictionary.Value)
                        {
                            var x = graphicObjectBindingSource as IGraphicObjectBindingSource;
                            if (x != null && x.SourceValue != null)
                            {
                                var output = x.SourceValue.ToDictionary();
                                if (output != null)
                                {
                                    output["PanelId"] = panelId;
                                    output["Type"] = screenDesignType.ToString();
                                    output["PanelName"] = panelInfo.Name;
                                }
                                x.SetSourceValue(output);
                            }
                        }
                    }
                    // The restored group replaces any group already under this screen's key, and
                    // the stored entry is dropped so it is restored only once.
                    GraphicObjectSourceCollection[key] = bindingSource;
                    DeletedPanelCollection.Remove(panelInfo.Name);
                }
            }
            else if (GraphicObjectSourceCollection.ContainsKey(key) && GraphicObjectSourceCollection[key] != null)
            {
                var graphicSourceDictionary = GraphicObjectSourceCollection[key];
                if (graphicSourceDictionary != null)
                {
                    foreach (var bindingDictionary in graphicSourceDictionary)
                    {
                        foreach (var graphicObjectBindingSource in bindingDictionary.Value)
                        {
                            var x = graphicObjectBindingSource as IGraphicObjectBindingSource;
                            if (x != null && x.SourceValue != null)
                            {
                                var output = x.SourceValue.ToDictionary();
                                if (output != null)
                                {
                                    if (panelInfo != null)
                                    {
                                        // On a plain rename only PanelName changes. PanelId and
                                        // Type keep their values, since the key itself did not
                                        // change.
                                        output["PanelName"] = panelInfo.Name;
                                    }
                                    x.SetSourceValue(output);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method update the source in collection.
        /// </summary>
        /// <param name="bindingSource"></param>
        /// <param name="source"></param>
        /// <param name="newName"></param>
        /// <param name="oldName"></param>
        private void UpdateSource(BindingSourceDictionary<string, IBindingSource> bindingSource, IPropertyObject source, string newName, string oldName)
        {
            // A non-empty old name with an entry means a real rename. Sources already connected to
            // a SourceObject get their Name value rewritten, and the entry is then moved to the
            // new name.
            if (!string.IsNullOrEmpty(oldName) && bindingSource.ContainsKey(oldName) && bindingSource[oldName] != null)
            {
                var weakBindingSource = bindingSource[oldName];
                foreach (var graphicObjectBindingSource in weakBindingSource)
                {
                    var x = graphicObjectBindingSource as IGraphicObjectBindingSource;
                    if (x != null && x.SourceObject != null && x.SourceValue != null)
                    {
                        var output = x.SourceValue.ToDictionary();
                        if (source != null)
                        {
                            output["Name"] = source.Name;
                        }
                        x.SetSourceValue(output);
                    }
                }
                // The old entry is removed before the new name is inserted. For a null source the
                // sources are dropped from the map entirely.
                bindingSource.Remove(oldName);
                if (source != null)
                {
                    // If another entry already holds the new name, the moved sources join it.
                    if (bindingSource.ContainsKey(source.Name) && bindingSource[source.Name] != null)
                    {
                        // Example: renaming "Btn1" to "Btn2" when "Btn2" already holds sources
                        // appends the moved sources to that collection, so no name holds two
                        // entries.
                        var existingBindingSource = bindingSource[source.Name];
                        foreach (var movedBindingSource in weakBindingSource)
                        {
                            existingBindingSource.Add(movedBindingSource);
                        }
                    }
                    else
                    {
                        // Clears an entry under the new name that exists but holds null, so the
                        // Add that follows does not hit a key that is already present.
                        bindingSource.Remove(source.Name);
                        bindingSource.Add(source.Name, weakBindingSource);
                    }
                }
            }
            else if (!string.IsNullOrEmpty(newName) && bindingSource.ContainsKey(newName) && bindingSource[newName] != null)
            {
                foreach (var graphicObjectBindingSource in bindingSource[newName])
                {
                    var x = graphicObjectBindingSource as IGraphicObjectBindingSource;
                    if (x != null && x.SourceValue != null)
                    {
                        // Without a usable old name, only sources with no SourceObject or
                        // SourceProperty yet are synchronized. Their stored Name must equal
                        // newName ignoring case, so sources written for this name before the
                        // object existed are resolved.
                        if (x.SourceObject == null || x.SourceProperty == null)
                        {
                            if (newName.Equals(x.SourceValue["Name"].ToString(), StringComparison.CurrentCultureIgnoreCase))
                            {
                                x.Synchronize();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method updates the source information.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="oldName"></param>
        private void UpdateSourceInfo(IPropertyObject source, string oldName = "")
        {
            // Update requests for an object whose screen group is missing return without doing
            // anything. No group is created here, since only Create adds groups.
            if (GraphicObjectSourceCollection != null)
            {
                var panelInfo = GetPanelInfo(source);
                var panelId = panelInfo?.Id ?? 0;
                var screenDesignType = CommonHelper.Parse(panelInfo?.Type);
                var key = new BindingSourceKeyValuePair() { Id = panelId, Name = screenDesignType.ToString() };
                if (!GraphicObjectSourceCollection.ContainsKey(key))
                {
                    return;
                }

                // newName comes from source.Name. UpdateSource then chooses between moving the
                // oldName entry and synchronizing pending sources under the new name.
                var graphicSourceDictionary = GraphicObjectSourceCollection[key];
                var newName = source?.Name;
                if (graphicSourceDictionary != null)
                {
                    UpdateSource(graphicSourceDictionary, source, newName, oldName);
                }
            }
        }

        /// <summary>
        /// This method updates the source in object addition operations.
        /// </summary>
        /// <param name="source"></param>
        private void UpdateSourceOnObjectAddition(IPropertyObject source)
        {
            // The added object is handled first and then every descendant, so pending bindings
            // anywhere inside a pasted or added subtree are synchronized.
            UpdateSourceInfo(source, "");
            if (source.PropertyObjects != null)
            {
                IterateUpdateSourceObjectAddition(source);
            }
        }
    }
}
