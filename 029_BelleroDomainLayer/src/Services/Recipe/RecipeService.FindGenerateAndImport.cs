using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interfaces.Recipe;
using Bellero.DomainLayer.Services.Intellisense;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Helper;
using Bellero.Utilities;
using System.Collections;
using System.Text.RegularExpressions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Helpers;

namespace Bellero.DomainLayer.Services.Recipe
{
    /// <summary>
    /// This service is responsible for managing all businies logic for the recipes
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Interface.Services.Recipe.IRecipeService" />
    /// <seealso cref="Bellero.DomainLayer.Services.CoreServiceBase" />
    internal partial class RecipeService : CoreServiceBase, IRecipeService
    {
        #region Interface Methods
        #region IRecipeService
        /// <summary>
        /// Finds the ingredient by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="familyID">The family identifier.</param>
        /// <param name="groupID">The group identifier.</param>
        /// <returns>Returns IIngredient object</returns>
        public IIngredient FindIngredientByName(string name, int familyID, int groupID)
        {
            return (FindRecipeGroupByID(groupID, familyID) as IRecipeGroupInternal)?.FindIngredientsByName(name);
        }

        /// <summary>
        /// Finds the recipe by ID.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="familyID">The family identifier.</param>
        /// <param name="groupID">The group identifier.</param>
        /// <returns>Returns IRecipe object</returns>
        public IRecipe FindRecipeByID(int id, int familyID, int groupID)
        {
            IRecipeGroup recipeGroup = FindRecipeGroupByID(groupID, familyID);
            return recipeGroup?.Recipes.FirstOrDefault(x => x.ID == id);
        }

        /// <summary>
        /// Finds the recipe by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="familyID">The family identifier.</param>
        /// <param name="groupID">The group identifier.</param>
        /// <returns>Returns IRecipe object</returns>
        public IRecipe FindRecipeByName(string name, int familyID, int groupID)
        {
            IRecipeGroup recipeGroup = FindRecipeGroupByID(groupID, familyID);
            return recipeGroup?.Recipes.FirstOrDefault(x => x.Name.Equals(name));
        }

        /// <summary>
        /// Finds the recipe family by ID.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Returns IRecipeFamily object</returns>
        public IRecipeFamily FindRecipeFamilyByID(int id)
        {
            return recipeFamilies == null || recipeFamilies.Count == 0 ? null : recipeFamilies.FirstOrDefault(x => x.ID == id);
        }

        /// <summary>
        /// Finds the recipe family by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Returns IRecipeFamily object</returns>
        public IRecipeFamily FindRecipeFamilyByName(string name)
        {
            return recipeFamilies == null || recipeFamilies.Count == 0 ? null : recipeFamilies.FirstOrDefault(x => x.Name.Equals(name));
        }

        /// <summary>
        /// Finds the recipe group by ID.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="familyID">The family identifier.</param>
        /// <returns>Returns IRecipeGroup object</returns>
        public IRecipeGroup FindRecipeGroupByID(int id, int familyID)
        {
            return (FindRecipeFamilyByID(familyID) as IRecipeFamilyInternal)?.FindRecipeGroupById(id);
        }

        /// <summary>
        /// Finds the recipe group by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="familyID">The family identifier.</param>
        /// <returns>Returns IRecipeGroup object</returns>
        public IRecipeGroup FindRecipeGroupByName(string name, int familyID)
        {
            return (FindRecipeFamilyByID(familyID) as IRecipeFamilyInternal)?.FindRecipeGroupByName(name);
        }

