/*
 * Builds the Lua recipe-control script, reads IDs and variable names out of loosely typed
 * dictionaries, finds the lowest free group and recipe IDs, and imports recipe groups into a
 * family. ImportBasedOnChoice first asks RecipeApplicationLimit whether the import fits. It then
 * either builds new groups through ImportNewRecipeGroups or merges into existing recipes. For each
 * new group, ImportAddRecipes runs before ImportAddIngredients, because ImportAddRecipeValues
 * gives each ingredient one value per recipe already in the group. Progress goes out as
 * ImportRecipeProgressValueEvent percentages, and the shared recipeControl field and
 * RecipeFamilies collection feed the generated script.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Recipe;
using static Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;
using Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Recipe;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Models.Recipe;
using Bellero.DomainLayer.Properties;
using Bellero.DomainLayer.Services.Recipe.ApplicationLimit;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Models;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Sqlite3CipherIF;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Xml.Serialization;

namespace Bellero.DomainLayer.Services.Recipe
{
    /// <summary>
    /// Provides Domain Model logic for the Recipe Tab. Communicating to Datalayer if needed.
    /// </summary>
    internal partial class RecipeService : CoreServiceBase, IProjectChangeHandlers, IRecipeService
    {
        #region Private Methods

        /// <summary>
        /// Writes RecipeControls.lua into outputPath as a Lua table with Enable, RecipeControls and
        /// Export sections. The RecipeControls and Export sections stay empty when recipeControl is
        /// null.
        /// </summary>
        private void GenerateRecipeControlLua(string outputPath)
        {
            // bool.FalseString is "False", so lowercasing with the invariant culture gives the Lua
            // literal false, and true in the same way below.
            var recipeControllerEnable = bool.FalseString.ToLower(CultureInfo.InvariantCulture);
            // Enable becomes true only when RecipeFamilies exists and holds at least one family,
            // whatever recipeControl contains.
            if (RecipeFamilies != null && RecipeFamilies.Count() > 0)
            {
                recipeControllerEnable = bool.TrueString.ToLower(CultureInfo.InvariantCulture);
            }

            var builder = new StringBuilder();
            builder.AppendLine("return {")
            .AppendLine("   Enable = " + recipeControllerEnable + ",")
            .AppendLine("   RecipeControls = {");

            // The single recipeControl field produces at most one entry; Name is written inside
            // single quotes as a Lua string, and the IDs are written as bare numbers.
            if (recipeControl != null)
            {
                builder.AppendLine("     {")
                .AppendLine($"           Name = '{recipeControl.Name}',")
                .AppendLine($"           ID = {recipeControl.ID},")
                .AppendLine($"           FamilyID = {recipeControl.FamilyID},")
                .AppendLine($"           GroupID = {recipeControl.GroupID},")
                .AppendLine($"           RecipeID = {recipeControl.RecipeID},")
                .AppendLine("       },");
            }

            builder.AppendLine("   },")
            .AppendLine("   Export = {");

            if (recipeControl != null)
            {
                // Both enum properties are cast to int, so the script holds their numeric values
                // rather than their names.
                builder.AppendLine($"           ExportImportDataLocation = {(int)recipeControl.ExportImportDataLocation},")
                .AppendLine($"           ExportImportFolderName = '{recipeControl.ExportImportFolderName}',")
                .AppendLine($"           RecipeDataDirection = {(int)recipeControl.RecipeDataDirection},");
            }

            builder.AppendLine("   },")
            .AppendLine("}");

            LuaCompiler luaCompiler = new();

            // The finished text is handed to LuaCompiler.WriteFile with the fixed file name
            // RecipeControls.lua joined to outputPath.
            luaCompiler.WriteFile(Path.Combine(outputPath, "RecipeControls.lua"), builder.ToString());
        }

        /// <summary>
        /// Gets the brand name from the configuration section in SymbolSharingEngine.exe.config.
        /// </summary>
        /// <returns>The brand name/AppName of this application.</returns>
        private string GetBrandName()
        {
            // Every space is stripped from the AppName setting, so "Foo Bar" becomes "FooBar".
            return ConfigurationManager.AppSettings["AppName"].Replace(" ", string.Empty);
        }

        /// <summary>
        /// Get Family ID and Group ID from Ingredient Data if they exist.
        /// </summary>
        /// <param name="data">The data object values from a user input column.</param>
        /// <param name="familyID">The selected current Family ID.</param>
        /// <param name="groupID">The selected current Group ID.</param>
        private void GetFamilyAndGroupIDFromIngredientData(IDictionary<string, object> data, ref int familyID, ref int groupID)
        {
            // A null dictionary or a missing key leaves the caller's value unchanged. A present
            // key whose text does not parse still overwrites it, because TryParse sets its out
            // argument to 0 on failure.
            if (data != null)
            {
                if (data.ContainsKey("FamilyID"))
                {
                    // For example, a "FamilyID" entry of "7" sets familyID to 7, and an entry of
                    // "abc" sets it to 0.
                    int.TryParse(data["FamilyID"].ToString(), out familyID);
                }

                if (data.ContainsKey("GroupID"))
                {
                    int.TryParse(data["GroupID"].ToString(), out groupID);
                }
            }
        }

        /// <summary>
        /// Get Family ID and Group ID from Recipe Data if they exist.
        /// </summary>
        /// <param name="data">The data object values from a user input column.</param>
        /// <param name="familyID">The selected current Family ID.</param>
        /// <param name="groupID">The selected current Group ID.</param>
        private void GetFamilyAndGroupIDFromRecipeData(IDictionary<string, object> data, ref int familyID, ref int groupID)
        {
            // Same rules as the ingredient variant: absent keys keep the incoming values, and
            // unparsable ones reset them to 0.
            if (data != null)
            {
                if (data.ContainsKey("FamilyID"))
                {
                    int.TryParse(data["FamilyID"].ToString(), out familyID);
                }

                if (data.ContainsKey("GroupID"))
                {
                    int.TryParse(data["GroupID"].ToString(), out groupID);
                }
            }
        }

        /// <summary>
        /// Gets the matching recipe value from copied ingredient.
        /// </summary>
        /// <param name="copiedRecipeValues">The copied recipe values.</param>
        /// <param name="recipe">The recipe.</param>
        /// <returns>The matching recipe value.</returns>
        private string GetMatchingRecipeValueFromCopiedIngredient(List<IRecipeValue> copiedRecipeValues, IRecipe recipe)
        {
            // Stays empty when no copied value belongs to the recipe; the first value whose
            // Recipe.ID matches wins and ends the loop.
            string recipeValueText = string.Empty;

            foreach (var recipeValue in copiedRecipeValues)
            {
                if (recipeValue.Recipe.ID == recipe.ID)
                {
                    recipeValueText = recipeValue.RecipeValueText;
                    break;
                }
            }

            return recipeValueText;
        }

        /// <summary>
        /// Returns the smallest positive ID not used by any group in the family, or 1 when the
        /// family is not found. For example, groups 1, 2 and 4 give 3.
        /// </summary>
        private int GetNextAvailableGroupID(int familyID)
        {
            var id = 1;
            var recipeFamily = FindRecipeFamilyByID(familyID);

            if (recipeFamily is not null)
            {
                // Each candidate is copied into id before the check, so the lambda compares
                // against the candidate and id holds the free value when the loop breaks.
                for (var groupID = 1; groupID <= int.MaxValue; groupID++)
                {
                    id = groupID;

                    if (!recipeFamily.Groups.Any(x => x.ID.Equals(id)))
                    {
                        break;
                    }
                }
            }

            return id;
        }

        /// <summary>
        /// Returns the smallest positive recipe ID not used in the given group, or 1 when the
        /// family is not found. For example, recipes 1 and 3 give 2.
        /// </summary>
        private int GetNextAvailableRecipeID(int familyID, int groupID)
        {
            var id = 1;

            if (FindRecipeFamilyByID(familyID) is not null)
            {
                var recipeGroup = FindRecipeGroupByID(groupID, familyID);

                for (var recipeID = 1; recipeID <= int.MaxValue; recipeID++)
                {
                    id = recipeID;

                    if (!recipeGroup.Recipes.Any(x => x.ID.Equals(id)))
                    {
                        break;
                    }
                }
            }

            return id;
        }

        /// <summary>
        /// Returns the smallest positive value missing from allIds. An empty list gives 1, and [1,
        /// 2, 3] gives 4.
        /// </summary>
        private int GetNextAvailableRecipeID(List<int> allIds)
        {
            var id = 1;

            for (var ID = 1; ID <= int.MaxValue; ID++)
            {
                id = ID;

                if (!allIds.Any(x => x.Equals(id)))
                {
                    break;
                }
            }

            return id;
        }

        private IRecipeGroup GetRecipeGroup(RecipeFeedbackItem recipeFeedbackItem, IRecipeFamily selectedRecipeFamily)
        {
            // Yields null when the family is null, its Groups is null, or no group has the
            // feedback item's GroupID.
            return selectedRecipeFamily?.Groups?.FirstOrDefault(recipeGroup => recipeGroup.ID == recipeFeedbackItem.GroupID);
        }

        /// <summary>
        /// Walks the nested path Value → Value → Source → VariableName and returns that name. It
        /// returns an empty string when any level is missing or of the wrong type, or when the name
        /// is empty.
        /// </summary>
        private string GetVariableNameFromBinding(object ingredientData)
        {
            // The outer object must be a concrete Dictionary<string, object>; the deeper levels
            // only need to implement IDictionary<string, object>.
            var columnSection = ingredientData as Dictionary<string, object>;

            if (columnSection is not null && columnSection.ContainsKey("Value"))
            {
                var rootValueSection = columnSection["Value"] as IDictionary<string, object>;

                if (rootValueSection is not null && rootValueSection.ContainsKey("Value"))
                {
                    var sourceSection = rootValueSection["Value"] as IDictionary<string, object>;

                    if (sourceSection is not null && sourceSection.ContainsKey("Source"))
                    {
                        var valueSection = sourceSection["Source"] as IDictionary<string, object>;

                        if (valueSection is not null && valueSection.ContainsKey("VariableName"))
                        {
                            var variableName = valueSection["VariableName"].ToString();

                            if (!string.IsNullOrEmpty(variableName))
                            {
                                return variableName;
                            }
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Imports the add ingredients from the added family, recipe group and group import model.
        /// </summary>
        /// <param name="family">The family.</param>
        /// <param name="group">The group.</param>
        /// <param name="recipeGroupImportModel">The recipe group import model.</param>
        private void ImportAddIngredients(IRecipeFamily family, IRecipeGroupInternal group, IRecipeGroupImportModel recipeGroupImportModel)
        {
            // The list starts with every imported ingredient name, so renaming can avoid clashes
            // both with the group and with the other names in this import batch.
            var variableNames = recipeGroupImportModel.Ingredients.Select(x => x.Name).ToList();

            foreach (var ing in recipeGroupImportModel.Ingredients)
            {
                IIngredient ingredient;

                // An ingredient with a non-empty Value is created bound to that variable;
                // otherwise it is created unbound.
                if (!string.IsNullOrEmpty(ing.Value))
                {
                    ingredient = factory.CreateIngredientWithVariableBinding(ing.Value);
                }
                else
                {
                    ingredient = factory.CreateIngredient();
                }

                // On a name clash with the group, the renamed ingredient takes its old name's slot
                // in variableNames, so later renames in the loop see the new name.
                if (group.FindIngredientsByName(ing.Name) is not null)
                {
                    var oldName = ing.Name;
                    ing.Name = this.GetNextAvailableName(ing.Name, int.MaxValue, CopyModelType.Ingredient, null, variableNames);
                    var index = variableNames.IndexOf(oldName);

                    if (index != -1)
                    {
                        variableNames.RemoveAt(index);
                        variableNames.Insert(index, ing.Name);
                    }
                }

                // Family, group and name are set before AddIngredient, so the group receives an
                // ingredient that is already identified.
                ingredient.FamilyID = family.ID;
                ingredient.GroupID = group.ID;
                ingredient.Name = ing.Name;
                group.AddIngredient(ingredient);

                // Unbound ingredients publish their validation errors at once.
                if (string.IsNullOrEmpty(ing.Value))
                {
                    EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((ingredient as IValidate).GetErrorsOrEmpty()));
                }

                // Order, input mode, range and label are copied after the ingredient has been
                // added to the group.
                ingredient.Order = ing.Order;
                ingredient.InputMode = ing.InputMode;
                ingredient.OverwriteInputRange = ing.OverwriteInputRange;
                ingredient.InputMin = ing.InputMin;
                ingredient.InputMax = ing.InputMax;
                ingredient.Label = ing.Label;

                // Needs group.Recipes to be filled already, because one recipe value is created
                // for each recipe present at this point.
                this.ImportAddRecipeValues(ingredient, ing, group);

                // The service handler is attached before Synchronize runs, and the binding-add
                // event is published last, once the ingredient is complete.
                ingredient.PropertyChanged += this.OnPropertyChanged;
                ingredient.Synchronize();
                EventPublisher.Publish(new RecipeIngredientBindingAddEvent(new RecipeIngredientBindingChangedArgs(ingredient, string.Empty)));
            }
        }

        /// <summary>
        /// Imports the add recipes from the given family, group and group import model.
        /// </summary>
        /// <param name="family">The family.</param>
        /// <param name="group">The group.</param>
        /// <param name="recipeGroupImportModel">The recipe group import model.</param>
        private void ImportAddRecipes(IRecipeFamily family, IRecipeGroupInternal group, IRecipeGroupImportModel recipeGroupImportModel)
        {
            // Holds the names from this import batch so that a renamed recipe avoids clashes with
            // later imported recipes too.
            var recipeNames = recipeGroupImportModel.Recipes.Select(x => x.Name).ToList();

            foreach (var recipeImportModel in recipeGroupImportModel.Recipes)
            {
                // On a clash with an existing recipe name, the new name replaces the old one at
                // the same index in recipeNames.
                if (group.Recipes.FirstOrDefault(x => x.Name == recipeImportModel.Name) is not null)
                {
                    var oldName = recipeImportModel.Name;
                    recipeImportModel.Name = this.GetNextAvailableName(oldName, int.MaxValue, CopyModelType.Recipe, null, recipeNames);

                    var index = recipeNames.IndexOf(oldName);

                    if (index != -1)
                    {
                        recipeNames.RemoveAt(index);
                        recipeNames.Insert(index, recipeImportModel.Name);
                    }
                }

                // The ID is reassigned when it is below 1 or already used in the group. Each
                // recipe is added to group.Recipes at the end of the loop, so later imports also
                // avoid IDs taken earlier in this batch. For example, an existing 1 and 2 with an
                // imported 0 give 3.
                if (recipeImportModel.ID < 1 || group.Recipes.FirstOrDefault(x => x.ID == recipeImportModel.ID) is not null)
                {
                    recipeImportModel.ID = GetNextAvailableRecipeID(group.Recipes.Select(x => x.ID).ToList());
                }

                var recipe = factory.CreateRecipe(recipeImportModel.ID);

                recipe.FamilyID = family.ID;
                recipe.GroupID = group.ID;
                recipe.Name = recipeImportModel.Name;
                recipe.Label = recipeImportModel.Label;

                group.Recipes.Add(recipe);
            }
        }

        /// <summary>
        /// Imports the Recipe Values from the given ingredient.
        /// </summary>
        /// <param name="ingredient">The ingredient.</param>
        /// <param name="ing">The ing.</param>
        /// <param name="group">The recipe group.</param>
        private void ImportAddRecipeValues(IIngredient ingredient, IIngredientImportModel ing, IRecipeGroup group)
        {
            // Creates exactly one value per recipe in the group, matching imported values by
            // recipe name; a recipe with no imported value gets empty text.
            foreach (var recipe in group.Recipes)
            {
                var importValue = ing.RecipeValues.FirstOrDefault(x => x.Recipe.Name == recipe.Name);

                if (importValue is not null)
                {
                    // The value is attached to the ingredient before its text is set.
                    var recipeValue = new RecipeValue(recipe, null);
                    ingredient.AddRecipeValue(recipeValue);
                    recipeValue.RecipeValueText = importValue.RecipeValueText;
                }
                else
                {
                    var recipeValue = new RecipeValue(recipe, null);
                    ingredient.AddRecipeValue(recipeValue);
                    recipeValue.RecipeValueText = string.Empty;
                }
            }
        }

        private void ImportBasedOnChoice(ImportGroupChoice choice, IList<IRecipeGroupImportModel> recipeGroups, IRecipeFamily family)
        {
            // When the limit check fails, an import failure is reported and nothing is imported or
            // published.
            if (!RecipeApplicationLimit.CanImport(choice, recipeGroups, family))
            {
                RecipeApplicationLimit.CreateImportFailure();
                return;
            }

            // The create-new choices add the groups as new groups. Replace and add merge into
            // existing recipes. Any other choice does nothing.
            switch (choice)
            {
                case ImportGroupChoice.CreateNewGroups:
                case ImportGroupChoice.CreateNewGroup:
                    // The new groups are raised as added-group events before the final progress
                    // value.
                    IList<IRecipeGroup> recipeGroupList = ImportNewRecipeGroups(recipeGroups.ToList(), family);
                    this.RaiseEventForAddedRecipeGroups(recipeGroupList);
                    EventPublisher.Publish(new ImportRecipeProgressValueEvent(100));
                    break;

                case ImportGroupChoice.ReplaceExisting:
                case ImportGroupChoice.AddToExisting:
                    UpdateRecipesWithImportedValues(choice, recipeGroups, family);
                    EventPublisher.Publish(new ImportRecipeProgressValueEvent(100));
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Imports all new recipe groups from the given import model.
        /// </summary>
        /// <param name="recipeGroupImportModels">The recipe group import models.</param>
        /// <param name="family">The family.</param>
        /// <returns>The list of recipe groups to be imported.</returns>
        private List<IRecipeGroup> ImportNewRecipeGroups(List<IRecipeGroupImportModel> recipeGroupImportModels, IRecipeFamily family)
        {
            var recipeGroupsToReturn = new List<IRecipeGroup>();
            // The count starts at 1, so the group just finished counts toward progress. For
            // example, with four groups the values are 25, 50, 75 and 100.
            var importedCount = 1;
            var totalCount = recipeGroupImportModels.Count;

            foreach (var groupToAdd in recipeGroupImportModels)
            {
                // A group ID below 1, or one already used in the family, is replaced with the
                // lowest free group ID.
                if (groupToAdd.ID < 1 || (family as IRecipeFamilyInternal)?.FindRecipeGroupById(groupToAdd.ID) is not null)
                {
                    groupToAdd.ID = this.GetNextAvailableGroupID(family.ID);
                }

                if (FindRecipeGroupByName(groupToAdd.Name, family.ID) is not null)
                {
                    // A clashing name is suffixed with "1" and then passed to GetNextAvailableName
                    // scoped to this family's ID.
                    groupToAdd.Name = this.GetNextAvailableName($"{groupToAdd.Name}1", int.MaxValue, CopyModelType.RecipeGroup, null, family.ID);
                }

                // A group that the factory does not return as IRecipeGroupInternal is skipped: it
                // is not added, returned or counted toward progress.
                if (factory.CreateRecipeGroup(groupToAdd.ID) is IRecipeGroupInternal internalRecipeGroup)
                {
                    internalRecipeGroup.FamilyID = family.ID;
                    internalRecipeGroup.Name = groupToAdd.Name;
                    internalRecipeGroup.Label = groupToAdd.Label;

                    // The group joins the family before its recipes and ingredients are imported,
                    // so later lookups by family and group ID can find it.
                    if (family is IRecipeFamilyInternal internalRecipeFamily)
                    {
                        internalRecipeFamily.AddRecipeGroup(internalRecipeGroup);
                    }

                    recipeGroupsToReturn.Add(internalRecipeGroup);

                    // Recipes must come before ingredients, because ImportAddRecipeValues creates
                    // one value per recipe already in the group.
                    ImportAddRecipes(family, internalRecipeGroup, groupToAdd);
                    ImportAddIngredients(family, internalRecipeGroup, groupToAdd);

                    // The ingredient and recipe counts are validated once the group's contents are
                    // complete.
                    ValidateProperty("RecipeIngredientCount", internalRecipeGroup.Ingredients.Count(), internalRecipeGroup.FamilyID, internalRecipeGroup.ID);
                    ValidateProperty("RecipeCount", internalRecipeGroup.Recipes.Count, internalRecipeGroup.FamilyID, internalRecipeGroup.ID);

                    // The cancelable property-change handler is attached through WeakEventManager,
                    // so the subscription does not keep the group alive through this service.
                    WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(internalRecipeGroup, PropertyChangedCancelEvent, OnRecipeGroupCancelPropertyChanged);

                    var progress = (double)importedCount / totalCount * 100d;
                    EventPublisher.Publish(new ImportRecipeProgressValueEvent((int)progress));
                    importedCount++;
                }
            }

            // Totals are revalidated and the control's errors re-read once, after all groups are
            // added, rather than once per group.
            this.ValidateTotalRecipeDataProperty(false);

            (this.RecipeControl as IValidate)?.GetErrors();

            EventPublisher.Publish(new ImportRecipeProgressValueEvent(100));

            return recipeGroupsToReturn;
        }

        /// <summary>
        /// Adds one imported recipe to an existing group, appends it to the caller's recipes list,
        /// and gives each existing ingredient a value for it.
        /// </summary>
        private void InternalAddToExistingRecipeValues(IRecipeGroupImportModel group, IRecipeGroup existingGroup, IRecipeImportModel recipeImportModel, List<IRecipe> recipes)
        {
            // The name is checked against recipes in the existing group, and GetNextAvailableName
            // is scoped by the family and group ID pair.
            if (FindRecipeByName(recipeImportModel.Name, existingGroup.FamilyID, existingGroup.ID) is not null)
            {
                var oldName = recipeImportModel.Name;
                recipeImportModel.Name = this.GetNextAvailableName(oldName, int.MaxValue, CopyModelType.Recipe, null, new Tuple<int, int>(existingGroup.FamilyID, existingGroup.ID));
            }

            // Only an ID below 1 is reassigned here, to the lowest free ID in the existing group.
            if (recipeImportModel.ID < 1)
            {
                recipeImportModel.ID = GetNextAvailableRecipeID(existingGroup.FamilyID, existingGroup.ID);
            }

            var recipe = factory.CreateRecipe(recipeImportModel.ID);

            recipe.FamilyID = existingGroup.FamilyID;
            recipe.GroupID = existingGroup.ID;
            recipe.Name = recipeImportModel.Name;
            recipe.Label = recipeImportModel.Label;

            existingGroup.Recipes.Add(recipe);

            recipes.Add(recipe);

            // Each existing ingredient is matched to an imported ingredient by exact name, then to
            // a value by recipe name. Text is empty when either match fails.
            foreach (var existingIng in existingGroup.Ingredients)
            {
                var importValue = group.Ingredients.FirstOrDefault(x => x.Name.Equals(existingIng.Name))?.RecipeValues.FirstOrDefault(x => x.Recipe.Name == recipe.Name);

                var recipeValue = new RecipeValue(recipe, null);
                existingIng.AddRecipeValue(recipeValue);
                recipeValue.RecipeValueText = importValue != null ? importValue.RecipeValueText : string.Empty;
            }
        }

        /// <summary>
        /// Determines whether the specified variable type is of the type Numeric.
        /// </summary>
        /// <param name="variableType">Type of the variable.</param>
        /// <returns>A boolean value specifying if the VariableType is numerical.</returns>
        public bool IsNumericVariableType(VariableTypes variableType)
        {
            // The fourteen listed types return true; every other VariableTypes value returns
            // false.
            switch (variableType)
            {
                case VariableTypes.USINT:
                case VariableTypes.SINT:
                case VariableTypes.Decimal:
                case VariableTypes.LREAL:
                case VariableTypes.REAL:
                case VariableTypes.DINT:
                case VariableTypes.LINT:
                case VariableTypes.PreciseValue:
                case VariableTypes.ScaledValue:
                case VariableTypes.INT:
                case VariableTypes.SmartScaledValue:
                case VariableTypes.UDINT:
                case VariableTypes.ULINT:
                case VariableTypes.UINT:
                    return true;
                default:
                    return false;
            }
        }

        #endregion
    }
}
