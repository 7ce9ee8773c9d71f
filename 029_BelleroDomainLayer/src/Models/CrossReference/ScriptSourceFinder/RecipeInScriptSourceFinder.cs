/*
 * Finds scripts that refer to recipe controls or recipe ingredients matching the search source.
 * IsElementsMatched resolves the recipe binding implementor and builds two fields: bindingData, a
 * list of key-value entries, and the isPropertyMatchRequired flag. Find and FindUnloadedScripts
 * then read both fields, so IsElementsMatched must run first. Loaded scripts are scanned token by
 * token: recipe control tokens are checked against RecipeControl entries and recipe variable
 * tokens against Ingredient entries. Unloaded screens get one filtered pass per bindingData entry.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.Recipe;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.CrossReference.ScriptSourceFinder
{
    using System;
    using System.Collections.ObjectModel;
    using System.Threading;

    public class RecipeInScriptSourceFinder : BaseScriptSourceFinder
    {
        private readonly ITargetService targetService;
        private IList<IDictionary<string, object>> bindingData; 

        private bool isPropertyMatchRequired;

        public RecipeInScriptSourceFinder(ITargetService targetService, IEventPublisher eventPublisher, IList<ScreenDesignItemType> scriptStoreType)
            : base(targetService, eventPublisher, scriptStoreType)
        {
            this.targetService = targetService;
        }

        protected override void Find(ObservableCollection<TokenNode> rootOperations, SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            // The array is built once, so the repeated FindSearchItemsWithScope calls share it
            // instead of enumerating scopeItems again.
            var items = scopeItems as IScopeItem[] ?? scopeItems.ToArray();

            foreach (var operation in rootOperations)
            {
                // This query is lazy and is only enumerated in the second loop, after the control
                // tokens of the same operation have been handled.
                var recipeVariableTokens = operation.Flatten().Select(x => x.Token).OfType<RecipeVariableToken>();

                foreach (var recipeControlVariableToken in operation.Flatten().Select(x => x.Token).OfType<RecipeControlVariableToken>())
                {
                    if (this.IsRecipeControlTokenMatched(recipeControlVariableToken, this.bindingData))
                    {
                        // Control matches are reported under the selected object name with the
                        // object deletion event type. Ingredient matches below use the ingredient
                        // removal event type instead.
                        this.FindSearchItemsWithScope<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>(recipeControlVariableToken.SelectedObjectName, recipeControlVariableToken, items);
                    }
                }

                foreach (var recipeVariableToken in recipeVariableTokens)
                {
                    if (this.IsRecipeTokenMatched(recipeVariableToken, this.bindingData))
                    {
                        this.FindSearchItemsWithScope<PropertyObjectNameChanged, IngredientRemovedBindingEvent>(recipeVariableToken.SelectedObjectName, recipeVariableToken, items);
                    }
                }
            }
        }

        protected override void FindUnloadedScripts(IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            foreach (var data in this.bindingData)
            {
                // Each entry gets its own pass over the unloaded screens, so a binding source is
                // tested once per entry.
                this.FindBindingSourceInUnloadedScreen(arg => RecipeExpressionExtractionLogic.IsRecipeMatching(arg, data, this.isPropertyMatchRequired), scopeItems, token);
            }
        }

        protected override bool IsElementsMatched(SourceParameterItem sourceParameterItem)
        {
            var data = this.GetBindingSourceValue(sourceParameterItem, out string source);

            // The search needs both the internal binding service and the Recipe implementor. If
            // either is missing, the method returns false and leaves bindingData unchanged.
            if (!(this.targetService.BindingService is IBindingServiceInternal bindingService))
            {
                return false;
            }

            if (!(bindingService.GetBindingImplementor("Recipe") is RecipeBindingImp recipeBindingImp))
            {
                return false;
            }

            this.bindingData = RecipeExpressionExtractionLogic.CreateBindingData(data, source, this.targetService, recipeBindingImp, out this.isPropertyMatchRequired).ToList();

            // An empty list means nothing in the source resolved to a recipe item, so there is
            // nothing to search for.
            return this.bindingData.Count > 0;
        }

        /// <summary>
        /// The first RecipeControl entry whose Name equals the token's object name decides the
        /// result, and later entries are not checked. When property matching is required, that
        /// entry's Property must equal the token's property. So a name match with a different
        /// property returns false, even if another entry would fit.
        /// </summary>
        private bool IsRecipeControlTokenMatched(RecipeControlVariableToken recipeControlVariableToken, IList<IDictionary<string, object>> bindingData)
        {
            foreach (var data in bindingData)
            {
                if (!data.TryGetValue("RecipeBindingIdentifier", out RecipeBindingType type) || type != RecipeBindingType.RecipeControl)
                {
                    continue;
                }

                if (!data.TryGetValue("Name", out string name))
                {
                    continue;
                }

                data.TryGetValue("Property", out string property);

                if (recipeControlVariableToken.SelectedObjectName != name)
                {
                    continue;
                }

                if (this.isPropertyMatchRequired)
                {
                    return property == recipeControlVariableToken.Property;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only Ingredient entries that have all three of family, group and ingredient names are
        /// considered. As with controls, the first entry whose name fits ends the search, and the
        /// property check, when required, alone decides the result.
        /// </summary>
        private bool IsRecipeTokenMatched(RecipeVariableToken recipeVariableToken, IList<IDictionary<string, object>> bindingData)
        {
            foreach (var data in bindingData)
            {
                if (!data.TryGetValue("RecipeBindingIdentifier", out RecipeBindingType type) || type != RecipeBindingType.Ingredient)
                {
                    continue;
                }

                if (!data.TryGetValue("FamilyName", out string familyName) ||
                    !data.TryGetValue("GroupName", out string groupName) ||
                    !data.TryGetValue("IngredientName", out string ingredientName))
                {
                    continue;
                }

                data.TryGetValue("Property", out string property);

                // The whole qualified name, or a family or group path above it, matches; a partial
                // name does not: "Mix" does not fit "Family.Group.Mix1".
                var qualifiedName = familyName + "." + groupName + "." + ingredientName;

                // Tokens with no object name are skipped.
                if (string.IsNullOrEmpty(recipeVariableToken.SelectedObjectName) ||
                    (qualifiedName != recipeVariableToken.SelectedObjectName && !qualifiedName.StartsWith(recipeVariableToken.SelectedObjectName + ".", StringComparison.Ordinal)))
                {
                    continue;
                }

                // For the entry Family.Group.Mix1, a token named Family.Group passes the name test
                // through the prefix rule. It then needs the same property only when the flag is
                // set.
                if (this.isPropertyMatchRequired)
                {
                    return recipeVariableToken.Property == property;
                }

                return true;
            }

            return false;
        }
    }
}
