/*
 * Initializes PLC information from a folder and answers language-specific queries. Series and
 * models are returned as string pairs, and one device's info is returned as a dictionary, looked
 * up by series and model or by internal names.
 */
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interfaces.Device
{
    internal interface IPLCDeviceInformationAccessor
    {
        IDictionary<string, object> GetPlcDeviceInfo(string plcSeries, string plcModel, string lang);

        IDictionary<string, object> GetPlcDeviceInfoFromInternalName(
            string driverInternalName,
            string equipmentInternalName,
            string lang);
        
        IEnumerable<Tuple<string, string>> GetPlcModels(string plcSeriesName, string lang);

        IEnumerable<Tuple<string, string>> GetPlcSeries(string lang);

        void InitializePlcInfo(string infoFolder);
    }
}
