/*
 * Holds named validation functions in a static table that the static constructor fills once.
 * Callers fetch a function by property name and run it on a value and a parameter dictionary,
 * getting error identifiers back.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Converter;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Services.Converter
{
    public class ConverterServiceValidator
    {
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        static ConverterServiceValidator()
        {
            SetValidationFunctions();
        }

        private static void SetValidationFunctions()
        {
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
            validationFunctions.Add("ConverterCount", ValidateConverterCount);
        }

        /// <summary>
        /// The count is converted to text and parsed as an integer, so a value that is not a number
        /// counts as 0. Without a "Service" entry no error is produced. Otherwise a count above the
        /// service's maximum, for example 11 against 10, yields one error that carries the maximum,
        /// while a count of 10 passes.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateConverterCount(object count, IReadOnlyDictionary<string, object> parameters)
        {
            var errors = new List<ErrorIdentifier>();

            parameters.TryGetValue("Service", out IConverterService service);
            int.TryParse(Convert.ToString(count, CultureInfo.InvariantCulture), out int convertersCount);
            if (service != null)
            {
                int maxConvertersCount = service.GetMaxConverters();
                if (maxConvertersCount < convertersCount)
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_VALIDATE_MAXCOUNT_CONVERTERS", true, maxConvertersCount));
                }
            }

            return errors;
        }

        /// <summary>
        /// Returns null for any property name without an entry, since "ConverterCount" is the only
        /// one registered.
        /// </summary>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            validationFunctions.TryGetValue(propertyName, out Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> returnValue);
            return returnValue;
        }
    }
}
