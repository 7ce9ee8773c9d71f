/*
 * Decides whether adding ingredients or recipes, importing recipe groups or pasting groups stays
 * within the limits from IApplicationLimits, and shows localized limit messages on request. Three
 * limits apply: ingredients per group, recipes per group, and a total over all families, counted
 * as the sum of ingredients times recipes for every group. GetCurrentCount computes that total
 * from the recipe service, optionally as if one named group had extra recipes or ingredients. The
 * Can methods run the per-group checks first, then compare that total, or a running sum that
 * starts from it, against the Recipes limit.
 */
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WPFLocalizeExtension.Extensions;
using static Bellero.DomainLayer.Interface.Models.Recipe.RecipeEnums;

namespace Bellero.DomainLayer.Services.Recipe.ApplicationLimit
{
    public class RecipeApplicationLimit : IRecipeApplicationLimit
    {
        private readonly IRecipeService _recipeService;
        private readonly IApplicationLimits _applicationLimits;
        private readonly ApplicationLimitMessageService _applicationLimitMessageService;

        public RecipeApplicationLimit(IRecipeService recipeService, IApplicationLimits applicationLimits, ApplicationLimitMessageService applicationLimitMessageService)
        {
            _recipeService = recipeService;
            _applicationLimits = applicationLimits;
            _applicationLimitMessageService = applicationLimitMessageService;
        }

        public bool CanAddIngredients(int familyID, int groupID, int count)
        {
            // The IDs must name an existing group, because the group found is used without a
            // check.
            IRecipeGroup group = _recipeService.FindRecipeGroupByID(groupID, familyID);
            return CanAddIngredients(count, group, familyID);
        }

        public bool CanAddRecipe(int familyID, int groupID, int count)
        {
            IRecipeGroup group = _recipeService.FindRecipeGroupByID(groupID, familyID);
            return CanAddRecipe(count, group, familyID);
        }

