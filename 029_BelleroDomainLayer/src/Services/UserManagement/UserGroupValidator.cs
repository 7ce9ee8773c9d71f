/*
 * Maps user-group property names to static checks that turn a proposed value and a parameter
 * dictionary into a list of ErrorIdentifier entries. The static constructor fills the table once.
 * Callers then fetch one check by property name or take the whole table. Each check reads what it
 * needs from the parameters: a user management service under "Service", or a group under
 * "UserManagement". Counts are compared with the service's maxima, and levels with a fixed range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Models.UserManagement;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.UserManagement
{
    /// <summary>
    /// UserGroupValidator
    /// </summary>
    public class UserGroupValidator
    {
        /// <summary>
        /// ValidationFunctions
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> _validationFunctions;

        /// <summary>
        /// Initializes static members of the <see cref="UserGroupValidator"/> class.
        /// </summary>
        static UserGroupValidator()
        {
            // Runs once, before any static member is first used, so the table is filled before
            // GetValidationFunction reads it.
            SetValidatorFunctions();
        }

        /// <summary>
        /// Sets the validator functions.
        /// </summary>
        private static void SetValidatorFunctions()
        {
            _validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();

            // Add throws on a repeated key, so each property name can be registered only once.
            _validationFunctions.Add("Level", ValidateLevel);
            _validationFunctions.Add("UserCount", ValidateUserCount);
            _validationFunctions.Add("UserGroupCount", ValidateUserGroupCount);
        }

        /// <summary>
        /// Validates user count
        /// </summary>
        /// <param name="count">Count</param>
        /// <param name="parameters">Parameters</param>
        /// <returns>Errors</returns>
        private static IEnumerable<ErrorIdentifier> ValidateUserCount(object count, IReadOnlyDictionary<string, object> parameters)
        {
            List<ErrorIdentifier> errorsList = new List<ErrorIdentifier>();
            parameters.TryGetValue("Service", out IUserManagementService service);
            // A count that does not parse as an integer leaves userCount at 0, which is then
            // compared like any other value.
            int.TryParse(Convert.ToString(count, CultureInfo.InvariantCulture), out int userCount);
            // Without a service there is no maximum to compare against, and the list comes back
            // empty.
            if (service != null)
            {
                int maxUserCount = service.GetMaxUserCount();
                // Only a count strictly above the maximum fails. With a maximum of 10, a count of
                // 10 passes, while "12" adds ERROR_MAX_USERCOUNT carrying 10 as its argument.
                if (maxUserCount < userCount)
                {
                    errorsList.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MAX_USERCOUNT", maxUserCount));
                }
            }

            return errorsList;
        }

        /// <summary>
        /// ValidateUserGroupCount
        /// </summary>
        /// <param name="count">Count</param>
        /// <param name="parameters">Parameters</param>
        /// <returns>Errors</returns>
        private static IEnumerable<ErrorIdentifier> ValidateUserGroupCount(object count, IReadOnlyDictionary<string, object> parameters)
        {
            List<ErrorIdentifier> errorsList = new List<ErrorIdentifier>();
            parameters.TryGetValue("Service", out IUserManagementService service);
            int.TryParse(Convert.ToString(count, CultureInfo.InvariantCulture), out int groupCount);
            if (service != null)
            {
                int maxGroupCount = service.GetMaxUserGroupCount();
                // Same rule as the user count check, but against GetMaxUserGroupCount. An
                // unparsable count is taken as 0.
                if (maxGroupCount < groupCount)
                {
                    errorsList.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MAX_USERGROUPCOUNT", maxGroupCount));
                }
            }

            return errorsList;
        }

        /// <summary>
        /// Gets the property object value.
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns>Value</returns>
        public static string GetPropertyObjectValue(object value)
        {
            // Unwraps a value container so checks see its Data rather than the wrapper. A null
            // value yields an empty string from Convert.ToString.
            if (value is IValueContainer container)
            {
                return Convert.ToString(container.Data, CultureInfo.InvariantCulture);
            }
            else
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// ValidateLevel
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="parameter">Parameter</param>
        /// <returns>Errors</returns>
        private static IEnumerable<ErrorIdentifier> ValidateLevel(object value, IReadOnlyDictionary<string, object> parameter)
        {
            List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
            IUserGroup group;
            string levelValue = GetPropertyObjectValue(value);
            parameter.TryGetValue("UserManagement", out group);

            // Level is checked only when the parameters supply a group under "UserManagement".
            // Otherwise no error is raised, whatever the value.
            if (group != null)
            {
                if (int.TryParse(levelValue, out int level))
                {
                    // Bounds are inclusive: 0 and 65535 pass, while -1 or 70000 add a range error
                    // naming Level with the limits 0 and 65535.
                    if (level > 65535 || level < 0)
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", "Level", 0, 65535));
                    }
                }
                else
                {
                    // Text that is not an integer gets a format error instead of a range error.
                    // This includes "abc" and the empty string produced from a null value.
                    errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_INVALID_FORMAT"));
                }
            }

            // The list goes through ValidationHelper.ClearRangeAndInvalidFormatError, so the
            // caller receives that helper's result rather than the raw list built above.
            return ValidationHelper.ClearRangeAndInvalidFormatError(ref errors);
        }

        /// <summary>
        /// Gets the validation function.
        /// </summary>
        /// <param name="propertyName">PropertyName</param>
        /// <returns>Result</returns>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            // A name with no registered check returns null, so callers must treat null as "no
            // check". A null name throws ArgumentNullException from the dictionary.
            _validationFunctions.TryGetValue(propertyName, out Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction);
            return validationFunction;
        }

        /// <summary>
        /// GetAllValidationFunctions
        /// </summary>
        /// <returns>Value</returns>
        internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            return _validationFunctions;
        }
    }
}
