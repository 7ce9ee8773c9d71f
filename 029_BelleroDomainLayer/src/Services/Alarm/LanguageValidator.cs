namespace Bellero.DomainLayer.Services.Alarm
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Validations;

    /// <summary>
    /// Validator funtions for Language Entity.
    /// </summary>
    public class LanguageValidator
    {
        /// <summary>
        /// Validation functions
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        /// <summary>
        /// Initializes static members of the <see cref="LanguageValidator"/> class.
        /// </summary>
        static LanguageValidator()
        {
            SetValidatorFunctions();
        }

        /// <summary>
        /// Sets the validator functions.
        /// </summary>
        private static void SetValidatorFunctions()
        {
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
            validationFunctions.Add("Text", ValidateLangageText);
        }

        /// <summary>
        /// Validates Text in Language Entity.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="param">The parameter dictionary.</param>
        /// <returns>The list of error messages</returns>
        private static IEnumerable<ErrorIdentifier> ValidateLangageText(object value, IReadOnlyDictionary<string, object> param)
        {
            List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
            // Null converts to an empty string here, so null and empty text both take the empty
            // branch below.
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);

            if (!string.IsNullOrEmpty(text))
            {
                // The limit counts UTF-8 bytes, not characters: 200 characters of three bytes each
                // give 600 bytes and fail, though 200 is under 512.
                if (Encoding.UTF8.GetByteCount(text) > 512)
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Info, "ERROR_STRINGLENGTHOVER"));
                }
            }
            else
            {
                // Empty text is reported under the invalid characters key; no other check adds
                // this key.
                errors.Add(new ErrorIdentifier(ErrorLevels.Info, "ERROR_INVALIDCHARACTERS"));
            }

            // This must run after both checks, as it decides which keys to add from the keys
            // already in the list.
            UpdateErrorsForValidateTextLanguage(errors);

            return errors;
        }

        /// <summary>
        /// Updates the errors for validate text language.
        /// </summary>
        /// <param name="errors">The errors.</param>
        private static void UpdateErrorsForValidateTextLanguage(List<ErrorIdentifier> errors)
        {
            // The other key is added at Error level with an empty third argument, so a failing
            // text returns both keys: the one that failed at Info level and the other at Error
            // level.
            if (errors.Any(err => err.ErrorMessageKey == "ERROR_STRINGLENGTHOVER"))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALIDCHARACTERS", string.Empty));
            }
            else if (errors.Any(err => err.ErrorMessageKey == "ERROR_INVALIDCHARACTERS"))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_STRINGLENGTHOVER", string.Empty));
            }

            if (!errors.Any())
            {
                // Valid text still returns both keys at Error level with an empty third argument,
                // never an empty list, so callers cannot treat an empty result as success.
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_STRINGLENGTHOVER", string.Empty));
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALIDCHARACTERS", string.Empty));
            }
        }

        /// <summary>
        /// Gets the validation function.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Validation function.</returns>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> propertyValidationFunction;
            // An unknown property name leaves the out value null, so callers get null rather than
            // an exception.
            validationFunctions.TryGetValue(propertyName, out propertyValidationFunction);
            return propertyValidationFunction;
        }

        /// <summary>
        /// Gets all validation functions.
        /// </summary>
        /// <returns> All Validators mapping property names</returns>
        internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            // This returns the live dictionary, so a caller holding it can change the shared
            // lookup.
            return validationFunctions;
        }
    }
}
