/*
 * Builds the list of port names a driver can be bound to, and resolves localized series and model
 * names for a selected driver. GetSupportedPorts asks GetTargetSupportedPorts for the raw port
 * list of the current target. It then either substitutes "NONE" for an empty list or folds every
 * Ethernet entry into one. GetLocalizedSeriesAndDriverDisplayName matches the driver and its first
 * equipment child against the PLC series catalog and localizes both names through
 * GetLocalizedText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.Localization;
using Bellero.Shared.Extensions;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;

namespace Bellero.Modules.SystemArchitecture.Helpers
{
    internal static class DriverHelper
    {
        /// <summary>
        /// Fallback list returned whenever the port type cannot be determined from the driver.
        /// </summary>
        private static readonly string[] ComPorts = { "COM1", "COM2" };

        /// <summary>
        /// Anything other than a Driver, or a supported-port value that does not convert to
        /// PortType, yields ComPorts; otherwise the current target's device info lists the ports of
        /// that type.
        /// </summary>
        private static async Task<IReadOnlyCollection<string>> GetTargetSupportedPorts(PropertyObject propertyObject, ITargetService targetService, IDeviceInfo deviceInfo)
        {
            if (propertyObject is not Driver driver)
            {
                return ComPorts;
            }

            if (!Domain.Core.Common.PrimitiveValueConverter.TryConvert<PortType>(deviceInfo.GetSupportedPorts(driver.InternalName), out var portName))
            {
                return ComPorts;
            }

            var target = await targetService.GetCurrentTargetAsync().ConfigureAwait(true);

            return target.TargetDeviceInfo.GetPorts(portName).ToList();
        }

        internal static async Task<IList<string>> GetSupportedPorts(PropertyObject driver, ITargetService targetService, IDeviceInfo deviceInfo)
        {
            var availablePorts = (await GetTargetSupportedPorts(driver, targetService, deviceInfo).ConfigureAwait(true)).ToList();
            availablePorts = availablePorts.ToList();
            // An empty list becomes ["NONE"] so callers always get at least one entry; Ethernet
            // folding is applied only to a non-empty list.
            if (availablePorts.Count < 1)
            {
                availablePorts.Add("NONE");
            }
            else
            {
                UpdateAvailablePorts(availablePorts);
            }

            return availablePorts;
        }

        /// <summary>
        /// Replaces all entries starting with "Ethernet" (case-insensitive) by one "Ethernet" at
        /// the end of the list, e.g. [COM1, Ethernet1, Ethernet2] becomes [COM1, Ethernet]; a list
        /// without such entries is left unchanged.
        /// </summary>
        private static void UpdateAvailablePorts(IList<string> availablePorts)
        {
            var ethernetPortListFromTarget = availablePorts.Where(x => x.StartsWith("Ethernet", StringComparison.OrdinalIgnoreCase)).ToList();

            if (ethernetPortListFromTarget.Count <= 0)
            {
                return;
            }

            foreach (var port in ethernetPortListFromTarget)
            {
                availablePorts.Remove(port);
            }

            availablePorts.Add("Ethernet");
        }

        internal static async Task<(string SeriesName, string DriverName)> GetLocalizedSeriesAndDriverDisplayName(IDeviceInfo deviceInfo, IDriverService driverService, Driver selectedDriver, ICustomLocalizationTextProvider textProvider)
        {
            string seriesName = null;
            string driverName = null;

            // Any missing argument, or a driver without equipment children, yields a pair of
            // nulls.
            if (deviceInfo is null || driverService is null || selectedDriver is null || textProvider is null)
            {
                return (SeriesName: null, DriverName: null);
            }

            var plcSeries = await deviceInfo.GetPlcSeries().ConfigureAwait(true);
            var equipment = await driverService.GetByFilterAsync<Equipment>(x => x.ParentId.Equals(selectedDriver.UniqueId)).ToListAsync().ConfigureAwait(true);

            if (!equipment.Any())
            {
                return (SeriesName: null, DriverName: null);
            }

            foreach (var ser in plcSeries)
            {
                foreach (var modelInfo in ser.ModelInfoList)
                {
                    // Only the first equipment child is compared; the break ends the scan of the
                    // current series' models, while later series are still checked and a later
                    // match would replace both names.
                    if ((modelInfo.SeriesInternalName == selectedDriver.InternalName) && (modelInfo.ModelInternalName == equipment.First().InternalName))
                    {
                        driverName = GetLocalizedText(textProvider, modelInfo.DisplayId, ser.SeriesName);
                        seriesName = GetLocalizedText(textProvider, ser.DisplayId, "PLCs");
                        break;
                    }
                }
            }

            return (seriesName, driverName);
        }

        private static string GetLocalizedText(ICustomLocalizationTextProvider textProvider, string key, string series)
        {
            // Yields null unless the provider is a DriverCustomLocalizationTextProvider, so both
            // names can be null even when a model matches.
            return textProvider is DriverCustomLocalizationTextProvider driverCustomLocalizationTextProvider ? driverCustomLocalizationTextProvider.GetLocalizedStringForSeries(key, series) : null;
        }
    }
}
