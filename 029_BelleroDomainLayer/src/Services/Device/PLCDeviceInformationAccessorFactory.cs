/*
 * Provides an IPLCDeviceInformationAccessor that looks up PLC series, models and device
 * information through XmlHelper. Each lookup first checks its string arguments, and any null or
 * empty one returns an empty dictionary or list without calling XmlHelper. InitializePlcInfo
 * passes a folder on only when that folder exists. Create returns a new, stateless instance each
 * time.
 */
using System.Collections.Generic;
using System.IO;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Device
{
    [CoverageExclude]
    internal static class PLCDeviceInformationAccessorFactory
    {
        public static IPLCDeviceInformationAccessor Create()
        {
            return new PLCDeviceInformationAccessorCore();
        }

        [CoverageExclude]
        private class PLCDeviceInformationAccessorCore : IPLCDeviceInformationAccessor
        {
            public IDictionary<string, object> GetPlcDeviceInfo(string plcSeries, string plcModel, string lang)
            {
                if (string.IsNullOrEmpty(plcSeries) || string.IsNullOrEmpty(plcModel) || string.IsNullOrEmpty(lang))
                {
                    return new Dictionary<string, object>();
                }

                return XmlHelper.GetPlcDeviceInfo(plcSeries, plcModel, lang);
            }

            /// <summary>
            /// Uses the same guard as GetPlcDeviceInfo, but the device is identified by driver and
            /// equipment internal names rather than by series and model.
            /// </summary>
            public IDictionary<string, object> GetPlcDeviceInfoFromInternalName(string driverInternalName, string equipmentInternalName, string lang)
            {
                if (string.IsNullOrEmpty(driverInternalName) || string.IsNullOrEmpty(equipmentInternalName) || string.IsNullOrEmpty(lang))
                {
                    return new Dictionary<string, object>();
                }

                return XmlHelper.GetPlcDeviceInfoFromInternalName(driverInternalName, equipmentInternalName, lang);
            }

            /// <summary>
            /// Both the series name and the language are required; if either is missing, an empty
            /// list is returned.
            /// </summary>
            public IEnumerable<System.Tuple<string, string>> GetPlcModels(string plcSeriesName, string lang)
            {
                if (string.IsNullOrEmpty(plcSeriesName) || string.IsNullOrEmpty(lang))
                {
                    return new List<System.Tuple<string, string>>();
                }

                return XmlHelper.GetPlcModels(plcSeriesName, lang);
            }

            public IEnumerable<System.Tuple<string, string>> GetPlcSeries(string lang)
            {
                if (string.IsNullOrEmpty(lang))
                {
                    return new List<System.Tuple<string, string>>();
                }

                return XmlHelper.GetPlcSeries(lang);
            }

            /// <summary>
            /// A missing or empty folder is a silent no-op: nothing is loaded and nothing is
            /// thrown.
            /// </summary>
            public void InitializePlcInfo(string infoFolder)
            {
                if (string.IsNullOrEmpty(infoFolder) || Directory.Exists(infoFolder) == false)
                {
                    return;
                }

                XmlHelper.InitializePlcInfo(infoFolder);
            }
        }
    }
}
