namespace Bellero.Modules.SystemArchitecture.Helpers
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using Bellero.Core.Localization;
    using Domain.Core.SystemArchitecture;

    /// <summary>
    /// Texts of a folder of the driver files (<see cref="DeviceInfoTexts"/>): a driver's folder holds its property names
    /// in <c>Driver.&lt;culture&gt;.xml</c>; the device description folder holds the names of a series' models in
    /// <c>&lt;series&gt;.&lt;culture&gt;</c> (<c>PLCs.&lt;culture&gt;</c> for the series).
    /// </summary>
    internal sealed class DriverCustomLocalizationTextProvider : ICustomLocalizationTextProvider
    {
        private const string DriverFile = "Driver";

        private readonly string _folder;
        private readonly ConcurrentDictionary<string, IDictionary<string, string>> _texts =
            new ConcurrentDictionary<string, IDictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public DriverCustomLocalizationTextProvider(string folder)
        {
            _folder = folder;
        }

        /// <summary>A property name of the driver; a key the driver's file does not hold is looked up in the localization assembly.</summary>
        public string GetLocalizedText(string assemblyName, string key) =>
            Lookup(DriverFile, ".xml", key) ?? LocalizationTextProvider.Default.GetLocalizedText(assemblyName, key);

        /// <summary>A text of the series' file; a key the file does not hold comes back as it is.</summary>
        public string GetLocalizedStringForSeries(string key, string series) => Lookup(series, string.Empty, key) ?? key;

        public void NotifyCultureChange() => _texts.Clear();

        private string Lookup(string name, string extension, string key) =>
            string.IsNullOrEmpty(name) || string.IsNullOrEmpty(key) ? null
                : _texts.GetOrAdd(name + extension, _ => DeviceInfoTexts.Read(_folder, name, extension)).TryGetValue(key, out var text) ? text : null;
    }
}
