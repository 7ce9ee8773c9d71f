/*
 * Keeps recipe bindings grouped first by recipe group and then by ingredient name. It keeps their
 * stored values in step when families, groups and ingredients are added, renamed or deleted. A
 * group that still exists is keyed by its ID alone. A group that is gone, or that was not found
 * when a binding was added, is keyed by -1 plus its name, so that UpdateRecipeGroupOnRename can
 * later give the bindings back to a group with that name. Each change rewrites the affected
 * binding values through SetSourceValue and then calls
 * ScreenGeneratorHelper.UpdateScreenIdFromRecipe with the group's ingredient dictionary.
 */
using Bellero.DomainLayer.Interface;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.Utilities;
using Bellero.DomainLayer.Models.Binding.Variable;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using System.Linq;
using System;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Models.Project;

namespace Bellero.DomainLayer.Models.Binding.Recipe
{
    [Serializable]
    internal class RecipeGroupBindingStore
    {
        /// <summary>
        /// Outer key: the group, compared through VariablePairCollectionComparer. Inner key: the
        /// ingredient name. Each value is a WeakCollection of the bindings to that ingredient.
        /// </summary>
        public readonly Dictionary<BindingSourceKeyValuePair, BindingSourceDictionary<string, IBindingSource>> _groupDictionary;

        public RecipeGroupBindingStore()
        {
            this._groupDictionary = new Dictionary<BindingSourceKeyValuePair, BindingSourceDictionary<string, IBindingSource>>(new VariablePairCollectionComparer());
        }

        /// <summary>
        /// Does not remove the ingredient's entry. Each ingredient binding stored under the
        /// ingredient's group and name gets the given group and family names written into its
        /// values, and then the screens are refreshed. Other binding kinds in the collection are
        /// left as they are. Nothing happens when the group or the ingredient is not stored.
        /// </summary>
        public void DeleteIngredient(IIngredient indrigentName, string familyName, string groupName)
        {
            BindingSourceKeyValuePair bindingkeyvalue = new BindingSourceKeyValuePair() { Id = indrigentName.GroupID };
            if (this._groupDictionary != null && this._groupDictionary.ContainsKey(bindingkeyvalue) && this._groupDictionary[bindingkeyvalue] != null)
            {
                BindingSourceDictionary<string, IBindingSource> bindingSourceDictionary = this._groupDictionary[bindingkeyvalue];
                if (bindingSourceDictionary != null && bindingSourceDictionary.ContainsKey(indrigentName.Name) && bindingSourceDictionary[indrigentName.Name] != null)
                {
                    foreach (IBindingSource source in bindingSourceDictionary[indrigentName.Name])
                    {
                        if (source is IRecipeIngredientBindingSource recipeIngredient)
                        {
                            if (recipeIngredient.SourceValue != null)
                            {
                                Dictionary<string, object> data = recipeIngredient.SourceValue.ToDictionary();
                                data["GroupName"] = groupName;
                                data["FamilyName"] = familyName;
                                recipeIngredient.SetSourceValue(data);
                            }
                        }
                    }
                    ScreenGeneratorHelper.Instance.UpdateScreenIdFromRecipe(familyName, groupName, indrigentName.Name, indrigentName.FamilyID, indrigentName.GroupID, 0, null, bindingSourceDictionary);
                }
            }
        }