        /// <summary>
        /// This method updates the generated output files and copies them in 2 different folders.
        /// </summary>
        /// <param name="outputPath">The output path.</param>
        /// <param name="isIncremental">If <c>true</c> then incremental build triggered else false.</param>
        /// <param name="isValidationError">if set to <c>true</c> [is validation error].</param>
        /// <param name="progressNotification">The progress notification.</param>
        public void Generate(string outputPath, bool isIncremental, bool isValidationError, Action<int, string, string> progressNotification = null)
        {
            if (isValidationError)
            {
                return;
            }

            // Encryption applies only when it is switched on and the data is not kept in the
            // system location; a null recipe control gives false.
            bool encryptData = (recipeControl?.EncryptDatabase ?? false) && recipeControl?.DataLocation != DataLocation.Internal ? true : false;

            var recipeFileName = "Recipe.db";
            var sourcePath = Path.Combine(AppEnvironmentService.CurrentProjectCachePath, recipeFileName);
            // An output path ending in "\Simulation\application" (case-insensitive) writes into
            // the simulation tree; any other path writes into the transfer tree. Either way the
            // file lands in "data\SharedBT" below it.
            var destinationPath = Path.Combine(
                (outputPath.EndsWith(@"\Simulation\application", StringComparison.OrdinalIgnoreCase) ? AppEnvironmentService.CurrentSimulationPath : AppEnvironmentService.CurrentTransferPath) +
                @"\data\SharedBT", recipeFileName);
            // Only USB and SD map to an external folder name; every other location, including no
            // recipe control at all, gives an empty string and so skips the external copy.
            string dataLoc = recipeControl?.DataLocation == DataLocation.USBStorage ? "usb" : recipeControl?.DataLocation == DataLocation.SDCard ? "sd" : string.Empty;

            try
            {
                // Skips the whole build when nothing changed since the last run: same output
                // location, destination file still carries the recorded write time, the runtime
                // files are not marked outdated, and the data location and encryption choice match
                // the previous build. A change to any of these forces regeneration.
                if (IsGeneratedInSameLocation(outputPath) && DateTime.Equals(LatestRTFileTimeStamp, destinationPath.GetLastWriteTime()) && !IsRTFilesOutdated &&
                    previousDataLocation == dataLoc && previousEncriptionEnabled == encryptData)
                {
                    return;
                }
                if (string.IsNullOrEmpty(outputPath))
                {
                    return;
                }

                if (!Directory.Exists(outputPath))
                {
                    Directory.CreateDirectory(outputPath);
                }
                GenerateRecipeControlLua(outputPath);

                // The cached database is copied first, then OnBuild writes the current recipe
                // families into that copy. Encrypting or copying it later depends on this order.
                sourcePath.CopyFile(destinationPath);
                dbConnector.OnBuild(destinationPath, recipeFamilies);

                // A scratch folder keeps the encrypted or plain database apart from the
                // destination file, because the encryptor reads from destinationPath while it
                // writes.
                var tempDBPath = Path.Combine(outputPath, "TempDBFiles");
                Directory.CreateDirectory(tempDBPath);

                if (encryptData)
                {
                    var dbEncryptor = new DbEncryptor(destinationPath, Path.Combine(tempDBPath, recipeFileName));
                    dbEncryptor.CreateEncryptedTable();
                }
                else
                {
                    destinationPath.CopyFile(Path.Combine(tempDBPath, recipeFileName));
                }

                // The cached database is deleted only after its content has reached the
                // destination and the scratch folder.
                this.DeleteDatabase();

                //copy into external folder
                if (appService?.CurrentSimulationPath != null
                    && !string.IsNullOrEmpty(dataLoc)
                    && outputPath != Path.Combine(appService.CurrentSimulationPath, "application"))
                {
                    var outputDir = new DirectoryInfo(outputPath);
                    if (outputDir.Parent != null)
                    {
                        var copyDestinationdirecory = Directory.CreateDirectory(Path.Combine(outputDir.Parent.FullName, "external", dataLoc, "application"));
                        Path.Combine(tempDBPath, recipeFileName).CopyFile(Path.Combine(copyDestinationdirecory.FullName, recipeFileName));
                    }
                }
                else
                {
                    Path.Combine(tempDBPath, recipeFileName).CopyFile(destinationPath);
                }

                // The directory is removed twice: the helper clears it, and Directory.Delete
                // handles a folder the helper left behind. Directory.Delete without recursion
                // throws if files are still present.
                tempDBPath.DeleteDirectory();
                if (Directory.Exists(tempDBPath))
                {
                    Directory.Delete(tempDBPath);
                }
                // The outdated flag is cleared only when the build got this far without an
                // exception.
                IsRTFilesOutdated = false;
            }
            catch
            {
                IsRTFilesOutdated = true;
                throw;
            }
            finally
            {
                // Runs in the finally block, so the time stamp, data location and encryption flag
                // are recorded even after an early return or an exception. The next call compares
                // against these values, so a failed build can still look up to date unless
                // IsRTFilesOutdated is set.
                this.LatestRTFileTimeStamp = destinationPath.GetLastWriteTime();
                this.previousDataLocation = dataLoc;
                this.previousEncriptionEnabled = encryptData;
            }
        }

