/*
 * Handles the recipe project lifecycle and the paste and event-raising side of the recipe model.
 * On project creation it loads the recipe control and families, then validates them. On save it
 * calls Save. On close it detaches every change handler and disposes every family. Pasting goes
 * top-down from dictionary data built by the factory. PasteRecipeFamilies calls PasteRecipeGroups,
 * which calls PasteRecipes and PasteIngredients, and PasteIngredients calls
 * PasteIngredientsInternal. Each nested call passes isInternalCall as true, so only the outermost
 * call publishes the add events and runs the whole-model validation. The RaiseEventFor methods
 * publish through EventPublisher, and several of them also set IsDirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Recipe;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.Events;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Recipe
{
    internal partial class RecipeService : CoreServiceBase, IRecipeService
    {
        #region Override Methods

        /// <summary>
        /// Determines whether [is invalid error] [the specified item].
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        /// 	<c>true</c> if [is invalid error] [the specified item]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsInvalidError(RecipeFeedbackItem item)
        {
            // The list only wraps the single feedback item, because RemoveInvalidError takes a
            // collection.
            var recipes = new List<RecipeFeedbackItem>();
            // A true result means the feedback item was judged no longer valid and has already
            // been removed. A false result leaves it in place.
            switch (item.PropertyName)
            {
                // Recipe
                case "RecipeCount":
                case "RecipeIngredientCount":
                    // Count feedback is removed only when both the family ID and the group ID are
                    // 0. Count feedback that names a real family or group falls through to the
                    // break and is kept.
                    if (item.FamilyID == 0 && item.GroupID == 0)
                    {
                        recipes.Add(item);
                        RemoveInvalidError(recipes);
                        return true;
                    }
                    break;

                // Recipe Detail
                case "Value":

                    // An ingredient that can't be found gives a null value, which IsNullOrEmpty
                    // treats as empty. So its type-mismatch or undefined feedback is removed as
                    // well.
                    var ingredient = FindIngredientByName(item.IngredientName, item.FamilyID, item.GroupID);
                    var propertyValue = ingredient != null ? ingredient.Value : null;

                    // Value feedback with any other error key is kept and falls through to the
                    // break.
                    if (item.Identifier.ErrorMessageKey == "ERROR_MESSAGE_TYPE_MISMATCH"
                        || item.Identifier.ErrorMessageKey == "ERROR_MESSAGE_UNDEFINED")
                    {
                        // Feedback should only be removed when the ingredient value changed to empty
                        if (string.IsNullOrEmpty(propertyValue))
                        {
                            recipes.Add(item);
                            RemoveInvalidError(recipes);
                            return true;
                        }
                    }
                    break;
                // Label feedback at Information level is always kept. At any other level it is
                // removed without further checks.
                case Label:
                    if (item.Identifier.Level == ErrorLevels.Information)
                    {
                        return false;
                    }

                    recipes.Add(item);
                    RemoveInvalidError(recipes);
                    return true;
                // Feedback for any other property name is never removed here.
                default:
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Changes recipe ingredient order when move down
        /// </summary>
        /// <param name="familyID">The family ID.</param>
        /// <param name="groupID">The group ID.</param>
        /// <param name="currentOrder">The current order.</param>
        /// <param name="nextOrder">The next order.</param>
        public void MoveDownIngredientOrder(int familyID, int groupID, int currentOrder, int nextOrder)
        {
            // The move event carries currentOrder, the position before the move, and false marks
            // the move as downward. This event also sets IsDirty.
            MoveIngredient(familyID, groupID, currentOrder, nextOrder);
            RaiseEventForUpdateMoveIngredients(currentOrder, false);
        }

        /// <summary>
        /// Changes recipe ingredient order when move up
        /// </summary>
        /// <param name="familyID">The family ID.</param>
        /// <param name="groupID">The group ID.</param>
        /// <param name="currentOrder">The current order.</param>
        /// <param name="nextOrder">The next order.</param>
        public void MoveUpIngredientOrder(int familyID, int groupID, int currentOrder, int nextOrder)
        {
            // This works the same as MoveDownIngredientOrder, except that the flag is true to mark
            // an upward move.
            MoveIngredient(familyID, groupID, currentOrder, nextOrder);
            RaiseEventForUpdateMoveIngredients(currentOrder, true);
        }

        /// <summary>
        /// Called when the current project is closing.
        /// </summary>
        public override void OnClosingProject()
        {
            // With no family list there is nothing to detach. The dirty flag and the control are
            // left as they are, but the base handler still runs.
            if (recipeFamilies != null)
            {
                foreach (var family in recipeFamilies)
                {
                    if (family.Groups != null)
                    {
                        foreach (var group in family.Groups)
                        {
                            if (group.Ingredients != null)
                            {
                                foreach (var ingredient in group.Ingredients)
                                {
                                    // This removes the handler that PasteIngredientsInternal
                                    // attaches with +=. Without it, each ingredient would keep a
                                    // reference to this service after disposal.
                                    ingredient.PropertyChanged -= OnPropertyChanged;
                                }
                            }

                            // Group and family handlers were added through
                            // WeakEventManager.AddHandler when pasting, so they must be removed
                            // the same way. A plain -= would not detach them.
                            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(group, PropertyChangedCancelEvent, OnRecipeGroupCancelPropertyChanged);
                        }
                    }

                    WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(family, PropertyChangedCancelEvent, OnRecipeFamilyCancelPropertyChanged);
                }
                // 생성된 Recipe Family 정보를 모두 제거(Dispose)
                foreach (var item in recipeFamilies)
                {
                    item.Dispose();
                }
                // Clear runs only after every family has been disposed, so no family is dropped
                // from the list without being disposed.
                recipeFamilies.Clear();

                recipeControl = null;
                // The model is empty after closing, so there are no unsaved changes left to
                // report.
                IsDirty = false;
            }

            base.OnClosingProject();
        }

        /// <summary>
        /// Called when a new project is creating.
        /// </summary>
        /// <param name="path">Path to the project file.</param>
        public override void OnProjectCreating(string path)
        {
            // The location and a clean dirty flag are set before loading. The recipe control is
            // loaded before the families.
            this.projectLocation = path;
            this.IsDirty = false;

            this.LoadRecipeControl(path);
            this.LoadRecipeFamilies(path);

            // GetErrors is called only for its effect on the control's validation state. The
            // returned errors are not used here.
            if (RecipeControl is IValidate validationObject)
            {
                validationObject.GetErrors();
            }
            
            // This is the only call in this file that passes true. The paste and remove paths all
            // pass false.
            ValidateTotalRecipeDataProperty(true);
            recipeBindingDictionary = null;
            base.OnProjectCreating(path);
        }

        /// <summary>
        /// Called by framework when the current project is saving.
        /// </summary>
        public override void OnSavingProject()
        {
            // Save runs before the base handler.
            this.Save(string.Empty);
            base.OnSavingProject();
        }

        /// <summary>
        /// Paste Ingredient model in recipe group
        /// </summary>
        /// <param name="ingredientsData">Ingredient to paste</param>
        /// <param name="actionType">Paste action type (paste or paste as link)</param>
        /// <param name="destinationFamilyID">Destination family id</param>
        /// <param name="destinationGroupID">Desitnation group id</param>
        /// <param name="index">newer index</param>
        /// <param name="isInternalCall">Is Internal Paste Call</param>
        /// <returns>paste ingredient</returns>
        public IEnumerable<IIngredient> PasteIngredients(List<IDictionary<string, object>> ingredientsData, CopyPasteActionType actionType, int destinationFamilyID, int destinationGroupID, int index, bool isInternalCall = false)
        {
            // A missing group, or one that is not IRecipeGroupInternal, gives an empty list. In
            // that case no event is published and no validation is run.
            if (!(FindRecipeGroupByID(destinationGroupID, destinationFamilyID) is IRecipeGroupInternal group))
            {
                return new List<IIngredient>();
            }

            // ToList runs the pasting once, so the same list is sent in the update event and
            // returned to the caller.
            var pastedIngredients = this.PasteIngredientsInternal(ingredientsData, actionType, index, group, isInternalCall)?.ToList();

            // When PasteRecipeGroups calls this as part of a group paste, the group-level events
            // are skipped here. The ingredient-count validation below runs in both cases.
            if (!isInternalCall)
            {
                // The group is looked up again by ID to pass it to the count-change event. That
                // event is skipped if the lookup returns null.
                RaiseEventForIngredientsCountChange(FindRecipeGroupByID(destinationGroupID, destinationFamilyID));
                RaiseEventForUpdateIngredients(group, pastedIngredients, RecipeEnums.IngredientUpdateType.AddIngredients);
                ValidateTotalRecipeDataProperty(false);
            }

            // Ingredient 개수 Validation
            ValidateProperty("RecipeIngredientCount", FindRecipeGroupByID(destinationGroupID, destinationFamilyID).Ingredients.Count(), destinationFamilyID, destinationGroupID);
            
            return pastedIngredients;
        }

        /// <summary>
        /// Paste Ingredient model in recipe group
        /// </summary>
        /// <param name="ingredietsData">ingredient to paste</param>
        /// <param name="actionType">copy or link</param>
        /// <param name="index">paste index</param>
        /// <param name="destinationGroup">recipe group</param>
        /// <param name="isInternalCall">Is Internal Paste</param>
        /// <returns>paste an IIngredient</returns>
        public IEnumerable<IIngredient> PasteIngredientsInternal(List<IDictionary<string, object>> ingredietsData, CopyPasteActionType actionType, int index, IRecipeGroupInternal destinationGroup, bool isInternalCall = false)
        {
            // The ingredients are appended to this local list in the order they are inserted into
            // the group.
            var pastedIngredients = new List<IIngredient>();
            // The count starts at 1, so the first progress update reports item 1 of N. For
            // example, three items report 1/3, 2/3 and 3/3.
            var count = 1;
            var totalCount = ingredietsData.Count;
            foreach (var ingredient in ingredietsData)
            {
                UpdateProgressBarOnPaste(isInternalCall, count, totalCount);
                count++;
                var ingredientName = string.Empty;
                List<IRecipeValue> recipeValues = new List<IRecipeValue>();
                // If the factory is null or returns no IIngredient, the item is skipped. Because
                // index does not advance, the next ingredient takes the same position. The factory
                // fills recipeValues and sets ingredientName through the ref parameter.
                if (!(this.factory?.CreateIngredientFromData(ingredient, destinationGroup.FamilyID, destinationGroup.ID, recipeValues, this, ref ingredientName) is IIngredient pastedIngredient))
                {
                    continue;
                }
                
                // The family and group IDs are always overwritten with the destination's IDs,
                // whatever IDs the data carried.
                pastedIngredient.FamilyID = destinationGroup.FamilyID;
                pastedIngredient.GroupID = destinationGroup.ID;
                // The name is made unique within the destination family and group, which are
                // passed as a tuple, using int.MaxValue as the bound.
                pastedIngredient.Name = NamingServiceHelper.GetNextAvailableName(this, ingredientName, int.MaxValue, CopyModelType.Ingredient, null,
                    new Tuple<int, int>(destinationGroup.FamilyID, destinationGroup.ID));

                // RemoveIngredients and OnClosingProject detach this handler again.
                pastedIngredient.PropertyChanged += this.OnPropertyChanged;

                // index advances after each insert, so the pasted block keeps its source order.
                // For example, pasting three items at index 2 places them at 2, 3 and 4.
                destinationGroup.InsertIngredient(index, pastedIngredient);

                var isIngredientAdded = new RecipeIngredientBindingAddEvent(
                    new RecipeIngredientBindingChangedArgs(pastedIngredient, string.Empty));
                // A binding add event is published for every ingredient as it is inserted. This
                // happens before its recipe values exist.
                EventPublisher.Publish(isIngredientAdded);

                // RecipeValue
                destinationGroup.UpdateForNewIngredients(new List<IIngredient>() { pastedIngredient });

                // Syncing runs after UpdateForNewIngredients, so the values read from the data are
                // applied once the group has made entries for the new ingredient.
                this.SyncRecipeValuesOfPastedIngredient(recipeValues, pastedIngredient);

                // The ingredient's errors are published as new error state. RemoveIngredients
                // publishes the matching CreateOld event when an ingredient is removed.
                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((pastedIngredient as IValidate).GetErrorsOrEmpty()));

                pastedIngredients.Add(pastedIngredient);
                index++;
            }

            pastedIngredients.Synchronize();
            return pastedIngredients;
        }

        /// <summary>
        /// Paste recipe family folder
        /// </summary>
        /// <param name="familiesData">Recipe Family</param>
        /// <param name="actionType">copy past or link</param>
        /// <returns>Paste Recipe Family</returns>
        public IEnumerable<IRecipeFamily> PasteRecipeFamilies(List<IDictionary<string, object>> familiesData, CopyPasteActionType actionType)
        {
            // This local list hides the recipeFamilies field. It collects only the families pasted
            // in this call, while the field is reached as this.recipeFamilies.
            var recipeFamilies = new List<IRecipeFamily>();
            var count = 1;
            var totalCount = familiesData.Count;
            foreach (var recipeFamily in familiesData)
            {
                var recipeGroups = new List<IDictionary<string, object>>();
                var recipeFamilyName = string.Empty;
                var recipeGroupCount = 0;
                // The factory fills recipeGroups with the family's group data and sets
                // recipeFamilyName. A failed item is skipped and the loop continues.
                if (!(this.factory?.CreateRecipeFamilyFromData(recipeFamily, recipeGroups, ref recipeFamilyName, ref recipeGroupCount) is IRecipeFamily pastedRecipeFamily))
                {
                    continue;
                }

                // Each family gets a fresh ID and a unique name. It is added to the service's
                // family list before its groups are pasted, so the family already exists when
                // PasteRecipeGroups looks it up by ID.
                pastedRecipeFamily.ID = NextAvailableRecipeFamilyID;
                pastedRecipeFamily.Name = NamingServiceHelper.GetNextAvailableName(this, recipeFamilyName, int.MaxValue, CopyModelType.RecipeFamily, null, null);
                this.recipeFamilies.Add(pastedRecipeFamily);
                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(pastedRecipeFamily, PropertyChangedCancelEvent, OnRecipeFamilyCancelPropertyChanged);

                // The groups are pasted as an internal call, so they raise no group-level events
                // of their own. The single family-added event after the loop covers them.
                PasteRecipeGroups(recipeGroups, CopyPasteActionType.Copy, pastedRecipeFamily.ID, true);

                recipeFamilies.Add(pastedRecipeFamily);
                // The progress is a percentage cast to int. For example, family 1 of 3 gives
                // 33.33, which is published as 33.
                var progress = ((double)count / totalCount) * 100;
                count++;
                EventPublisher.Publish(new CopyPasteProgressUpdated((int)progress));
            }

            // One event is published for all pasted families, and it also sets IsDirty. Validation
            // runs after it and is not skipped, because this method has no internal mode.
            RaiseEventForAddedRecipeFolders(recipeFamilies);
            if (RecipeControl is IValidate validationObject)
            {
                validationObject.GetErrors();
            }

            ValidateTotalRecipeDataProperty(false);
            return recipeFamilies;
        }

        /// <summary>
        /// Paste recipe group folder inside recipe family
        /// </summary>
        /// <param name="groupsData">Recipe Group</param>
        /// <param name="actionType">copy past or link</param>
        /// <param name="destinationFamilyID">destinated family id</param>
        /// <param name="isInternalCall">internal paste call</param>
        /// <returns>Paste Recipe Group</returns>
        public IEnumerable<IRecipeGroup> PasteRecipeGroups(List<IDictionary<string, object>> groupsData, CopyPasteActionType actionType, int destinationFamilyID, bool isInternalCall = false)
        {
            var recipeGroups = new List<IRecipeGroup>();
            var count = 1;
            var totalCount = groupsData.Count;
            // The destination family is looked up once, before the loop, and every pasted group is
            // added to it.
            var destinationRecipeFamily = FindRecipeFamilyByID(destinationFamilyID) as IRecipeFamilyInternal;
            foreach (var recipeGroup in groupsData)
            {
                var recipes = new List<IDictionary<string, object>>();
                var ingridients = new List<IDictionary<string, object>>();
                var recipeGroupName = string.Empty;
                var ingredientCount = 0;
                // The factory splits the group data into recipe data and ingredient data, and sets
                // the group's name through the ref parameter. A failed item is skipped.
                if (!(this.factory?.CreateRecipeGroupFromData(recipeGroup, destinationFamilyID, recipes, ingridients, ref recipeGroupName, ref ingredientCount) is IRecipeGroupInternal pastedRecipeGroup))
                {
                    continue;
                }

                // Each group is added to the family before the next iteration asks for an ID.
                pastedRecipeGroup.ID = GetNextAvailableGroupID(destinationFamilyID);
                pastedRecipeGroup.FamilyID = destinationFamilyID;
                pastedRecipeGroup.Name = NamingServiceHelper.GetNextAvailableName(this, recipeGroupName, int.MaxValue, CopyModelType.RecipeGroup, null, destinationFamilyID);

                if (destinationRecipeFamily == null)
                {
                    return null;
                }

                destinationRecipeFamily.AddRecipeGroup(pastedRecipeGroup);
                // This weak handler is removed in OnClosingProject.
                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(pastedRecipeGroup, PropertyChangedCancelEvent, OnRecipeGroupCancelPropertyChanged);

                // Recipes are pasted before ingredients. Both calls pass true, so neither raises
                // its own add events. Each still runs its own count validation.
                if (recipes.Count > 0)
                {
                    this.PasteRecipes(recipes, pastedRecipeGroup.FamilyID, pastedRecipeGroup.ID, true);
                }

                if (ingridients.Count > 0)
                {
                    // Ingredients from the group data are always inserted starting at index 0 of
                    // the new group.
                    this.PasteIngredients(ingridients, CopyPasteActionType.Copy, pastedRecipeGroup.FamilyID, pastedRecipeGroup.ID, 0, true);
                }

                recipeGroups.Add(pastedRecipeGroup);
                this.UpdateProgressBarOnPaste(isInternalCall, count, totalCount);
                count++;
            }

            // Only a direct call publishes the groups-added event and validates. A call from
            // PasteRecipeFamilies leaves this to that method.
            if (!isInternalCall)
            {
                RaiseEventForAddedRecipeGroups(recipeGroups);
                if (RecipeControl is IValidate validationObject)
                {
                    validationObject.GetErrors();
                }

                ValidateTotalRecipeDataProperty(false);
            }

            recipeGroups.Synchronize();

            return recipeGroups;
        }

        /// <summary>
        /// Paste recipe with recipe value
        /// </summary>
        /// <param name="recipesData">Recipe data to create recipe</param>
        /// <param name="destinationFamilyID">family id at paste</param>
        /// <param name="destinationGroupID">recipe group at paste</param>
        /// <param name="isInternalCall">internal paste call</param>
        /// <returns>Paste Recipe</returns>
        public IEnumerable<IRecipe> PasteRecipes(List<IDictionary<string, object>> recipesData, int destinationFamilyID, int destinationGroupID, bool isInternalCall = false)
        {
            var recipesList = new List<IRecipe>();
            var count = 1;
            var totalCount = recipesData.Count;
            foreach (var recipe in recipesData)
            {
                // Progress is updated before the factory call, so an item is counted even if
                // creating it fails.
                this.UpdateProgressBarOnPaste(isInternalCall, count, totalCount);
                count++;
                var recipeName = string.Empty;
                var recipeNoOfTimeSkipped = 0;
                if (!(this.factory?.CreateRecipeFromData(recipe, destinationFamilyID, destinationGroupID, ref recipeName, ref recipeNoOfTimeSkipped) is IRecipe pastedRecipe))
                {
                    return null;
                }
                
                // The source IDs are read before they are overwritten. This is how the code tells
                // a paste into the same group from a paste into another group.
                var previousFamilyId = pastedRecipe.FamilyID;
                var previousGroupId = pastedRecipe.GroupID;
                
                pastedRecipe.FamilyID = destinationFamilyID;
                pastedRecipe.GroupID = destinationGroupID;
                // The recipe gets a fresh ID and a unique name within the destination family and
                // group.
                pastedRecipe.ID = GetNextAvailableRecipeID(destinationFamilyID, destinationGroupID);
                pastedRecipe.Name = NamingServiceHelper.GetNextAvailableName(this, recipeName, int.MaxValue, CopyModelType.Recipe, null, new Tuple<int, int>(destinationFamilyID, destinationGroupID));
                
                if (!(FindRecipeGroupByID(destinationGroupID, destinationFamilyID) is IRecipeGroupInternal recipeGroup))
                {
                    return null;
                }
                
                recipeGroup.Recipes.Add(pastedRecipe);

                // When the recipe is pasted into its own source group, the group is given the
                // source recipe name along with the copy. Otherwise the group is only told that a
                // new recipe was added.
                if (previousFamilyId.Equals(destinationFamilyID) && previousGroupId.Equals(destinationGroupID))
                {
                    recipeGroup.UpdatePastedRecipes(recipeName, pastedRecipe);
                }
                else
                {
                    recipeGroup.UpdateForNewRecipes(new List<IRecipe> { pastedRecipe });
                }

                recipesList.Add(pastedRecipe);
            }

            // A direct call publishes the add event and validates. The recipe-count validation
            // after this block runs even for internal calls.
            if (!isInternalCall)
            {
                this.RaiseEventForAddRecipes(recipesList);
                if (RecipeControl is IValidate validationObject)
                {
                    validationObject.GetErrors();
                }

                ValidateTotalRecipeDataProperty(false);
            }

            // Recipe 개수 Validation
            ValidateProperty("RecipeCount", FindRecipeGroupByID(destinationGroupID, destinationFamilyID).Recipes.Count, destinationFamilyID, destinationGroupID);
            recipesList.Synchronize();

            return recipesList;
        }

        /// <summary>
        /// Send event for newly added recipe family
        /// </summary>
        /// <param name="newRecipeFamilies">newly added recipe families</param>
        public void RaiseEventForAddedRecipeFolders(IEnumerable<IRecipeFamily> newRecipeFamilies)
        {
            // The event is published and IsDirty is set. This happens even when the sequence of
            // families is empty.
            var recipeFamilies = new RecipeFamiliesAddedEvent(newRecipeFamilies, true);
            EventPublisher.Publish(recipeFamilies);
            IsDirty = true;
        }

        /// <summary>
        /// Send event for newly added recipe group.
        /// </summary>
        /// <param name="newRecipeGroup">newly added recipe group</param>
        public void RaiseEventForAddedRecipeGroups(IEnumerable<IRecipeGroup> newRecipeGroup)
        {
            var recipeGroupsEvent = new RecipeGroupsAddedEvent(newRecipeGroup, true);
            EventPublisher.Publish(recipeGroupsEvent);
            IsDirty = true;
        }

        /// <summary>
        /// Raise event when one or more recipe ingredient change
        /// </summary>
        /// <param name="group">The group.</param>
        public void RaiseEventForIngredientsCountChange(IRecipeGroup group)
        {
            // For a null group nothing is published, and unlike most event methods here, IsDirty
            // is not changed.
            if (group != null)
            {
                var @event = new RecipeIngredientsCountChangeEvent(group);
                EventPublisher.Publish(@event);
            }
        }

        /// <summary>
        /// Sends event for Removed RecipeFolder deletion
        /// </summary>
        /// <param name="deletedFamilies">The deleted families.</param>
        public void RaiseEventForRemovedRecipeFolders(IEnumerable<string> deletedFamilies)
        {
            var @event = new RecipeFamiliesRemovedEvent(deletedFamilies);
            EventPublisher.Publish(@event);
            IsDirty = true;
        }

        /// <summary>
        /// Sends event for deleted recipe group
        /// </summary>
        /// <param name="familyID">The family ID.</param>
        /// <param name="removedGroups">The removed groups.</param>
        public void RaiseEventForRemovedRecipeGroups(int familyID, IEnumerable<string> removedGroups)
        {
            // The family ID and the removed group names travel together in one tuple payload.
            var tuple = new Tuple<int, IEnumerable<string>>(familyID, removedGroups);
            var @event = new RecipeGroupsRemovedEvent(tuple);
            EventPublisher.Publish(@event);
            IsDirty = true;
        }

        /// <summary>
        /// Raise event for removing title block binding information
        /// </summary>
        /// <param name="familyID">The family ID.</param>
        /// <param name="familyName">The family.</param>
        /// <param name="removedGroups">The removed IRecipeGroup.</param>
        public void RaiseEventForRemovedRecipeGroupsBinding(int familyID, string familyName, List<IRecipeGroup> removedGroups)
        {
            // This only publishes the binding-removal event and does not change IsDirty.
            var @event = new RecipeGroupsBindingRemovedEvent(familyID, familyName, removedGroups);
            EventPublisher.Publish(@event);
        }

        /// <summary>
        /// Send event for removing recipe family
        /// </summary>
        /// <param name="deletedFamilies">deleted family id</param>
        public void RaiseEventForRemovingRecipeFolders(IEnumerable<int> deletedFamilies)
        {
            // The removing events publish only the IDs. They do not change IsDirty, unlike the
            // removed events.
            var familyRecipe = new RecipeFamiliesRemovingEvent(deletedFamilies);
            EventPublisher.Publish(familyRecipe);
        }

        /// <summary>
        /// Send event for removing recipe group
        /// </summary>
        /// <param name="familyID">family id</param>
        /// <param name="deletedGroups">deleted group id</param>
        public void RaiseEventForRemovingRecipeGroups(int familyID, IEnumerable<int> deletedGroups)
        {
            var tuple = new Tuple<int, IEnumerable<int>>(familyID, deletedGroups);
            var removingEvent = new RecipeGroupsRemovingEvent(tuple);
            EventPublisher.Publish(removingEvent);
        }

        /// <summary>
        /// Send event when recipe ingredients update
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="modifiedIngredients">The modified ingredients.</param>
        /// <param name="UpdateType">The update type.</param>
        /// <param name="index">index at move recipe.</param>
        public void RaiseEventForUpdateIngredients(IRecipeGroup group, IList<IIngredient> modifiedIngredients, RecipeEnums.IngredientUpdateType UpdateType, int index = 0)
        {
            // Only the event depends on the group being non-null. IsDirty is set in either case.
            if (group != null)
            {
                var recipeIngredients = new RecipeIngredientsUpdateEvent(Tuple.Create(group, UpdateType, modifiedIngredients, index));
                EventPublisher.Publish(recipeIngredients);
            }

            this.IsDirty = true;
        }

        /// <summary>
        /// Updates the ingredient view when move up or move down
        /// </summary>
        /// <param name="currentOrder">The current ingredient order before move.</param>
        /// <param name="isMoveUp">Is irecipe group move up or move down</param>
        public void RaiseEventForUpdateMoveIngredients(int currentOrder, bool isMoveUp)
        {
            // The payload pairs the pre-move order with the direction flag, where true means an
            // upward move.
            var tuple = new Tuple<int, bool>(currentOrder, isMoveUp);
            var recipeUpdateMoveArgs = new RecipeUpdateMoveUpDownEvent(tuple);
            EventPublisher.Publish(recipeUpdateMoveArgs);
            IsDirty = true;
        }

        /// <summary>
        /// Removes ingredients from recipe group.
        /// </summary>
        /// <param name="familyID">The family ID.</param>
        /// <param name="groupID">The group ID.</param>
        /// <param name="ingredientNames">The ingredient names.</param>
        public void RemoveIngredients(int familyID, int groupID, ICollection<string> ingredientNames)
        {
            // A null or empty name collection returns early, with no events and no validation.
            if (ingredientNames == null || !ingredientNames.Any())
            {
                return;
            }

            var group = FindRecipeGroupByID(groupID, familyID) as IRecipeGroupInternal;
            if (group == null)
            {
                return;
            }

            // The list is sized for the best case, where every name is found.
            var ingredientRemoved = new List<IIngredient>(ingredientNames.Count);
            foreach (var ingredientName in ingredientNames)
            {
                // Names that do not match an ingredient in the group are skipped without any
                // notice.
                var ingredientToRemove = group.FindIngredientsByName(ingredientName);
                if (ingredientToRemove != null)
                {
                    ingredientRemoved.Add(ingredientToRemove);
                    // For each ingredient, the handler is detached and its errors are published as
                    // old state before it leaves the group. This mirrors the order used when
                    // pasting.
                    ingredientToRemove.PropertyChanged -= this.OnPropertyChanged;
                    EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(((IValidate)ingredientToRemove).GetErrorsOrEmpty()));
                    group.RemoveIngredient(ingredientToRemove);
                }
            }

            // If the family is not found, familyName is null and is passed on as null to the
            // binding event.
            var familyName = this.FindRecipeFamilyByID(familyID)?.Name;

            // The events and validation run before any ingredient is disposed, so subscribers
            // receive ingredients that are still usable.
            RaiseEventForIngredientsCountChange(group);
            RaiseEventForIngredientBinding(familyName, group.Name, ingredientRemoved);
            RaiseEventForUpdateIngredients(group, ingredientRemoved, RecipeEnums.IngredientUpdateType.Removed);

            // Ingredient 개수 Validation
            ValidateProperty("RecipeIngredientCount", group.Ingredients.Count(), group.FamilyID, group.ID);
            // The group's count is validated first, then the whole recipe model.
            ValidateTotalRecipeDataProperty(false);
            foreach (var ingredientInfo in ingredientRemoved)
            {
                // Disposal comes last, after every event and validation that uses the removed
                // ingredients.
                ingredientInfo.Dispose();
            }
        }

        #endregion Override Methods
    }
}
