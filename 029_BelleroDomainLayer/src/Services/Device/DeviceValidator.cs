/*
 * Validates device settings: an IP address, an integer range, a choice among allowed integers, a
 * port name and a driver name. Each check is a private static function kept in a static dictionary
 * under a string key, and callers fetch it through GetValidationFunction or one of the two
 * shortcut getters. Every function takes the value to check plus a parameter dictionary and
 * returns a list of ErrorIdentifier entries. An Error-level entry reports a failure, while a
 * None-level entry with the same message key reports that the check passed, so the list is never
 * empty. The port, driver and IP checks also resolve services from DomainServiceLocator.Default
 * when they run.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.SharedInterfaces.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.SharedInterfaces.Interfaces;
using System.Text.RegularExpressions;

namespace Bellero.DomainLayer.Services.Device
{
    public class DeviceValidator
    {
        /// <summary>
        /// Shared lookup from key to validator, filled once by the static constructor and only read
        /// afterwards.
        /// </summary>
        private static System.Collections.Generic.IDictionary<string, Func<object, System.Collections.Generic.IReadOnlyDictionary<string, object>, System.Collections.Generic.IEnumerable<ErrorIdentifier>>> validationFunctions;
        static DeviceValidator()
        {
            // Runs before any static member is used, so GetValidationFunction never sees an
            // unfilled dictionary.
            SetValidationFunctions();
        }

        private static void SetValidationFunctions()
        {
            // Dictionary.Add throws on a repeated key, so each of the five keys must stay distinct
            // or type initialization fails.
            validationFunctions = new System.Collections.Generic.Dictionary<string, Func<object, System.Collections.Generic.IReadOnlyDictionary<string, object>, System.Collections.Generic.IEnumerable<ErrorIdentifier>>>();
            validationFunctions.Add("ValidateIpAddress", ValidateIpAddress);
            validationFunctions.Add("Range", ValidateRange);
            validationFunctions.Add("Choice", ValidateChoice);
            validationFunctions.Add("PortName", ValidatePortName);
            validationFunctions.Add("InternalName", ValidateDriver);
        }

        #region COM Ports

        /// <summary>
        /// Reports an error when a driver service is registered and says the internal name is
        /// unsupported; without a registered service the check always passes.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<ErrorIdentifier> ValidateDriver(object internalName, System.Collections.Generic.IReadOnlyDictionary<string, object> parameter)
        {
            System.Collections.Generic.List<ErrorIdentifier> items = new System.Collections.Generic.List<ErrorIdentifier>();
            var value = System.Convert.ToString(internalName, CultureInfo.InvariantCulture);
            var driverService = DomainServiceLocator.Default.Resolve<IDriverService>();

            if (driverService != null && !driverService.IsDriverSupported(value))
            {
                // The error text uses the value returned by this helper when it is non-null,
                // otherwise the raw internal name.
                object ctxNonValidation = ElbeViaAugmentedOperatorAdvisorHelper.RetriveElbeviaaugmentValue(value);
                if (ctxNonValidation != null)
                    value = ctxNonValidation.ToString();
                items.Add(new ErrorIdentifier(ErrorLevels.Error, "ERRORS_NOT_SUPPORT_SPECIFC_DRIVERS", value));
            }

            // Fallback None entry under the same key, so a passing check still yields one result.
            if (!items.Any())
            {
                items.Add(new ErrorIdentifier(ErrorLevels.None, "ERRORS_NOT_SUPPORT_SPECIFC_DRIVERS", string.Empty));
            }
            return items;
        }

        /// <summary>
        /// Checks that the value parses to an integer found in the "Choices" parameter; when that
        /// fails and the property holds an IEnumProperty, the enum's item values are checked
        /// instead.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<ErrorIdentifier> ValidateChoice(object range, System.Collections.Generic.IReadOnlyDictionary<string, object> parameter)
        {
            System.Collections.Generic.List<ErrorIdentifier> items = new System.Collections.Generic.List<ErrorIdentifier>();
            IEnumerable<int> choices;
            IProperty property = null;
            parameter.TryGetValue("Property", out property);
            var propertyName = property != null ? property.Name : null;

            // Without a "Choices" entry no check runs and only the fallback None entry is
            // returned.
            if (parameter.TryGetValue("Choices", out choices))
            {
                int value = -1;
                // int.TryParse sets the result to 0 on failure, overwriting the -1; for example
                // "abc" becomes 0 and passes only if 0 is an allowed choice.
                int.TryParse(Convert.ToString(range, CultureInfo.InvariantCulture), out value);
                if (!choices.Contains(value))
                {
                    // A value outside "Choices" on a property that is not an enum property adds
                    // nothing here, so the fallback None entry is returned.
                    IEnumProperty enumProperty = (property?.Value as IEnumProperty);
                    if (enumProperty != null)
                    {
                        choices = enumProperty.EnumItems.Select(item => item.Value);

                        if (!choices.Contains(value))
                            items.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALID_SELECTION", propertyName));
                        else
                            items.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_INVALID_SELECTION", propertyName));
                    }
                }
                else
                {
                    items.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_INVALID_SELECTION"));
                }
            }

            if (!items.Any())
            {
                items.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_INVALID_SELECTION", string.Empty));
            }
            return items;
        }
        #endregion
        #region Ip Address

        // This method will check the validation of the property Ipadress
        private static System.Collections.Generic.IEnumerable<ErrorIdentifier> ValidateIpAddress(object ipaddress, System.Collections.Generic.IReadOnlyDictionary<string, object> parameter)
        {
            System.Collections.Generic.List<ErrorIdentifier> items = new System.Collections.Generic.List<ErrorIdentifier>();
            var pattern = @"^(([1-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.)(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){2}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$";
            var value = Convert.ToString(ipaddress, CultureInfo.InvariantCulture);
            string propertyName;

            var driverService = DomainServiceLocator.Default.Resolve<IDriverService>();           
            driverService?.GetAllIPAddress();     

            parameter.TryGetValue("PropertyName", out propertyName);

            if (!Regex.Match(Regex.Replace(value, @"\s+", string.Empty), pattern).Success)
            {
                items.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALID_IPADDRESS"));
            }
                       
            else
            {
                items.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_INVALID_IPADDRESS"));
            }

            if (!items.Any())
            {
                items.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_INVALID_IPADDRESS", string.Empty));
            }
            return items;
        }
        #endregion

        #region Port
        /// <summary>
        /// Fails an empty port name, then a port the current target does not list as supported,
        /// then a port shared by more than one driver, except on Ethernet ports.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<ErrorIdentifier> ValidatePortName(object portname, System.Collections.Generic.IReadOnlyDictionary<string, object> parameter)
        {
            System.Collections.Generic.List<ErrorIdentifier> items = new System.Collections.Generic.List<ErrorIdentifier>();
            var value = System.Convert.ToString(portname, CultureInfo.InvariantCulture);

            if (!string.IsNullOrEmpty(value))
            {
                var driverService = DomainServiceLocator.Default.Resolve<IDriverService>();
                var targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
                // Drivers already assigned to this port; a count above one is what makes the
                // sharing checks below apply.
                var drivers = driverService.GetDriver(value).ToList();
                IDriver driver;
                parameter.TryGetValue("Driver", out driver);

                // The original object, not its string form, is looked up in the target's supported
                // ports.
                if (!targetService.Target.TargetDeviceInfo.SupportedPorts.Contains(portname))
                {
                    items.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_NOT_SUPPORT_PORT", value));
                }
                else if (drivers.Count > 1)
                {
                    // Several drivers may share an Ethernet port; sharing is an error there only
                    // when at least two of them have the same internal name and manufacturer as
                    // the "Driver" parameter.
                    if (value.IndexOf("Ethernet", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        // The grouping key is the parameter driver's port name, the same for every
                        // element, so all matches fall into one group; Take(2) stops counting once
                        // a second match is found.
                        if (drivers
                            .Where(dv => dv.InternalName == driver.InternalName && dv.ManufacturerName == driver.ManufacturerName)
                            .GroupBy(dv => driver.PortName)
                            .Any(dvs => dvs.Take(2).Count() > 1))
                        {
                            items.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALID_COMPORT", value));
                        }
                    }
                    else
                    {
                        // On any non-Ethernet port, more than one driver is always an error.
                        items.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_INVALID_COMPORT", value));
                    }
                }
            }
            else
            {
                items.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_NOT_SUPPORT_PORT", value));
            }

            // Passing returns a None entry for each of the two keys this check can raise.
            if (!items.Any())
            {
                items.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_NOT_SUPPORT_PORT", string.Empty));
                items.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_INVALID_COMPORT", string.Empty));
            }
            return items;
        }
        #endregion
        #region Device Validation
        /// <summary>
        /// Checks that the value lies within the inclusive bounds "Min" and "Max"; without both
        /// parameters nothing is checked and the check passes.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<ErrorIdentifier> ValidateRange(object range, System.Collections.Generic.IReadOnlyDictionary<string, object> parameter)
        {
            System.Collections.Generic.List<ErrorIdentifier> items = new System.Collections.Generic.List<ErrorIdentifier>();
            int min;
            int max;
            if (parameter.TryGetValue("Min", out min) && parameter.TryGetValue("Max", out max))
            {
                int value = -1;
                object strPropertyValue;
                // For the "Frames" property the value checked is the item count of an
                // IListProperty, not a parsed number.
                if (parameter.TryGetValue("Property", out strPropertyValue) && "Frames".Equals(strPropertyValue?.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    value = (range as IListProperty).Count;
                }
                else
                    int.TryParse(Convert.ToString(range, CultureInfo.InvariantCulture), out value);
                string propertyName;
                parameter.TryGetValue("Property", out propertyName);
                if (value > max || value < min)
                {
                    // The error carries the property name and both bounds for the message text.
                    items.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_RANGE", propertyName, min, max));
                }
                else
                {
                    items.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_MESSAGE_RANGE", string.Empty));
                }
            }
            if (!items.Any())
            {
                items.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_MESSAGE_RANGE", string.Empty));
            }
            return items;
        }

        public static Func<object, System.Collections.Generic.IReadOnlyDictionary<string, object>, System.Collections.Generic.IEnumerable<ErrorIdentifier>> GetChoiceValidator()
        {
            return GetValidationFunction("Choice");
        }

        public static Func<object, System.Collections.Generic.IReadOnlyDictionary<string, object>, System.Collections.Generic.IEnumerable<ErrorIdentifier>> GetRangeValidator()
        {
            return GetValidationFunction("Range");
        }

        /// <summary>
        /// Returns null for a key that was never registered, since TryGetValue sets the out value
        /// to default when the key is not found.
        /// </summary>
        public static Func<object, System.Collections.Generic.IReadOnlyDictionary<string, object>, System.Collections.Generic.IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            Func<object, System.Collections.Generic.IReadOnlyDictionary<string, object>, System.Collections.Generic.IEnumerable<ErrorIdentifier>> validation;
            validationFunctions.TryGetValue(propertyName, out validation);
            return validation;
        }
        #endregion
    }
}
