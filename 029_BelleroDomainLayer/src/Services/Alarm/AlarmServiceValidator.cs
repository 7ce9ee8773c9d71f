/*
 * Holds validators for the alarm service's AlarmCount and AlarmGroupCount settings, registered by
 * name in a static table that the static constructor fills. GetValidationFunction looks one up.
 * Each validator reads the IAlarmService from the "Service" parameter and compares the requested
 * count with that service's maximum.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Alarm;

namespace Bellero.DomainLayer.Services.Alarm
{
    public class AlarmServiceValidator
    {
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>
            _validationFunctions;

        static AlarmServiceValidator()
        {
            SetValidationFunctions();
        }

        private static void SetValidationFunctions()
        {
            _validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();

            _validationFunctions.Add("AlarmCount", ValidateAlarmCount);
            _validationFunctions.Add("AlarmGroupCount", ValidateAlarmGroupCount);
        }

        private static IEnumerable<ErrorIdentifier> ValidateAlarmCount(object count, IReadOnlyDictionary<string, object> parameters)
        {
            var errors = new List<ErrorIdentifier>();
            parameters.TryGetValue("Service", out IAlarmService service);
            // The count is turned into text and parsed as int; text that does not parse leaves
            // intCount at 0.
            int.TryParse(Convert.ToString(count, CultureInfo.InvariantCulture), out int intCount);

            // Without a Service entry nothing is compared and the list comes back empty.
            if (service != null)
            {
                var max = service.GetMaximumAlarmCount();
                // A maximum of 1000 with a count of 1200 adds one ERROR carrying the maximum; a
                // count equal to the maximum passes.
                if (max < intCount)
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MAX_ALARMCOUNT", true, max));
                }
            }

            return errors;
        }
        private static IEnumerable<ErrorIdentifier> ValidateAlarmGroupCount(object count, IReadOnlyDictionary<string, object> parameters)
        {
            var errors = new List<ErrorIdentifier>();
            parameters.TryGetValue("Service", out IAlarmService service);
            int.TryParse(Convert.ToString(count, CultureInfo.InvariantCulture), out int intCount);

            if (service != null)
            {
                var max = service.GetMaximumAlarmGroupCount();
                // Same rule as ValidateAlarmCount, checked against the group maximum.
                if (max < intCount)
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_MAX_ALARMGROUPCOUNT", true, max));
                }
            }

            return errors;
        }

        /// <summary>
        /// Returns null for any name other than the two registered ones.
        /// </summary>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>
            GetValidationFunction(string propertyName)
        {
            _validationFunctions.TryGetValue(propertyName, out Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction);

            return validationFunction;
        }
    }
}
