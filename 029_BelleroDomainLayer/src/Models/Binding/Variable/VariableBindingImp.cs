/*
 * Keeps a map of every variable binding source created through Create and keeps the sources in
 * step with variable changes. Sources are grouped by a key holding either the id of a found
 * variable or Id -1 plus the variable name when no variable matched; the Id -1 keys work as a
 * parking area. Each subscribed variable event rewrites the sources' "Expression" (id) and
 * "VariableName" entries and moves lists between keys. Deletions park lists under a name, and
 * renames or imports move parked lists back under an id. Most handlers then pass the updated map
 * to ScreenGeneratorHelper.UpdateScreenIdFromVariable together with the BindingService from
 * targetService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Variable;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Models.Binding.Variable
{
    /// <summary>
    /// This class is used to maintain the bind object with variable source
    /// </summary>
    internal sealed class VariableBindingImp : IVariableBindingImp
    {
        #region Fields
        /// <summary>
        /// Each key maps to the sources bound to it. Under a real Id, every source's Expression
        /// holds that id. Under Id -1 with a Name, the sources wait for a variable of that name to
        /// appear. The field is public and can be reassigned, which is why Create rebuilds it when
        /// it finds null.
        /// </summary>
        public Dictionary<DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair, WeakCollection<DomainLayer.Interface.Models.Binding.IBindingSource>> VariableObjectSourceCollection;

        /// <summary>
        /// Resolved once in the constructor. Its VariableService does every lookup by name, id and
        /// folder, and its BindingService is handed to the screen helper after changes.
        /// </summary>
        private ITargetService targetService;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// With a null eventHandler no subscriptions are made, and the map then changes only
        /// through Create, Clear and ChangeBindingSourceForExpressionCase. Key equality comes from
        /// VariablePairCollectionComparer, not from the key type's own equality.
        /// </summary>
        public VariableBindingImp(IServiceEventHandler eventHandler)
        {
            targetService = Services.DomainServiceLocator.Default.Resolve<ITargetService>();
            eventHandler?.Subscribe<VariableModifiedBindingEvent>(x => { UpdateSourceOnRename(x.NewName, x.Id); });
            eventHandler?.Subscribe<VariableFolderRenamedEvent>(x => { this.UpdateSourceOnRenameFolder(x.OldName, x.EventArgs.Name, x.EventArgs.ID); });
            eventHandler?.Subscribe<VariableDataTypeModifiedBindingEvent>(x => { UpdateSourceOnDataTypeChange(x.Id); });
            eventHandler?.Subscribe<VariableRemoveBindingEvent>(x => DeleteSource(x.EventArgs));
            eventHandler?.Subscribe<VariableIdChangedBindingEvent>(x => UpdateId(x.OldId, x.NewId));
            eventHandler?.Subscribe<VariableTypeNameChangedEvent>(x => UpdateSourceOnVarTypeRename(x.OldName, x.NewName));
            eventHandler?.Subscribe<VariableImportComplete>(x => ImportVariables());
            // An invalid rename is handled like a deletion under the old name, so the variable's
            // sources are parked until that name resolves again.
            eventHandler?.Subscribe<VariableInvalidRenameEvent>(x => UpdateSourceOnDelete(x.Id, x.OldName));
            VariableObjectSourceCollection = new Dictionary<DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair, WeakCollection<DomainLayer.Interface.Models.Binding.IBindingSource>>(new VariablePairCollectionComparer());
        }
        #endregion Constructor

        /// <summary>
        /// Retries every parked list by the VariableName of its sources. When handleCompatibility
        /// is true, the lookup is first called with its second argument set to true and falls back
        /// to the plain lookup. For a found variable, the source gets the variable's id and
        /// FullName, and the whole list moves from the parked key to a key holding that id. Any
        /// list already under that id is replaced.
        /// </summary>
        public void ChangeBindingSourceForExpressionCase(bool handleCompatibility = false)
        {
            // Iterating a snapshot lets the loop remove and add keys in the live dictionary
            // without breaking the enumeration.
            foreach (var item in VariableObjectSourceCollection.ToObservableCollection())
            {
                IVariable newVar = null;
                if (item.Key.Id.Equals(-1))
                {
                    foreach (var data in item.Value)
                    {
                        if (data.SourceValue != null)
                        {
                            var oldName = data.SourceValue["VariableName"];
                            if (handleCompatibility) // Check for compatibilty mapped variable
                                newVar = targetService.VariableService.FindByName(oldName.ToString(), true); // Check for compatibilty mapped variable
                            if (newVar == null)
                                newVar = targetService.VariableService.FindByName(oldName.ToString());
                            if (newVar != null)
                            {
                                // SourceValue is copied to a dictionary, edited and passed back
                                // through SetSourceValue. Every handler below changes sources this
                                // same way.
                                var mbdic = data.SourceValue.ToDictionary();
                                mbdic["Expression"] = newVar.Id;
                                mbdic["VariableName"] = newVar.FullName;
                                data.SetSourceValue(mbdic);
                                VariableObjectSourceCollection.Remove(item.Key);
                                var vkvp = new DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair()
                                {
                                    Id = newVar.Id,
                                };
                                // Assigning here replaces whatever list was already stored under
                                // the variable's id with the parked list.
                                if (VariableObjectSourceCollection.ContainsKey(vkvp))
                                {
                                    VariableObjectSourceCollection[vkvp] = item.Value;
                                }
                                else
                                {
                                    VariableObjectSourceCollection.Add(vkvp, item.Value);
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a folder rename. Parked sources are resolved first. Then, for each variable in
        /// folder id, the old full name is rebuilt by putting oldName where the new folder name
        /// appears, and the variable's sources are parked under that rebuilt name. For example,
        /// folder "B" renamed from "A" with variable "B.Speed" gives "A.Speed".
        /// </summary>
        private void UpdateSourceOnRenameFolder(string oldName, string name, int id)
        {
            ChangeBindingSourceForExpressionCase();
            var vars = targetService.VariableService.GetVariablesFromFolder(id);
            foreach (var variable in vars)
            {
                var oldfullname = variable.FullName;
                // The rebuild and parking run only when the new name passes one of the two name
                // checks. Otherwise oldfullname stays the current FullName for the screen update
                // below.
                if (ValidationHelper.NameValidation(name) || !string.Equals(Helpers.NameValidationHelper.IsValidMultiByteName(name), string.Empty))
                {
                    // x is where the new name starts and y is one past its end, so Substring(x, y
                    // - x) is the new name itself. Replace then swaps each occurrence of it for
                    // oldName.
                    int x = oldfullname.IndexOf(name, StringComparison.CurrentCulture);
                    int y = (oldfullname.IndexOf(name, StringComparison.CurrentCulture) + name.Length);
                    oldfullname = oldfullname.Replace(oldfullname.Substring(x, y - x), oldName);
                    UpdateSourceOnDelete(variable.Id, oldfullname);
                }
                // Runs for every variable in the folder, whether or not its sources were parked
                // above.
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromVariable(variable.Id, oldfullname, targetService.BindingService, VariableObjectSourceCollection);
            }
        }

        /// <summary>
        /// Handles a type rename. When a variable named newName exists, sources parked under
        /// oldName are moved to that variable's id and the screens are updated with the new name.
        /// </summary>
        private void UpdateSourceOnVarTypeRename(string oldName, string newName)
        {
            if (VariableObjectSourceCollection != null)
            {
                IVariable newVar = targetService.VariableService.FindByName(newName);
                if (newVar != null)
                {
                    UpdateVariableSource(newVar.Id, oldName);
                    ScreenGeneratorHelper.Instance.UpdateScreenIdFromVariable(newVar.Id, newName, targetService.BindingService, VariableObjectSourceCollection);
                }
            }
        }

        /// <summary>
        /// This function is used to clear all the variable source list
        /// </summary>
        public void Clear()
        {
            // Only the map is emptied; the binding sources themselves are left unchanged.
            VariableObjectSourceCollection.Clear();
        }

        /// <summary>
        /// This function is used to create the variable binding object
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IBinding Create(IDictionary<string, object> data)
        {
            // Rebuilds the map with the same comparer if the field was set to null, so
            // registration below always has a dictionary.
            if (VariableObjectSourceCollection == null)
            {
                VariableObjectSourceCollection = new Dictionary<DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair, WeakCollection<DomainLayer.Interface.Models.Binding.IBindingSource>>(new VariablePairCollectionComparer());
            }
            // An indirect array source registers each of its inner sources under its own key. Any
            // other binding registers its Source alone.
            var variableBinding = new VariableBinding(data);
            if (variableBinding.VariableBindingSource is IVariableIndirectBindingSource indirectBindingSource)
            {
                foreach (var item in indirectBindingSource.VariableBindingSources)
                {
                    UpdateBindingList(variableBinding, item);
                }
            }
            else
            {
                UpdateBindingList(variableBinding, variableBinding.Source);
            }
            return variableBinding;
        }

        /// <summary>
        /// This function is used to create the variable binding source object
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public IBindingSource CreateBindingSource(IDictionary<string, object> data)
        {
            // Only the presence of "IsArrayIndirect" matters and its value is ignored, so
            // {"IsArrayIndirect": false} still yields an indirect source.
            if (data.TryGetValue("IsArrayIndirect", out _))
            {
                return new VariableIndirectBindingSource(data);
            }
            return new VariableBindingSource(data);
        }

        /// <summary>
        /// Calls Synchronize on every registered source under every key. A null or empty map does
        /// nothing.
        /// </summary>
        public void SynchronizeAll()
        {
            if (VariableObjectSourceCollection != null)
            {
                if (VariableObjectSourceCollection.Count > 0)
                {
                    foreach (var kvp in VariableObjectSourceCollection)
                    {
                        foreach (var item in kvp.Value)
                        {
                            item.Synchronize();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes id into the Expression of each source under variablePair that has a SourceValue,
        /// and returns that same list. The indexer throws when the key is absent, so both callers
        /// test ContainsKey first.
        /// </summary>
        private WeakCollection<DomainLayer.Interface.Models.Binding.IBindingSource> BindingSources(DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair variablePair, int id)
        {
            var mylist = VariableObjectSourceCollection[variablePair];
            foreach (var item in mylist)
            {
                if (item.SourceValue != null)
                {
                    var mbicDic = item.SourceValue.ToDictionary();
                    mbicDic["Expression"] = id;
                    item.SetSourceValue(mbicDic);
                }
            }
            return mylist;
        }

        /// <summary>
        /// Each entry is the id and name of a removed variable. Its sources are parked under that
        /// name, and then the screen helper gets id -1 with the name.
        /// </summary>
        private void DeleteSource(Dictionary<int, string> ids)
        {
            foreach (var id in ids)
            {
                UpdateSourceOnDelete(id.Key, id.Value);
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromVariable(-1, id.Value, targetService.BindingService, VariableObjectSourceCollection);
            }
        }

        /// <summary>
        /// Runs after an import. Every parked key is retried by its Name. On a match, its sources
        /// get the found id as Expression, the parked key is queued for removal and the list is
        /// queued for addition under the id.
        /// </summary>
        private void ImportVariables()
        {
            if (VariableObjectSourceCollection != null)
            {
                // Removals and additions are collected first and applied after the loop, because
                // the dictionary cannot change while it is being enumerated.
                var removeKeys = new List<DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair>();
                var addKeys = new List<Dictionary<DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair, WeakCollection<DomainLayer.Interface.Models.Binding.IBindingSource>>>();
                foreach (var item in VariableObjectSourceCollection)
                {
                    if (item.Key.Id == -1)
                    {
                        var vkvpRemove = new DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair()
                        {
                            Id = -1,
                            Name = item.Key.Name,
                        };
                        var searchVariable = targetService.VariableService.FindByName(item.Key.Name);
                        if (searchVariable != null)
                        {
                            var mylist = item.Value;
                            foreach (var data in mylist)
                            {
                                if (data.SourceValue != null)
                                {
                                    var mbicDic = data.SourceValue.ToDictionary();
                                    mbicDic["Expression"] = searchVariable.Id;
                                    data.SetSourceValue(mbicDic);
                                }
                            }
                            removeKeys.Add(vkvpRemove);
                            var vkvpAdd = new DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair()
                            {
                                Id = searchVariable.Id
                            };
                            var blist = new Dictionary<DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair, WeakCollection<DomainLayer.Interface.Models.Binding.IBindingSource>>();
                            blist.Add(vkvpAdd, mylist);
                            addKeys.Add(blist);
                        }
                    }
                    else
                    {
                        // For keys that already hold an id, each source gets its own values again
                        // through SetSourceValue, with no entry changed.
                        foreach (var data in item.Value)
                        {
                            if (data.SourceValue != null)
                            {
                                var mbicDic = data.SourceValue.ToDictionary();
                                data.SetSourceValue(mbicDic);
                            }
                        }
                    }
                }

                foreach (var item in removeKeys)
                {
                    if (VariableObjectSourceCollection.ContainsKey(item))
                    {
                        VariableObjectSourceCollection.Remove(item);
                    }
                }

                foreach (var mitem in addKeys)
                {
                    foreach (var sItem in mitem)
                    {
                        // When the id already has a list, that list is kept and the moved list is
                        // not added.
                        if (!VariableObjectSourceCollection.ContainsKey(sItem.Key))
                        {
                            VariableObjectSourceCollection.Add(sItem.Key, sItem.Value);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Registers one source. Expression is parsed as an int; text that does not parse gives 0.
        /// Expression -1 looks the variable up by VariableName, and any other value looks it up by
        /// id. A found variable keys the source by its id, and a missing one parks it under -1 and
        /// the name. For example, Expression "-1" and VariableName "Tank1" with no such variable
        /// gives the key {Id = -1, Name = "Tank1"}.
        /// </summary>
        private void UpdateBindingList(VariableBinding variableBinding, IBindingSource bindingSource)
        {
            var bindData = bindingSource.SourceValue;
            int.TryParse(bindData["Expression"].ToString(), out int value);
            string name = bindData["VariableName"].ToString();
            var kvp = new DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair();
            IVariable variable;

            if (value == -1)
                variable = targetService.VariableService.FindByName(name);
            else
                variable = targetService.VariableService.FindById(value);

            if (variable == null)
            {
                kvp.Id = -1;
                kvp.Name = name;
            }
            else
            {
                kvp.Id = variable.Id;
            }

            // Sources that resolve to the same key share one collection, and a new collection is
            // made only for the first one.
            bool isCollected = VariableObjectSourceCollection.ContainsKey(kvp);
            if (isCollected)
                VariableObjectSourceCollection[kvp].Add(bindingSource);
            else
            {
                WeakCollection<DomainLayer.Interface.Models.Binding.IBindingSource> bindingSourceList = new WeakCollection<DomainLayer.Interface.Models.Binding.IBindingSource>();
                bindingSourceList.Add(bindingSource);
                VariableObjectSourceCollection.Add(kvp, bindingSourceList);
            }
        }

        /// <summary>
        /// This function is used to update the source value when id is changed
        /// </summary>
        /// <param name="oldId"></param>
        /// <param name="newId"></param>
        private void UpdateId(int oldId, int newId)
        {
            // Only Id is set, matching how resolved keys are built elsewhere.
            var item = new DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair()
            {
                Id = oldId
            };
            // Moves the list from oldId to newId and rewrites each source's Expression to newId.
            // The indexer assignment replaces any list already under newId. Screens are refreshed
            // with an empty name. If oldId is not in the map, nothing happens.
            if (VariableObjectSourceCollection != null && VariableObjectSourceCollection.ContainsKey(item) && VariableObjectSourceCollection[item] != null)
            {
                var bindingListItem = VariableObjectSourceCollection[item];
                VariableObjectSourceCollection.Remove(item);
                foreach (var x in bindingListItem)
                {
                    if (x.SourceValue != null)
                    {
                        var mbicDic = x.SourceValue.ToDictionary();
                        mbicDic["Expression"] = newId;
                        x.SetSourceValue(mbicDic);
                    }
                }

                var newItem = new DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair()
                {
                    Id = newId,
                };
                VariableObjectSourceCollection[newItem] = bindingListItem;
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromVariable(newId, string.Empty, targetService.BindingService, VariableObjectSourceCollection);
            }
        }

        /// <summary>
        /// This function is used to update the source value when data type of variable is changed
        /// </summary>
        /// <param name="id"></param>
        private void UpdateSourceOnDataTypeChange(int id)
        {
            // Rewriting Expression with the same id leaves its value equal, but it passes each
            // source through SetSourceValue again before the screens are refreshed.
            var vkvpDataType = new DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair()
            {
                Id = id
            };
            if (VariableObjectSourceCollection != null && VariableObjectSourceCollection.ContainsKey(vkvpDataType) && VariableObjectSourceCollection[vkvpDataType] != null)
            {
                BindingSources(vkvpDataType, id);
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromVariable(id, string.Empty, targetService.BindingService, VariableObjectSourceCollection);
            }

            // The variable's own "Value" property is then resynchronized when it holds a binding.
            // A variable that is found but does not implement IPropertyObject makes this cast
            // throw, while a missing one yields null and skips the step.
            var searchVariable = (IPropertyObject)targetService.VariableService.FindById(id);
            var value = searchVariable?.Properties.FirstOrDefault(x => x.Name == "Value");
            if (value != null)
            {
                if (value.Value is IBinding x)
                    x.Synchronize();
            }
        }

        /// <summary>
        /// This function is used to update the source when variable is deleted
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        private void UpdateSourceOnDelete(int id, string name)
        {
            // This key object first finds and removes the id entry. Only after Remove is it
            // changed to Id -1 plus name to become the parked key.
            var vkvpUpdate = new DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair()
            {
                Id = id
            };
            if (VariableObjectSourceCollection != null && VariableObjectSourceCollection.ContainsKey(vkvpUpdate) && VariableObjectSourceCollection[vkvpUpdate] != null)
            {
                var bindingListItem = VariableObjectSourceCollection[vkvpUpdate];
                VariableObjectSourceCollection.Remove(vkvpUpdate);
                vkvpUpdate.Name = name;
                vkvpUpdate.Id = -1;
                foreach (var x in bindingListItem)
                {
                    if (x.SourceValue != null)
                    {
                        var mbicDic = x.SourceValue.ToDictionary();
                        var varName = mbicDic["VariableName"].ToString();
                        // For block-trend sources whose name has an index, only the part before
                        // the first '[' is replaced. For example, "Old[2]" with name "New" becomes
                        // "New[2]". Every other source takes name as a whole.
                        if (x.SourceValue.ContainsKey("IsBlockTrend") && varName.Contains("["))
                        {
                            var trimValue = varName.Substring(0, varName.IndexOf('['));
                            varName = varName.Replace(trimValue, name);
                        }
                        else
                        {
                            varName = name;
                        }

                        mbicDic["VariableName"] = varName;
                        // Expression -1 marks the source as unresolved, matching what
                        // UpdateBindingList does for a variable it cannot find.
                        mbicDic["Expression"] = -1;
                        x.SetSourceValue(mbicDic);
                    }
                }

                // If entries are already parked under this name, this list joins them.
                if (VariableObjectSourceCollection.ContainsKey(vkvpUpdate))
                {
                    foreach (var x in bindingListItem)
                    {
                        VariableObjectSourceCollection[vkvpUpdate].Add(x);
                    }
                }
                else
                {
                    VariableObjectSourceCollection.Add(vkvpUpdate, bindingListItem);
                }
            }

            // The screen helper runs for every positive id, even when no list was parked. Callers
            // passing -1, such as the folder or delete paths, refresh screens on their own.
            if (id > 0)
                ScreenGeneratorHelper.Instance.UpdateScreenIdFromVariable(id, string.Empty, targetService.BindingService, VariableObjectSourceCollection);
        }

        /// <summary>
        /// This function is used to update the source value when name is changed
        /// </summary>
        /// <param name="newName"></param>
        /// <param name="id"></param>
        private void UpdateSourceOnRename(string newName, int id)
        {
            // Only when the id still resolves to a variable are the sources parked under newName
            // moved to that id and the screens updated.
            if (VariableObjectSourceCollection != null)
            {
                var searchVariable = targetService.VariableService.FindById(id);
                if (searchVariable != null)
                {
                    UpdateVariableSource(id, newName);
                    ScreenGeneratorHelper.Instance.UpdateScreenIdFromVariable(id, newName, targetService.BindingService, VariableObjectSourceCollection);
                }
            }
        }

        /// <summary>
        /// This function is used to update the variable if it is modifed on Variable Manager
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        private void UpdateVariableSource(int id, string name)
        {
            // Tries the parked key for name as given. For an array name containing '[', it also
            // tries the key for the path from GetDefaultArrayPath(name, int.MaxValue, false), so
            // sources parked under either form move to id. A null path is tried as an empty name.
            var vkvpUpdate = new DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair()
            {
                Id = -1,
                Name = name
            };
            UpdateVariableSource(vkvpUpdate, id, name);
            if (!string.IsNullOrEmpty(name) && name.Contains("["))
            {
                var varName = VariableService.GetDefaultArrayPath(name, int.MaxValue, false);
                vkvpUpdate = new DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair()
                {
                    Id = -1,
                    Name = varName ?? string.Empty
                };
                UpdateVariableSource(vkvpUpdate, id, name);
            }
        }

        /// <summary>
        /// This moves the list parked under variablePair to the key for id and sets every source's
        /// Expression to id. An existing list under id takes these sources in.
        /// </summary>
        private void UpdateVariableSource(DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair variablePair, int id, string name)
        {
            // Does nothing unless variablePair holds a non-null list.
            if (VariableObjectSourceCollection.ContainsKey(variablePair) && VariableObjectSourceCollection[variablePair] != null)
            {
                // Expression is set to id on every source before the list leaves its parked key.
                var bindingSources = BindingSources(variablePair, id);
                VariableObjectSourceCollection.Remove(variablePair);
                var vItem = new DomainLayer.Interface.Services.Binding.BindingSourceKeyValuePair()
                {
                    Id = id
                };

                // When id already has a list, these sources are added to it. Otherwise the moved
                // list becomes the list for id.
                if (VariableObjectSourceCollection.ContainsKey(vItem))
                {
                    foreach (var source in bindingSources)
                    {
                        VariableObjectSourceCollection[vItem].Add(source);
                    }
                }
                else
                {
                    VariableObjectSourceCollection.Add(vItem, bindingSources);
                }
            }
        }
    }
}
