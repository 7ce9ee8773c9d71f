namespace Domain.Core.SystemArchitecture
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// The panel a project is downloaded to (a domain service the UI container forwards to), and the PLC series and
    /// models of the driver folder.
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>The PLC series of the driver folder, each with its models; with <paramref name="searchParams"/>, the series
        /// whose name or one of whose models' names holds its key.</summary>
        Task<IEnumerable<SeriesInfo>> GetPlcSeries(SearchParams searchParams = null);

        /// <summary>The models of a series; with <paramref name="searchParams"/>, those whose name holds its key.</summary>
        IList<ModelInfo> GetPlcModels(string seriesName, SearchParams searchParams = null);

        /// <summary>The kinds of port the models of a driver talk through; <see cref="PortType.None"/> for a driver the folder does not hold.</summary>
        PortType GetSupportedPorts(string driverInternalName);

        /// <summary>The series whose models talk over Ethernet (a device's TCP configuration), as enum values by series name.</summary>
        IList<PropertySystem.EnumValueDefinition> GetTcpConfigSeriesDefinition();

        /// <summary>The model of the driver <paramref name="driverInternalName"/> shown as <paramref name="displayName"/>; null when the device info has none.</summary>
        ModelInfo GetDriverModelInfo(string displayName, string driverInternalName);
    }
}
