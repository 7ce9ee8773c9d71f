using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.Device
{
    /// <summary>
    ///     A representation of target device.
    /// </summary>
    public interface ITargetDeviceInfo
    {
        /// <summary>
        /// Gets the size of the application memory.
        /// </summary>
        int ApplicationMemory { get; }

        /// <summary>
        ///     Gets the output model name for file.
        /// </summary>
        string OutputModelName { get; }

        /// <summary>
        /// Gets the baseboard identifier.
        /// </summary>
        string BaseboardId { get; }

        /// <summary>
        /// Gets the com port count.
        /// </summary>
        int ComportCount { get; }

        /// <summary>
        ///     Gets the flow types.
        /// </summary>
        /// <value>
        ///     Flow types.
        /// </value>
        Dictionary<string, object> FlowTypes { get; }

        /// <summary>
        /// Gets the height.
        /// </summary>
        int Height { get; }

        /// <summary>
        ///     Gets the horizontal image.
        /// </summary>
        string HorizontalImage { get; }

        /// <summary>
        ///     Gets the limits.
        /// </summary>
        Dictionary<string, int> Limits { get; }

        /// <summary>
        ///     Gets the model.
        /// </summary>
        string Model { get; }

        /// <summary>
        ///     Gets the model display name.
        /// </summary>
        string ModelDisplayName { get; }

        /// <summary>
        /// Gets the number of additional port.
        /// </summary>
        int NumberOfAdditionalPort { get; }

        /// <summary>
        /// Gets the number of ethernet port.
        /// </summary>
        int NumberOfEthernetPort { get; }

        /// <summary>
        ///     Gets or sets the resolution.
        /// </summary>
        ITargetResolution Resolution { get; set; }

        /// <summary>
        /// Gets the resolutions.
        /// </summary>
        IList<ITargetResolution> Resolutions { get; }

        /// <summary>
        /// Gets the size of the SDC.
        /// </summary>
        int SDCard { get; }

        /// <summary>
        ///     Gets the series code.
        /// </summary>
        string SeriesCode { get; }

        /// <summary>
        ///     Gets the name of the series.
        /// </summary>
        string SeriesName { get; }

        /// <summary>
        ///     Gets the SIO types.
        /// </summary>
        /// <value>
        ///     The SIO types.
        /// </value>
        Dictionary<string, List<string>> SioTypes { get; }

        /// <summary>
        ///     Gets the speed types.
        /// </summary>
        /// <value>
        ///     The speed types.
        /// </value>
        Dictionary<string, IList<string>> SpeedTypes { get; }

        /// <summary>
        /// Gets the size of the SRAM.
        /// </summary>
        int SRAM { get; }

        /// <summary>
        ///     Gets the supported ports.
        /// </summary>
        IEnumerable<string> SupportedPorts { get; }

        /// <summary>
        ///     Gets the target os.
        /// </summary>
        string TargetOS { get; }

        /// <summary>
        ///     Gets the type of the target.
        /// </summary>
        string TargetType { get; }

        /// <summary>
        /// Gets the number of usb port.
        /// </summary>
        int UsbPortCount { get; }

        /// <summary>
        ///     Gets the vertical image.
        /// </summary>
        string VerticalImage { get; }

        /// <summary>
        /// Gets the width.
        /// </summary>
        int Width { get; }

        /// <summary>
        ///     Gets the port(S) for the specified <paramref name="portType" />.
        /// </summary>
        /// <param name="portType">The port type.</param>
        /// <returns>The ports.</returns>
        IEnumerable<string> GetPorts(PortType portType);
    }
}