        /// <summary>
        /// Returns false at the first imported group that would break a limit. Choices not handled
        /// in the switch always pass.
        /// </summary>
        public bool CanImport(ImportGroupChoice choice, IList<Interface.Models.Recipe.RecipeImportModels.IRecipeGroupImportModel> recipeGroups, IRecipeFamily family)
        {
            int groupTotaldataCount;
            switch (choice)
            {
                case ImportGroupChoice.CreateNewGroups:
                case ImportGroupChoice.CreateNewGroup:
                    // Both new-group choices count every imported group in full on top of the
                    // current total.
                    groupTotaldataCount = GetCurrentCount(0, 0, string.Empty, 0);
                    // groupTotaldataCount carries the running total from group to group, so the
                    // total limit covers all imported groups together.
                    foreach (var group in recipeGroups)
                    {
                        if (!CanAdd(group, ref groupTotaldataCount))
                        {
                            return false;
                        }
                    }

                    break;
                case ImportGroupChoice.ReplaceExisting:
                case ImportGroupChoice.AddToExisting:
                    groupTotaldataCount = GetCurrentCount(0, 0, string.Empty, 0);
                    foreach (var group in recipeGroups)
                    {
                        var existingGroup = _recipeService.FindRecipeGroupByName(group.Name, family.ID);
                        // Imported groups with no same-named group in the family are not counted
                        // at all.
                        if (existingGroup != null)
                        {
                            int count = group.Recipes.Count;
                            // AddToExisting counts every imported recipe, while ReplaceExisting
                            // counts only those whose ID the existing group lacks. For example, 3
                            // imported recipes of which 1 ID already exists gives 2.
                            if (choice == ImportGroupChoice.ReplaceExisting)
                            {
                                count = 0;
                                foreach (var item in group.Recipes)
                                {
                                    if (!existingGroup.Recipes.Any(x => x.ID == item.ID))
                                    {
                                        count++;
                                    }
                                }
                            }

                            // New recipes are weighed against the existing group's ingredient
                            // count; for example, 2 new recipes in a group with 4 ingredients add
                            // 8 to the total.
                            if (!CanAddToExistingRecipes(count, existingGroup, family.ID, ref groupTotaldataCount))
                            {
                                return false;
                            }
                        }
                    }

                    break;
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Each pair holds a recipe count as key and an ingredient count as value. For example, a
        /// current total of 22 with pairs (2, 3) and (1, 4) gives 22 + 6 + 4 = 32, which passes
        /// when the Recipes limit is at least 32. Per-group limits are not checked here.
        /// </summary>
        public bool CanPast(IList<KeyValuePair<int, int>> newGroupCounts)
        {
            int totaldataCount = GetCurrentCount(0, 0, string.Empty, 0);
            foreach (var countPair in newGroupCounts)
            {
                int recipeCount = countPair.Key;
                int ingredientCount = countPair.Value;
                totaldataCount = totaldataCount + recipeCount * ingredientCount;
            }

            return totaldataCount <= _applicationLimits.Recipes;
        }

        public void CreateImportFailure()
        {
            _applicationLimitMessageService.ShowMessage(LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_RECIPE_IMPORT"));
        }

        public void CreateIngredientsMaxLimitInfo()
        {
            // string.Format fills the per-group ingredient limit into the localized template.
            string localizedText = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_INGREDIENT"), _applicationLimits.IngredientsPerGroup);
            _applicationLimitMessageService.ShowMessage(localizedText);
        }

        public void CreateRecipeLimitInfo()
        {
            string localizedText = string.Format(CultureInfo.InvariantCulture, LocExtension.GetLocalizedValue<string>(Bellero.Infrastructure.Constants.Localization.ProjectLocalizationAssembly + "APPLICATION_LIMIT_RECIPE"), _applicationLimits.RecipesPerGroup);
            _applicationLimitMessageService.ShowMessage(localizedText);
        }

        /// <summary>
        /// Recomputes the whole total as if the given group had the extra recipes and ingredients.
        /// It passes when the result is at most the Recipes limit.
        /// </summary>
        private bool applicationRecipeLimit(int recipeCount, int ingredientCount, IRecipeGroup recipeGroup, int familyID)
        {
            int groupTotaldataCount = GetCurrentCount(recipeCount, ingredientCount, recipeGroup.Name, familyID);
            return groupTotaldataCount <= _applicationLimits.Recipes;
        }

        /// <summary>
        /// The per-group limits are checked first. Only then is the group's ingredients times
        /// recipes added to the running total passed by reference.
        /// </summary>
        private bool CanAdd(Interface.Models.Recipe.RecipeImportModels.IRecipeGroupImportModel group, ref int groupTotaldataCount)
        {
            if (!CanImportIngredients(group))
            {
                return false;
            }

            if (!CanImportRecipes(group))
            {
                return false;
            }

            groupTotaldataCount = groupTotaldataCount + (group.Ingredients.Count * group.Recipes.Count);
            if (groupTotaldataCount > _applicationLimits.Recipes)
            {
                return false;
            }

            return true;
        }

        private bool CanAddIngredients(int count, IRecipeGroup group, int familyID)
        {
            // A group may reach the limit exactly; only going above it fails.
            if (group.Ingredients.Count() + count > _applicationLimits.IngredientsPerGroup)
            {
                return false;
            }

            return applicationRecipeLimit(0, count, group, familyID);
        }

        private bool CanAddRecipe(int count, IRecipeGroup group, int familyID)
        {
            if (group.Recipes.Count + count > _applicationLimits.RecipesPerGroup)
            {
                return false;
            }

            return applicationRecipeLimit(count, 0, group, familyID);
        }

        /// <summary>
        /// Unlike CanAddRecipe, this does not recompute the total. It adds to the running sum that
        /// the caller passes by reference.
        /// </summary>
        private bool CanAddToExistingRecipes(int newRecipeCount, IRecipeGroup group, int familyID, ref int groupTotaldataCount)
        {
            if (group.Recipes.Count + newRecipeCount > _applicationLimits.RecipesPerGroup)
            {
                return false;
            }

            groupTotaldataCount = groupTotaldataCount + newRecipeCount * group.Ingredients.Count();

            if (groupTotaldataCount > _applicationLimits.Recipes)
            {
                return false;
            }

            return true;
        }

        private bool CanImportIngredients(Interface.Models.Recipe.RecipeImportModels.IRecipeGroupImportModel group)
        {
            if (group.Ingredients.Count > _applicationLimits.IngredientsPerGroup)
            {
                return false;
            }

            return true;
        }

        private bool CanImportRecipes(Interface.Models.Recipe.RecipeImportModels.IRecipeGroupImportModel group)
        {
            if (group.Recipes.Count > _applicationLimits.RecipesPerGroup)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each group adds (ingredients + extra) × (recipes + extra), with the extras applied only
        /// to the group matching both name and family ID. For example, groups of 3×4 and 2×5 give
        /// 22, and one more recipe in the first gives 3×5 + 10 = 25. Callers pass zero extras and
        /// an empty name to get the plain total; with no families the total is 0.
        /// </summary>
        private int GetCurrentCount(int recipeCount, int ingredientCount, string groupName, int familyID)
        {
            int currentCount = 0;

            if (_recipeService.RecipeFamilies != null)
            {
                foreach (var family in _recipeService.RecipeFamilies)
                {
                    foreach (var group in family.Groups)
                    {
                        int addRecipeCount = 0;
                        int addIngredientCount = 0;
                        if (groupName == group.Name && familyID == family.ID)
                        {
                            addRecipeCount = recipeCount;
                            addIngredientCount = ingredientCount;
                        }

                        currentCount += (group.Ingredients.Count() + addIngredientCount) * (group.Recipes.Count + addRecipeCount);
                    }
                }
            }

            return currentCount;
        }
    }
}