        /// <summary>
        /// Resolves the binding's stored "GroupName" within familyId to choose the outer key, and
        /// rewrites "GroupId" to match. A found group gives its ID as the key; a missing group
        /// gives -1 plus the name. Example: GroupName "Dough" with no such group in family 2 gives
        /// key (Id -1, Name "Dough") and GroupId -1. Without a "GroupName" value, the key stays as
        /// constructed and the values are not touched. The binding is then appended to the
        /// ingredient's collection, and the collection or the whole group entry is created as
        /// needed.
        /// </summary>
        internal void AddGroupBindingSource(int groupId, int familyId, string indrigentName, IBindingSource bindingSource, ITargetService targetService)
        {
            BindingSourceKeyValuePair bindingsKVW = new BindingSourceKeyValuePair();
            IReadOnlyDictionary<string, object> sourceValue = bindingSource.SourceValue;
            if (sourceValue.ContainsKey("GroupName"))
            {
                string groupName = sourceValue["GroupName"].ToString();
                IRecipeGroup group = targetService.RecipeService.FindRecipeGroupByName(groupName, familyId);
                Dictionary<string, object> data = sourceValue.ToDictionary();
                if (group == null)
                {
                    bindingsKVW.Id = -1;
                    bindingsKVW.Name = groupName;

                    data["GroupId"] = -1;
                }
                else
                {
                    bindingsKVW.Id = group.ID;
                    data["GroupId"] = group.ID;
                }

                bindingSource.SetSourceValue(data);
            }

            if (this._groupDictionary.ContainsKey(bindingsKVW))
            {
                BindingSourceDictionary<string, IBindingSource> bindingSourceDictionary = this._groupDictionary[bindingsKVW];
                if (bindingSourceDictionary.ContainsKey(indrigentName) && bindingSourceDictionary[indrigentName] != null)
                {
                    bindingSourceDictionary[indrigentName].Add(bindingSource);
                    return;
                }

                bindingSourceDictionary.Add(indrigentName, new WeakCollection<IBindingSource>() { bindingSource });
                return;
            }

            // Group entries created here compare ingredient names case-insensitively in the
            // current culture, so "Salt" and "salt" share one collection.
            BindingSourceDictionary<string, IBindingSource> bindisd = new BindingSourceDictionary<string, IBindingSource>(StringComparer.CurrentCultureIgnoreCase);
            bindisd.Add(indrigentName, new WeakCollection<IBindingSource>() { bindingSource });
            this._groupDictionary.Add(bindingsKVW, bindisd);
        }

        /// <summary>
        /// Detaches the bindings of each group in the family that has bindings. Family and group
        /// IDs become -1 and the current names are stored, so the bindings keep a readable name and
        /// can be matched by it later. Groups with no stored entry are skipped.
        /// </summary>
        internal void DeleteRecipeFamily(IRecipeFamily family)
        {
            foreach (IRecipeGroup group in family.Groups)
            {
                BindingSourceKeyValuePair bindingkeyvalue = new BindingSourceKeyValuePair() { Id = group.ID };
                if (this._groupDictionary.ContainsKey(bindingkeyvalue))
                {
                    BindingSourceDictionary<string, IBindingSource> bindisd = this._groupDictionary[bindingkeyvalue];
                    foreach (var item in bindisd)
                    {
                        foreach (var source in item.Value)
                        {
                            if (source.SourceValue != null)
                            {
                                Dictionary<string, object> data = source.SourceValue.ToDictionary();
                                data["FamilyId"] = -1;
                                data["GroupId"] = -1;
                                data["FamilyName"] = family.Name;
                                data["GroupName"] = group.Name;
                                source.SetSourceValue(data);
                            }
                        }
                        // The screens are refreshed once per ingredient, after that ingredient's
                        // bindings have been rewritten.
                        ScreenGeneratorHelper.Instance.UpdateScreenIdFromRecipe(family.Name, group.Name, item.Key, family.ID, group.ID, -1, null, bindisd);
                    }
                    // Re-keys the group under (Id -1, name) so UpdateRecipeGroupOnRename can find
                    // it by name. If that key was already present, the bindings are merged into it.
                    this._groupDictionary.Remove(bindingkeyvalue);
                    this.MergeGroupBindings(new BindingSourceKeyValuePair() { Id = -1, Name = group.Name }, bindisd);

                }
            }
        }

