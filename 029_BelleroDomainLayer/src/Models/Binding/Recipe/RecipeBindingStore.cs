/*
 * Keeps recipe binding sources in two dictionaries: one keyed by recipe family, each entry holding
 * a RecipeGroupBindingStore, and one keyed by recipe control id, each entry holding a
 * WeakCollection of sources. AddBindingSource resolves a source's FamilyName through the target's
 * recipe service. It files the source under that family's ID, or under a placeholder key of Id -1
 * plus the name when no such family exists. The delete and update methods find a family's store by
 * ID and pass the change on to it. Deleting a family re-files its store under a placeholder, and
 * updating a family that matches a placeholder moves the store back under the real ID.
 * SynchronizeRecipe walks every stored source and calls Synchronize on it.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System.Collections.Generic;
using System.Linq;
namespace Bellero.DomainLayer.Models.Binding.Recipe
{
    #region Using Directives

    #endregion

    [System.Serializable]
    internal class RecipeBindingStore
    {
        #region Fields
        /// <summary>
        /// Family stores, keyed either by a resolved family ID or by a placeholder of Id -1 plus
        /// the family name. Key equality is decided by Variable.VariablePairCollectionComparer, not
        /// by reference.
        /// </summary>
        readonly Dictionary<BindingSourceKeyValuePair, RecipeGroupBindingStore> _familyDictionary;
        /// <summary>
        /// Sources bound to recipe controls, keyed by control id only. Several sources may share
        /// one control id.
        /// </summary>
        readonly Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> _recipeControlDictionary;
        /// <summary>
        /// Resolved once, in the constructor. Every family lookup and every name lookup in this
        /// class goes through its RecipeService.
        /// </summary>
        readonly ITargetService _targetService;
        #endregion

        #region Properties

        internal Dictionary<BindingSourceKeyValuePair, RecipeGroupBindingStore> FamilyDictionary => _familyDictionary;
        internal Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>> RecipeControlDictionary => _recipeControlDictionary;
        #endregion
        public RecipeBindingStore()
        {
            _familyDictionary = new Dictionary<BindingSourceKeyValuePair, RecipeGroupBindingStore>(new Variable.VariablePairCollectionComparer());
            _recipeControlDictionary = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(new Variable.VariablePairCollectionComparer());
            // The locator must already be able to resolve ITargetService when the store is
            // created.
            _targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
        }

        /// <summary>
        /// The key is built from the source's own FamilyName entry. The store then receives the
        /// key's Id, which is -1 for an unknown family, together with groupId and the ingredient
        /// name.
        /// </summary>
        public void AddBindingSource(int familyId, int groupId,string indrigentName, IBindingSource bindingSource)
        {

            BindingSourceKeyValuePair bindingSourceKeyValuePair = new BindingSourceKeyValuePair();

            var source = bindingSource.SourceValue;
            // Without a FamilyName entry, the key keeps its default values and no FamilyId is
            // written into the source.
            if (source.ContainsKey("FamilyName"))
            {
                var fName = source["FamilyName"].ToString();
                var recipeFamily = _targetService.RecipeService.FindRecipeFamilyByName(fName);
                var data = source.ToDictionary();
                // The source value is copied, changed, and written back through SetSourceValue, so
                // the source itself records which family it was matched to.
                if (recipeFamily == null)
                {
                    // Unknown family: the name is kept in the key. A later UpdateRecipeFamily for
                    // a family with that name can then find this placeholder and move it under the
                    // new ID.
                    bindingSourceKeyValuePair.Id = -1;
                    bindingSourceKeyValuePair.Name =fName;
                    data["FamilyId"] = -1;
                }
                else
                {
                    // Known family: only the ID goes into the key, so the entry matches the
                    // ID-only keys that the delete and update methods build.
                    bindingSourceKeyValuePair.Id = recipeFamily.ID;
                    data["FamilyId"] = recipeFamily.ID;
                }
                bindingSource.SetSourceValue(data);
            }
                
            // Get-or-create: the first source for a family creates its group store, and later
            // sources are added to that same store.
            if (_familyDictionary.ContainsKey(bindingSourceKeyValuePair) && _familyDictionary[bindingSourceKeyValuePair] != null)
            {
                var recipeBindingSource = _familyDictionary[bindingSourceKeyValuePair];
                recipeBindingSource.AddGroupBindingSource(groupId, bindingSourceKeyValuePair.Id, indrigentName, bindingSource,_targetService);
            }
            else
            {
                var recipeBindingSource = new RecipeGroupBindingStore();
                _familyDictionary.Add(bindingSourceKeyValuePair, recipeBindingSource);
                recipeBindingSource.AddGroupBindingSource(groupId, bindingSourceKeyValuePair.Id, indrigentName, bindingSource,_targetService);
            }
        }
        /// <summary>
        /// Appends the source to the collection for the control id, creating the collection on
        /// first use.
        /// </summary>
        public void AddRecipeControl(int recipeControlId, IBindingSource bindingSource)
        {

            BindingSourceKeyValuePair bindingSourceKeyValuePair = new BindingSourceKeyValuePair() { Id = recipeControlId };
            if (_recipeControlDictionary.ContainsKey(bindingSourceKeyValuePair) && _recipeControlDictionary[bindingSourceKeyValuePair] != null)
            {
                var recipeBindingSource = _recipeControlDictionary[bindingSourceKeyValuePair];
                recipeBindingSource.Add(bindingSource);
            }
            else
            {
                var recipeBindingSource = new WeakCollection<IBindingSource>();
                _recipeControlDictionary.Add(bindingSourceKeyValuePair, recipeBindingSource);
                recipeBindingSource.Add(bindingSource);
            }
        }
        /// <summary>
        /// For each family that has a store, the store is re-keyed from the real ID to a
        /// placeholder (-1, family name), so its bindings survive and can be reattached if a family
        /// with that name appears again. Families without a store are skipped.
        /// </summary>
        public void DeletRecipeFamily(IEnumerable<IRecipeFamily> families)
        {
            foreach (var familyToDelete in families)
            {
                BindingSourceKeyValuePair bindingSourceKeyValuePair = new BindingSourceKeyValuePair() { Id = familyToDelete.ID };
                if (_familyDictionary.ContainsKey(bindingSourceKeyValuePair) && _familyDictionary[bindingSourceKeyValuePair] != null)
                {
                    var recipeBindingSource = _familyDictionary[bindingSourceKeyValuePair];
                    // The entry is removed under the old key before the store is told of the
                    // deletion and re-added under the placeholder key.
                    _familyDictionary.Remove(bindingSourceKeyValuePair);
                    recipeBindingSource.DeleteRecipeFamily(familyToDelete);
                    _familyDictionary.Add(new BindingSourceKeyValuePair() {Id= -1,Name= familyToDelete.Name }, recipeBindingSource);
                }
            }


            }
        /// <summary>
        /// For each family, first looks for a placeholder stored under (-1, name). If one is found,
        /// its store is moved under the family's ID and updated with true. Otherwise the store
        /// already under that ID is updated with false.
        /// </summary>
        public void UpdateRecipeFamily(IEnumerable<IRecipeFamily> families)
        {

            foreach (var updatedFamily in families)
            {
                bool movedFromPlaceholder = false;

                // Example: after family "Bread" is deleted, its store sits under (-1, "Bread").
                // When a family "Bread" with ID 7 arrives, the store is moved to the key with Id
                // 7.
                BindingSourceKeyValuePair bindingSourceKeyValuePair = new BindingSourceKeyValuePair() { Id = -1 , Name= updatedFamily.Name};
                if (_familyDictionary.ContainsKey(bindingSourceKeyValuePair) && _familyDictionary[bindingSourceKeyValuePair] != null)
                {
                    var recipeBindingSource = _familyDictionary[bindingSourceKeyValuePair];

                    _familyDictionary.Remove(bindingSourceKeyValuePair);
                    recipeBindingSource.UpdateRecipeFamily(updatedFamily,true);
                 
                    _familyDictionary.Add(new BindingSourceKeyValuePair() { Id = updatedFamily.ID }, recipeBindingSource);
                    movedFromPlaceholder = true;
                }


                // Only when no placeholder was moved does the lookup switch to the key holding the
                // family's ID.
                if (!movedFromPlaceholder)
                {
                    bindingSourceKeyValuePair = new BindingSourceKeyValuePair() { Id = updatedFamily.ID };
                }
                if (_familyDictionary.ContainsKey(bindingSourceKeyValuePair) && _familyDictionary[bindingSourceKeyValuePair] != null)
                {
                    var familyBindingSource = _familyDictionary[bindingSourceKeyValuePair];
                    familyBindingSource.UpdateRecipeFamily(updatedFamily,false);
                }

            }
        }
        /// <summary>
        /// Does nothing when no store is held for familyId. The family name is passed through
        /// unchanged for the store to use.
        /// </summary>
        public void DeleteRecipeGroup(int familyId,string familyName, List<IRecipeGroup> groups)
        {
            BindingSourceKeyValuePair bindingSourceKeyValuePair = new BindingSourceKeyValuePair() { Id = familyId };
            if (_familyDictionary.ContainsKey(bindingSourceKeyValuePair) && _familyDictionary[bindingSourceKeyValuePair] != null)
            {
                var recipeBindingSource = _familyDictionary[bindingSourceKeyValuePair];
                recipeBindingSource.DeletRecipeGroup(groups, familyName :familyName);
            }
        }
        public void UpdateRecipeGroup(int familyId,IEnumerable<IRecipeGroup> groups)
        {
            BindingSourceKeyValuePair bindingSourceKeyValuePair = new BindingSourceKeyValuePair() { Id = familyId };
            if (_familyDictionary.ContainsKey(bindingSourceKeyValuePair) && _familyDictionary[bindingSourceKeyValuePair] != null)
            {
                var recipeBindingSource = _familyDictionary[bindingSourceKeyValuePair];
                // The family's current name is read from the recipe service. A family that is not
                // found passes a null name to the store.
                var family = _targetService?.RecipeService.FindRecipeFamilyByID(familyId);
                recipeBindingSource.UpdateRecipeGroupOnRename(groups ,family?.Name);
            }
        }

        public void DeleteRecipeIngrdient(string familyName, string GroupName, List<IIngredient> indrigents)
        {
            foreach (var indrigentToDelete in indrigents)
            {
                // Each ingredient is routed by its own FamilyID, so one call can touch the stores
                // of several families.
                BindingSourceKeyValuePair bindingSourceKeyValuePair = new BindingSourceKeyValuePair() { Id = indrigentToDelete.FamilyID };
                if (_familyDictionary.ContainsKey(bindingSourceKeyValuePair) && _familyDictionary[bindingSourceKeyValuePair] != null)
                {
                    var recipeBindingSource = _familyDictionary[bindingSourceKeyValuePair];
                    recipeBindingSource.DeleteIngredient(indrigentToDelete ,familyName:familyName, groupName:GroupName);
                }
            }
        }

        public void UpdateRecipeIngrdient(IIngredient indrigentName , string oldName)
        {
            BindingSourceKeyValuePair bindingSourceKeyValuePair = new BindingSourceKeyValuePair() { Id = indrigentName.FamilyID };
            if (_familyDictionary.ContainsKey(bindingSourceKeyValuePair) && _familyDictionary[bindingSourceKeyValuePair] != null)
            {
                var recipeBindingSource = _familyDictionary[bindingSourceKeyValuePair];
                // Looks up the ingredient's current group and family so the store gets their
                // names. Either name is null when its lookup finds nothing.
                var group = _targetService?.RecipeService
                    ?.FindRecipeGroupByID(indrigentName.GroupID ,indrigentName.FamilyID);
                var family = _targetService?.RecipeService
                    ?.FindRecipeFamilyByID(indrigentName.FamilyID);
                recipeBindingSource.UpdateRecipeGroupIndregient(indrigentName,oldName, family?.Name, group?.Name);
            }
        }
        /// <summary>
        /// Clear all recipe dictionaries used for clearing target variables
        /// </summary>
        public void Clear()
        {
            _familyDictionary.Clear();
            _recipeControlDictionary.Clear();
        }
        /// <summary>
        /// Resychronize the every recipe bindings after current Target to Work upoadation
        /// </summary>
        public void SynchronizeRecipe()
        {
            // Recipe-control sources are synchronized first, then every family's sources.
            if (_recipeControlDictionary != null && _recipeControlDictionary.Count > 0)
            {
                foreach (var recipeControlEntry in _recipeControlDictionary)
                {
                    foreach (var bindingSource in recipeControlEntry.Value)
                    {
                        bindingSource.Synchronize();
                    }
                }
            }

            if (_familyDictionary != null && _familyDictionary.Count > 0)
            {
                foreach (var bindingSourceKeyValuePair in _familyDictionary)
                {
                    var groupBindingStore = bindingSourceKeyValuePair.Value;
                    // Descends family store, then group, then ingredient, then binding source.
                    // This reads the group store's _groupDictionary directly, and an empty or null
                    // group dictionary is skipped.
                    if (groupBindingStore._groupDictionary != null && groupBindingStore._groupDictionary.Count > 0)
                    {
                        foreach (var groupBindingSourceDictionary in groupBindingStore._groupDictionary)
                        {
                            foreach (var indrigientBindingSource in groupBindingSourceDictionary.Value)
                            {
                                foreach (var bindingSource in indrigientBindingSource.Value)
                                {
                                    bindingSource.Synchronize();
                                }
                            }
                        }
                    }
                }
            }
        }


    }
}
