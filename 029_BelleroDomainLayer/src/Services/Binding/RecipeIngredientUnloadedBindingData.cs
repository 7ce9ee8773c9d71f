/*
 * Keeps the binding sources of unloaded panels that point at recipe ingredients in step with the
 * recipe model. LoadRecipeSourceFromPanel builds a binding source from a panel's stored
 * dictionary. For ingredient bindings, it files the new Guid under a family/group/ingredient key
 * in a dictionary shared with IPanelUnloadedBindingData. The constructor subscribes to recipe
 * added, renamed and removed events. Each handler finds matching keys, rewrites name and id fields
 * in every panel's BindingSourceMapper entry for those Guids, then re-keys the dictionary entry. A
 * family or group id of -1 marks a key whose target was not found, so handlers match it by name
 * instead.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Models.Binding.GraphicObject;
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interfaces.Recipe;
using Bellero.DomainLayer.Models.Binding.Recipe;

namespace Bellero.DomainLayer.Services.Binding
{
    /// <summary>
    /// Owns the event subscriptions it creates; the key-to-Guid dictionary it edits belongs to the
    /// injected panel data and is shared with it.
    /// </summary>
    public sealed class RecipeIngredientUnloadedBindingData : IDisposable
    {
        private readonly IPanelUnloadedBindingData _panelUnloadedBindingData;
        /// <summary>
        /// Holds every subscription token so Dispose can end them; it is reassigned rather than
        /// readonly because Dispose replaces it.
        /// </summary>
        private List<IDisposable> eventList;

        public RecipeIngredientUnloadedBindingData(IPanelUnloadedBindingData panelUnloadedBindingData)
        {
            eventList = new List<IDisposable>();
            this._panelUnloadedBindingData = panelUnloadedBindingData;
            // With no event handler resolved, no subscriptions are made and the shared dictionary
            // only changes through LoadRecipeSourceFromPanel.
            if (this.EventHandler != null)
            {
                recipeAddedBindingEvents();
                recipeNameChange();
                recipeRemovedEvents();
            }
        }

        /// <summary>
        /// Resolved through the service locator on every access, so the constructor's null check
        /// and each Subscribe call may see different instances if registration changes.
        /// </summary>
        public IServiceEventHandler EventHandler => DomainServiceLocator.Default.Resolve<IServiceEventHandler>();

        /// <summary>
        /// Each key groups the Guids of all panel binding sources that refer to the same family,
        /// group and ingredient, so one model change can update them together.
        /// </summary>
        public Dictionary<RecipeBindingSourceKeyValuePair, List<Guid>> RecipeIngredientSourceCollection
        {
            get { return _panelUnloadedBindingData.RecipeIngredientSourceCollection; }
        }

        private ITargetService _targetService => DomainServiceLocator.Default.Resolve<ITargetService>();

        public void Dispose()
        {
            // Iterates a snapshot so the loop is not affected by changes to the list while tokens
            // are disposed.
            foreach (var eventListItem in eventList.ToArray())
            {
                eventListItem?.Dispose();
            }
            // A fresh list lets a second Dispose call run without disposing the same tokens twice.
            eventList = new List<IDisposable>();
        }

        /// <summary>
        /// Returns null when the dictionary has no "Source" entry or it is not a dictionary;
        /// otherwise returns a new Guid paired with the built source, which the caller can use as
        /// the mapper key.
        /// </summary>
        internal Tuple<Guid, IBindingSource> LoadRecipeSourceFromPanel(
                        GraphicObjectBindingTarget graphicTarget,
                        BindingSourceKeyValuePair bindingKeyValuePair,
                        Dictionary<string, object> value)

        {
            var guid = Guid.NewGuid();
            IDictionary<string, object> tempSource = null;
            if (value.ContainsKey("Source"))
                tempSource = value["Source"] as IDictionary<string, object>;

            if (tempSource == null)
                return null;

            RecipeBindingType recipeBindingType;
            // An identifier that does not parse, ignoring case, falls back to None and so is
            // treated as a non-ingredient control binding.
            if (!Enum.TryParse(tempSource["RecipeBindingIdentifier"].ToString(), /* ignoreCase: */ true, out recipeBindingType))
                recipeBindingType = RecipeBindingType.None;

            // Non-ingredient bindings are returned without being recorded in the key dictionary,
            // so recipe events never revisit them.
            if (recipeBindingType != RecipeBindingType.Ingredient)
                return new Tuple<Guid, IBindingSource>(guid, new RecipeControlBindingSource(value["Source"] as IDictionary<string, object>, recipeBindingType));

            IBindingSource tempRecipeBindingSource = new RecipeIngredientBindingSource(value["Source"] as IDictionary<string, object>, recipeBindingType);
            var tempValue2 = (tempRecipeBindingSource.SourceValue).ToDictionary();

            var tempBindingKeypair = new RecipeBindingSourceKeyValuePair() {};

            int recipeFamilyId;
            // If FamilyId does not parse, the key's family fields keep their defaults and
            // recipeFamilyId is left at 0 for the group lookup below.
            if (int.TryParse(tempRecipeBindingSource.SourceValue["FamilyId"].ToString(), out recipeFamilyId))
            {
                var recipe = _targetService.RecipeService.FindRecipeFamilyByID(recipeFamilyId);
                // An unknown family keeps the stored name with id -1. For example, a stored
                // FamilyId 7 and FamilyName "Bread" with no family 7 gives key (-1, "Bread"). A
                // later family "Bread" with ID 12 then resolves it in the families-added handler.
                if (recipe == null)
                {
                    tempBindingKeypair.FamilyId = -1;
                    tempBindingKeypair.FamilyName = (string)tempRecipeBindingSource.SourceValue["FamilyName"];
                }
                else
                {
                    // bind the family name always
                    tempBindingKeypair.FamilyId = recipe.ID;
                    // When found, the live name replaces the stored one, so a family renamed while
                    // the panel was unloaded is keyed by its current name.
                    tempBindingKeypair.FamilyName = (recipe).Name;
                }
            }

            int recipeGroupId;
            if (int.TryParse(tempRecipeBindingSource.SourceValue["GroupId"].ToString(), out recipeGroupId))
            {
                // The group is looked up within recipeFamilyId, the stored id, even when the
                // family itself was not found.
                var recipeGroup = _targetService.RecipeService.FindRecipeGroupByID(recipeGroupId, recipeFamilyId);
                if (recipeGroup == null)
                {
                    // As with the family, an unknown group keeps its stored name and gets id -1 so
                    // the groups-added handler can match it by name.
                    tempBindingKeypair.GroupId = -1;
                    tempBindingKeypair.GroupName = (string)tempRecipeBindingSource.SourceValue["GroupName"];
                }
                else
                {
                    // bind the group name
                    tempBindingKeypair.GroupId = recipeGroup.ID;
                    tempBindingKeypair.GroupName = recipeGroup.Name;
                }
            }
            tempBindingKeypair.IngredientName = (string)tempRecipeBindingSource.SourceValue["IngredientName"];

            // Sources with an equal key share one Guid list; the first one creates the list.
            if (RecipeIngredientSourceCollection.ContainsKey(tempBindingKeypair))
                RecipeIngredientSourceCollection[tempBindingKeypair]?.Add(guid);
            else
                RecipeIngredientSourceCollection.Add(tempBindingKeypair, new List<Guid> {guid});

            return new Tuple<Guid, IBindingSource>(guid, tempRecipeBindingSource);
        }

        private void ingredientBindingAddEvent()
        {
            // Handles an ingredient being added or bound. It re-resolves keys that name this
            // ingredient and whose family and group match either by id or, when unresolved, by
            // name.
            var tempRecipeIngredientBindingEvent = this.EventHandler.Subscribe<RecipeIngredientBindingAddEvent>(x =>
            {
                var tempIngredient = x.EventArgs.Source as IIngredient;
                if (tempIngredient == null)
                    return;

                // Snapshot of the keys, because UpdateSourceOnRename removes and re-adds entries,
                // which would break enumeration of the live key collection.
                foreach (var tempPair in _panelUnloadedBindingData.RecipeIngredientSourceCollection.Keys.OfType<RecipeBindingSourceKeyValuePair>().ToList())
                {
                    if (tempPair.IngredientName != tempIngredient.Name)
                        continue;

                    var recipeFamily = this._targetService.RecipeService.FindRecipeFamilyByID(tempIngredient.FamilyID) as IRecipeFamilyInternal;
                    if (recipeFamily == null)
                        continue;

                    // A key matches when its family is unresolved (-1) and the names agree, or
                    // when its stored id equals the family's id.
                    if (!(tempPair.FamilyId == -1 && recipeFamily.Name == tempPair.FamilyName ||
                          recipeFamily.ID == tempPair.FamilyId))
                        continue;

                    // The group is searched inside the family found above, so a group id from
                    // another family cannot match.
                    var recipeGroup = recipeFamily.FindRecipeGroupById(tempIngredient.GroupID);
                    if (recipeGroup == null)
                        continue;

                    if (!(tempPair.GroupId == -1 && recipeGroup.Name == tempPair.GroupName ||
                         tempPair.GroupId == recipeGroup.ID))
                        continue;

                    // The clone is passed unchanged, so the key is re-added in the same shape
                    // while the sources receive the ingredient's name and ModelId.
                    var tempNewPair = tempPair.Clone();

                    UpdateSourceOnRename(
                        tempPair,
                        tempNewPair,
                        tempIngredient.Name,
                        tempIngredient.ModelId,
                        _panelUnloadedBindingData.RecipeIngredientSourceCollection,
                        "IngredientName",
                        "Expression");
                }
            });

            // This token is added before the family and group tokens, because
            // recipeAddedBindingEvents calls this method before adding its own two tokens.
            eventList.Add(tempRecipeIngredientBindingEvent);
        }

        private void recipeAddedBindingEvents()
        {
            var tempRecipeFamiliesAddedEvents = this.EventHandler.Subscribe<RecipeFamiliesAddedEvent>(
                    action: x =>
                    {
                        foreach (var tempFamiliy in x.EventArgs)
                        {
                            foreach (var tempPair in _panelUnloadedBindingData.RecipeIngredientSourceCollection.Keys.OfType<RecipeBindingSourceKeyValuePair>().ToList())
                            {
                                // Keys are matched by family name only, whatever their stored id.
                                // The new key and every source then take the added family's ID,
                                // e.g. key (-1, "Bread") becomes (12, "Bread") and each source
                                // gets FamilyId 12.
                                if (tempPair.FamilyName != tempFamiliy.Name)
                                    continue;

                                var tempNewPair = tempPair.Clone();
                                tempNewPair.FamilyId = tempFamiliy.ID;

                                UpdateSourceOnRename(
                                    tempPair,
                                    tempNewPair,
                                    tempFamiliy.Name,
                                    tempFamiliy.ID,
                                    _panelUnloadedBindingData.RecipeIngredientSourceCollection,
                                    nameKey: "FamilyName",
                                    idKey: "FamilyId");
                            }
                        }
                    });

            var tempRecipeGroupsAddedEvents = this.EventHandler.Subscribe<RecipeGroupsAddedEvent>(
                    x =>
                    {
                        foreach (var tempGroups in x.EventArgs)
                        {
                            foreach (var tempPair in _panelUnloadedBindingData.RecipeIngredientSourceCollection.Keys.OfType<RecipeBindingSourceKeyValuePair>().ToList())
                            {
                                // Group names are matched first; the family check below keeps a
                                // same-named group in another family from being taken.
                                if (tempPair.GroupName != tempGroups.Name)
                                    continue;

                                var recipeFamily = this._targetService.RecipeService.FindRecipeFamilyByID(tempGroups.FamilyID);
                                if (recipeFamily == null)
                                    continue;

                                if (!(tempPair.FamilyId == -1 && recipeFamily.Name == tempPair.FamilyName ||
                                      recipeFamily.ID == tempPair.FamilyId))
                                    continue;

                                var tempNewPair = tempPair.Clone();
                                // Only the group id changes on the new key; the sources get the
                                // group's name and ID under "GroupName" and "GroupId".
                                tempNewPair.GroupId = tempGroups.ID;

                                UpdateSourceOnRename(
                                    tempPair,
                                    tempNewPair,
                                    tempGroups.Name,
                                    tempGroups.ID,
                                    _panelUnloadedBindingData.RecipeIngredientSourceCollection,
                                    nameKey: "GroupName",
                                    idKey: "GroupId");
                            }
                        }
                    });

            ingredientBindingAddEvent();
            eventList.Add(tempRecipeFamiliesAddedEvents);
            eventList.Add(tempRecipeGroupsAddedEvents);
        }

        private void recipeNameChange()
        {
            var tempPropertyChangedEvent = this.EventHandler.Subscribe<PropertyObjectNameChanged>(
                x =>
                {
                    var args = x.EventArgs;

                    // Without an old name there is nothing to match existing keys against, so the
                    // event is ignored.
                    if (args.OldName == null)
                        return;

                    IIngredient tempIngredient;
                    IRecipeFamily tempRecipeFamily;
                    IRecipeGroup tempRecipeGroup;

                    // ingredient
                    if ((tempIngredient = args.Source as IIngredient) != null)
                    {
                        foreach (var tempPair in _panelUnloadedBindingData.RecipeIngredientSourceCollection.Keys.OfType<RecipeBindingSourceKeyValuePair>().ToList())
                        {
                            // A renamed ingredient must match the old name and both stored ids, so
                            // keys still unresolved (-1) are not renamed here.
                            if (tempPair.IngredientName != args.OldName ||
                                tempPair.FamilyId != tempIngredient.FamilyID ||
                                tempPair.GroupId != tempIngredient.GroupID)
                                continue;

                            var tempNewPair = tempPair.Clone();
                            // Sources get the new name under "IngredientName" and the ingredient's
                            // ModelId under "Expression", as in the add handler.
                            tempNewPair.IngredientName = tempIngredient.Name;

                            UpdateSourceOnRename(
                                tempPair,
                                tempNewPair,
                                tempIngredient.Name,
                                tempIngredient.ModelId,
                                _panelUnloadedBindingData.RecipeIngredientSourceCollection,
                                nameKey: "IngredientName",
                                idKey: "Expression");
                         }
                    }

                    // family
                    if ((tempRecipeFamily = args.Source as IRecipeFamily) != null)
                    {
                        foreach (var tempPair in _panelUnloadedBindingData.RecipeIngredientSourceCollection.Keys.OfType<RecipeBindingSourceKeyValuePair>().ToList())
                        {
                            // Requires both the old name and the family ID, so only keys already
                            // resolved to this family follow the rename.
                            if (tempPair.FamilyName != args.OldName ||
                                tempPair.FamilyId != tempRecipeFamily.ID)
                                continue;

                            var tempNewPair = tempPair.Clone();
                            tempNewPair.FamilyName = tempRecipeFamily.Name;

                            UpdateSourceOnRename(
                                tempPair,
                                tempNewPair,
                                tempRecipeFamily.Name,
                                tempRecipeFamily.ID,
                                _panelUnloadedBindingData.RecipeIngredientSourceCollection,
                                nameKey: "FamilyName",
                                idKey: "FamilyId");
                        }
                    }

                    // group
                    if ((tempRecipeGroup = args.Source as IRecipeGroup) != null)
                    {
                        foreach (var tempPair in _panelUnloadedBindingData.RecipeIngredientSourceCollection.Keys.OfType<RecipeBindingSourceKeyValuePair>().ToList())
                        {
                            // The family id check keeps a rename from affecting a same-id,
                            // same-name group in a different family.
                            if (tempPair.GroupName != args.OldName ||
                                tempPair.GroupId != tempRecipeGroup.ID ||
                                tempPair.FamilyId != tempRecipeGroup.FamilyID)
                                continue;

                            var tempNewPair = tempPair.Clone();
                            tempNewPair.GroupName = tempRecipeGroup.Name;

                            UpdateSourceOnRename(
                                tempPair,
                                tempNewPair,
                                tempRecipeGroup.Name,
                                tempRecipeGroup.ID,
                                _panelUnloadedBindingData.RecipeIngredientSourceCollection,
                                nameKey: "GroupName",
                                idKey: "GroupId");
                        }
                    }
                });

            eventList.Add(tempPropertyChangedEvent);
        }

        /// <summary>
        /// Each removal event is delegated to its own method; all three tokens go into eventList
        /// for Dispose.
        /// </summary>
        private void recipeRemovedEvents()
        {
            eventList.Add(this.EventHandler.Subscribe<RecipeGroupsBindingRemovedEvent>(
                x =>
                {
                    UpdateRecipeGroupsBindingSourceOnRemove(x);
                }));

            eventList.Add(this.EventHandler.Subscribe<RecipeFamiliesBindingRemovedEvent>(
                x =>
                {
                    UpdateRecipeFamilyBindingSourceOnRemove(x);
                }));

            eventList.Add(this.EventHandler.Subscribe<IngredientRemovedBindingEvent>(
                x =>
                {
                    UpdateIngredientBindingSourceOnRemove(x);
                }));
        }

        private void UpdateIngredientBindingSourceOnRemove(IngredientRemovedBindingEvent info)
        {
            foreach (var ingredient in info.Ingredients)
            {
                foreach (var tempPair in this.RecipeIngredientSourceCollection.Keys.OfType<RecipeBindingSourceKeyValuePair>().ToList())
                {
                    // Only keys matching the removed ingredient's name, group id and family id are
                    // cleared.
                    if (tempPair.IngredientName != ingredient.Name ||
                        tempPair.GroupId != ingredient.GroupID ||
                        tempPair.FamilyId != ingredient.FamilyID)
                        continue;

                    this.UpdateSourceOnRemove(
                        tempPair,
                        ingredient.Name,
                        this.RecipeIngredientSourceCollection,
                        nameKey: "IngredientName",
                        idKey: "Expression");
                }
            }
        }

        private void UpdateRecipeFamilyBindingSourceOnRemove(RecipeFamiliesBindingRemovedEvent info)
        {
            foreach (var family in info.EventArgs)
            {
                foreach (var tempPair in this.RecipeIngredientSourceCollection.Keys.OfType<RecipeBindingSourceKeyValuePair>().ToList())
                {
                    // Every key under the removed family is cleared by id alone, whatever its
                    // group or ingredient.
                    if (tempPair.FamilyId != family.ID)
                        continue;

                    this.UpdateSourceOnRemove(
                        tempPair,
                        family.Name,
                        this.RecipeIngredientSourceCollection,
                        nameKey: "FamilyName",
                        idKey: "FamilyId");
                }
            }
        }

        private void UpdateRecipeGroupsBindingSourceOnRemove(RecipeGroupsBindingRemovedEvent info)
        {
            foreach (var group in info.Groups)
            {
                foreach (var tempPair in this.RecipeIngredientSourceCollection.Keys.OfType<RecipeBindingSourceKeyValuePair>().ToList())
                {
                    // Group ids are compared together with the family id, so only keys under the
                    // removed group's own family are cleared.
                    if (tempPair.GroupId != group.ID ||
                        tempPair.FamilyId != group.FamilyID)
                        continue;

                    this.UpdateSourceOnRemove(
                        tempPair,
                        group.Name,
                        this.RecipeIngredientSourceCollection,
                        nameKey: "GroupName",
                        idKey: "GroupId");
                }
            }
        }

        /// <summary>
        /// Keeps the binding by name but detaches it from the removed item. Each linked source gets
        /// the name under nameKey and -1 under idKey. For example, removing family 12 "Bread" sets
        /// FamilyName "Bread" and FamilyId -1, so a re-added "Bread" can resolve it again.
        /// </summary>
        private void UpdateSourceOnRemove(RecipeBindingSourceKeyValuePair bindingPair, string name, Dictionary<RecipeBindingSourceKeyValuePair, List<Guid>> collection, string nameKey, string idKey)
        {
            // Missing keys are ignored, so a key that matches several loop passes but was already
            // re-keyed has no effect.
            if (collection != null && collection.ContainsKey(bindingPair))
            {
                var tempGuids = collection[bindingPair];

                foreach (var tempGuid in tempGuids)
                {
                    // A Guid may appear in the mapper of any panel, so every panel's mapper is
                    // searched.
                    foreach (var panelPair in _panelUnloadedBindingData.BindingSourceMapper)
                    {
                        var tempBindingSourceMapper = _panelUnloadedBindingData.BindingSourceMapper[panelPair.Key];

                        if (!tempBindingSourceMapper.ContainsKey(tempGuid) || tempBindingSourceMapper[tempGuid] == null)
                            continue;

                        var value = tempBindingSourceMapper[tempGuid];

                        if (value.SourceValue == null)
                            continue;

                        // The source value is copied to a dictionary, edited and handed back
                        // through SetSourceValue rather than changed in place.
                        var sourceValue = value.SourceValue.ToDictionary();
                        sourceValue[nameKey] = name;
                        sourceValue[idKey] = -1;

                        value.SetSourceValue(sourceValue);
                    }
                }

                // The key is taken out before its Name and Id change, so the entry is not left
                // stored under hash or equality values that no longer fit it.
                collection.Remove(bindingPair);

                bindingPair.Name = name;
                bindingPair.Id = -1;

                // The same Guid list is re-added under the changed key; if an equal key already
                // exists, the indexer replaces its list.
                collection[bindingPair] = tempGuids;
            }
        }

        /// <summary>
        /// Works on the shared RecipeIngredientSourceCollection property, the dictionary the
        /// callers pass. Unlike UpdateSourceOnRemove, it keeps the old key object and moves the
        /// Guid list to newPair.
        /// </summary>
        private void UpdateSourceOnRename(
            RecipeBindingSourceKeyValuePair bindingPair,
            RecipeBindingSourceKeyValuePair newPair,
            string name,
            int iD,
            Dictionary<RecipeBindingSourceKeyValuePair,
            List<Guid>> recipeIngredientSourceCollection, string nameKey, string idKey)
        {
            if (RecipeIngredientSourceCollection != null && RecipeIngredientSourceCollection.ContainsKey(bindingPair))
            {
                var tempGuids = RecipeIngredientSourceCollection[bindingPair];

                foreach (var tempGuid in tempGuids)
                {
                    foreach (var panelPair in _panelUnloadedBindingData.BindingSourceMapper)
                    {
                        var tempBindingSourceMapper = _panelUnloadedBindingData.BindingSourceMapper[panelPair.Key];

                        if (!tempBindingSourceMapper.ContainsKey(tempGuid) || tempBindingSourceMapper[tempGuid] == null)
                            continue;

                        var value = tempBindingSourceMapper[tempGuid];

                        if (value.SourceValue == null)
                            continue;

                        var sourceValue = value.SourceValue.ToDictionary();
                        sourceValue[nameKey] = name;
                        // The idKey field receives the given id; for ingredients this writes the
                        // ModelId into "Expression".
                        sourceValue[idKey] = iD;

                        value.SetSourceValue(sourceValue);
                    }
                }

                RecipeIngredientSourceCollection.Remove(bindingPair);
                // Indexer assignment means a newPair equal to an existing key replaces that key's
                // Guid list instead of merging the two.
                RecipeIngredientSourceCollection[newPair] = tempGuids;
            }
        }
    }
}