        /// <summary>
        /// Works like DeleteRecipeFamily but for the listed groups only. Only "GroupId" is set to
        /// -1, "FamilyId" is left as stored, and familyName is used only for the screen refresh.
        /// </summary>
        internal void DeletRecipeGroup(List<IRecipeGroup> groups, string familyName)
        {
            foreach (IRecipeGroup group in groups)
            {
                BindingSourceKeyValuePair bindingkeyvalue = new BindingSourceKeyValuePair() { Id = group.ID };
                if (this._groupDictionary.ContainsKey(bindingkeyvalue) && this._groupDictionary[bindingkeyvalue] != null)
                {
                    BindingSourceDictionary<string, IBindingSource> bindingSourceDictionary = this._groupDictionary[bindingkeyvalue];
                    foreach (var pair in bindingSourceDictionary)
                    {
                        foreach (var source in pair.Value)
                        {
                            if (source.SourceValue != null)
                            {
                                Dictionary<string, object> data = source.SourceValue.ToDictionary();
                                data["GroupId"] = -1;
                                data["GroupName"] = group.Name;
                                source.SetSourceValue(data);
                            }
                        }
                        ScreenGeneratorHelper.Instance.UpdateScreenIdFromRecipe(familyName, group.Name, pair.Key, group.FamilyID, group.ID, -1, null, bindingSourceDictionary);
                    }
                    // The bindings must move to the name key before any other group with the same
                    // name is processed. Bindings already parked under that name are kept and merged.
                    this._groupDictionary.Remove(bindingkeyvalue);
                    this.MergeGroupBindings(new BindingSourceKeyValuePair() { Id = -1, Name = group.Name }, bindingSourceDictionary);
                }
            }
        }

        /// <summary>
        /// Writes each group's current family and group IDs and names into every stored binding,
        /// then refreshes the screens. With restGroup true, the entry then moves to the (-1, name)
        /// key by plain assignment. That assignment replaces any collection already stored under
        /// that key instead of merging it as MergeGroupBindings does.
        /// </summary>
        internal void UpdateRecipeFamily(IRecipeFamily family, bool restGroup)
        {
            foreach (IRecipeGroup group in family.Groups)
            {
                BindingSourceKeyValuePair bindingkeyvalue = new BindingSourceKeyValuePair() { Id = group.ID };
                if (this._groupDictionary.ContainsKey(bindingkeyvalue))
                {
                    BindingSourceDictionary<string, IBindingSource> bindingSourceDictionary = this._groupDictionary[bindingkeyvalue];
                    foreach (var pair in bindingSourceDictionary)
                    {
                        foreach (var source in pair.Value)
                        {
                            if (source.SourceValue != null)
                            {
                                Dictionary<string, object> data = source.SourceValue.ToDictionary();
                                data["FamilyId"] = family.ID;
                                data["GroupId"] = group.ID;

                                data["FamilyName"] = family.Name;
                                data["GroupName"] = group.Name;
                                source.SetSourceValue(data);
                            }
                        }
                        ScreenGeneratorHelper.Instance.UpdateScreenIdFromRecipe(family.Name, group.Name, pair.Key, family.ID, group.ID, 0, null, bindingSourceDictionary);
                    }
                    if (restGroup)
                    {
                        this._groupDictionary.Remove(bindingkeyvalue);
                        this._groupDictionary[new BindingSourceKeyValuePair() { Id = -1, Name = group.Name }] = bindingSourceDictionary;
                    }
                }
            }
        }

        internal void UpdateRecipeGroupIndregient(IIngredient indrigentName, string oldName, string familyName, string groupName)
        {
            BindingSourceKeyValuePair bindingkeyvalue = new BindingSourceKeyValuePair() { Id = indrigentName.GroupID };
            // Acts only when the ingredient's group has a non-null entry. UpdateSourceInfo does
            // the work, including moving the bindings when oldName names a renamed ingredient.
            if (this._groupDictionary.ContainsKey(bindingkeyvalue) && this._groupDictionary[bindingkeyvalue] != null)
            {
                UpdateSourceInfo(indrigentName, familyName, groupName, oldName);
            }
        }

