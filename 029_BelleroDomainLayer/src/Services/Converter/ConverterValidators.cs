/*
 * Holds a static table of validators for converter settings, each keyed by the property name it
 * checks, such as "DecimalPlaces", "FromMax" or "ToData.Range". Each validator takes the value
 * being checked and a parameter dictionary, which may carry "Converter" or "Properties", and
 * returns error identifiers. Callers fetch one validator by name, or a subset chosen for a
 * converter kind (expression, range, scale or unit). The two data-range validators share one
 * switch that picks a date-time or language-text check from the stored "ToType" or "FromType"
 * number.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Services.Converter;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Bellero.DomainLayer.Services.Converter
{
    public class ConverterValidators
    {
        /// <summary>
        /// Built once and shared by every lookup below; keys are property names and values take the
        /// property value plus the parameter dictionary.
        /// </summary>
        private static IDictionary<string, Func<dynamic, IReadOnlyDictionary<string, dynamic>, IEnumerable<ErrorIdentifier>>> validationFunctions;
        static ConverterValidators()
        {
            // Fills the table once, before any static member is used, so no getter can see it
            // empty.
            SetValidationFunctions();
        }
        private static void SetValidationFunctions()
        {
            // ターゲットプロパティと 二重参照を許可するプロパティ
            validationFunctions = new Dictionary<string, Func<dynamic, IReadOnlyDictionary<string, dynamic>, IEnumerable<ErrorIdentifier>>>();
            // Max and Min are registered in pairs, each pointing at its partner, so a Max equal to
            // its Min is flagged whichever one is edited.
            validationFunctions.Add("DecimalPlaces", ValidateDecimalLength);// コンバータ

            validationFunctions.Add("FromMax", (object v, IReadOnlyDictionary<string, dynamic> p) => { return ValidateEquivalent(v, p, "FromMax", "FromMin"); });
            validationFunctions.Add("FromMin", (object v, IReadOnlyDictionary<string, dynamic> p) => { return ValidateEquivalent(v, p, "FromMin", "FromMax"); });
            validationFunctions.Add("ToMax", (object v, IReadOnlyDictionary<string, dynamic> p) => { return ValidateEquivalent(v, p, "ToMax", "ToMin"); });
            validationFunctions.Add("ToMin", (object v, IReadOnlyDictionary<string, dynamic> p) => { return ValidateEquivalent(v, p, "ToMin", "ToMax"); });
            validationFunctions.Add("Range", ValidateRange);// レンジ
            validationFunctions.Add("ToData.Range", ValidateToData);// レンジ
            validationFunctions.Add("FromData.Range", ValidateFromData);// レンジ
        }
        private static IEnumerable<ErrorIdentifier> ValidateDecimalLength(object value, IReadOnlyDictionary<string, dynamic> parameter)
        {
            var result = new List<ErrorIdentifier>();
            if (value != null)
            {
                // A wrapped value is unwrapped through Data before the cast to int.
                int length = value is IValueContainer ? (int)(value as IValueContainer).Data : (int)value;
                // コンバータプロパティ
                if (parameter.TryGetValue("Converter", out IConverterData converter))
                {
                    // The 0–19 check runs only when the parameters carry a "Converter" entry; for
                    // example, 20 with a converter gives a range error with bounds 0 and 19, while
                    // 20 without one gives no error.
                    if (length < 0 || 19 < length)
                    {
                        string propertyName = "DecimalPlaces";
                        //ERROR-MESSAGE-009
                        result.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 0, 19));
                    }
                }
            }
            else
            {
                //ERROR-MESSAGE-018
                result.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_INVALID_FORMAT"));
            }
            // A null value never reaches the range check; it yields only the invalid-format error.
            return ValidationHelper.ClearRangeAndInvalidFormatError(ref result);
        }

        /// <summary>
        /// Always returns two identifiers, format first and equivalence second; a check that passes
        /// keeps level None instead of being left out.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateEquivalent(object value, IReadOnlyDictionary<string, dynamic> parameter, string targetName, string comparisonName)
        {
            ErrorLevels formatCheckLevel = ErrorLevels.None;
            ErrorLevels equivalentCheckLevel = ErrorLevels.None;
            int intValue;
            // The value is parsed from its string form, so "1.5" or null fails and sets the format
            // error, and the comparison is skipped.
            bool isInteger = int.TryParse(value?.ToString(), out intValue);
            //check dataFormat
            if (isInteger == true)
            {
                if (parameter.TryGetValue("Properties", out object properties))
                {
                    // The partner is read from the "Properties" collection under comparisonName;
                    // for example, FromMax 100 against FromMin "100" parses equal and raises the
                    // equivalence error, while a partner that does not parse gives no error.
                    if (int.TryParse(((IPropertyCollection)properties)[comparisonName]?.ToString(), out int comparisonValue) && intValue.Equals(comparisonValue))
                    {
                        equivalentCheckLevel = ErrorLevels.Error;
                    }
                }
            }
            else
            {
                formatCheckLevel = ErrorLevels.Error;
            }
            //ERROR-MESSAGE-019
            return new ErrorIdentifier[]{
                new ErrorIdentifier(formatCheckLevel, "ERROR_MESSAGE_INVALID_FORMAT"),
                //ERROR-MESSAGE-012
                new ErrorIdentifier(equivalentCheckLevel,"ERROR_MESSAGE_EQUIVALENT", targetName, comparisonName)
            };
        }

        /// <summary>
        /// FromData is checked against "FromType" with the same switch that ToData uses with
        /// "ToType".
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateFromData(object value, IReadOnlyDictionary<string, dynamic> parameter)
        {
            var result = new List<ErrorIdentifier>();
            // The "Properties" key must be present, since the indexer throws when it is absent; a
            // missing "FromType" skips the check.
            var properties = parameter["Properties"] as IPropertyCollection;
            object fromType = properties?["FromType"];
            if (fromType != null)
            {
                if (!ValidateToDataValue((int)fromType, value))
                {
                    //ERROR-MESSAGE-020
                    result.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_INVALID_FORMAT"));
                }
            }
            return ValidationHelper.ClearRangeAndInvalidFormatError(ref result);
        }

        /// <summary>
        /// Checks only how many range entries there are; a null value or one that is not an
        /// IListProperty adds no error.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateRange(object value, IReadOnlyDictionary<string, dynamic> parameter)
        {
            var result = new List<ErrorIdentifier>();
            // The upper limit comes from the converter service resolved on each call, so it can
            // change without touching this table.
            var converterService = DomainServiceLocator.Default.Resolve<IConverterService>();
            if (value != null)
            {
                if (value is IListProperty ranges)
                {
                    int count = ranges.Count;
                    int max = converterService.GetMaxConverters();
                    // Valid counts run from 1 to max; for example, with max 10, both 0 and 11 give
                    // a range error with bounds 1 and 10.
                    if (1 > count || max < count)
                    {
                        string propertyName = "Range";
                        //ERROR-MESSAGE-008
                        result.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, 1, max));
                    }
                }
            }
            return ValidationHelper.ClearRangeAndInvalidFormatError(ref result);
        }

        private static bool ValidateRangeDateTime(object prop)
        {
            // A wrapped value is checked through the string of its Data, and any other value is
            // converted with the invariant culture.
            string sprop = !(prop is IValueContainer) ? Convert.ToString(prop, CultureInfo.InvariantCulture) : (prop as IValueContainer)?.Data?.ToString();
            if (sprop == null)
            {
                return false;
            }
            // Parsing uses the invariant culture, so the result does not depend on the machine's
            // regional settings.
            if (!DateTime.TryParse(sprop, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result))
            {
                return false;
            }
            return true;
        }

        private static bool ValidateRangeLanguageText(object prop)
        {
            // Only a language table binding counts as language text; a plain string fails.
            if (!(prop is Bellero.DomainLayer.Models.Binding.LanguageTable.LanguageTableBinding))
            {
                // not langtext is NG
                return false;
            }
            return true;
        }

        private static IEnumerable<ErrorIdentifier> ValidateToData(object value, IReadOnlyDictionary<string, dynamic> parameter)
        {
            var result = new List<ErrorIdentifier>();
            // Same rules as ValidateFromData, but keyed on "ToType".
            var properties = parameter["Properties"] as IPropertyCollection;
            object toType = properties?["ToType"];
            if (toType != null)
            {
                if (!ValidateToDataValue((int)toType, value))
                {
                    //ERROR-MESSAGE-020
                    result.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_INVALID_FORMAT"));
                }
            }
            return ValidationHelper.ClearRangeAndInvalidFormatError(ref result);
        }
        private static bool ValidateToDataValue(int toType, object prop)
        {
            bool result = true;
            // Type numbers other than Date_Time and LanguageText accept any value.
            switch ((RangeToFields)toType)
            {
                case RangeToFields.Date_Time:
                    result = ValidateRangeDateTime(prop);
                    break;
                case RangeToFields.LanguageText:
                    result = ValidateRangeLanguageText(prop);
                    break;
                default:
                    break;
            }
            return result;
        }
        public static Func<dynamic, IReadOnlyDictionary<string, dynamic>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            // Returns null for a name with no validator, so callers must check before invoking.
            validationFunctions.TryGetValue(propertyName, out Func<dynamic, IReadOnlyDictionary<string, dynamic>, IEnumerable<ErrorIdentifier>> result);
            return result;
        }

        internal static IDictionary<string, Func<dynamic, IReadOnlyDictionary<string, dynamic>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            // Hands out the shared dictionary itself, so changes made through it reach every later
            // lookup.
            return validationFunctions;
        }

        internal static IDictionary<string, Func<dynamic, IReadOnlyDictionary<string, dynamic>, IEnumerable<ErrorIdentifier>>> GetExpressionConverterValidationFunctions()
        {
            // Each subset getter builds a new dictionary on every call, leaving the shared table
            // untouched.
            return validationFunctions.Where(item => item.Key == "DecimalPlaces")
                                 .ToDictionary(item => item.Key, item => item.Value);
        }

        internal static IDictionary<string, Func<dynamic, IReadOnlyDictionary<string, dynamic>, IEnumerable<ErrorIdentifier>>> GetRangeConverterValidationFunctions()
        {
            return validationFunctions.Where(item => item.Key == "ToData.Range" || item.Key == "Range" || item.Key == "FromData.Range")
                                 .ToDictionary(item => item.Key, item => item.Value);
        }

        internal static IDictionary<string, Func<dynamic, IReadOnlyDictionary<string, dynamic>, IEnumerable<ErrorIdentifier>>> GetScaleConverterValidationFunctions()
        {
            // Scale converters get both Max/Min pairs and DecimalPlaces.
            return validationFunctions.Where(item => item.Key == "FromMax" || item.Key == "ToMax" || item.Key == "ToMin" ||
                                                     item.Key == "FromMin" || item.Key == "DecimalPlaces")
                                 .ToDictionary(item => item.Key, item => item.Value);
        }

        internal static IDictionary<string, Func<dynamic, IReadOnlyDictionary<string, dynamic>, IEnumerable<ErrorIdentifier>>> GetUnitConverterValidationFunctions()
        {
            // Unit converters, like expression converters, check only DecimalPlaces.
            return validationFunctions.Where(item => item.Key == "DecimalPlaces")
                                 .ToDictionary(item => item.Key, item => item.Value);
        }
    }
}
