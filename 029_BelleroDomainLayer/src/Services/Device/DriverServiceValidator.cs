/*
 * Provides validation functions, looked up by property name, that check a value against limits or
 * state from a driver service and return error identifiers. The static constructor fills the
 * lookup table once, and callers fetch a function through GetValidationFunction and invoke it with
 * the value and a parameter dictionary. The service is read from that dictionary under "Service",
 * together with any other inputs a check needs. The count checks return an empty list when the
 * value is within its limit, is not an integer, or has no service.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Services.Device;
using Bellero.DomainLayer.Services.Variable;
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Helpers;
using Bellero.SharedInterfaces.Interfaces;
using System.Globalization;

namespace Bellero.DomainLayer.Services.Device
{
    public class DriverServiceValidator
    {
        private const string EquipmentSeriesModel = "Series Configuration;Model";
        /// <summary>
        /// Keyed by property name; each function takes the value being validated plus the parameter
        /// dictionary and returns zero or more error identifiers.
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        /// <summary>
        /// The static constructor runs before any static member is used, so the table is already
        /// filled when GetValidationFunction first reads it.
        /// </summary>
        static DriverServiceValidator()
        {
            SetValidationFunctions();
        }

        private static void SetValidationFunctions()
        {
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
            validationFunctions.Add("DriversTotalCount", ValidateDriversCount);
            validationFunctions.Add("EquipmentsTotalCount", ValidateEquipmentsCount);
            validationFunctions.Add("EquipmentsCount", ValidateSpecificEquipmentsCount);
            validationFunctions.Add("SeriesModel", ValidateEquipmentSeriesSymbolSupport);
        }

        private static IEnumerable<ErrorIdentifier> ValidateDriversCount(object count, IReadOnlyDictionary<string, object> parameters)
        {
            List<ErrorIdentifier> errorIdentifier = new List<ErrorIdentifier>();
            int driversCount = 0;
            IDriverService service;
            parameters.TryGetValue("Service", out service);
            // The count is converted to an invariant-culture string and parsed. For example, a
            // count of "12" with a target maximum of 10 yields one error, while "abc" or a missing
            // service yields none.
            if (service != null && int.TryParse(Convert.ToString(count, CultureInfo.InvariantCulture), out driversCount) && driversCount > service.GetTargetMaximumDrivers())
            {
                // The maximum is passed as the message argument, so the error reports the limit
                // rather than the count given.
                errorIdentifier.Add(new ErrorIdentifier(ErrorLevels.Error, "ERRORS_MAX_DRIVERS", service.GetTargetMaximumDrivers()));
            }

            return errorIdentifier;
        }

        private static IEnumerable<ErrorIdentifier> ValidateEquipmentsCount(object count, IReadOnlyDictionary<string, object> parameters)
        {
            List<ErrorIdentifier> errorIdentifier = new List<ErrorIdentifier>();
            int equipmentsCount = 0;
            IDriverService service;
            parameters.TryGetValue("Service", out service);
            // Same rule as the driver count check, applied to the target's equipment maximum.
            if (service != null && int.TryParse(Convert.ToString(count, CultureInfo.InvariantCulture), out equipmentsCount) && equipmentsCount > service.GetTargetMaximumEquipments())
            {
                errorIdentifier.Add(new ErrorIdentifier(ErrorLevels.Error, "ERRORS_MAX_EQUIPMENTS", service.GetTargetMaximumEquipments()));
            }

            return errorIdentifier;
        }

        private static IEnumerable<ErrorIdentifier> ValidateSpecificEquipmentsCount(object count, IReadOnlyDictionary<string, object> parameters)
        {
            List<ErrorIdentifier> errorIdentifier = new List<ErrorIdentifier>();
            int equipmentsCount = 0;
            string driverInternalName = string.Empty;
            IDriverService service;
            parameters.TryGetValue("Service", out service);
            parameters.TryGetValue("DriverInternalName", out driverInternalName);
            if (service != null && int.TryParse(Convert.ToString(count, CultureInfo.InvariantCulture), out equipmentsCount))
            {
                // The limit depends on the driver, found by its internal name from the parameters.
                int specifMaxEquipmentsCount = service.GetSpecificMaxEquipments(driverInternalName);
               
                if (equipmentsCount > specifMaxEquipmentsCount)
                {
                    // Only for the message: if the helper returns a value for this name, that
                    // value replaces the driver internal name shown in the error.
                    var equipmentInternalName = ElbeViaAugmentedOperatorAdvisorHelper.RetriveElbeviaaugmentValue(driverInternalName);
                    if (equipmentInternalName != null)
                    {
                        driverInternalName = equipmentInternalName.ToString();
                    }
                    errorIdentifier.Add(new ErrorIdentifier(ErrorLevels.Error, "ERRORS_MAX_SPCIFIC_EQUIPMENTS", driverInternalName, specifMaxEquipmentsCount));
                }
            }

            return errorIdentifier;
        }

        private static IEnumerable<ErrorIdentifier> ValidateEquipmentSeriesSymbolSupport(object value, IReadOnlyDictionary<string, object> parameter)
        {
            List<ErrorIdentifier> errorIdentifier = new List<ErrorIdentifier>();
            IEquipment equipment = value as IEquipment;
            if (equipment == null)
            {
                return errorIdentifier;
            }

            string properties = string.Empty;
            // "Property" names the equipment property holding the currently selected series.
            parameter.TryGetValue("Property", out properties);
            int seriesModel = -1;
            parameter.TryGetValue("Value", out seriesModel);
            // When "Value" is present it is re-parsed from its string form. A non-integer value
            // leaves seriesModel at 0, and an absent key leaves it at whatever the lookup
            // produced, initially -1.
            if (parameter.ContainsKey("Value"))
            {
                int.TryParse(Convert.ToString(parameter["Value"], CultureInfo.InvariantCulture), out seriesModel);
            }

            int oldSelectedSeries = -1;
            var oldSelectedSeriesObj = equipment.Properties[properties];
            // With no stored series the list is returned empty, without even the Info entry added
            // below.
            if (oldSelectedSeriesObj == null)
            {
                return errorIdentifier;
            }

            // An unparsable stored series becomes 0 here.
            int.TryParse(Convert.ToString(oldSelectedSeriesObj, CultureInfo.InvariantCulture), out oldSelectedSeries);
            IVariableService variableService = DomainServiceLocator.Default.Resolve<IVariableService>();
            if (oldSelectedSeries != seriesModel)
            {
                // Changing the series is an error only if a variable folder named after the
                // equipment exists; otherwise the change passes.
                if (variableService?.FindFolderByName(equipment.Name) != null)
                {
                    errorIdentifier.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_SERIES_DOES_NOT_SUPPORT_SYMBOL", equipment.Name));
                }
            }

            if (!errorIdentifier.Any())
            {
                // Whenever the stored series exists and no error was found, the result carries one
                // Info entry with the same key and an empty argument, so it is never empty on this
                // path.
                errorIdentifier.Add(new ErrorIdentifier(ErrorLevels.Info, "ERROR_SERIES_DOES_NOT_SUPPORT_SYMBOL", string.Empty));
            }

            return errorIdentifier;
        }

        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> function;
            // Unknown property names leave function at its default, so the caller receives null.
            validationFunctions.TryGetValue(propertyName, out function);
            return function;
        }
    }
}
