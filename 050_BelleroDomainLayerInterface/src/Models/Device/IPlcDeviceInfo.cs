namespace Bellero.DomainLayer.Interface.Models.Device
{
    /// <summary>
    ///     A representation of a PLC device.
    /// </summary>
    public interface IPlcDeviceInfo
    {
        /// <summary>
        ///     Gets name of the CPU.
        /// </summary>
        string CpuName { get; }

        /// <summary>
        ///     Gets driver internal name.
        /// </summary>
        string DriverInternalName { get; }

        /// <summary>
        ///     Gets equipment internal name.
        /// </summary>
        string EquipmentInternalName { get; }

        /// <summary>
        ///     Gets link interfaces.
        /// </summary>
        string LinkInterfaces { get; }

        /// <summary>
        ///     Gets the name of the manufacturer.
        /// </summary>
        string Manufacturer { get; }

        /// <summary>
        ///     Gets the model name.
        /// </summary>
        string ModelName { get; }

        /// <summary>
        ///     Gets the no of equipments.
        /// </summary>
        string NoEquipments { get; }

        /// <summary>
        ///     Gets the name of the series.
        /// </summary>
        string SeriesName { get; }

        /// <summary>
        ///     Gets the supported ports.
        /// </summary>
        PortType SupportedPorts { get; }

        /// <summary>
        ///     Gets the version.
        /// </summary>
        string Version { get; }
    }
}
