/*
 * Retargets recipe bindings during a cross-reference replace and restores them on undo, for both a
 * single property and the recipe tokens inside an expression. For a property, Replace either
 * rebuilds an "@recipe." expression binding through the converter service or writes a "Recipe"
 * binding source taken from the new parameter. For tokens, Replace digs the recipe data out of
 * nested "Source" dictionaries and hands each recipe token to CommonReplaceForToken, which
 * rewrites the token's object name and property and raises the replaced event only when something
 * changes. UndoReplace rebuilds state from the inherited Expression and BindingExpression values.
 * Property undo recreates a binding source, while token undo splits BindingExpression on '&' and
 * writes the parts back into the tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.PropertyValueWithBindingReplacer
{
    /// <inheritdoc />
    public class PropertyValueWithRecipeBindingReplacer : PropertyValueWithBindingReplacer
    {
        #region Fields

        /// <summary>
        /// The target service.
        /// </summary>
        private readonly ITargetService _targetService;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValueWithRecipeBindingReplacer"/> class.
        /// </summary>
        /// <param name="targetService">
        /// The target service.
        /// </param>
        public PropertyValueWithRecipeBindingReplacer(ITargetService targetService) : base(targetService)
        {
            // A separate reference is kept so that the expression path and the undo path can reach
            // ConverterService and RecipeService.
            _targetService = targetService;
        }

        #endregion Constructors and Destructors

        #region Public Methods and Operators

        /// <inheritdoc />
        public override void Replace(
            IProperty property,
            SourceParameterItem toBeReplacedWith,
            IReferenceItem referenceItem)
        {
            // An Expression property that holds an ExpressionBinding gets a converter expression
            // instead of a Recipe source. The early return keeps the Recipe path below from also
            // running.
            if (property.Name.Equals("Expression") && property.Value is ExpressionBinding)
            {
                SetExpressionConverterBindingSource(property, toBeReplacedWith);
                return;
            }

            // When no binding data comes back, the property is left as it is.
            IDictionary<string, object> recipeBindingData = GetBindingSourceValue(toBeReplacedWith);
            if (recipeBindingData == null) return;

            // The data passes through the inherited RetainConverterSource together with the
            // property before it is written as the "Recipe" binding source.
            recipeBindingData = RetainConverterSource(property, recipeBindingData);
            SetBindingSourceBinding(
                property,
                "Recipe",
                recipeBindingData);
        }

        /// <inheritdoc />
        public override void Replace(IReadOnlyCollection<IToken> tokens, SourceParameterItem toBeReplacedWith)
        {
            // Nothing is done unless a replace expression can be obtained for the parameter.
            if (GetReplaceExpression(toBeReplacedWith) is null) return;

            IDictionary<string, object> recipeBindingData = GetBindingSourceValue(toBeReplacedWith);
            // The recipe data sits two levels deep, under "Source" and then "Source" again. If
            // either level is missing, the tokens stay untouched.
            if (recipeBindingData == null ||
                !recipeBindingData.TryGetValue("Source", out IDictionary<string, object> parent) ||
                !parent.TryGetValue("Source", out IDictionary<string, object> recipeData))
                return;

            // Only recipe variable and recipe control variable tokens are touched, and all other
            // tokens are skipped. The two cases differ only in the generic event types they pass,
            // so both go through the same rewrite.
            foreach (IToken recipeVariableToken in
                tokens.Where(t => t is RecipeVariableToken || t is RecipeControlVariableToken))
            {
                switch (recipeVariableToken)
                {
                    case RecipeVariableToken recipeToken:
                        CommonReplaceForToken<PropertyObjectNameChanged, IngredientRemovedBindingEvent>(
                            recipeData,
                            recipeToken);

                        break;
                    case RecipeControlVariableToken controlVariableToken:
                        CommonReplaceForToken<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>(
                            recipeData,
                            controlVariableToken);
                        break;
                }
            }
        }

        /// <inheritdoc />
        public override void UndoReplace(
            IProperty property,
            SourceParameterItem toBeReplacedWith,
            IReferenceItem referenceItem)
        {
            // Undo uses the same split as Replace: Expression properties get a converter binding,
            // and everything else gets a Recipe binding.
            if (property.Name.Equals("Expression") && property.Value is ExpressionBinding)
            {
                // With an empty Expression, the property keeps its current binding.
                if (!string.IsNullOrEmpty(Expression))
                {
                    IDictionary<string, object> expressionBindingData =
                        _targetService.ConverterService.CreateBindingSource(Expression);
                    SetBindingSourceBinding(
                        property,
                        "Expression",
                        expressionBindingData);
                }
            }
            else
            {
                // If RecipeService is null, recipeData is null and is still passed on to
                // RetainConverterSource and SetBindingSourceBinding.
                IDictionary<string, object> recipeData =
                    _targetService.RecipeService?.GetBindingDictionary(BindingExpression) ?? null;
                recipeData = RetainConverterSource(property, recipeData);
                SetBindingSourceBinding(
                    property,
                    "Recipe",
                    recipeData);
            }
        }

        /// <inheritdoc />
        public override void UndoReplace(
            IReadOnlyCollection<IToken> tokens,
            SourceParameterItem toBeReplacedWith)
        {
            // BindingExpression is read as "object&property". For example, "Line-1.Speed&Value"
            // splits into "Line-1.Speed" and "Value", which become the name "Line_1" and the
            // element "Value".
            string[] stringValues = BindingExpression.Split('&');
            string recipeElement = GetPropertyAndRecipeName(stringValues, out string bindingObjectName);
            // A null result means there was no '&' in the expression, so every token keeps its
            // values.
            if (recipeElement == null)
            {
                return;
            }

            // Unlike Replace, undo gives every recipe token in the collection the same restored
            // name and property, and it raises no replaced event.
            foreach (IToken iToken in tokens)
            {
                switch (iToken)
                {
                    case RecipeVariableToken recipeToken:
                        recipeToken.SelectedObjectName = bindingObjectName;
                        recipeToken.Property = recipeElement;
                        break;
                    case RecipeControlVariableToken controlVariableToken:
                        controlVariableToken.SelectedObjectName = bindingObjectName;
                        controlVariableToken.Property = recipeElement;
                        break;
                }
            }
        }
        #endregion

        #region Private and Protected Methods

        /// <summary>
        /// Commons the replace for token.
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="recipeBindingData">
        /// The recipe binding data.
        /// </param>
        /// <param name="recipeVariableToken">
        /// The recipe variable token.
        /// </param>
        private void CommonReplaceForToken<T1, T2>(
            IDictionary<string, object> recipeBindingData,
            VariableToken<T1, T2> recipeVariableToken)
            where T1 : IEventSubscribeBase where T2 : IEventSubscribeBase
        {
            // The flag stops the fallback branch from overwriting a token that the
            // family.group.ingredient or ingredient branch (both Ingredient) already set.
            bool replaced = false;
            // Without a RecipeBindingIdentifier entry of type RecipeBindingType, the token is not
            // changed.
            if (recipeBindingData.TryGetValue("RecipeBindingIdentifier", out RecipeBindingType type))
            {
                // If any of the four keys is missing, the method returns without trying the later
                // branches. For example, FamilyName "F", GroupName "G", IngredientName "I" and
                // Property "Value" give the name "F.G.I" and the property "Value".
                if (type == RecipeBindingType.Ingredient)
                {
                    //[FamilyName].[GroupName].[IngredientName] & Property
                    if (!recipeBindingData.TryGetValue("FamilyName", out string familyName)) return;
                    if (!recipeBindingData.TryGetValue("GroupName", out string groupName)) return;
                    if (!recipeBindingData.TryGetValue("IngredientName", out string ingredientName)) return;
                    if (!recipeBindingData.TryGetValue("Property", out string propertyValue)) return;

                    string recipeName = $"{familyName}.{groupName}.{ingredientName}";
                    // If the token already matches, the method returns at once, so no event is
                    // raised and the later branches are skipped.
                    if (recipeVariableToken.SelectedObjectName.Equals(recipeName) &&
                        recipeVariableToken.Property.Equals(propertyValue)) return;
                    recipeVariableToken.SelectedObjectName = recipeName;
                    recipeVariableToken.Property = propertyValue;
                    RaiseItemReplacedEvent();
                    replaced = true;
                }

                // This branch is reached only after the branch above has set the token. A missing
                // "Name" or "Property" here returns and keeps those values.
                if (type == RecipeBindingType.Ingredient)
                {
                    //[IngredientName] & Property
                    if (!recipeBindingData.TryGetValue("Name", out string name)) return;
                    if (!recipeBindingData.TryGetValue("Property", out string propertyValue)) return;

                    // This is the same no-change check as above, this time against the plain Name.
                    if (recipeVariableToken.SelectedObjectName.Equals(name) &&
                        recipeVariableToken.Property.Equals(propertyValue)) return;
                    recipeVariableToken.SelectedObjectName = name;
                    recipeVariableToken.Property = propertyValue;
                    RaiseItemReplacedEvent();
                    replaced = true;
                }

                // This branch is reached only when the type is not Ingredient. A missing key makes
                // the comparison fail, so the token is set to empty strings and the event is
                // raised.
                if(!replaced)
                {
                    //[Family].[Group]
                    recipeBindingData.TryGetValue("Name", out string recipeNameValue);
                    recipeBindingData.TryGetValue("Property", out string propertyValue);
                    if (recipeVariableToken.SelectedObjectName.Equals(recipeNameValue) &&
                        recipeVariableToken.Property.Equals(propertyValue)) return;
                    recipeVariableToken.SelectedObjectName = recipeNameValue ?? string.Empty;
                    recipeVariableToken.Property = propertyValue ?? string.Empty;

                    RaiseItemReplacedEvent();
                }
            }
        }

        /// <summary>
        /// Gets the name of the property and recipe.
        /// </summary>
        /// <param name="stringValues">
        /// The string values.
        /// </param>
        /// <param name="variableName">
        /// Name of the binding object.
        /// </param>
        /// <returns>
        /// The result <see cref="string"/>.
        /// </returns>
        private string GetPropertyAndRecipeName(string[] stringValues, out string variableName)
        {
            // Both results start empty so that the out parameter is assigned on every return path.
            string recipeElement = variableName = string.Empty;
            // Fewer than two parts means the input had no '&', which the caller treats as nothing
            // to restore.
            if (stringValues.Length < 2) return null;
            variableName = stringValues[0];
            // For input like "Name&", the whole first part is kept as the name and an empty
            // element is returned, not null. The tokens are therefore still rewritten, with an
            // empty property.
            if (string.IsNullOrEmpty(stringValues[1]))
                return recipeElement;
            recipeElement = stringValues[1];
            // The text after the last dot is dropped and hyphens become underscores. For example,
            // "A-B.C.D" becomes "A_B.C". A name with no dot is returned unchanged.
            int index = variableName.LastIndexOf('.');
            if (index == -1)
            {
                return recipeElement;
            }

            variableName = variableName.Substring(0, index).Replace("-", "_");
            return recipeElement;
        }

        /// <summary>
        /// Sets the expression converter binding source.
        /// </summary>
        /// <param name="property">
        /// The property.
        /// </param>
        /// <param name="toBeReplacedWith">
        /// The to be replaced with.
        /// </param>
        private void SetExpressionConverterBindingSource(IProperty property, SourceParameterItem toBeReplacedWith)
        {
            // Only an indirect binding parameter with a string "Source" entry is applied, and any
            // other parameter leaves the property unchanged. For example, a Source of "Batch.Temp"
            // produces the expression "@recipe.Batch.Temp".
            if (toBeReplacedWith is ReplaceIndirectBindingParameterItem indirectBindingParameterItem &&
                indirectBindingParameterItem.BindingSource.TryGetValue("Source", out string value))
            {
                string expression = "@recipe." + value;
                IDictionary<string, object> expressionBindingData =
                    _targetService.ConverterService.CreateBindingSource(expression);
                SetBindingSourceBinding(
                    property,
                    "Expression",
                    expressionBindingData);
            }
        }

        #endregion
    }
}