        /// <summary>
        /// Gets the binding data.
        /// </summary>
        /// <param name="ingredientName">Name of the ingredient.</param>
        /// <param name="familyID">The family identifier.</param>
        /// <param name="groupID">The group identifier.</param>
        /// <returns>Returns Dictionary Object</returns>
        public Dictionary<string, object> GetBindingData(string ingredientName, int familyID, int groupID)
        {
            return new Dictionary<string, object>
            {
                { "Name", ingredientName },
                { "Type", "Ingredient" },
                { "Family", FindRecipeFamilyByID(familyID)?.Name },
                { "Group", FindRecipeGroupByID(groupID, familyID)?.Name },
                { "Ingredient", ingredientName },
            };
        }

        /// <summary>
        /// Gets the binding dictionary.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>Returns IDictionary of string and object</returns>
        public IDictionary<string, object> GetBindingDictionary(string expression)
        {
            bool isRecipeControl = false;
            string suffixString = string.Empty;
            string propertyName = string.Empty;
            string familyName = string.Empty;
            string groupName = string.Empty;
            if (!string.IsNullOrWhiteSpace(expression))
            {
                // Accepted forms after the optional "@recipe." prefix: "<RecipeControl>" alone,
                // "<RecipeControl>.<suffix>", or "<family>.<group>.<ingredient>.<suffix>". For
                // example, "Fam.Grp.Salt.Value" gives family "Fam", group "Grp", property "Salt"
                // and suffix "Value". Anything with two or three parts that does not start with
                // the control name leaves every field empty.
                expression = expression.RemoveIfStartsWith("@recipe.", StringComparison.OrdinalIgnoreCase);
                var splitedString = expression.Split('.');
                if (RecipeConstants.RecipeControlName.Equals(expression, StringComparison.OrdinalIgnoreCase))
                {
                    isRecipeControl = true;
                }

                if (splitedString.Length > 1)
                {
                    var typeStr = splitedString[0];
                    if (RecipeConstants.RecipeControlName.Equals(typeStr, StringComparison.OrdinalIgnoreCase))
                    {
                        isRecipeControl = true;
                        suffixString = expression.RemoveIfStartsWith(splitedString[0] + ".", StringComparison.OrdinalIgnoreCase);
                    }
                    else if (splitedString.Length > 3)
                    {
                        // Removes exactly the first three segments, so a suffix that contains dots
                        // stays whole.
                        suffixString = expression.RemoveIfStartsWith(splitedString[0] + "." + splitedString[1] + "." + splitedString[2] + ".", StringComparison.OrdinalIgnoreCase);
                        familyName = splitedString[0];
                        groupName = splitedString[1];
                        propertyName = splitedString[2];
                    }
                }
            }

            // Family and group IDs are not known from the text alone, so -1 is passed for both.
            return CreateBindingDictionary(isRecipeControl, suffixString, propertyName, familyName, groupName, -1, -1);
        }

