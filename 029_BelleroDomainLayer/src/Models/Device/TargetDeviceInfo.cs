/*
 * Describes one target device model: its size, images, ports, memory, resolutions and the type
 * tables it supports. Every value except Resolution can be set only from inside this assembly.
 * GetPorts builds its result by filtering SupportedPorts with substring matches that the requested
 * PortType flags select.
 */
namespace Bellero.DomainLayer.Models.Device
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Constants;
    using Bellero.SharedInterfaces.Interfaces;

    public class TargetDeviceInfo : ITargetDeviceInfo
    {
        public int ApplicationMemory
        {
            get
            {
                // The value is 45 for series code "ZO" and 12 for every other code, null included.
                return this.SeriesCode == "ZO" ? 45 : 12;
            }
        }

        public int ComportCount { get; internal set; }

        public int Height { get; internal set; }

        public string HorizontalImage { get; internal set; }

        public string Model { get; internal set; }

        public string ModelDisplayName { get; internal set; }

        public int NumberOfAdditionalPort { get; internal set; }

        public int NumberOfEthernetPort { get; internal set; }

        public int SDCard { get; internal set; }

        public string SeriesName { get; internal set; }

        public IEnumerable<string> SupportedPorts { get; internal set; }

        public string TargetOS { get; internal set; }

        public string TargetType { get; internal set; }

        public int UsbPortCount { get; internal set; }

        public string VerticalImage { get; internal set; }

        public int Width { get; internal set; }

        public string BaseboardId { get; internal set; }

        public string OutputModelName { get; internal set; }

        public Dictionary<string, object> FlowTypes { get; internal set; }

        public Dictionary<string, int> Limits { get; internal set; }

        /// <summary>
        /// Gets or sets the resolution of the target
        /// </summary>
        public ITargetResolution Resolution { get; set; }

        public IList<ITargetResolution> Resolutions { get; internal set; }

        public string SeriesCode { get; internal set; }

        public Dictionary<string, List<string>> SioTypes { get; internal set; }

        public Dictionary<string, IList<string>> SpeedTypes { get; internal set; }

        public int SRAM { get; internal set; }

        /// <summary>
        /// Each flag that is set appends the ports whose invariant-uppercased name contains the
        /// matching constant. SupportedPorts must therefore be non-null once any flag is set. CF
        /// and SD share one filter, so requesting both adds those ports only once. A port name that
        /// matches two categories appears twice. With no flags set, the result is an empty list.
        /// </summary>
        public IEnumerable<string> GetPorts(Interface.Models.Device.PortType portType)
        {
            var portList = new List<string>();
            if (portType.HasFlag(Interface.Models.Device.PortType.COM))
            {
                portList.AddRange(this.SupportedPorts.Where(x => x.ToUpper(CultureInfo.InvariantCulture).Contains(StringConstants.SerialPort)));
            }

            if (portType.HasFlag(Interface.Models.Device.PortType.Ethernet))
            {
                portList.AddRange(this.SupportedPorts.Where(x => x.ToUpper(CultureInfo.InvariantCulture).Contains(StringConstants.EthernetPort)));
            }

            if (portType.HasFlag(Interface.Models.Device.PortType.USB))
            {
                portList.AddRange(this.SupportedPorts.Where(x => x.ToUpper(CultureInfo.InvariantCulture).Contains(StringConstants.UsbPort)));
            }

            if (portType.HasFlag(Interface.Models.Device.PortType.CF) || portType.HasFlag(Interface.Models.Device.PortType.SD))
            {
                portList.AddRange(this.SupportedPorts.Where(x => x.ToUpper(CultureInfo.InvariantCulture).Contains(StringConstants.AdditionalPort)));
            }

            return portList;
        }
    }
}
