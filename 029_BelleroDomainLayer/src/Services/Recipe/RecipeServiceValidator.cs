namespace Bellero.DomainLayer.Services.Recipe
{
    using System;
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services.Recipe;

    /// <summary>
    /// The recipe service validator.
    /// </summary>
    public class RecipeServiceValidator
    {
        /// <summary>
        /// recipe validation functions, its an alternative approach to UpdateError.
        /// It was done since RecipeService is an application service and UpdateError is a data model method.
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        /// <summary>
        /// Initializes static members of the <see cref="RecipeServiceValidator"/> class.
        /// </summary>
        static RecipeServiceValidator()
        {
            // The table is filled once per process, before any lookup.
            SetValidationFunctions();
        }

        /// <summary>
        /// Sets the validation functions.
        /// </summary>
        private static void SetValidationFunctions()
        {
            // Keys must match the property names that RecipeService registers and validates.
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
            validationFunctions.Add(nameof(CommonStrings.RecipeTotalDataCount), ValidateRecipeTotalDataCount);
            validationFunctions.Add(nameof(CommonStrings.RecipeIngredientCount), ValidateRecipeIngredientCount);
            validationFunctions.Add(nameof(CommonStrings.RecipeCount), ValidateRecipeCount);
        }

        /// <summary>
        /// Validates the recipe count.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The ErrorIdentifier.</returns>
        private static IEnumerable<ErrorIdentifier> ValidateRecipeCount(object count, IReadOnlyDictionary<string, object> parameters)
        {
            List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
            // Without a service in the parameters no limit is known, so no error is returned.
            parameters.TryGetValue("Service", out IRecipeService recipeService);
            // A count that fails to parse becomes 0, which never exceeds a nonnegative limit.
            int.TryParse(Convert.ToString(count, System.Globalization.CultureInfo.InvariantCulture), out int newValue);

            const string ERR_MSG_FORMAT = "ERROR_MESSAGE_VALIDATE_MAXCOUNT_{0}";

            if (recipeService != null)
            {
                int recipeCountMax = recipeService.GetMaxRecipes();

                // Reaching the limit exactly is allowed; only going above it warns.
                if (recipeCountMax < newValue)
                {
                    // The limit travels with the warning so the message can show it.
                    errors.Add(new ErrorIdentifier(ErrorLevels.Warning,
                        string.Format(ERR_MSG_FORMAT, "RECIPES"),
                        true, recipeCountMax));
                }
            }

            return errors;
        }

        /// <summary>
        /// Validates the recipe ingredient count.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The ErrorIdentifier.</returns>
        private static IEnumerable<ErrorIdentifier> ValidateRecipeIngredientCount(object count, IReadOnlyDictionary<string, object> parameters)
        {
            List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
            parameters.TryGetValue("Service", out IRecipeService recipeService);
            int.TryParse(Convert.ToString(count, System.Globalization.CultureInfo.InvariantCulture), out int newValue);

            const string ERR_MSG_FORMAT = "ERROR_MESSAGE_VALIDATE_MAXCOUNT_{0}";

            if (recipeService != null)
            {
                int recipeIngredientCountMax = recipeService.GetMaxRecipeIngredients();
                // As with recipes, equal to the limit passes and one above warns.
                if (recipeIngredientCountMax < newValue)
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Warning,
                        string.Format(ERR_MSG_FORMAT, "INGREDIENTS"),
                        true, recipeIngredientCountMax));
                }
            }

            return errors;
        }

        /// <summary>
        /// Validates the recipe total data count.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The ErrorIdentifier.</returns>
        private static IEnumerable<ErrorIdentifier> ValidateRecipeTotalDataCount(object count, IReadOnlyDictionary<string, object> parameters)
        {
            List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
            parameters.TryGetValue("Service", out IRecipeService recipeService);
            int.TryParse(Convert.ToString(count, System.Globalization.CultureInfo.InvariantCulture), out int newValue);

            const string ERR_MSG_FORMAT = "ERROR_MESSAGE_VALIDATE_MAXCOUNT_{0}";
            if (recipeService != null)
            {
                int recipeDataCountMax = recipeService.GetMaxRecipeTotalDataCount();

                // The total is ingredients times recipes summed over all groups, compared with the
                // device limit.
                if (recipeDataCountMax < newValue)
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Warning,
                        string.Format(ERR_MSG_FORMAT, "RECIPEDATA"),
                        true, recipeDataCountMax));
                }
            }

            return errors;
        }

        /// <summary>
        /// Gets the validation function.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>The function.</returns>
        public static System.Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            // An unknown property name returns null, which callers treat as having no validator.
            validationFunctions.TryGetValue(propertyName, out var function);
            return function;
        }
    }
}
