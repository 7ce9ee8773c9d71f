using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder
{
    /// <summary>
    ///     DirectTextInRecipeSourceFinder, finds source in the recipes.
    /// </summary>
    /// <seealso cref="Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.BaseNonbindingSourceFinder" />
    public class DirectTextInRecipeSourceFinder : BaseNonbindingSourceFinder
    {
        /// <summary>
        ///     The property
        /// </summary>
        private const string Property = "Label";

        /// <summary>
        ///     The event handler
        /// </summary>
        private readonly IEventPublisher _eventHandler;

        /// <summary>
        /// Recipe service taken from the target service; families, groups, recipes and ingredients
        /// are all reached through its RecipeFamilies.
        /// </summary>
        private readonly IRecipeService _recipeService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DirectTextInRecipeSourceFinder" /> class.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        /// <param name="eventHandler">The event handler.</param>
        internal DirectTextInRecipeSourceFinder(ITargetService targetService, IEventPublisher eventHandler)
            : base(targetService)
        {
            this._eventHandler = eventHandler;
            this._recipeService = targetService.RecipeService;
        }

        /// <summary>
        ///     Finds the source.
        /// </summary>
        /// <param name="sourceParameterItem">The nonbinding parameter item.</param>
        /// <param name="scopeItems">The scope items.</param>
        /// <param name="token">The token.</param>
        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // Only nonbinding parameter items are searched; other kinds return without results.
            if (!(sourceParameterItem is NonbindingSourceParameterItem nonbindingSourceParameterItem))
            {
                return;
            }

            // Families, then groups, then ingredients and recipes are searched in that order, so
            // results arrive in this order.
            this.FindSourceInRecipeFamily(nonbindingSourceParameterItem, Property, token);

            this.FindSourceInRecipeGroup(nonbindingSourceParameterItem, Property, token);

            this.FindSourceInIngredient(nonbindingSourceParameterItem, Property, token);
        }

        /// <summary>
        ///     Finds the ingredient in recipe group.
        /// </summary>
        /// <param name="nonbindingSourceParameterItem">The nonbinding source parameter item.</param>
        /// <param name="property">The property.</param>
        /// <param name="token">The token.</param>
        /// <param name="recipeGroup">The recipe group.</param>
        private void FindIngredientInRecipeGroup(NonbindingSourceParameterItem nonbindingSourceParameterItem, string property, CancellationToken token, IRecipeGroup recipeGroup)
        {
            // Groups with no ingredients are skipped before the filtered loop runs.
            if (!recipeGroup.Ingredients.Any())
            {
                return;
            }

            // Substring test on the "Label" property value; the value's ToString form is what is
            // compared and reported.
            foreach (var ingredient in recipeGroup.Ingredients.Where(x => x.Properties[property].ToString().Contains(nonbindingSourceParameterItem.NonbindingData)))
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                var referenceItemIngredient = this.NonReferenceItemFactory.GetReferenceItem(ingredient, property, ingredient.Properties[property].ToString());
                if (referenceItemIngredient != null)
                {
                    this.RaiseSearchItemFound(referenceItemIngredient, this._eventHandler);
                }
            }
        }

        /// <summary>
        ///     Finds the recipe in recipe group.
        /// </summary>
        /// <param name="nonbindingSourceParameterItem">The nonbinding source parameter item.</param>
        /// <param name="property">The property.</param>
        /// <param name="token">The token.</param>
        /// <param name="recipeGroup">The recipe group.</param>
        private void FindRecipeInRecipeGroup(NonbindingSourceParameterItem nonbindingSourceParameterItem, string property, CancellationToken token, IRecipeGroup recipeGroup)
        {
            // Groups with no recipes are skipped before the filtered loop runs.
            if (!recipeGroup.Recipes.Any())
            {
                return;
            }

            // Same "Label" substring test as for ingredients, applied to each recipe in the group.
            foreach (var recipe in recipeGroup.Recipes.Where(x => x.Properties[property].ToString().Contains(nonbindingSourceParameterItem.NonbindingData)))
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                var referenceItemRecipe = this.NonReferenceItemFactory.GetReferenceItem(recipe, property, recipe.Properties[property].ToString());

                if (referenceItemRecipe != null)
                {
                    this.RaiseSearchItemFound(referenceItemRecipe, this._eventHandler);
                }
            }
        }

        /// <summary>
        ///     Finds the source in ingredient.
        /// </summary>
        /// <param name="nonbindingSourceParameterItem">The nonbinding source parameter item.</param>
        /// <param name="property">The property.</param>
        /// <param name="token">The token.</param>
        private void FindSourceInIngredient(NonbindingSourceParameterItem nonbindingSourceParameterItem, string property, CancellationToken token)
        {
            // Walks every family and group again, independent of whether the family or group
            // itself matched.
            foreach (var recipeFamily in this._recipeService.RecipeFamilies)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                foreach (var recipeGroup in recipeFamily.Groups)
                {
                    if (token.IsCancellationRequested)
                    {
                        // Break only leaves this family's groups; the outer check then returns on
                        // the next family.
                        break;
                    }

                    // Ingredients of a group are reported before its recipes.
                    this.FindIngredientInRecipeGroup(nonbindingSourceParameterItem, property, token, recipeGroup);
                    this.FindRecipeInRecipeGroup(nonbindingSourceParameterItem, property, token, recipeGroup);
                }
            }
        }

        /// <summary>
        ///     Finds the source in recipe family.
        /// </summary>
        /// <param name="nonbindingSourceParameterItem">The nonbinding source parameter item.</param>
        /// <param name="property">The property.</param>
        /// <param name="token">The token.</param>
        private void FindSourceInRecipeFamily(NonbindingSourceParameterItem nonbindingSourceParameterItem, string property, CancellationToken token)
        {
            // Only families whose label contains the text are reported; groups are searched
            // separately.
            foreach (var recipeFamily in this._recipeService.RecipeFamilies.Where(x => x.Properties[property].ToString().Contains(nonbindingSourceParameterItem.NonbindingData)))
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                var referenceItemRecipeFamily = this.NonReferenceItemFactory.GetReferenceItem(recipeFamily, property, recipeFamily.Properties[property].ToString());
                if (referenceItemRecipeFamily != null)
                {
                    this.RaiseSearchItemFound(referenceItemRecipeFamily, this._eventHandler);
                }
            }
        }

        /// <summary>
        ///     Finds the source in recipe group.
        /// </summary>
        /// <param name="nonbindingSourceParameterItem">The nonbinding source parameter item.</param>
        /// <param name="property">The property.</param>
        /// <param name="token">The token.</param>
        private void FindSourceInRecipeGroup(NonbindingSourceParameterItem nonbindingSourceParameterItem, string property, CancellationToken token)
        {
            foreach (var recipeFamily in this._recipeService.RecipeFamilies)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // Groups are filtered by their own label; the family label plays no part here.
                foreach (var recipeGroup in recipeFamily.Groups.Where(x => x.Properties[property].ToString()
                                                                            .Contains(nonbindingSourceParameterItem.NonbindingData)))
                {
                    if (token.IsCancellationRequested)
                    {
                        // Leaves only the current family's groups; the outer loop then returns on
                        // its next check.
                        break;
                    }

                    var referenceItemRecipeGroup = this.NonReferenceItemFactory.GetReferenceItem(recipeGroup, property, recipeGroup.Properties[property].ToString());
                    if (referenceItemRecipeGroup != null)
                    {
                        this.RaiseSearchItemFound(referenceItemRecipeGroup, this._eventHandler);
                    }
                }
            }
        }
    }
}
