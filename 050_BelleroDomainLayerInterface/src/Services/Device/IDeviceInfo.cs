/*
 * Declares lookups over device description data. It gives the target type of a model, PLC device
 * info, series and model lists for PLCs and targets, and string maps for property resource keys
 * and localized text. The PLC lists take an optional search parameter, and target device info can
 * be found by identifier or by series and model name.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Device
{
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.SharedInterfaces.Interfaces;

    public interface IDeviceInfo
    {
        string GetModelTargetType(string seriesName, string model);

        #region #Data_Logging

        IPlcDeviceInfo GetPlcDeviceInfo(string plcSeries, string plcManufacturer, string plcModel);

        IEnumerable<IDisplayInfo> GetPlcModels(string plcSeriesName, ISearchParams search = null);

        IEnumerable<IDisplayInfo> GetPlcSeries(ISearchParams search = null);

        #endregion #Data_Logging

        #region #Device_Manager

        /// <summary>
        /// xmlContent and varType are optional and default to null. The result maps strings to
        /// strings.
        /// </summary>
        Dictionary<string, string> GetPropertyResourceKeys(string modelName, string xmlContent = null, string varType = null);

        ITargetDeviceInfo GetTargetDeviceInfo(TargetIdentifier id);

        ITargetDeviceInfo GetTargetDeviceInfo(string seriesName, string modelName);

        IEnumerable<IDisplayInfo> GetTargetModels(string seriesName);

        IEnumerable<IDisplayInfo> GetTargetSeries();

        /// <summary>
        /// The localized strings (string id to text) of the device description files in the given folder.
        /// </summary>
        Dictionary<string, string> GetLocalizedValue(string resourcePath);

        #endregion #Device_Manager
    }
}
