using System;
using System.Collections.Generic;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// This class performs validations which has dependency on screen service.
    /// </summary>
    public class ScreenServiceValidator
    {
        /// <summary>
        /// mapping of validation functions based on property names
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        /// <summary>
        /// Initializes static members of the <see cref="ScreenServiceValidator"/> class.
        /// </summary>
        static ScreenServiceValidator()
        {
            SetValidationFunctions();
        }

        /// <summary>
        /// Set validation rules for graphic object properties
        /// </summary>
        private static void SetValidationFunctions()
        {
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();

            // Please add new Screen service validations here
            // You can refer of existing validation functions on other graphic objects
            validationFunctions.Add("ScreenCount", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(ValidateTotalScreenCount));
            validationFunctions.Add("ContentCount", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(ValidateTotalContentsCount));
        }

        /// <summary>
        /// Validate Total Screen count
        /// </summary>
        /// <param name="screenCount">Screen count to validate</param>
        /// <param name="parameters">Screen Service instance</param>
        /// <returns>If any validation fails, error identifier returned</returns>
        private static IEnumerable<ErrorIdentifier> ValidateTotalScreenCount(object screenCount, IReadOnlyDictionary<string, object> parameters)
        {
            var validationResults = new List<ErrorIdentifier>();
            // The service is read from the "Service" key. When it is missing, the check is skipped
            // and the result is empty.
            parameters.TryGetValue("Service", out IScreenService screenService);
            var parsedCount = 0;
            // Unparsable counts become 0, which never exceeds a maximum that is not negative.
            int.TryParse(Convert.ToString(screenCount, System.Globalization.CultureInfo.InvariantCulture), out parsedCount);
            // Only counts strictly above the maximum fail. For example, with a maximum of 10, a
            // count of 10 passes and 11 fails.
            if (screenService != null && parsedCount > screenService.GetMaximumScreens())
            {
                // The maximum is passed along, apparently for the error text. The service is
                // queried again here, once more than needed.
                validationResults.Add(new ErrorIdentifier(ErrorLevels.Error, "ERRORS_MAX_SCREENS", screenService.GetMaximumScreens()));
            }

            return validationResults;
        }

        /// <summary>
        /// Validate Maximum Contents count
        /// </summary>
        /// <param name="contentsCount">Content count to validate</param>
        /// <param name="parameters">Screen Service instance</param>
        /// <returns>If any validation fails, error identifier returned</returns>
        private static IEnumerable<ErrorIdentifier> ValidateTotalContentsCount(object contentsCount, IReadOnlyDictionary<string, object> parameters)
        {
            var validationResults = new List<ErrorIdentifier>();
            parameters.TryGetValue("Service", out IScreenService screenService);
            var parsedCount = 0;
            int.TryParse(Convert.ToString(contentsCount, System.Globalization.CultureInfo.InvariantCulture), out parsedCount);
            // The rule is the same as for screens: fail only when the count is strictly greater
            // than GetMaxContents.
            if (screenService != null && parsedCount > screenService.GetMaxContents())
            {
                validationResults.Add(new ErrorIdentifier(ErrorLevels.Error, "ERRORS_MAX_CONTENTS", screenService.GetMaxContents()));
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
            // Returns null for a property name that has no rule.
            validationFunctions.TryGetValue(propertyName, out Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction);
            return validationFunction;
        }
    }
}
