/*
 * Helpers of the recipe service that import recipe values into existing groups, report progress
 * through published events, and check storage selections and recipe counts against the current
 * target and the configured limits. An import walks the imported groups and matches each one to an
 * existing group by ID and name. It routes each recipe to a replace or add helper according to the
 * chosen mode and publishes a progress percentage per recipe. The target-change validators read a
 * property value from a data model, compare it with the SD card, USB and series information of the
 * target device, and attach errors to the property. Count validation sums recipe data over all
 * families and passes the totals to ValidateProperty, while UpdateValidationFunctions publishes
 * the matching validator delegates from RecipeServiceValidator with this service as their
 * parameter.
 */
namespace Bellero.DomainLayer.Services.Recipe
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Models.Recipe;
    using Bellero.DomainLayer.Interface.Models.Recipe.RecipeImportModels;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Recipe;
    using Bellero.DomainLayer.Interfaces.Recipe;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.SharedInterfaces.Extensions;
    using ErrorIdentifier = Bellero.DomainLayer.Interface.Models.Validations.ErrorIdentifier;
    using RecipeEnums = Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;

    /// <summary>
    /// The recipe service.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Services.CoreServiceBase" />
    /// <seealso cref="Bellero.DomainLayer.Interface.Services.Recipe.IRecipeService" />
    internal partial class RecipeService : CoreServiceBase, Interfaces.IProjectChangeHandlers, IRecipeService, ICodeGenerateService, Interface.Services.IQueryProvider, INamingService, ITargetChanged
    {
        /// <summary>
        /// Updates the progress bar on paste.
        /// </summary>
        /// <param name="isInternalCall">if set to <c>true</c> if the call is internal call [isInternalCall].</param>
        /// <param name="current">The current.</param>
        /// <param name="total">The total.</param>
        private void UpdateProgressBarOnPaste(bool isInternalCall, int current, int total)
        {
            // Progress is published only for calls that are not internal.
            if (!isInternalCall)
            {
                // The cast to double keeps the division fractional, and the published percentage
                // is truncated, so current 1 of total 3 gives 33.33 and the event carries 33.
                double progressBar = (((double)current / total) * 100);

                EventPublisher.Publish(new CopyPasteProgressUpdated((int)progressBar));
            }
        }

        /// <summary>
        /// Updates recipes with imported values.
        /// </summary>
        /// <param name="choice">The selected import group choice.</param>
        /// <param name="recipeGroups">The imported recipe groups.</param>
        /// <param name="family">The matched family.</param>
        private void UpdateRecipesWithImportedValues(RecipeEnums.ImportGroupChoice choice, IList<IRecipeGroupImportModel> recipeGroups, IRecipeFamily family)
        {
            // The recipes of every imported group are counted first, so each per-recipe percentage
            // is relative to the whole import, including groups that later fail to match.
            int currentRecipeCount = 0;
            double progressBarValue = default(double);
            int totalRecipeCount = 0;
            foreach (var item in recipeGroups)
            {
                totalRecipeCount += item.Recipes.Count;
            }

            // Nothing is imported unless the family implements IRecipeFamilyInternal, but the
            // closing 100 percent event is still published.
            if (family is IRecipeFamilyInternal importedFamily)
            {
                foreach (IRecipeGroupImportModel groupToBeImported in recipeGroups)
                {
                    // A group is updated only when an existing group has the same ID and the same
                    // name; recipes of other groups advance no counter, so progress can stop below
                    // 100 before the closing event.
                    if (importedFamily.FindRecipeGroupById(groupToBeImported.ID) is IRecipeGroupInternal matchingGroup)
                    {
                        if (matchingGroup.Name == groupToBeImported.Name)
                        {
                            List<IRecipe> addToExistingRecipes = new List<IRecipe>();
                            foreach (IRecipeImportModel recipe in groupToBeImported.Recipes)
                            {
                                // The percentage counts the current recipe, so with 4 recipes in
                                // total the first publishes 25 and the fourth publishes 100.
                                progressBarValue = (((double)(currentRecipeCount + 1) / totalRecipeCount) * 100);
                                currentRecipeCount = currentRecipeCount + 1;
                                EventPublisher.Publish(new ImportRecipeProgressValueEvent((int)progressBarValue));
                                // Recipes are matched by ID within the matched group only.
                                var recipeExists = matchingGroup.Recipes.FirstOrDefault(x => (x.ID == recipe.ID));
                                if (recipeExists != null)
                                {
                                    // For an existing recipe, None leaves it untouched,
                                    // ReplaceExisting hands it to ReplaceExistingRecipeValues, and
                                    // AddToExisting hands it to AddToExistingRecipeValues together
                                    // with the list shared across this group.
                                    switch (choice)
                                    {
                                        case RecipeEnums.ImportGroupChoice.None:
                                            break;
                                        case RecipeEnums.ImportGroupChoice.ReplaceExisting:
                                            ReplaceExistingRecipeValues(groupToBeImported, matchingGroup, recipe, recipeExists);
                                            break;
                                        case RecipeEnums.ImportGroupChoice.AddToExisting:
                                            AddToExistingRecipeValues(groupToBeImported, matchingGroup, recipe, addToExistingRecipes);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    // A recipe missing from the group is added under both ReplaceExisting
                                    // and AddToExisting; None never creates recipes.
                                    if (choice == RecipeEnums.ImportGroupChoice.ReplaceExisting || choice == RecipeEnums.ImportGroupChoice.AddToExisting)
                                    {
                                        InternalAddToExistingRecipeValues(groupToBeImported, matchingGroup, recipe, addToExistingRecipes);
                                    }
                                }
                            }

                            // Raised once per matched group after all its recipes are processed,
                            // for every choice including None and even when the collected list is
                            // empty.
                            RaiseEventForUpdatedValue(choice, matchingGroup, addToExistingRecipes);
                        }
                    }
                }
            }

            // Published unconditionally at the end, so completion is reported even when groups
            // were skipped or the family did not match.
            EventPublisher.Publish(new ImportRecipeProgressValueEvent(100));
        }

        /// <summary>
        /// Updates the view validation functions.
        /// </summary>
        private void UpdateValidationFunctions()
        {
            // The registration runs on a thread-pool task that is not awaited, so the method
            // returns before any event is published and the events are raised from a background
            // thread.
            Task.Run(() =>
            {
                List<string> properties = new List<string>()
                {
                    nameof(CommonStrings.RecipeTotalDataCount),
                    nameof(CommonStrings.RecipeIngredientCount),
                    nameof(CommonStrings.RecipeCount)
                };

                foreach (var item in properties)
                {
                    var func = RecipeServiceValidator.GetValidationFunction(item);
                    // The validators in RecipeServiceValidator read the "Service" entry as an
                    // IRecipeService to fetch the maximum recipe, ingredient and total data
                    // counts; without that entry they return no errors.
                    var daemonParams = new Dictionary<string, object> { { "Service", this } };

                    // GetValidationFunction returns null for names that are not registered, and
                    // such names are skipped.
                    if (func != null)
                    {
                        EventPublisher.Publish(new ServiceValidationAddedEvent(this, item, func, new ReadOnlyDictionary<string, object>(daemonParams)));
                    }
                }
            });
        }

        /// <summary>
        /// Validates the data storage on target change.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="target">The target.</param>
        private void ValidateDataStorageOnTargetchange(IDataModel model, string propertyName, ITarget target)
        {
            // Without a target or its device info no check runs, and the existing errors on the
            // property stay as they are.
            if (target?.TargetDeviceInfo != null)
            {
                object value = model.Properties[propertyName];
                bool isSdCardSupported = false;
                bool isUSBSupported = false;
                // Any positive SD card count or USB port count marks that storage as available.
                if (target.TargetDeviceInfo.SDCard > 0)
                {
                    isSdCardSupported = true;
                }

                if (target.TargetDeviceInfo.UsbPortCount > 0)
                {
                    isUSBSupported = true;
                }

                // A value that does not parse as an integer, including null, skips all three
                // checks below.
                bool result = int.TryParse(value?.ToString(), out int intValue);

                // Applicable for HMIST6
                bool isHMbackupTargetDeviceStorage = target.TargetDeviceInfo.SeriesName == "HMIST6" || target.TargetDeviceInfo.SeriesName == "ST6000";

                // The same parsed value is checked against each location together with that
                // location's availability; local storage counts as available only for the two
                // series names listed above.
                if (result)
                {
                    // Validate DataExportImportLocation.SDCard
                    UpdateError(model, propertyName, intValue, RecipeEnums.RecipeExportImportDataLocation.SDCard, isSdCardSupported);

                    // Validate DataExportImportLocation.USBStorage
                    UpdateError(model, propertyName, intValue, RecipeEnums.RecipeExportImportDataLocation.USBStorage, isUSBSupported);

                    // Validate HMIST6 backup target device storage
                    UpdateError(model, propertyName, intValue, RecipeEnums.RecipeExportImportDataLocation.LocalStorage, isHMbackupTargetDeviceStorage);
                }
            }
        }

        /// <summary>
        /// Validates the RehipeTotalDataCount property and removes the event handlers from ingredients.
        /// </summary>
        /// <param name="ingredientListToRemove">The ingredient list to remove.</param>
        private void ValidateRecipeDataAndRemoveIngredient(IEnumerable<IIngredient> ingredientListToRemove)
        {
            (RecipeControl as IValidate)?.GetErrors();
            // Called with the default false, so only the total data count is revalidated and the
            // per-group counts are not.
            ValidateTotalRecipeDataProperty();
            foreach (IIngredient item in ingredientListToRemove)
            {
                // The handler is detached before Dispose so the service stops receiving property
                // changes from the removed ingredients.
                item.PropertyChanged -= this.OnPropertyChanged;
                item.Dispose();
            }
        }

        /// <summary>
        /// Validates the save in location when target is changed.
        /// </summary>
        /// <param name="model">The data model.</param>
        /// <param name="propertyName">The property name.</param>
        /// <param name="target">The target.</param>
        private void ValidateSaveInOnTargetchange(IDataModel model, string propertyName, ITarget target)
        {
            // Both a model with properties and a target with device info are required; otherwise
            // the property's errors are left unchanged.
            if (model?.Properties != null)
            {
                if (target?.TargetDeviceInfo != null)
                {
                    object value = model.Properties[propertyName];
                    bool isSdCardSupported = false;
                    bool isUSBSupported = false;
                    bool selectionInvalid = false;
                    if (target.TargetDeviceInfo.SDCard > 0)
                    {
                        isSdCardSupported = true;
                    }

                    if (target.TargetDeviceInfo.UsbPortCount > 0)
                    {
                        isUSBSupported = true;
                    }

                    if (int.TryParse(value?.ToString(), out int intValue))
                    {
                        // Value 1 is checked against SD card support and 2 against USB support, so
                        // value 1 on a target whose SDCard is 0 is invalid; other numbers and
                        // unparsable text are not treated as invalid here.
                        if ((intValue == 1 && !isSdCardSupported) || (intValue == 2 && !isUSBSupported))
                        {
                            selectionInvalid = true;
                        }
                    }

                    // Only properties that implement IBindableProperty receive an error entry.
                    if (model.Properties.GetProperty(propertyName) is IBindableProperty property)
                    {
                        if (selectionInvalid && property != null)
                        {
                            property.AddError(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_INVALID_STORAGE", string.Empty));
                        }
                        else
                        {
                            // A valid selection writes the same ERROR_INVALID_STORAGE identifier
                            // at level None, so each call updates that entry whether or not the
                            // selection is valid.
                            property.AddError(new ErrorIdentifier(ErrorLevels.None, "ERROR_INVALID_STORAGE", string.Empty));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates the recipe total data property.
        /// </summary>
        private void ValidateTotalRecipeDataProperty(bool isSettingMaxCount = false)
        {
            // With no families the total stays 0 and is still passed to validation.
            int totalRecipeDataCount = 0;

            if (RecipeFamilies != null)
            {
                foreach (var item in RecipeFamilies)
                {
                    foreach (var group in item.Groups)
                    {
                        // Per-group ingredient and recipe counts are validated only when
                        // requested, with the family ID and group ID passed as extra arguments to
                        // identify the group.
                        if (isSettingMaxCount)
                        {
                            ValidateProperty(nameof(CommonStrings.RecipeIngredientCount), group.Ingredients.Count(), new object[] { group.FamilyID, group.ID });
                            ValidateProperty(nameof(CommonStrings.RecipeCount), group.Recipes.Count, new object[] { group.FamilyID, group.ID });
                        }

                        // Each group contributes ingredients times recipes, so a group with 5
                        // ingredients and 10 recipes plus a group with 2 and 3 gives 50 + 6 = 56.
                        totalRecipeDataCount += group.Ingredients.Count() * group.Recipes.Count;
                    }
                }
            }

            // The property name is one of the three keys registered in RecipeServiceValidator; the
            // validator there compares the count with GetMaxRecipeTotalDataCount and adds a
            // warning when the count is larger.
            ValidateProperty(nameof(CommonStrings.RecipeTotalDataCount), totalRecipeDataCount);
        }
    }
}
