/*
 * Holds the user password check in a table keyed by property name, with "Password" as its only
 * key. The check resolves the user management service through DomainServiceLocator.Default and
 * reads the password policy from its settings. It then tests the value with
 * ValidationHelper.IsValidPassword and returns exactly one ErrorIdentifier, whose level tells the
 * caller whether the password failed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Models.UserManagement;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.UserManagement
{
    /// <summary>
    /// UserValidator
    /// </summary>
    public class UserValidator
    {
        /// <summary>
        /// ValidationFunctions
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> _validationFunctions;

        /// <summary>
        /// Initializes static members of the <see cref="UserValidator"/> class.
        /// </summary>
        static UserValidator()
        {
            SetValidatorFunctions();
        }

        /// <summary>
        /// Sets the validator functions.
        /// </summary>
        private static void SetValidatorFunctions()
        {
            _validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();

            _validationFunctions.Add("Password", ValidatePassword);
        }

        /// <summary>
        /// Get ErrorIdentifier
        /// </summary>
        /// <param name="isShowError">Is Show Error</param>
        /// <param name="key">Key</param>
        /// <param name="value">value</param>
        /// <returns>result ErrorIdentifier</returns>
        private static ErrorIdentifier GetErrorIdentifier(bool isShowError, string key, string value)
        {
            // Builds the entry for both outcomes. A failure gets ErrorLevels.Error with the given
            // value, and a pass gets ErrorLevels.None with an empty string. Callers must therefore
            // inspect the level rather than count entries.
            return new ErrorIdentifier(isShowError ? ErrorLevels.Error : ErrorLevels.None, key, isShowError ? value : string.Empty);
        }

        /// <summary>
        /// Validates the password.
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="parameter">Parameter</param>
        /// <returns>Result</returns>
        private static IEnumerable<ErrorIdentifier> ValidatePassword(object value, IReadOnlyDictionary<string, object> parameter)
        {
            parameter.TryGetValue("UserManagement", out object user);
            List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
            // The service is taken from the locator, not from the parameter dictionary.
            IUserManagementService service = DomainServiceLocator.Default.Resolve<IUserManagementService>();
            // Container values are unwrapped to their Data, and a null value becomes an empty
            // string.
            string password = value is IValueContainer container ? Convert.ToString(container.Data, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
            bool isError = false;
            string userName;

            // Both settings are unboxed directly to bool, so each must be stored as a boolean.
            // With PasswordManagement off, complexity rules are never requested, whatever
            // PasswordComplexity holds.
            if ((bool)service.Settings.Properties["PasswordManagement"])
            {
                bool passwordComplexity = (bool)service.Settings.Properties["PasswordComplexity"];
                isError = !ValidationHelper.IsValidPassword(password, passwordComplexity);
            }
            else
            {
                isError = !ValidationHelper.IsValidPassword(password, false);
            }

            // userName is null when the "UserManagement" entry is missing or is not an IUser. It
            // is passed into the entry only when the password failed.
            userName = (user as IUser)?.Name;
            errors.Add(GetErrorIdentifier(isError, "ERROR_MESSAGE_PASSWORD_COMPLEXITY", userName));

            return errors;
        }

        /// <summary>
        /// Gets the validation function.
        /// </summary>
        /// <param name="propertyName">PropertyName</param>
        /// <returns>Result</returns>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            // Any name other than "Password" returns null.
            _validationFunctions.TryGetValue(propertyName, out Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction);
            return validationFunction;
        }

        /// <summary>
        /// GetAllValidationFunctions
        /// </summary>
        /// <returns>Value</returns>
        internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            // Returns the live table, not a copy.
            return _validationFunctions;
        }
    }
}
