/*
 * Maps alarm group property names to validation functions that return ErrorIdentifier lists. The
 * static constructor fills the table once, and callers fetch a function by name with
 * GetValidationFunction, then pass it the value and a parameter dictionary. Label properties share
 * a byte-length and character check. Parameter is range-checked against ushort only when an alarm
 * group is supplied.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Alarm
{
    public class AlarmGroupValidator
    {
        /// <summary>
        /// Keyed by property name; a name missing from the table has no validator.
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>
            validationFunctions;

        static AlarmGroupValidator()
        {
            SetValidatorFunctions();
        }

        private static void SetValidatorFunctions()
        {
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>
            {
                {"ACKLabel", CheckLength},
                {"ActiveLabel", CheckLength},
                {"HiHiLabel", CheckLength},
                {"HiLabel", CheckLength},
                {"LoLabel", CheckLength},
                {"LoLoLabel", CheckLength},
                {"RTNLabel", CheckLength},
                {"Parameter",ValidateParameter },
            };
        }

        /// <summary>
        /// Each check adds an entry under its message key whether it passes or fails, at ERROR
        /// level on failure and INFO on success, so a non-empty value always yields exactly two
        /// entries.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> CheckLength(object value, IReadOnlyDictionary<string, object> parameters)
        {
            var errors = new List<ErrorIdentifier>();
            // Used with IndexOfAny, so each character here counts on its own; the string is not a
            // pattern.
            var invalidCharacters = "[\\:*?<>|!@#%^().]+&]\"";
            var strValue = value is IValueContainer
                ? Convert.ToString((value as IValueContainer).Data, CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);

            if (!String.IsNullOrEmpty(strValue))
            {
                // The limit counts UTF-8 bytes, not characters: 300 characters that each take two
                // bytes make 600 bytes and fail, though 300 is under 512.
                if (System.Text.Encoding.UTF8.GetByteCount(strValue) > 512)
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_STRINGLENGTHOVER"));
                }
                else
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.INFO, "ERROR_STRINGLENGTHOVER"));
                }

                if (strValue.IndexOfAny(invalidCharacters.ToCharArray()) >= 0)
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_INVALIDCHARACTERS"));
                }
                else
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.INFO, "ERROR_INVALIDCHARACTERS"));
                }
            }

            // A null or empty value skips both checks and gets these two INFO entries instead,
            // with an empty string as extra argument.
            if (!errors.Any())
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.INFO, "ERROR_INVALIDCHARACTERS", String.Empty));
                errors.Add(new ErrorIdentifier(ErrorLevels.INFO, "ERROR_STRINGLENGTHOVER", String.Empty));
            }

            return errors;
        }
        private static IEnumerable<ErrorIdentifier> ValidateParameter(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var errors = new List<ErrorIdentifier>();
            var strValue = value is IValueContainer
                ? Convert.ToString((value as IValueContainer).Data, CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);

            // Without an AlarmGroup entry in the parameters no check runs and the list stays
            // empty.
            parameter.TryGetValue("AlarmGroup", out IAlarmGroup group);
            if (group != null)
            {
                // Text is parsed as ulong before comparing with 65535: "70000" parses and gets the
                // range error, while "-1" or "abc" fail to parse and take the
                // AlarmValidator.GetError branch.
                if (UInt64.TryParse(strValue, out var valueUI64))
                {
                    if (valueUI64 > ushort.MaxValue || valueUI64 < ushort.MinValue)
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MESSAGE_RANGE", "Parameter", (ulong)ushort.MinValue, (ulong)ushort.MaxValue));
                    }
                }
                else
                {
                    errors.Add(AlarmValidator.GetError(strValue, ErrorLevels.ERROR, "ERROR_MESSAGE_RANGE", "Parameter", (ulong)ushort.MinValue, (ulong)ushort.MaxValue));
                }
            }
            return ValidationHelper.ClearRangeAndInvalidFormatError(ref errors);
        }

        /// <summary>
        /// Returns null for a property name with no registered validator.
        /// </summary>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>
            GetValidationFunction(string propertyName)
        {
            validationFunctions.TryGetValue(propertyName, out Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction);

            return validationFunction;
        }

        /// <summary>
        /// Hands out the static table itself, so changes made through it affect every later lookup.
        /// </summary>
        internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            return validationFunctions;
        }
    }
}