        /// <summary>
        /// Gets the binding dictionary.
        /// </summary>
        /// <param name="propertyString">The property string.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="fallbackValue">The fallback value.</param>
        /// <param name="recipeType">Type of the recipe.</param>
        /// <param name="ingredient">The ingredient.</param>
        /// <returns>Returns IDictionary of string and object</returns>
        public IDictionary<string, object> GetBindingDictionary(string propertyString, string mode, IPropertyValue fallbackValue, string recipeType, IIngredient ingredient)
        {
            var strProperties = propertyString.Split('.');
            // Only the exact, case-sensitive string "RecipeControl" marks a control binding.
            bool isRecipeControl = recipeType == "RecipeControl";
            // Only the last segment of the property path is used as the suffix; an empty string
            // gives an empty suffix.
            var suffix = strProperties.LastOrDefault();
            IRecipeGroup recipeGroup = null;
            IRecipeFamily recipeFamily = null;
            if (ingredient != null)
            {
                recipeFamily = FindRecipeFamilyByID(ingredient.FamilyID);
                recipeGroup = FindRecipeGroupByID(ingredient.GroupID, ingredient.FamilyID);
            }

            string ingredientName = ingredient?.Name ?? string.Empty;
            string familyName = recipeFamily?.Name ?? string.Empty;
            string groupName = recipeGroup?.Name ?? string.Empty;

            // -1 marks a family or group that could not be found, matching the text-based
            // overload.
            int familyId = recipeFamily != null ? recipeFamily.ID : -1;
            int groupId = recipeGroup != null ? recipeGroup.ID : -1;

            var bindingDictionary = CreateBindingDictionary(isRecipeControl, suffix, ingredientName, familyName, groupName, familyId, groupId);

            Dictionary<string, object> source;

            // Mode and fallback are added only when the created dictionary has a "Source" entry.
            // Add throws if either key is already present.
            if (bindingDictionary.TryGetValue("Source", out source))
            {
                source.Add("Mode", mode);
                source.Add("FallbackValue", fallbackValue);
            }

            return bindingDictionary;
        }

        /// <summary>
        /// Gets the database data location values.
        /// </summary>
        /// <returns>Returns IDictionary of string and object</returns>
        public IDictionary<string, object> GetDBDataLocationValues()
        {
            var dataLocationValues = new Dictionary<string, object>();
            if (recipeControl != null)
            {
                dataLocationValues.Add("DataLocation", recipeControl.DataLocation);
                dataLocationValues.Add("EncryptDatabase", recipeControl.EncryptDatabase);
            }
            return dataLocationValues;
        }

        /// <summary>
        /// Gets the index of the ingredient.
        /// </summary>
        /// <param name="ingredient">The ingredient.</param>
        /// <returns>Returns Ingredient Index</returns>
        public int GetIngredientIndex(IIngredient ingredient)
        {
            var ingredientIndex = 0;
            // Throws if ingredient is null. Returns 0 when the family or group is not found, so 0
            // does not prove the ingredient sits first.
            var recipeFamily = RecipeFamilies.FirstOrDefault(x => x.ID == ingredient.FamilyID);
            if (recipeFamily != null)
            {
                var recipeGroup = recipeFamily.Groups.FirstOrDefault(x => x.ID == ingredient.GroupID) as IRecipeGroupInternal;
                if (recipeGroup != null)
                {
                    ingredientIndex = recipeGroup.IndexOfIngredient(ingredient);
                }
            }

            return ingredientIndex;
        }

        /// <summary>
        /// Gets the item based on the entered token.
        /// </summary>
        /// <param name="tokens">The tokens.</param>
        /// <param name="searchString">The search string.</param>
        /// <param name="count">The count.</param>
        /// <returns>
        /// Returns ISearchResult object
        /// </returns>
        public ISearchResult GetItem(IEnumerable<string> tokens, string searchString, int count)
        {
            var IntelliSenseItemsRecipe = new List<IFilterItem>();

            RecipeControlFilterItem RecipeControlFilterItem = new RecipeControlFilterItem(this);
            RecipeFamiliesFilterItem RecipeFamiliesFilterItem = new RecipeFamiliesFilterItem(this);
            RecipeGroupFilterItem RecipeGroupFilterItem = new RecipeGroupFilterItem();
            RecipeIngredientFilterItem RecipeIngredientFilterItem = new RecipeIngredientFilterItem();
            PropertyFilterItem RecipePropertyFilterItem = new PropertyFilterItem();

            // The suggestion tree is control → property, or family → group → ingredient →
            // property, and a property can also follow directly after a family or a group. Only
            // the control and family items are roots.
            RecipeControlFilterItem.NextItems = new List<IFilterItem>() { RecipePropertyFilterItem };

            RecipeFamiliesFilterItem.NextItems = new List<IFilterItem> { RecipePropertyFilterItem, RecipeGroupFilterItem };

            RecipeGroupFilterItem.NextItems = new List<IFilterItem> { RecipePropertyFilterItem, RecipeIngredientFilterItem };

            RecipeIngredientFilterItem.NextItems = new List<IFilterItem> { RecipePropertyFilterItem };

            IntelliSenseItemsRecipe.Add(RecipeControlFilterItem);
            IntelliSenseItemsRecipe.Add(RecipeFamiliesFilterItem);

            return ExecuteFilter(tokens, searchString, count, IntelliSenseItemsRecipe);
        }

