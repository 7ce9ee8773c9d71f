namespace Domain.Core.SystemArchitecture
{
    using System.Collections.Generic;

    /// <summary>
    /// A driver model of a series as the device description gives it; texts with a localization
    /// key list are read through the series' own texts.
    /// </summary>
    public class ModelInfo
    {
        public string SeriesInternalName { get; set; }

        public string ModelInternalName { get; set; }

        /// <summary>Key of the model's name in the series' texts.</summary>
        public string DisplayId { get; set; }

        public string DisplayName { get; set; }

        public string CpuDetails { get; set; }

        public string LinkInterfaces { get; set; }

        public string Version { get; set; }

        /// <summary>The most equipment the model takes.</summary>
        public int NoEquipment { get; set; }

        /// <summary>Per property ("CPU", "LinkInterface"), the keys of its texts.</summary>
        public IDictionary<string, IList<string>> PropertyLocalizationKeys { get; set; } = new Dictionary<string, IList<string>>();

        /// <summary>The kinds of port the model's first module offers.</summary>
        public PortType SupportedPorts { get; set; }
    }
}