        /// <summary>
        /// Two steps run for each group, under its current name. First, bindings parked under (-1,
        /// name) are reattached: "GroupId" and "GroupName" take the group's values, and the
        /// collection moves to the ID key. "FamilyId" is not rewritten in this step. Second, every
        /// ingredient under the ID key is refreshed, including the ones just reattached. Example:
        /// bindings detached from a deleted group "Dough" get GroupId 9 and move to key 9 when this
        /// runs for a group now named "Dough" with ID 9.
        /// </summary>
        internal void UpdateRecipeGroupOnRename(IEnumerable<IRecipeGroup> groups, string familyName)
        {
            foreach (IRecipeGroup group in groups)
            {
                // group renamed
                BindingSourceKeyValuePair oldBindingKey = new BindingSourceKeyValuePair() { Id = -1, Name = group.Name };
                if (this._groupDictionary.ContainsKey(oldBindingKey) && this._groupDictionary[oldBindingKey] != null)
                {
                    BindingSourceDictionary<string, IBindingSource> bindingSourceDictionary = this._groupDictionary[oldBindingKey];
                    foreach (var pair in bindingSourceDictionary)
                    {
                        foreach (var source in pair.Value)
                        {
                            if (source.SourceValue != null)
                            {
                                Dictionary<string, object> data = source.SourceValue.ToDictionary();
                                data["GroupId"] = group.ID;
                                data["GroupName"] = group.Name;
                                source.SetSourceValue(data);
                            }
                        }
                        ScreenGeneratorHelper.Instance.UpdateScreenIdFromRecipe(familyName, group.Name, pair.Key, group.FamilyID, group.ID, -1, null, bindingSourceDictionary);
                    }
                    this._groupDictionary.Remove(oldBindingKey);
                    // Bindings registered under the ID before the reattach are kept and merged
                    // with the reattached ones.
                    this.MergeGroupBindings(new BindingSourceKeyValuePair() { Id = group.ID }, bindingSourceDictionary);
                }

                BindingSourceKeyValuePair newBindingKey = new BindingSourceKeyValuePair() { Id = group.ID };
                if (this._groupDictionary.ContainsKey(newBindingKey) && this._groupDictionary[newBindingKey] != null)
                {
                    BindingSourceDictionary<string, IBindingSource> bindingSourceDictionary = this._groupDictionary[newBindingKey];
                    foreach (var pair in bindingSourceDictionary)
                    {
                        ScreenGeneratorHelper.Instance.UpdateScreenIdFromRecipe(familyName, group.Name, pair.Key, group.FamilyID, group.ID, -1, null, bindingSourceDictionary);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the bindings under the key, adding them to any bindings already stored there.
        /// </summary>
        private void MergeGroupBindings(BindingSourceKeyValuePair key, BindingSourceDictionary<string, IBindingSource> bindings)
        {
            // Plain assignment covers a missing key, a null entry, and the same dictionary being
            // passed back. Otherwise the merge goes ingredient by ingredient: an existing
            // collection gets the new bindings appended, and a missing or null one is replaced by
            // the incoming collection. Example: target {Salt:[a]} merged with {Salt:[b],
            // Water:[c]} gives {Salt:[a,b], Water:[c]}.
            if (!this._groupDictionary.ContainsKey(key) || this._groupDictionary[key] == null || ReferenceEquals(this._groupDictionary[key], bindings))
            {
                this._groupDictionary[key] = bindings;
                return;
            }

            BindingSourceDictionary<string, IBindingSource> target = this._groupDictionary[key];
            foreach (var pair in bindings)
            {
                if (target.ContainsKey(pair.Key) && target[pair.Key] != null)
                {
                    foreach (IBindingSource binding in pair.Value)
                    {
                        target[pair.Key].Add(binding);
                    }
                }
                else
                {
                    // A key that holds null is removed first so that the Add below does not fail
                    // on a duplicate key.
                    if (target.ContainsKey(pair.Key))
                    {
                        target.Remove(pair.Key);
                    }
                    target.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Finds the ingredient's group by its ID and rewrites "IngredientName", "FamilyId" and
        /// "GroupId" from source in each ingredient binding it handles. A non-empty oldName that is
        /// stored moves its collection to the current name. Otherwise, if the current name is
        /// stored, those bindings are refreshed in place. The screen refresh runs whenever the
        /// group entry is non-null, even when neither name matched.
        /// </summary>
        private void UpdateSourceInfo(IIngredient source, string familyName, string groupName, string oldName = "")
        {
            if (this._groupDictionary != null)
            {
                BindingSourceKeyValuePair bindingkeyvalue = new BindingSourceKeyValuePair() { Id = source.GroupID };
                if (!this._groupDictionary.ContainsKey(bindingkeyvalue))
                {
                    return;
                }

                BindingSourceDictionary<string, IBindingSource> bindingSourceDictionary = this._groupDictionary[bindingkeyvalue];

                string newName = source?.Name;
                if (bindingSourceDictionary != null)
                {
                    if (!string.IsNullOrEmpty(oldName) && bindingSourceDictionary.ContainsKey(oldName) && bindingSourceDictionary[oldName] != null)
                    {
                        WeakCollection<IBindingSource> bindings = bindingSourceDictionary[oldName];
                        foreach (IBindingSource bd in bindings)
                        {
                            if (bd is IRecipeIngredientBindingSource recipeIngredient)
                            {
                                if (recipeIngredient.SourceValue != null)
                                {
                                    Dictionary<string, object> data = recipeIngredient.SourceValue.ToDictionary();
                                    data["IngredientName"] = source.Name;
                                    data["FamilyId"] = source.FamilyID;
                                    data["GroupId"] = source.GroupID;
                                    recipeIngredient.SetSourceValue(data);
                                }
                            }
                        }
                        // Remove before Add: the keys are case-insensitive, so a rename that
                        // changes only letter case would throw on Add if the old key were still
                        // present. When a different entry already holds the new name, the
                        // bindings are added to it.
                        bindingSourceDictionary.Remove(oldName);
                        if (bindingSourceDictionary.ContainsKey(source.Name) && bindingSourceDictionary[source.Name] != null)
                        {
                            foreach (IBindingSource bd in bindings)
                            {
                                bindingSourceDictionary[source.Name].Add(bd);
                            }
                        }
                        else
                        {
                            // A null holder under the new name is dropped so that the moved
                            // collection can be added.
                            if (bindingSourceDictionary.ContainsKey(source.Name))
                            {
                                bindingSourceDictionary.Remove(source.Name);
                            }
                            bindingSourceDictionary.Add(source.Name, bindings);
                        }
                    }
                    else if (!string.IsNullOrEmpty(newName) && bindingSourceDictionary.ContainsKey(newName) && bindingSourceDictionary[newName] != null)
                    {
                        WeakCollection<IBindingSource> bindings = bindingSourceDictionary[newName];
                        foreach (IBindingSource bd in bindings)
                        {
                            if (bd is IRecipeIngredientBindingSource recipeIngredient)
                            {
                                if (recipeIngredient.SourceValue != null)
                                {
                                    Dictionary<string, object> data = recipeIngredient.SourceValue.ToDictionary();
                                    data["IngredientName"] = source.Name;
                                    data["FamilyId"] = source.FamilyID;
                                    data["GroupId"] = source.GroupID;
                                    recipeIngredient.SetSourceValue(data);
                                }
                            }
                        }
                        // newName is the same string as source.Name, so this Remove and Add put
                        // the same collection back under the same name.
                        bindingSourceDictionary.Remove(newName);
                        bindingSourceDictionary.Add(source.Name, bindings);
                    }

                    // Called with the ingredient's current name, whichever branch ran.
                    ScreenGeneratorHelper.Instance.UpdateScreenIdFromRecipe(familyName, groupName, source.Name, source.FamilyID, source.GroupID, 0, null, bindingSourceDictionary);
                }
            }
        }
    }
}
