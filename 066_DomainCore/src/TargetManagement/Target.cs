using System.Collections.Generic;
using System.Linq;

namespace Domain.Core.TargetManagement
{
    /// <summary>What the device description says of a panel.</summary>
    public class TargetDeviceInfo
    {
        public string TargetType { get; set; }

        /// <summary>The operating system of the panel; empty where the description names none (a PC target).</summary>
        public string TargetOS { get; set; }

        /// <summary>The screen resolutions the panel offers.</summary>
        public IList<SystemArchitecture.TargetResolution> Resolutions { get; set; } = new List<SystemArchitecture.TargetResolution>();

        /// <summary>The ports of the panel ("COM1", "COM2", "Ethernet1", "USB1").</summary>
        public IList<string> Ports { get; set; } = new List<string>();

        /// <summary>The panel's ports of the kinds in <paramref name="portType"/>, in their order (a list: the driver added with them keeps it).</summary>
        public List<string> GetPorts(SystemArchitecture.PortType portType) =>
            Ports.Where(port => PortNamePrefixes.Any(kind => portType.HasFlag(kind.Key) && port.StartsWith(kind.Value, System.StringComparison.OrdinalIgnoreCase))).ToList();

        private static readonly IDictionary<SystemArchitecture.PortType, string> PortNamePrefixes = new Dictionary<SystemArchitecture.PortType, string>
        {
            [SystemArchitecture.PortType.COM] = "COM",
            [SystemArchitecture.PortType.Ethernet] = "Ethernet",
            [SystemArchitecture.PortType.USB] = "USB",
            [SystemArchitecture.PortType.Profibus] = "Profibus",
            [SystemArchitecture.PortType.CanOpen] = "CanOpen",
        };

        /// <summary>The screen resolution the panel is set to, one of <see cref="Resolutions"/>.</summary>
        public SystemArchitecture.TargetResolution Resolution { get; set; }

        /// <summary>The number of SD card slots of the panel.</summary>
        public int SDCard { get; set; }

        /// <summary>Whether the panel keeps files in a storage of its own.</summary>
        public bool HasLocalStorage { get; set; }

        public bool IsUsbSupported() => System.Linq.Enumerable.Any(GetPorts(SystemArchitecture.PortType.USB));

        public bool IsSdCardSupported() => SDCard > 0;

        public bool IsLocalStorageSupported() => HasLocalStorage;

        /// <summary>The panel's count limits by their feature names (<c>NoOfVariables</c>, <c>NumberOfObjectsPerPage</c>, <c>NumberOfPopups</c>, ...).</summary>
        public IDictionary<string, int> Limits { get; set; } = new Dictionary<string, int>();
    }
}
