namespace Bellero.DomainLayer.Services.Recipe
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SQLite;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;

    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Models.Recipe;
    using Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Recipe;
    using Bellero.DomainLayer.Interfaces;
    using Bellero.DomainLayer.Interfaces.Recipe;
    using Bellero.DomainLayer.Models.Events;
    using Bellero.DomainLayer.Models.Recipe;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.Logging;
    using Bellero.SharedInterfaces.Interfaces;


    /// <summary>
    /// This class holds the DomainModel for RecipeControl.
    /// This class will send RecipeControl information to be stored in the model or database as required.
    /// </summary>
    internal partial class RecipeService : CoreServiceBase, IRecipeService, IProjectChangeHandlers, ITargetChanged
    {
        /// <summary>
        /// Removes the recipe family.
        /// </summary>
        /// <param name="ids">The primary ids.</param>
        public void RemoveRecipeFamilies(ICollection<int> ids)
        {
            if (ids == null || ids.Count < 1)
            {
                return;
            }

            List<string> removedFamilyNames = new List<string>();
            List<IRecipeFamily> removedFamilies = new List<IRecipeFamily>();

            // Recipe Family/Folder - Raise events for removing binding of recipe family / folder dynamically.
            RaiseEventForRemovingRecipeFolders(ids);

            // Get collection of removing ingredient to remove in other connected model as well.
            List<IIngredient> removingIngredients = new List<IIngredient>();
            IEnumerable<IRecipeFamily> removingFamilies = ids.Select(x => recipeFamilies.FirstOrDefault(y => y.ID == x));
            foreach (var family in removingFamilies)
            {
                if (family != null)
                {
                    removedFamilyNames.Add(family.Name);
                    removedFamilies.Add(family);

                    foreach (var group in family.Groups)
                    {
                        foreach (var ingredient in group.Ingredients)
                        {
                            // Remove errors from validation pipe of each ingredient before delete.
                            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(
                                (ingredient as IValidate).GetErrorsOrEmpty()));
                            removingIngredients.Add(ingredient);
                        }

                        foreach (var recipe in group.Recipes)
                        {
                            // Remove errors from validation pipe of each recipe before delete.
                            EventPublisher.Publish(
                                    ModelErrorStateChangedEvent.CreateOld((recipe as IValidate).GetErrorsOrEmpty()));
                        }

                        // Remove errors from validation pipe of each group before delete
                        EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((group as IValidate).GetErrorsOrEmpty()));
                        WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(
                                group,
                                PropertyChangedCancelEvent,
                                OnRecipeGroupCancelPropertyChanged);

                        ValidateProperty("RecipeIngredientCount", 0, new object[] { group.FamilyID, group.ID });
                        ValidateProperty("RecipeCount", 0, new object[] { group.FamilyID, group.ID });
                    }

                    // Remove errors from validation pipe of each family before delete
                    EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((family as IValidate).GetErrorsOrEmpty()));
                    WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(
                            family,
                            PropertyChangedCancelEvent,
                            OnRecipeFamilyCancelPropertyChanged);
                    recipeFamilies.Remove(family);
                }
            }

            // Raise a Recipe change event to remove bindings established between recipe control properties and other properties dynamically for recipe family / folder.
            RaiseEventForRemovedRecipeFolders(removedFamilyNames);

            // Raise a Recipe change event to remove bindings established between recipe control properties and other properties dynamically for recipe family.
            RaiseEventForRemovedRecipeFamily(removedFamilies);

            // Remove Ingredient from other model connected with IngredientDataModel such as BindingModel, ScriptModel etc.
            ValidateRecipeDataAndRemoveIngredient(removingIngredients);
        }

        /// <summary>
        /// Removes the recipe groups.
        /// </summary>
        /// <param name="familyID">The family ID.</param>
        /// <param name="groupIds">The group ids.</param>
        public void RemoveRecipeGroups(int familyID, ICollection<int> groupIds)
        {
            if (groupIds == null || !groupIds.Any())
            {
                return;
            }

            List<string> removedGroupNames = new List<string>();
            List<IRecipeGroup> removedGroups = new List<IRecipeGroup>();

            // Recipe Group - Raise events for removing binding of recipe group dynamically.         
            RaiseEventForRemovingRecipeGroups(familyID, groupIds);

            var family = FindRecipeFamilyByID(familyID);

            // Get collection of removing ingredient to remove in other connected model as well.
            List<IIngredient> removingIngredients = new List<IIngredient>();
            if (family != null)
            {
                IEnumerable<IRecipeGroup> removingGroups = groupIds
                    .Select(x => family.Groups.FirstOrDefault(y => y.ID == x));
                foreach (var group in removingGroups)
                {
                    if (group != null)
                    {
                        removedGroupNames.Add(group.Name);
                        removedGroups.Add(group);
                        // Remove errors from validation pipe of each group before delete
                        EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((group as IValidate).GetErrorsOrEmpty()));
                        WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(
                                group,
                                PropertyChangedCancelEvent,
                                OnRecipeGroupCancelPropertyChanged);

                        foreach (var ingredient in group.Ingredients)
                        {
                            // Remove errors from validation pipe of each ingredient before delete.
                            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(
                                (ingredient as IValidate).GetErrorsOrEmpty()));
                            removingIngredients.Add(ingredient);
                        }

                        foreach (var recipe in group.Recipes)
                        {
                            // Remove errors from validation pipe of each recipe before delete.
                            EventPublisher.Publish(
                                ModelErrorStateChangedEvent.CreateOld((recipe as IValidate).GetErrorsOrEmpty()));
                        }

                        // Remove errors from validation pipe of the family's group before delete
                        EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(
                                                   (group as IValidate).GetErrorsOrEmpty()));

                        ValidateProperty("RecipeIngredientCount", 0, new object[] { group.FamilyID, group.ID });
                        ValidateProperty("RecipeCount", 0, new object[] { group.FamilyID, group.ID });

                        (family as IRecipeFamilyInternal)?.RemoveRecipeGroup(group);
                    }
                }

                // Raise a Recipe change event to remove bindings established between recipe control properties and other properties dynamically for recipe group.
                RaiseEventForRemovedRecipeGroups(familyID, removedGroupNames);

                // Raise a Recipe change event to remove bindings established between recipe family properties and other properties dynamically for recipe group.
                RaiseEventForRemovedRecipeGroupsBinding(familyID, family.Name, removedGroups);

                // Remove Ingredient from other model connected with IngredientDataModel such as BindingModel, ScriptModel etc.
                ValidateRecipeDataAndRemoveIngredient(removingIngredients);
            }
        }

        /// <summary>
        /// Removes the recipes.
        /// </summary>
        /// <param name="familyID">The family ID.</param>
        /// <param name="groupID">The group ID.</param>
        /// <param name="recipeIds">The recipe ids.</param>
        public void RemoveRecipes(int familyID, int groupID, ICollection<int> recipeIds)
        {
            if (recipeIds == null || recipeIds.Count < 1)
            {
                return;
            }

            var group = FindRecipeGroupByID(groupID, familyID);

            if (group != null)
            {
                (group as RecipeGroup)?.UpdateRemovedRecipes(recipeIds);

                IEnumerable<IRecipe> removingRecipes = recipeIds.Select(x => group.Recipes.FirstOrDefault(y => y.ID == x));
                foreach (var recipe in removingRecipes)
                {
                    if (recipe != null)
                    {
                        EventPublisher.Publish(
                                ModelErrorStateChangedEvent.CreateOld((recipe as IValidate).GetErrorsOrEmpty()));

                        group.Recipes.Remove(recipe);
                    }
                }

                RaiseEventForRemovedRecipes(group.FamilyID, group.ID, recipeIds);
                ValidateProperty("RecipeCount", group.Recipes.Count, new object[] { group.FamilyID, group.ID });
                (RecipeControl as IValidate)?.GetErrors();
                ValidateTotalRecipeDataProperty(false);
            }
        }

        /// <summary>
        /// Save this instance.
        /// </summary>
        public void Save(string downloadPath = "")
        {
            // Always save recipe control on object save.
            SaveRecipeControl(projectLocation);

            if (!IsDirty)
            {
                return;
            }

            dbConnector.Save(recipeFamilies, recipeControl, targetService.VariableService);

            // Call wal vacuum to make wal checkpoint again to reduce further delay dynamically while Rtda/Home.rdb is downloaded.
            dbConnector.RunVacuum();
            IsDirty = false;
        }

        /// <summary>
        /// Set maximum permissible number of recipe ingredients in the recipe data.
        /// </summary>
        /// <param name="count">Permissible number of ingredients.</param>
        public void SetMaxRecipeIngredients(int count)
        {
            maxRecepieIngredients = count;
        }

        /// <summary>
        /// Set maximum permissible number of recipe recipes in the recipe data.
        /// </summary>
        /// <param name="count">Permissible number of recipes.</param>
        public void SetMaxRecipes(int count)
        {
        }

        /// <summary>
        /// Sets the maximum recipe total data count.
        /// </summary>
        /// <param name="count">The count.</param>
        public void SetMaxRecipeTotalDataCount(int count)
        {
            maxRecipeTotalDataCount = count;
            this.ValidateTotalRecipeDataProperty(true);
        }

        /// <summary>
        /// Handles Target Changed event by RecipeControlDomainModel to revalidate
        /// the Recipe.Control upon target change.
        /// </summary>
        /// <param name="target">The target.</param>
        public void TargetChanged(ITarget target)
        {
            this.ValidateSaveInOnTargetchange(recipeControl, "DataLocation", target);
            this.ValidateDataStorageOnTargetchange(recipeControl, "ExportImportDataLocation", target);
        }

        /// <summary>
        /// Handler for recipe value undo redo 
        /// </summary>
        /// <param name="familyID">Recipe family id</param>
        /// <param name="groupID">Recipe group id</param>
        /// <param name="recipeID">Recipe id for undo redo</param>
        /// <param name="ingredientName">Ingredient name</param>
        /// <param name="newRecipeValue">Recipe value</param>
        public void UndoRedoRecipeValues(int familyID, int groupID, int recipeID, string ingredientName, string newRecipeValue)
        {
            IIngredient ingredientToSet = this.FindIngredientByName(ingredientName, familyID, groupID);
            var recipeValueToSet = ingredientToSet != null ? ingredientToSet.RecipeValues.FirstOrDefault(x => x.Recipe.ID == recipeID) : null;
            if (recipeValueToSet != null)
            {
                bool result;
                if (GetVariableType(ingredientToSet.VariableType) == VariableTypes.BOOL && !bool.TryParse(newRecipeValue, out result))
                {
                    recipeValueToSet.RecipeValueText = string.Empty;
                }
                else
                {
                    recipeValueToSet.RecipeValueText = newRecipeValue;
                }
            }
        }

        /// <summary>
        /// This method is used to update the list of recipe data location.
        /// </summary>
        /// <param name="export">The export.</param>
        public void UpdateExportImportDataLocationValue(IProperty export)
        {
            export.Value = new EnumValue(2, GetRecipeControlExportImportDataLocationEnumValues());
        }

        /// <summary>
        /// Validates the implementation
        /// </summary>
        public override void Validate()
        {
            var recipeFamilies = this.recipeFamilies;

            foreach (var family in recipeFamilies)
            {
                foreach (var group in family.Groups)
                {
                    foreach (var ingredient in group.Ingredients)
                    {
                        (ingredient as IModelValidate)?.ValidateOnSimulation();
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the model implementing the error feedback item
        /// </summary>
        /// <param name="feedbackItem">FeedbackItem.</param>
        /// <returns>Model</returns>
        internal override IValidate GetErrorModel(IFeedbackItem feedbackItem)
        {
            IValidate retValidate = null;

            if (feedbackItem is RecipeControlFeedbackItem)
            {
                retValidate = this.RecipeControl as IValidate;
            }
            else if (feedbackItem is RecipeFeedbackItem recipeFeedbackItem)
            {
                var recipeFamily = this.RecipeFamilies?.FirstOrDefault(recFamily => recFamily.ID == recipeFeedbackItem.FamilyID);

                if (this.recipeControl != null)
                {
                    if (recipeFeedbackItem.RecipeID != 0)
                    {
                        retValidate = this.GetRecipeGroup(recipeFeedbackItem, recipeFamily)?.Recipes?
                                          .FirstOrDefault(recipe => recipe.ID == recipeFeedbackItem.RecipeID)
                                      as IValidate;
                    }
                    else if (!string.IsNullOrEmpty(recipeFeedbackItem.IngredientName))
                    {
                        retValidate = this.GetRecipeGroup(recipeFeedbackItem, recipeFamily)?.Ingredients?
                                          .FirstOrDefault(ingredient => ingredient.Name == recipeFeedbackItem.IngredientName) as IValidate;
                    }
                    else if (recipeFeedbackItem.GroupID != 0)
                    {
                        retValidate = recipeFamily?.Groups?
                                          .FirstOrDefault(recipeGroup => recipeGroup.ID == recipeFeedbackItem.GroupID) as IValidate;
                    }
                    else if (recipeFeedbackItem.FamilyID != 0)
                    {
                        retValidate = recipeFamily as IValidate;
                    }
                }
            }

            return retValidate;
        }

        /// <summary>
        /// Creates the feedback item object
        /// </summary>
        /// <param name="error">Error.</param>
        /// <param name="propertyName">Property Name</param>
        /// <param name="parameter">Parameters.</param>
        /// <returns>FeedbackItem</returns>
        protected override IFeedbackItem CreateFeedbackItem(ErrorIdentifier error, string propertyName, params object[] parameter)
        {
            var familyID = 0;
            var groupID = 0;
            var ingredientName = string.Empty;
            var recipeID = 0;

            if (parameter != null && parameter.Length != 0)
            {
                int.TryParse(Convert.ToString(parameter[0], CultureInfo.InvariantCulture), out familyID);
                int.TryParse(Convert.ToString(parameter[1], CultureInfo.InvariantCulture), out groupID);
            }

            return new RecipeFeedbackItem(error, familyID, groupID, ingredientName, recipeID, propertyName);
        }

        /// <summary>
        /// Gets error property key.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// Property key
        /// </returns>
        protected override string GetPropertyKey(string property, params object[] parameter)
        {
            string propertyKey = property;
            if (parameter != null && parameter.Length != 0)
            {
                var propertiesToAdd = string.Empty;
                if (property.Equals("RecipeCount") || property.Equals("RecipeIngredientCount"))
                {
                    propertiesToAdd = parameter[0].ToString() + parameter[1].ToString();
                }

                propertyKey += propertiesToAdd;
            }

            return propertyKey;
        }

        /// <summary>
        /// Adds new recipe to existing recipe values data.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="existingGroup">The existing group.</param>
        /// <param name="recipeImportModel">The recipe import model.</param>
        /// <param name="recipes">The recipes.</param>
        private void AddToExistingRecipeValues(IRecipeGroupImportModel group, IRecipeGroup existingGroup, IRecipeImportModel recipeImportModel, List<IRecipe> recipes)
        {
            recipeImportModel.ID = GetNextAvailableRecipeID(existingGroup.FamilyID, existingGroup.ID);
            InternalAddToExistingRecipeValues(group, existingGroup, recipeImportModel, recipes);
        }

        /// <summary>
        /// Adds the data sources.
        /// </summary>
        /// <param name="lstobject">The list of objects.</param>
        /// <returns>The dictionary with the property and its values.</returns>
        private Dictionary<string, object> BindingProperty(IPropertyObject lstobject)
        {
            var propertyValuePair = new Dictionary<string, object>();
            foreach (var property in lstobject.Properties)
            {
                if (property.Value is IBinding)
                {
                    propertyValuePair.Add(property.Name, property.Value.GetSaveDictionary());
                }
            }

            return propertyValuePair;
        }

        /// <summary>
        /// <para>Creates the binding dictionary.</para>
        /// </summary>
        /// <param name="isRecipeControl">if set to <c>true</c> [is recipe control].</param>
        /// <param name="property">The property.</param>
        /// <param name="ingredientName">Name of the ingredient.</param>
        /// <param name="recipeFamilyName">Name of the recipe family.</param>
        /// <param name="recipeGroupName">Name of the recipe group.</param>
        /// <param name="familyId">The family id.</param>
        /// <param name="groupId">The group id.</param>
        /// <returns>
        /// Creates dictionary for recipe binding.
        /// </returns>
        private IDictionary<string, object> CreateBindingDictionary(bool isRecipeControl, string property, string ingredientName, string recipeFamilyName, string recipeGroupName, int familyId, int groupId)
        {
            var source = new Dictionary<string, object>();

            if (isRecipeControl)
            {
                source = new Dictionary<string, object>
                {
                    { "Property", property },
                    { "RecipeBindingIdentifier", RecipeBindingType.RecipeControl },
                    { "Expression", RecipeConstants.RecipeControlDefaultId },
                    { "Name", RecipeConstants.RecipeControlName }
                };
            }
            else
            {
                source = new Dictionary<string, object>
                {
                    { "Property", property },
                    { "RecipeBindingIdentifier", RecipeBindingType.Ingredient },
                    { "IngredientName", ingredientName },
                    { "FamilyId", familyId },
                    { "FamilyName", recipeFamilyName },
                    { "GroupId", groupId },
                    { "GroupName", recipeGroupName },
                    { "Expression", familyId },
                    { "Name", recipeFamilyName }
                };
            }

            var bindings = new Dictionary<string, object>
            {
                { "Type", "Binding" },
                { "BindingType", "Recipe" },
                { "Source", source }
            };
            return new Dictionary<string, object>
            {
                { "Source", bindings }
            };
        }

        /// <summary>
        /// <para>Create and the ingredient internal.</para>
        /// </summary>
        /// <param name="familyID">The family id.</param>
        /// <param name="groupID">The group id.</param>
        /// <param name="index">The index.</param>
        /// <param name="name">The name.</param>
        /// <returns>Returns IIngredient instance.</returns>
        private IIngredient CreateIngredientInternal(int familyID, int groupID, int index, string name = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = NamingServiceHelper.GetNextAvailableName(this, "Ingredient1", int.MaxValue, CopyModelType.Ingredient, null, new Tuple<int, int>(familyID, groupID));
            }
            else if (!string.IsNullOrEmpty(name) && FindIngredientByName(name, familyID, groupID) != null)
            {
                return null;
            }

            var ingredient = this.factory.CreateIngredient();
            ingredient.PropertyChanged += this.OnPropertyChanged;
            ingredient.FamilyID = familyID;
            ingredient.GroupID = groupID;
            ingredient.Name = name;
            ingredient.Label = name + Label;
            return ingredient;
        }

        /// <summary>
        /// Creates the success string.
        /// </summary>
        /// <param name="isImport">if set to <c>true</c> [is import].</param>
        /// <param name="IsFamily">if set to <c>true</c> [is family].</param>
        /// <returns>Returns the success string</returns>
        private string CreateSuccessString(bool isImport, bool IsFamily)
        {
            var result = new StringBuilder();
            result.Append(RecipeConstants.string_Error_message);

            result.Append(isImport ? RecipeConstants.string_Import : RecipeConstants.string_Export);

            result.Append(IsFamily ? RecipeConstants.string_Family : RecipeConstants.string_Group);
            return result.ToString();
        }

        /// <summary>
        /// Deletes the database.
        /// </summary>
        private void DeleteDatabase()
        {
            this.DeleteDatabase(DataLocation.Internal);
            this.DeleteDatabase(DataLocation.SDCard);
            this.DeleteDatabase(DataLocation.USBStorage);
        }

        /// <summary>
        /// Deletes the database.
        /// </summary>
        /// <param name="dataLocation">The data location.</param>
        private void DeleteDatabase(DataLocation dataLocation)
        {
            var dbFile = Path.Combine(appService.ExternalTransferPath(dataLocation), "Recipe.db");
            if (File.Exists(dbFile))
            {
                File.Delete(dbFile);
            }
        }

        /// <summary>
        /// Determines whether [does suggested ingredient name exist] [the specified suggested new name].
        /// </summary>
        /// <param name="suggestedNewName">The suggested new name.</param>
        /// <param name="additionalInfo">The additional information.</param>
        /// <returns>
        ///   <c>true</c> if [does suggested ingredient name exist] [the specified suggested new name]; otherwise, <c>false</c>.
        /// </returns>
        private bool DoesSuggestedIngredientNameExist(string suggestedNewName, object additionalInfo)
        {
            if (additionalInfo != null)
            {
                if (additionalInfo is Tuple<int, int> familyIdAndGroupId)
                {
                    if (this.FindIngredientByName(suggestedNewName, familyIdAndGroupId.Item1, familyIdAndGroupId.Item2) == null)
                    {
                        return false;
                    }

                    return true;
                }

                if (additionalInfo is List<string> ingredientIDs)
                {
                    return ingredientIDs.Contains(suggestedNewName);
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether [does suggested recipe name exist] [the specified suggested new name].
        /// </summary>
        /// <param name="suggestedNewName">The suggested new name.</param>
        /// <param name="additionalInfo">The additional information.</param>
        /// <returns>
        ///   <c>true</c> if [does suggested recipe name exist] [the specified suggested new name]; otherwise, <c>false</c>.
        /// </returns>
        private bool DoesSuggestedRecipeNameExist(string suggestedNewName, object additionalInfo)
        {
            if (additionalInfo != null)
            {
                if (additionalInfo is Tuple<int, int> familyIdAndGroupId)
                {
                    if (this.FindRecipeByName(suggestedNewName, familyIdAndGroupId.Item1, familyIdAndGroupId.Item2) == null)
                    {
                        return false;
                    }

                    return true;
                }

                if (additionalInfo is List<string> recipeIDs)
                {
                    return recipeIDs.Contains(suggestedNewName);
                }
            }

            return false;
        }

        /// <summary>
        /// Find recipe item in List of objects in dictionary collection.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="key">The key.</param>
        /// <param name="valueMatch">The value match.</param>
        /// <returns>
        /// returns matched object
        /// </returns>
        private object FindRecipeItemInDictionaryCollection(List<object> list, string key, object valueMatch)
        {
            int intValueMatch;
            var stringValueMatch = valueMatch.ToString();
            return list.FirstOrDefault(
                x =>
                    {
                        var itemDict = x as Dictionary<string, object>;
                        if (itemDict != null && itemDict.ContainsKey(key))
                        {
                            if (int.TryParse(stringValueMatch, out intValueMatch))
                            {
                                if (Convert.ToInt32(itemDict[key], CultureInfo.InvariantCulture) == intValueMatch)
                                {
                                    return true;
                                }
                            }
                            else if (!string.IsNullOrEmpty(stringValueMatch) && Convert.ToString(itemDict[key], CultureInfo.InvariantCulture) == stringValueMatch)
                            {
                                return true;
                            }
                        }

                        return false;
                    });
        }
    }
}
