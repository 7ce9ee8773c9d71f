using System;
using System.Collections.Generic;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
#pragma warning disable SA1005 // SingleLineCommentsMustBeginWithSingleSpace
    /* 
     *  Guide to add new validation rule:
     *  Please follow the steps below to add new validation rule for a graphic object's property
     *  
     *  Step1:
     *  Name of validation rules should be same as graphic object's property names.
     *  Ex. Please follow the below rules for defining new validation function
     *      Validation Function:            ValidationRules.Add(PropertyName, FunctionDefination);
     *      Validation function definition: private function ValidatePropertyName(object <property name>, IReadOnlyDictionary<string, object> parameters);
     *      Ex. ValidationRules.Add("ColorTable", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(ValidateColorTable));
     *          private function ValidateColorTable(dynamic ColorTable, IReadOnlyDictionary<string, object> parameters);
     *          function's output will be sent to respective validator methods.
     * 
     *  Step2:
     *      validate the property based on requirement and return list of Error identifier
     */
#pragma warning restore SA1005 // SingleLineCommentsMustBeginWithSingleSpace
    /// <summary>
    /// This class performs validations on property values of its respective graphic object
    /// </summary>
    public class GraphicObjectValidator
    {
        /// <summary>
        /// mapping of validation functions based on property names
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        /// <summary>
        /// Initializes static members of the <see cref="GraphicObjectValidator"/> class.
        /// </summary>
        static GraphicObjectValidator()
        {
            // The rule table is filled once, per AppDomain, before the class is first used.
            SetValidationFunctions();
        }

        /// <summary>
        /// Set validation rules for graphic object properties
        /// </summary>
        private static void SetValidationFunctions()
        {
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();

            // Please add new Graphic object validations here
            // You can refer of existing validation functions on other graphic objects
            validationFunctions.Add("Transparency", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(ValidateTransparency));
        }

        /// <summary>
        /// Validate Transparency property value
        /// </summary>
        /// <param name="transparencyValue">value of Transparency property</param>
        /// <param name="parameters">dictionary of parameters that might be required for this validation</param>
        /// <returns>If any validation fails, error identifier returned</returns>
        private static IEnumerable<ErrorIdentifier> ValidateTransparency(object transparencyValue, IReadOnlyDictionary<string, object> parameters)
        {
            var validationResults = new List<ErrorIdentifier>();
            var transparency = 0d;
            // Null or empty input passes as a valid 0; any other value that cannot be parsed
            // as a number is reported as out of range.
            var transparencyText = Convert.ToString(transparencyValue, System.Globalization.CultureInfo.InvariantCulture);
            var parsed = string.IsNullOrWhiteSpace(transparencyText) || double.TryParse(transparencyText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out transparency);
            // The valid range is 0 to 100 inclusive. For example, 100 passes and 101 fails.
            if (!parsed || double.IsNaN(transparency) || transparency < 0 || transparency > 100)
            {
                // The "0, 100" arguments appear to fill the bounds in the range message.
                validationResults.Add(new ErrorIdentifier(ErrorLevels.Error, "WARNING_MESSAGE_RANGE", "Transparency", 0, 100));
            }
            else
            {
                // On success, a result with level None is returned rather than an empty list, so
                // callers always receive exactly one entry.
                validationResults.Add(new ErrorIdentifier(ErrorLevels.None, "WARNING_MESSAGE_RANGE", "Transparency", 0, 100));
            }

            return validationResults;
        }

        /// <summary>
        /// Get validation function mapped to property name
        /// </summary>
        /// <param name="propertyName">name of property for which validaton function to be found</param>
        /// <returns>validation function used to validate value of property with given name</returns>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction = null;
            // An unknown property name gives null, so callers must check the result before
            // invoking it.
            validationFunctions.TryGetValue(propertyName, out validationFunction);
            return validationFunction;
        }

        /// <summary>
        /// Return validation chain
        /// </summary>
        /// <returns>dictionary of validation functions per property name</returns>
        internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            // The live dictionary is returned, so a caller could change the rules for everyone.
            return validationFunctions;
        }
    }
}
