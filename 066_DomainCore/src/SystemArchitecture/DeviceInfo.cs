/*
 * Reads the driver folder's XML catalogue into a list of series and a map from driver name to
 * ports, then answers every query from those two cached fields. Each public method calls Load
 * first; Load fills both fields under a lock, and a non-null _series stops it from reading again.
 * Search filtering goes through Matches, which reads the localized texts from disk on every check.
 * A series passes a search when its own text matches or when any of its models' texts match.
 */
namespace Domain.Core.SystemArchitecture
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;

    /// <summary>
    /// The PLC series and models of the driver folder (<c>DeviceInfo</c> in the data folder): <c>PLCs.xml</c> lists the
    /// series (<c>/PLCDevices/PLCSeries</c>, the series' file named by <c>Models/@Name</c>), each series file
    /// (<c>/PLCInfo/Series</c>) its models with the driver and equipment the IO manager loads for them and the ports
    /// of their first module. Read once, on first use; a folder without <c>PLCs.xml</c> holds no series.
    /// </summary>
    public class DeviceInfo : IDeviceInfo
    {
        private const string DeviceInfoFolder = "DeviceInfo";
        private const string SeriesListFile = "PLCs.xml";
        private const string SeriesListTexts = "PLCs";

        /// <summary>
        /// A port element's name maps to its flag. Both "CanOpen" and "SupportsCopla" set CanOpen,
        /// and Ports skips any element name not listed here.
        /// </summary>
        private static readonly IDictionary<string, PortType> PortElements = new Dictionary<string, PortType>
        {
            ["COMPort"] = PortType.COM,
            ["Ethernet"] = PortType.Ethernet,
            ["USBPort"] = PortType.USB,
            ["Profibus"] = PortType.Profibus,
            ["CanOpen"] = PortType.CanOpen,
            ["SupportsCopla"] = PortType.CanOpen,
        };

        private readonly IAppEnvService _appEnvService;
        private readonly object _lock = new object();
        /// <summary>
        /// Stays null until a load finishes, and Load tests it as the loaded flag.
        /// </summary>
        private List<SeriesInfo> _series;
        private Dictionary<string, PortType> _driverPorts;

        public DeviceInfo(IAppEnvService appEnvService)
        {
            _appEnvService = appEnvService ?? throw new ArgumentNullException(nameof(appEnvService));
        }

        public Task<IEnumerable<SeriesInfo>> GetPlcSeries(SearchParams searchParams = null)
        {
            Load();
            // Without search params the cached list itself is returned. With them, a series whose
            // own text lacks the key is still kept if one of its models matches; for key "tcp", a
            // model whose text contains "ModbusTCP" keeps its series.
            return Task.FromResult<IEnumerable<SeriesInfo>>(searchParams == null
                ? _series
                : _series.Where(s => Matches(SeriesListTexts, s.DisplayId, searchParams) || GetPlcModels(s.SeriesName, searchParams).Count > 0).ToList());
        }

        public IList<ModelInfo> GetPlcModels(string seriesName, SearchParams searchParams = null)
        {
            Load();
            // An unknown series name gives an empty list rather than null.
            var models = _series.FirstOrDefault(s => s.SeriesName == seriesName)?.ModelInfoList ?? new List<ModelInfo>();
            // A model's text is looked up among the texts of the file named after its series.
            return models.Where(m => searchParams == null || Matches(seriesName, m.DisplayId, searchParams)).ToList();
        }

        public PortType GetSupportedPorts(string driverInternalName)
        {
            Load();
            // A null or unknown driver name gives PortType.None.
            return driverInternalName != null && _driverPorts.TryGetValue(driverInternalName, out var ports) ? ports : PortType.None;
        }

        public IList<EnumValueDefinition> GetTcpConfigSeriesDefinition()
        {
            Load();
            // Keeps only series with at least one Ethernet-capable model. The series name serves
            // as both the entry's name and its value.
            return _series.Where(s => s.ModelInfoList.Any(m => m.SupportedPorts.HasFlag(PortType.Ethernet)))
                .Select(s => new EnumValueDefinition { Name = s.SeriesName, Value = s.SeriesName, LocalizationKey = s.DisplayId }).ToList();
        }

        public ModelInfo GetDriverModelInfo(string displayName, string driverInternalName)
        {
            Load();
            // A model's SeriesInternalName holds its driver. The name to match may be either the
            // display id or the display name.
            return _series.SelectMany(s => s.ModelInfoList)
                .FirstOrDefault(m => m.SeriesInternalName == driverInternalName && (m.DisplayId == displayName || m.DisplayName == displayName));
        }

        private void Load()
        {
            lock (_lock)
            {
                // Testing inside the lock makes concurrent first calls load only once.
                if (_series != null)
                {
                    return;
                }

                var series = new List<SeriesInfo>();
                var driverPorts = new Dictionary<string, PortType>(StringComparer.Ordinal);
                var folder = Path.Combine(_appEnvService.BelleRoDataPath, DeviceInfoFolder);
                var seriesList = Path.Combine(folder, SeriesListFile);
                // Without PLCs.xml both fields end up empty but non-null, so the folder is not
                // checked again.
                if (File.Exists(seriesList))
                {
                    foreach (var seriesElement in XDocument.Load(seriesList).Elements("PLCDevices").Elements("PLCSeries"))
                    {
                        var seriesName = (string)seriesElement.Element("Models")?.Attribute("Name");
                        var seriesFile = string.IsNullOrEmpty(seriesName) ? null : Path.Combine(folder, seriesName + ".xml");
                        // Series entries with no name, or whose file is missing, are skipped
                        // silently.
                        if (seriesFile == null || !File.Exists(seriesFile))
                        {
                            continue;
                        }

                        var info = new SeriesInfo { SeriesName = seriesName, DisplayId = DisplayName(seriesElement) };
                        foreach (var model in XDocument.Load(seriesFile).Elements("PLCInfo").Elements("Series"))
                        {
                            // The driver and the equipment come from the model's IOManager
                            // properties and may be null.
                            var driver = IoManagerProperty(model, "Driver");
                            var modelInfo = new ModelInfo
                            {
                                SeriesInternalName = driver,
                                ModelInternalName = IoManagerProperty(model, "Equipment1"),
                                DisplayId = DisplayName(model),
                                SupportedPorts = Ports(model),
                            };
                            info.ModelInfoList.Add(modelInfo);

                            // A driver of several models keeps the ports of the first.
                            if (!string.IsNullOrEmpty(driver) && !driverPorts.ContainsKey(driver))
                            {
                                driverPorts.Add(driver, modelInfo.SupportedPorts);
                            }
                        }

                        // A series whose file lists no models is left out.
                        if (info.ModelInfoList.Count > 0)
                        {
                            series.Add(info);
                        }
                    }
                }

                // Both fields are set only after all files are read, so an exception while reading
                // leaves _series null and the next call tries again.
                _driverPorts = driverPorts;
                _series = series;
            }
        }

        /// <summary>Whether the text of <paramref name="displayId"/> among the texts of <paramref name="file"/> (else the id itself) holds the search key, in any case.</summary>
        private bool Matches(string file, string displayId, SearchParams searchParams)
        {
            var texts = DeviceInfoTexts.Read(Path.Combine(_appEnvService.BelleRoDataPath, DeviceInfoFolder), file);
            // An id with no text in the file falls back to the id itself.
            var displayText = displayId != null && texts.TryGetValue(displayId, out var found) ? found : displayId;
            // An empty key matches everything, while a null display text matches only an empty
            // key.
            return string.IsNullOrEmpty(searchParams.SearchKey) || (displayText ?? string.Empty).IndexOf(searchParams.SearchKey, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static string DisplayName(XElement element) => (string)element.Element("Identity")?.Element("DisplayName");

        /// <summary>
        /// Takes the text of the first Property whose ID attribute equals the given id; null when
        /// there is no IOManager element or no such property.
        /// </summary>
        private static string IoManagerProperty(XElement model, string id) =>
            (string)model.Element("IOManager")?.Elements("Property").FirstOrDefault(p => (string)p.Attribute("ID") == id);

        private static PortType Ports(XElement model)
        {
            var ports = PortType.None;
            // Only the first Module's Ports element counts. For example, COMPort and Ethernet
            // children give COM | Ethernet.
            var modulePorts = model.Element("Modules")?.Element("Module")?.Element("Ports");
            foreach (var port in modulePorts?.Elements() ?? Enumerable.Empty<XElement>())
            {
                if (PortElements.TryGetValue(port.Name.LocalName, out var kind))
                {
                    ports |= kind;
                }
            }

            // Gives None when the model lists no module, no ports or only unknown port elements.
            return ports;
        }
    }
}