        /// <summary>
        /// Gets the maximum recipe ingredients.
        /// </summary>
        /// <returns>Returns Integer value</returns>
        public int GetMaxRecipeIngredients()
        {
            return this.maxRecepieIngredients;
        }

        /// <summary>
        /// Gets the maximum recipes.
        /// </summary>
        /// <returns>Returns Integer value</returns>
        public int GetMaxRecipes()
        {
            return this.ApplicationLimits.RecipesPerGroup;
        }

        /// <summary>
        /// Gets the maximum recipe total data count.
        /// </summary>
        /// <returns>Returns Integer value</returns>
        public int GetMaxRecipeTotalDataCount()
        {
            return this.maxRecipeTotalDataCount;
        }

        /// <summary>
        /// Gets the recipe control binding information.
        /// </summary>
        /// <returns>
        /// Returns Dictionary Object
        /// </returns>
        public Dictionary<string, object> GetRecipeControlBindingInfo()
        {
            return new Dictionary<string, object>() { { "Name", RecipeConstants.RecipeControlName }, { "Type", "RecipeControl" }, { "ControlId", RecipeConstants.RecipeControlDefaultId } };
        }

        /// <summary>
        /// Gets the recipe control export import data location enum values.
        /// </summary>
        /// <returns>
        /// Returns List of RecipeExportImportDataLocation
        /// </returns>
        public IEnumerable<IEnumValueItem> GetRecipeControlExportImportDataLocationEnumValues()
        {
            // The enum list is built once and cached read-only, because the enum values never
            // change at run time.
            if (this._recipeControlExportImportDataLocationTypes == null)
            {
                var enumItems = Enum.GetValues(typeof(RecipeEnums.RecipeExportImportDataLocation));
                var lstEnums = new List<EnumValueItem>(enumItems.Length);
                lstEnums.AddRange(enumItems.Cast<RecipeEnums.RecipeExportImportDataLocation>()
                            .Select(v => new EnumValueItem((int)v, v.ToString(), EnumHelper.GetEnumDescriptionAttributeValue(v))));
                this._recipeControlExportImportDataLocationTypes = lstEnums.AsReadOnly();
            }

            return this._recipeControlExportImportDataLocationTypes;
        }

        /// <summary>
        /// Gets the suggested name.
        /// </summary>
        /// <param name="suggestedName">Name of the suggested.</param>
        /// <param name="modelType">Type of the model.</param>
        /// <returns>Returns String</returns>
        public string GetSuggestedName(string suggestedName, CopyModelType modelType)
        {
            return string.Empty;
        }

