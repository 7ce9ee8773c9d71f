using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interfaces;
using Bellero.DomainLayer.Interfaces.Device;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Device
{
    /// <summary>
    /// Represents an information of device.
    /// </summary>
    [CoverageExclude]
    internal partial class DeviceInfo : BaseDeviceInfo, IDeviceInfoInternal
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfo" /> class.
        /// </summary>
        /// <param name="resourceManager">The resource manager.</param>
        /// <param name="plcAccessor">The PLC accessor.</param>
        /// <exception cref="System.ArgumentNullException">resourceManager
        /// or
        /// plcAccessor.</exception>
        internal DeviceInfo(IResourceManager resourceManager, IPLCDeviceInformationAccessor plcAccessor)
            : base(resourceManager, plcAccessor)
        {
            // The base constructor has already received both arguments by the time these checks
            // run, so a null reaches it before this exception is thrown.
            if (resourceManager == null)
            {
                throw new System.ArgumentNullException("resourceManager");
            }

            if (plcAccessor == null)
            {
                throw new System.ArgumentNullException("plcAccessor");
            }
        }

        /// <summary>
        /// Gets the model information.
        /// </summary>
        /// <value>
        /// The model information.
        /// </value>
        public IDictionary<string, ModelInformation> ModelInfoList
        {
            // This reads straight through to the loader's dictionary, so callers see that
            // dictionary and any later changes to it.
            get { return AsyncLoader.ModelInfoList; }
        }

        /// <summary>
        /// Gets the run-time information.
        /// </summary>
        /// <value>
        /// The run-time information.
        /// </value>
        public IDictionary<string, RuntimeSeriesInformation> RuntimeInfoList
        {
            // This reads straight through to the loader's dictionary, like ModelInfoList.
            get { return AsyncLoader.RuntimeInfoList; }
        }

        /// <summary>
        /// Gets the PLC device information from internal name.
        /// </summary>
        /// <param name="driverInternalName">Name of the driver internal.</param>
        /// <param name="equipmentInternalName">Name of the equipment internal.</param>
        /// <returns></returns>
        public IPlcDeviceInfo GetPlcDeviceInfoFromInternalName(string driverInternalName, string equipmentInternalName)
        {
            // All lookups in this class go to AsyncLoader and add no checks or caching of their
            // own.
            return this.AsyncLoader.GetPlcDeviceInfoFromInternalName(driverInternalName, equipmentInternalName);
        }

        /// <summary>
        /// Gets the type of the model target.
        /// </summary>
        /// <param name="seriesName">Name of the series.</param>
        /// <param name="modelName">Name of the model.</param>
        /// <returns></returns>
        public string GetModelTargetType(string seriesName, string modelName)
        {
            return this.AsyncLoader.GetModelTargetType(seriesName, modelName);
        }

        /// <summary>
        /// Gets the PLC device information.
        /// </summary>
        /// <param name="plcSeries">The PLC series.</param>
        /// <param name="plcManufacturer">The PLC manufacturer.</param>
        /// <param name="plcModel">The PLC model.</param>
        /// <returns></returns>
        public IPlcDeviceInfo GetPlcDeviceInfo(string plcSeries, string plcManufacturer, string plcModel)
        {
            return this.AsyncLoader.GetPlcDeviceInfo(plcSeries, plcManufacturer, plcModel);
        }

        /// <summary>
        /// Gets the PLC models.
        /// </summary>
        /// <param name="plcSeriesName">Name of the PLC series.</param>
        /// <param name="searchParams">The search parameters.</param>
        /// <returns></returns>
        public IEnumerable<IDisplayInfo> GetPlcModels(string plcSeriesName, ISearchParams searchParams = null)
        {
            // A null searchParams is passed on unchanged to the loader.
            return this.AsyncLoader.GetPlcModels(plcSeriesName, searchParams);
        }

        /// <summary>
        /// Gets the PLC series.
        /// </summary>
        /// <param name="searchParams">The search parameters.</param>
        /// <returns></returns>
        public IEnumerable<IDisplayInfo> GetPlcSeries(ISearchParams searchParams = null)
        {
            return this.AsyncLoader.GetPlcSeries(searchParams);
        }

        /// <summary>
        /// Gets the property resource keys.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="xmlContent">Content of the XML.</param>
        /// <param name="variableType">Type of the variable.</param>
        /// <returns></returns>
        public Dictionary<string, string> GetPropertyResourceKeys(string model, string xmlContent = null, string variableType = null)
        {
            // Null xmlContent and variableType are passed on unchanged; the loader decides what
            // they mean.
            return this.AsyncLoader.GetPropertyResourceKeys(model, xmlContent, variableType);
        }

        /// <summary>
        /// Gets the target device information.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public ITargetDeviceInfo GetTargetDeviceInfo(TargetIdentifier id)
        {
            return this.AsyncLoader.GetTargetDeviceInfo(id);
        }

        /// <summary>
        /// Gets the target device information.
        /// </summary>
        /// <param name="seriesName">Name of the series.</param>
        /// <param name="modelName">Name of the model.</param>
        /// <returns></returns>
        public ITargetDeviceInfo GetTargetDeviceInfo(string seriesName, string modelName)
        {
            return this.AsyncLoader.GetTargetDeviceInfo(seriesName, modelName);
        }

        /// <summary>
        /// Gets the target models.
        /// </summary>
        /// <param name="seriesName">Name of the series.</param>
        /// <returns></returns>
        public IEnumerable<IDisplayInfo> GetTargetModels(string seriesName)
        {
            return this.AsyncLoader.GetTargetModels(seriesName);
        }

        /// <summary>
        /// Gets the target series.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IDisplayInfo> GetTargetSeries()
        {
            return this.AsyncLoader.GetTargetSeries();
        }
    }

    /// <summary>
    /// Model information
    /// </summary>
    internal class ModelInformation
    {
        /// <summary>
        /// Gets or sets the base name of the file.
        /// </summary>
        /// <value>
        /// The base name of the file.
        /// </value>
        internal string FileNameBase { get; set; }

        /// <summary>
        /// Gets or sets the MDL node.
        /// </summary>
        /// <value>
        /// The MDL node.
        /// </value>
        internal XPathNavigator MdlNode { get; set; }
    }

    /// <summary>
    /// Run time information
    /// </summary>
    internal class RuntimeSeriesInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeSeriesInformation" /> class.
        /// </summary>
        public RuntimeSeriesInformation()
        {
            // The list is created here and has no setter, so it is never null. Callers fill it
            // through AddEntry.
            this.ModelInfoList = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets the model information list.
        /// </summary>
        /// <value>
        /// The model information list.
        /// </value>
        internal Dictionary<string, string> ModelInfoList { get; }

        /// <summary>
        /// Gets or sets the run time node.
        /// </summary>
        /// <value>
        /// The run time node.
        /// </value>
        internal XPathNavigator RtNode { get; set; }

        /// <summary>
        /// Adds the entry.
        /// </summary>
        /// <param name="displayName">The display name.</param>
        /// <param name="realName">The real name.</param>
        public void AddEntry(string displayName, string realName)
        {
            // The first real name registered for a display name wins. A later duplicate is
            // silently ignored, even when its real name differs, and Add is never reached for it.
            if (this.ModelInfoList.ContainsKey(displayName))
            {
                return;
            }

            this.ModelInfoList.Add(displayName, realName);
        }
    }
}
