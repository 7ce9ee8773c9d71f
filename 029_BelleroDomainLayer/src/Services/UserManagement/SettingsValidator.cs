/*
 * Validates the security settings edited in user management. A static table maps each
 * "SecuritySettings."-prefixed property name to a function that takes the edited value and a
 * parameter dictionary and returns error identifiers. Each function reads the "UserManagement"
 * settings from that dictionary and checks the value only while the relevant enable flags are
 * true. It then parses the value as an integer and tests it against an inclusive range. The static
 * constructor fills the table before any lookup, and callers fetch a function with
 * GetValidationFunction and invoke it themselves.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Models.UserManagement;

namespace Bellero.DomainLayer.Services.UserManagement
{
    /// <summary>
    /// Validate security settings.
    /// </summary>
    /// <remarks>
    /// These validate functions are different with properties ownership. 
    /// UserManagement: AutoLogoutTime, AutoLogoutNavigationID. 
    /// SecuritySettings: LockoutNumber, PasswordExpirationPeriod, UnlockLevel and UnlockTime.
    /// </remarks>
    public class SettingsValidator
    {
        #region Fields

        /// <summary>
        /// Keys are full names such as "SecuritySettings.AutoLogoutTime", so a bare name like
        /// "AutoLogoutTime" finds nothing.
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> _validationFunctions;

        #endregion

        #region interfaces

        /// <summary>
        /// Runs once before any static member is used, so GetValidationFunction and
        /// GetAllValidationFunctions always see the filled table.
        /// </summary>
        static SettingsValidator()
        {
            SetValidatorFunctions();
        }

        #endregion

        #region Methods

        private static void SetValidatorFunctions()
        {
            // Six entries, one per validated property; every key prefix comes from
            // GetFullPropertyName, so changing that method changes all keys at once.
            _validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>
            {
                { GetFullPropertyName("AutoLogoutTime"), ValidateAutoLogoutTime },
                { GetFullPropertyName("LockoutNumber"), ValidateLockoutNumber },
                { GetFullPropertyName("PasswordExpirationPeriod"), ValidatePasswordExpirationPeriod },
                { GetFullPropertyName("UnlockLevel"), ValidateUnlockLevel },
                { GetFullPropertyName("UnlockTime"), ValidateUnlockTime },
                { GetFullPropertyName("AutoLogoutNavigationID"), ValidateAutoLogoutNavigationId }
            };
        }

        /// <summary>
        /// Unwraps an IValueContainer to its Data before converting, so a wrapped 30 and a plain 30
        /// both give "30". The invariant culture keeps the text independent of the UI locale, and a
        /// null input gives an empty string, which later fails integer parsing.
        /// </summary>
        public static string GetPropertyObjectValue(object value)
        {
            var container = value as IValueContainer;
            return Convert.ToString(container != null ? container.Data : value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Enforces 1 to 19999 while user management is enabled. Unlike the other validators, it
        /// adds the NORMAL-level entries itself instead of calling ValidationHelper.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateAutoLogoutNavigationId(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var identifiers = new List<ErrorIdentifier>();
            string propertyValue = value is IValueContainer ? Convert.ToString((value as IValueContainer).Data, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
            ISettings settings;
            // The settings travel in the parameter dictionary under "UserManagement"; when they
            // are absent, the checks are skipped and any value passes.
            parameter.TryGetValue("UserManagement", out settings);
            var propertyCore = settings != null ? settings.Properties : null;
            if (propertyCore != null)
            {
                // Only a stored true turns checking on; false, null or a non-boolean value leaves
                // the property unvalidated.
                bool? enable = propertyCore["Enable"] as bool?;
                if (enable == true)
                {
                    int intValue;
                    // Text that is not an integer, including an empty string or a number too large
                    // for int such as "99999999999", is reported as an invalid format, not as out
                    // of range.
                    if (int.TryParse(propertyValue, out intValue))
                    {
                        // Both bounds are inclusive: 1 and 19999 pass, while 0 and 20000 add a
                        // range error carrying the property name and both limits for the message.
                        if (intValue > 19999 || intValue < 1)
                        {
                            identifiers.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_RANGE", "AutoLogoutNavigationID", 1, 19999));
                        }
                    }
                    else
                    {
                        identifiers.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_INVALID_FORMAT"));
                    }
                }
            }

            // With no error, NORMAL-level entries for both message keys are returned instead, so
            // the returned list is never empty.
            if (!identifiers.Any())
            {
                identifiers.Add(new ErrorIdentifier(ErrorLevels.NORMAL, "ERROR_MESSAGE_INVALID_FORMAT", string.Empty));
                identifiers.Add(new ErrorIdentifier(ErrorLevels.NORMAL, "ERROR_MESSAGE_RANGE", string.Empty));
            }
            return identifiers;
        }

        /// <summary>
        /// Accepts 1 to 60 under the same Enable-only gate as the navigation ID; with management
        /// disabled, any value passes.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateAutoLogoutTime(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var identifiers = new List<ErrorIdentifier>();
            var propertyValue = GetPropertyObjectValue(value);
            ISettings settings;
            parameter.TryGetValue("UserManagement", out settings);
            var propertyCore = settings != null ? settings.Properties : null;
            if (propertyCore != null)
            {
                bool? enable = propertyCore["Enable"] as bool?;
                if (enable == true)
                {
                    int intValue;
                    if (int.TryParse(propertyValue, out intValue))
                    {
                        // Example: "45" passes, "0" and "61" each add one range error, and "4.5"
                        // fails parsing and adds an invalid-format error instead.
                        if (intValue > 60 || intValue < 1)
                        {
                            identifiers.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_RANGE", "AutoLogoutTime", 1, 60));
                        }
                    }
                    else
                    {
                        identifiers.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_INVALID_FORMAT"));
                    }
                }
            }

            // The list is passed by ref to ValidationHelper.ClearRangeAndInvalidFormatError, and
            // that call's result is what callers receive.
            return ValidationHelper.ClearRangeAndInvalidFormatError(ref identifiers);
        }

        /// <summary>
        /// Accepts 1 to 10, checked only when both Enable and EnableLockout are true; turning
        /// lockout off skips the check even for non-numeric text.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateLockoutNumber(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var identifiers = new List<ErrorIdentifier>();
            var propertyValue = GetPropertyObjectValue(value);
            ISettings settings;
            parameter.TryGetValue("UserManagement", out settings);
            var propertyCore = settings != null ? settings.Properties : null;
            if (propertyCore != null)
            {
                bool? enable = propertyCore["Enable"] as bool?;
                bool? enableLockout = propertyCore["EnableLockout"] as bool?;
                if (enable == true && enableLockout == true)
                {
                    int intValue;
                    if (int.TryParse(propertyValue, out intValue))
                    {
                        if (intValue > 10 || intValue < 1)
                        {
                            identifiers.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_RANGE", "LockoutNumber", 1, 10));
                        }
                    }
                    else
                    {
                        identifiers.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_INVALID_FORMAT"));
                    }
                }
            }

            return ValidationHelper.ClearRangeAndInvalidFormatError(ref identifiers);
        }

        /// <summary>
        /// Accepts 1 to 365, gated by Enable together with EnablePasswordExpiration instead of the
        /// lockout flag.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidatePasswordExpirationPeriod(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var identifiers = new List<ErrorIdentifier>();
            var propertyValue = GetPropertyObjectValue(value);
            ISettings settings;
            parameter.TryGetValue("UserManagement", out settings);
            var propertyCore = settings != null ? settings.Properties : null;
            if (propertyCore != null)
            {
                bool? enable = propertyCore["Enable"] as bool?;
                bool? enablePasswordExpiration = propertyCore["EnablePasswordExpiration"] as bool?;
                if (enable == true && enablePasswordExpiration == true)
                {
                    int intValue;
                    if (int.TryParse(propertyValue, out intValue))
                    {
                        if (intValue > 365 || intValue < 1)
                        {
                            identifiers.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_RANGE", "PasswordExpirationPeriod", 1, 365));
                        }
                    }
                    else
                    {
                        identifiers.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_INVALID_FORMAT"));
                    }
                }
            }

            return ValidationHelper.ClearRangeAndInvalidFormatError(ref identifiers);
        }

        /// <summary>
        /// Accepts 2 to 65535 under the same Enable and EnableLockout gate as LockoutNumber.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateUnlockLevel(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var identifiers = new List<ErrorIdentifier>();
            var propertyValue = GetPropertyObjectValue(value);
            ISettings settings;
            parameter.TryGetValue("UserManagement", out settings);
            var propertyCore = settings != null ? settings.Properties : null;
            if (propertyCore != null)
            {
                bool? enable = propertyCore["Enable"] as bool?;
                bool? enableLockout = propertyCore["EnableLockout"] as bool?;
                if (enable == true && enableLockout == true)
                {
                    int intValue;
                    if (int.TryParse(propertyValue, out intValue))
                    {
                        // The lower bound is 2, so "1" is rejected here although every other
                        // setting accepts it; "65536" is also out of range.
                        if (intValue > 65535 || intValue < 2)
                        {
                            identifiers.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_RANGE", "UnlockLevel", 2, 65535));
                        }
                    }
                    else
                    {
                        identifiers.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_INVALID_FORMAT"));
                    }
                }
            }

            return ValidationHelper.ClearRangeAndInvalidFormatError(ref identifiers);
        }

        /// <summary>
        /// Accepts 1 to 60, the same limits as AutoLogoutTime, but gated by Enable and
        /// EnableLockout rather than Enable alone.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateUnlockTime(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var identifiers = new List<ErrorIdentifier>();
            var propertyValue = GetPropertyObjectValue(value);
            ISettings settings;
            parameter.TryGetValue("UserManagement", out settings);
            var settingsCore = settings != null ? settings.Properties : null;
            if (settingsCore != null)
            {
                bool? enable = settingsCore["Enable"] as bool?;
                bool? enableLockout = settingsCore["EnableLockout"] as bool?;
                if (enable == true && enableLockout == true)
                {
                    int intValue;
                    if (int.TryParse(propertyValue, out intValue))
                    {
                        if (intValue > 60 || intValue < 1)
                        {
                            identifiers.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_RANGE", "UnlockTime", 1, 60));
                        }
                    }
                    else
                    {
                        identifiers.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_INVALID_FORMAT"));
                    }
                }
            }

            return ValidationHelper.ClearRangeAndInvalidFormatError(ref identifiers);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Get validation function by property name.
        /// </summary>
        /// <param name="propertyName">The property name to get validation function.</param>
        /// <returns>The validation function.</returns>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction;
            // An unregistered name leaves the out value null, so callers get null rather than an
            // exception and must check it before invoking; a null name makes the dictionary throw
            // ArgumentNullException.
            _validationFunctions.TryGetValue(propertyName, out validationFunction);
            return validationFunction;
        }

        /// <summary>
        /// Only for uiFramework testrun.
        /// </summary>
        /// <returns>All validation functions in generate GetValidationFunction.</returns>
        internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            // Returns the table instance itself, not a copy, so changes made through it also
            // change what GetValidationFunction returns.
            return _validationFunctions;
        }

        /// <summary>
        /// user management scripts based on the mscripttag of ISettings property
        /// so, this piece of code must updated when ISettings miscriptag changes
        /// </summary>
        internal static string GetFullPropertyName(string propertyName)
        {
            // Joins "SecuritySettings" and the name with a dot, so "UnlockTime" becomes
            // "SecuritySettings.UnlockTime"; the culture argument has no effect because both
            // arguments are already strings.
            return new StringBuilder().AppendFormat(CultureInfo.CurrentCulture, "{0}.{1}", "SecuritySettings", propertyName).ToString();
        }
        #endregion
    }
}
