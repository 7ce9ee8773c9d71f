using System.Collections.Generic;

using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Services.Device;

namespace Bellero.DomainLayer.Interfaces.Device
{
    /// <summary>
    /// Interface for internal use i.e. infrastructure projects
    /// </summary>
    internal interface IDeviceInfoInternal : IDeviceInfo
    {
        /// <summary>
        /// Model and runtime-series information, each keyed by name.
        /// </summary>
        IDictionary<string, ModelInformation> ModelInfoList { get; }
        
        IDictionary<string, RuntimeSeriesInformation> RuntimeInfoList { get; }

        /// <summary>
        /// Gets the plc specific information 
        /// </summary>
        /// <param name="driverInternalName">Interal name of the driver</param>
        /// <param name="equipmentInternalName">Interal name of the device</param>
        /// <returns>Read only information in the manual resources</returns>
        IPlcDeviceInfo GetPlcDeviceInfoFromInternalName(string driverInternalName, string equipmentInternalName);
    }
}