        /// <summary>
        /// Gets the variable.
        /// </summary>
        /// <param name="valueProperty">The value property.</param>
        /// <returns>Returns IVariable object</returns>
        public IVariable GetVariable(IProperty valueProperty)
        {
            IVariable variable = null;

            if (valueProperty != null)
            {
                if (valueProperty.Value is IBinding binding)
                {
                    // The "Expression" value must parse as an integer variable ID. Any other
                    // value, or a binding without a source, gives null.
                    var sourceValue = binding?.Source?.SourceValue["Expression"];
                    if (sourceValue != null)
                    {
                        int id = 0;
                        if (int.TryParse(sourceValue.ToString(), out id))
                        {
                            variable = targetService.VariableService?.FindById(Convert.ToInt32(sourceValue, System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                }
            }

            return variable;
        }

        /// <summary>
        /// Gets the name of the variable from recipe binding.
        /// </summary>
        /// <param name="familyID">The family identifier.</param>
        /// <param name="groupID">The group identifier.</param>
        /// <param name="ingredientName">Name of the ingredient.</param>
        /// <returns>Returns String</returns>
        public string GetVariableNameFromRecipeBinding(int familyID, int groupID, string ingredientName)
        {
            // The binding file is read once and cached. A missing file returns empty without
            // caching, so it is checked again on the next call. A file that does not deserialise
            // to a dictionary also leaves the cache null, so it is read again next time.
            if (this.recipeBindingDictionary == null)
            {
                var bindingFilePath = Path.Combine(this.projectLocation, "Recipe.Binding.dat");
                if (!File.Exists(bindingFilePath))
                {
                    return string.Empty;
                }

                string bindingContents;
                using (StreamReader file = File.OpenText(bindingFilePath))
                {
                    bindingContents = file.ReadToEnd();
                }

                this.recipeBindingDictionary = JsonHelper.Deserialize(bindingContents) as IDictionary<string, object>;
            }

            List<object> recipeFamiliesObj;
            if (this.recipeBindingDictionary != null && this.recipeBindingDictionary.TryGetValue("RecipeFamily", out recipeFamiliesObj))
            {
                // The path goes family by "Id", then group by "Id", then ingredient by "Name". Any
                // missing level returns an empty string.
                if (this.FindRecipeItemInDictionaryCollection(recipeFamiliesObj, "Id", familyID) is IDictionary<string, object> recipeFamilyDictionary && recipeFamilyDictionary.TryGetValue("RecipeGroup", out List<object> recipeGroupsObj))
                {
                    if (this.FindRecipeItemInDictionaryCollection(recipeGroupsObj, "Id", groupID) is IDictionary<string, object> recipeGroupsDictionary && recipeGroupsDictionary.TryGetValue("RecipeIngredient", out List<object> recipeIngredientsObj))
                    {
                        var recipeIngredientObj = this.FindRecipeItemInDictionaryCollection(recipeIngredientsObj, "Name", ingredientName);
                        if (recipeIngredientObj != null)
                        {
                            return this.GetVariableNameFromBinding(recipeIngredientObj);
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the type of the variable.
        /// </summary>
        /// <param name="valueProperty">The value property.</param>
        /// <returns>Returns VariableTypes value</returns>
        public VariableTypes GetVariableType(IProperty valueProperty)
        {
            // A missing variable, an empty type, or an unknown type name all fall back to Boolean.
            var TypeString = GetVariable(valueProperty)?.DataType;
            if (string.IsNullOrEmpty(TypeString))
            {
                return VariableTypes.BOOL;
            }
            VariableTypes variableType;
            if (!Enum.TryParse<VariableTypes>(TypeString, out variableType))
            {
                return VariableTypes.BOOL;
            }
            return variableType;
        }

        /// <summary>
        /// Imports the recipe family.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="family">The family.</param>
        /// <param name="choice">The choice.</param>
        public void ImportRecipeFamily(string folderPath, IRecipeFamily family, RecipeEnums.ImportGroupChoice choice)
        {
            var errorMessages = new List<string>();
            RecipeImportExport recipeExport = new RecipeImportExport();
            var groupsToBeImported = recipeExport.ImportRecipeFamily(folderPath, errorMessages)?.ToList();
            // An empty import is reported as a failure, the same as a null one, so nothing is
            // replaced.
            if (groupsToBeImported == null || !groupsToBeImported.Any())
            {
                CreateFeedbackInformation(RecipeConstants.Message_UnSuccess_Import);
                return;
            }

            this.ImportBasedOnChoice(choice, groupsToBeImported, family);
            CreateFeedbackInformation(CreateSuccessString(true, true));
            (RecipeControl as IValidate)?.GetErrors();
        }

        /// <summary>
        /// Imports the recipe group.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="family">The family.</param>
        /// <param name="choice">The choice.</param>
        public void ImportRecipeGroup(string fileName, IRecipeFamily family, RecipeEnums.ImportGroupChoice choice)
        {
            var errorMessages = new List<string>();
            RecipeImportExport recipeExport = new RecipeImportExport();
            var groupsToBeImported = recipeExport.ImportRecipeGroup(fileName, errorMessages);
            if (groupsToBeImported == null)
            {
                CreateFeedbackInformation(RecipeConstants.Message_UnSuccess_Import);
                return;
            }

            this.ImportBasedOnChoice(choice, new List<Interface.Models.Recipe.RecipeImportModels.IRecipeGroupImportModel> { groupsToBeImported }, family);
            // The second flag of the success message is set only for ReplaceExisting.
            if (choice == RecipeEnums.ImportGroupChoice.ReplaceExisting)
            {
                CreateFeedbackInformation(CreateSuccessString(true, true));
            }
            else
            {
                CreateFeedbackInformation(CreateSuccessString(true, false));
            }
        }

        /// <summary>
        /// Inserts the ingredient.
        /// </summary>
        /// <param name="familyID">The family identifier.</param>
        /// <param name="groupID">The group identifier.</param>
        /// <param name="index">The index.</param>
        /// <param name="name">The name.</param>
        /// <returns>
        /// Returns IIngredient Object
        /// </returns>
        public IIngredient InsertIngredient(int familyID, int groupID, int index, string name = null)
        {
            IIngredient ingredient = this.CreateIngredientInternal(familyID, groupID, index, name);
            IList<IIngredient> modifiedIngredients = new List<IIngredient>();
            // Throws if the group is not found, because recipeGroup is used without a null check
            // before the count events and validation.
            var recipeGroup = this.UpdateGroupData(familyID, groupID, index, ingredient, out modifiedIngredients);
            this.RaiseEventForIngredientsCountChange(recipeGroup);
            this.RaiseEventForUpdateIngredients(recipeGroup, modifiedIngredients, RecipeEnums.IngredientUpdateType.InsertIngredients, index);
            // Count validation runs after the events, on the group's count after the insert.
            this.ValidateProperty("RecipeIngredientCount", recipeGroup.Ingredients.Count(), recipeGroup.FamilyID, recipeGroup.ID);
            return ingredient;
        }

        /// <summary>
        /// Inserts the ingredients.
        /// </summary>
        /// <param name="ingredientsData">The ingredients data.</param>
        /// <param name="actionType">Type of the action.</param>
        /// <param name="destinationFamilyID">The destination family identifier.</param>
        /// <param name="destinationGroupID">The destination group identifier.</param>
        /// <param name="index">The index.</param>
        /// <param name="isInternalCall">if set to <c>true</c> [is internal call].</param>
        /// <returns>
        /// Returns IIngredient List
        /// </returns>
        public IEnumerable<IIngredient> InsertIngredients(List<IDictionary<string, object>> ingredientsData, CopyPasteActionType actionType, int destinationFamilyID, int destinationGroupID, int index, bool isInternalCall = false)
        {
            var destGroup = FindRecipeGroupByID(destinationGroupID, destinationFamilyID) as IRecipeGroupInternal;
            // An unknown destination group gives an empty list instead of throwing.
            if (destGroup == null)
            {
                return new List<IIngredient>();
            }

            var insertedIngredients = this.PasteIngredientsInternal(ingredientsData, actionType, index, destGroup, isInternalCall)?.ToList();

            // Internal calls suppress the events and validation; the caller is then responsible
            // for raising them.
            if (!isInternalCall)
            {
                this.RaiseEventForIngredientsCountChange(this.FindRecipeGroupByID(destinationGroupID, destinationFamilyID));
                this.RaiseEventForUpdateIngredients(destGroup, insertedIngredients, RecipeEnums.IngredientUpdateType.InsertIngredients, index);
                this.ValidateProperty("RecipeIngredientCount", destGroup.Ingredients.Count(), destGroup.FamilyID, destGroup.ID);
            }

            return insertedIngredients;
        }
        #endregion //IRecipeService
        #endregion //Interface Methods
    }
}
