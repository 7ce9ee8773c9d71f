namespace Domain.Core.SystemArchitecture
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Domain.Core.Common;
    using Domain.Core.TargetManagement;

    /// <summary>
    /// The panel catalogue of the data folder's <c>DeviceInfo</c>: <c>HMIDeviceInfo.xml</c> lists the series
    /// (<c>/RuntimeDevices/RuntimeSeries</c>, shown by <c>Identity/DisplayName</c>), each with the model files it
    /// takes its models from (<c>Models/@Name</c>, or the name of its <c>Override</c>); a model file's
    /// <c>Models/Model</c> elements are the models, with their <c>TargetType</c>, their OS by their <c>Category</c>, a resolution per
    /// <c>Display</c> module (its <c>Width</c> and <c>Height</c> features' <c>Limit</c>), the ports of the <c>IO</c> module and the
    /// numeric <c>Limit</c>s of its modules' features as its limits. Read once, on first use; a
    /// folder without <c>HMIDeviceInfo.xml</c> holds no series. The models a series may not switch to are the
    /// <c>UnsupportedTargets</c> setting's ("series:model,model;series").
    /// </summary>
    public class TargetProvider : ITargetProvider, ISupportedTargetProvider
    {
        private const string DeviceInfoFolder = "DeviceInfo";
        private const string SeriesListFile = "HMIDeviceInfo.xml";

        private readonly IAppEnvService _appEnvService;
        private readonly object _lock = new object();
        private List<Series> _series;
        private Dictionary<string, IEnumerable<string>> _unsupportedModels;

        public TargetProvider(IAppEnvService appEnvService)
        {
            _appEnvService = appEnvService ?? throw new ArgumentNullException(nameof(appEnvService));
        }

        public IEnumerable<IDisplayInfo> GetSeries() => Load().Select(s => s.Info).ToList();

        public IDisplayInfo GetSeriesDisplayInfo(string seriesName) => Find(seriesName)?.Info;

        public IEnumerable<IDisplayInfo> GetTargetModels(string seriesName) =>
            Find(seriesName)?.Models.Select(m => m.Info).ToList() ?? new List<IDisplayInfo>();

        public IDisplayInfo GetModelDisplayInfo(string seriesName, string modelName) => FindModel(seriesName, modelName)?.Info;

        public TargetDeviceInfo GetTargetDeviceInfo(string seriesName, string modelName) => FindModel(seriesName, modelName)?.DeviceInfo;

        public bool CanSupportModel(string seriesName, string modelName)
        {
            if (_unsupportedModels == null)
            {
                var unsupported = new Dictionary<string, IEnumerable<string>>();
                foreach (var entry in (ConfigurationManager.AppSettings["UnsupportedTargets"] ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = entry.Split(':');
                    unsupported[parts[0]] = parts.Length >= 2 ? parts[1].Split(',') : null;
                }

                _unsupportedModels = unsupported;
            }

            // A series named without models supports none of them.
            return seriesName == null || !_unsupportedModels.TryGetValue(seriesName, out var models)
                || (models != null && !models.Contains(modelName));
        }

        private Series Find(string seriesName) => Load().FirstOrDefault(s => s.Info.Name == seriesName);

        private Model FindModel(string seriesName, string modelName) => Find(seriesName)?.Models.FirstOrDefault(m => m.Info.Name == modelName);

        private List<Series> Load()
        {
            lock (_lock)
            {
                if (_series != null)
                {
                    return _series;
                }

                var series = new List<Series>();
                var folder = Path.Combine(_appEnvService.BelleRoDataPath, DeviceInfoFolder);
                var seriesList = Path.Combine(folder, SeriesListFile);
                if (File.Exists(seriesList))
                {
                    var modelFiles = new Dictionary<string, XDocument>();
                    foreach (var runtimeSeries in XDocument.Load(seriesList).Elements("RuntimeDevices").Elements("RuntimeSeries"))
                    {
                        var name = (string)runtimeSeries.Attribute("Name");
                        var entry = new Series(new TargetDisplayInfo(name, DisplayName(runtimeSeries) ?? name));
                        foreach (var file in runtimeSeries.Elements("Models").Select(m => (string)m.Attribute("Name")))
                        {
                            if (!modelFiles.TryGetValue(file, out var document))
                            {
                                var path = Path.Combine(folder, file + ".xml");
                                modelFiles[file] = document = File.Exists(path) ? XDocument.Load(path) : null;
                            }

                            foreach (var model in document?.Descendants("Models").Elements("Model") ?? Enumerable.Empty<XElement>())
                            {
                                entry.Models.Add(ReadModel(model));
                            }
                        }

                        series.Add(entry);
                    }
                }

                return _series = series;
            }
        }

        private static Model ReadModel(XElement model)
        {
            var name = (string)model.Attribute("Name");
            var displays = model.Elements("Modules").Elements("Module").Where(m => (string)m.Attribute("Name") == "Display").ToList();
            // The Display module's DisplayName feature names the model before its identity does.
            var displayName = displays.Select(d => (string)Feature(d, "DisplayName")?.Attribute("Limit")).FirstOrDefault(n => n != null)
                              ?? DisplayName(model) ?? name;
            var deviceInfo = new TargetDeviceInfo
            {
                TargetType = (string)model.Attribute("TargetType") ?? string.Empty,
                TargetOS = Os((string)model.Attribute("Category")),
            };
            // The IO module's features with the Limit 1 are the panel's ports ("COM1", "Ethernet1").
            foreach (var port in model.Elements("Modules").Elements("Module").Where(m => (string)m.Attribute("Name") == "IO").Elements("Feature"))
            {
                if (((string)port.Attribute("Limit"))?.Trim() == "1")
                {
                    deviceInfo.Ports.Add((string)port.Attribute("Name"));
                }
            }

            foreach (var display in displays)
            {
                deviceInfo.Resolutions.Add(new TargetResolution(Limit(display, "Width"), Limit(display, "Height")));
            }

            // Each feature of the model's modules with a numeric Limit is one of the panel's limits.
            foreach (var feature in model.Elements("Modules").Elements("Module").Elements("Feature").Where(f => f.Attribute("Name") != null))
            {
                if (int.TryParse((string)feature.Attribute("Limit"), out var limit))
                {
                    deviceInfo.Limits[(string)feature.Attribute("Name")] = limit;
                }
            }

            return new Model(new TargetDisplayInfo(name, displayName), deviceInfo);
        }

        // The model's category names its operating system: an "Advance" panel runs Linux, an "Open" one Windows.
        private static string Os(string category) => category == "Advance" ? "Linux" : category == "Open" ? "Window" : string.Empty;

        private static string DisplayName(XElement element) => (string)element.Element("Identity")?.Element("DisplayName");

        private static XElement Feature(XElement module, string name) =>
            module.Elements("Feature").FirstOrDefault(f => (string)f.Attribute("Name") == name);

        // A dimension that is missing or no number is -1.
        private static int Limit(XElement module, string feature) =>
            int.TryParse((string)Feature(module, feature)?.Attribute("Limit"), out var value) ? value : -1;

        private sealed class Series
        {
            public Series(IDisplayInfo info)
            {
                Info = info;
            }

            public IDisplayInfo Info { get; }

            public List<Model> Models { get; } = new List<Model>();
        }

        private sealed class Model
        {
            public Model(IDisplayInfo info, TargetDeviceInfo deviceInfo)
            {
                Info = info;
                DeviceInfo = deviceInfo;
            }

            public IDisplayInfo Info { get; }

            public TargetDeviceInfo DeviceInfo { get; }
        }

        private sealed class TargetDisplayInfo : IDisplayInfo
        {
            public TargetDisplayInfo(string name, string displayName)
            {
                Name = name;
                DisplayName = displayName;
            }

            public string Name { get; }

            public string DisplayName { get; }

            public override string ToString() => DisplayName;
        }
    }
}
