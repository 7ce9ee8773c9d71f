namespace Bellero.Modules.SystemArchitecture.Helpers
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Bellero.Core.Localization;

    /// <summary>
    /// Texts of a folder of the driver files, in the current UI culture (else en-US): a driver's folder holds its
    /// property names in <c>Driver.&lt;culture&gt;.xml</c>; the device description folder holds the names of a
    /// series' models in <c>&lt;series&gt;.&lt;culture&gt;</c> (<c>PLCs.&lt;culture&gt;</c> for the series). Each file is a
    /// <c>StringResource</c> of <c>String</c> elements with an <c>ID</c> (or <c>StringID</c>) and their text.
    /// </summary>
    internal sealed class DriverCustomLocalizationTextProvider : ICustomLocalizationTextProvider
    {
        private const string DefaultCulture = "en-US";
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
            Lookup(culture => DriverFile + "." + culture + ".xml", key) ?? LocalizationTextProvider.Default.GetLocalizedText(assemblyName, key);

        /// <summary>A text of the series' file; a key the file does not hold comes back as it is.</summary>
        public string GetLocalizedStringForSeries(string key, string series) =>
            string.IsNullOrEmpty(series) ? key : Lookup(culture => series + "." + culture, key) ?? key;

        public void NotifyCultureChange() => _texts.Clear();

        private string Lookup(Func<string, string> fileName, string key)
        {
            if (string.IsNullOrEmpty(_folder) || string.IsNullOrEmpty(key))
            {
                return null;
            }

            foreach (var culture in new[] { CultureInfo.CurrentUICulture.Name, DefaultCulture }.Distinct())
            {
                if (_texts.GetOrAdd(fileName(culture), Read).TryGetValue(key, out var text))
                {
                    return text;
                }
            }

            return null;
        }

        private IDictionary<string, string> Read(string fileName)
        {
            var texts = new Dictionary<string, string>(StringComparer.Ordinal);
            var path = Path.Combine(_folder, fileName);
            if (!File.Exists(path))
            {
                return texts;
            }

            foreach (var text in XDocument.Load(path).Descendants("String"))
            {
                var id = (string)text.Attribute("ID") ?? (string)text.Attribute("StringID");
                if (!string.IsNullOrWhiteSpace(id) && !texts.ContainsKey(id))
                {
                    texts.Add(id, text.Value);
                }
            }

            return texts;
        }
    }
}
