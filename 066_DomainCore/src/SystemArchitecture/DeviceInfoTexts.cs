namespace Domain.Core.SystemArchitecture
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// The texts of a file of the driver files in the current UI culture, else en-US: <c>&lt;name&gt;.&lt;culture&gt;</c>
    /// in the folder (<c>PLCs.en-US</c>, <c>Modbus.en-US</c>, a driver's <c>Driver.en-US.xml</c>), a <c>StringResource</c>
    /// of <c>String</c> elements with an <c>ID</c> (or <c>StringID</c>) and their text.
    /// </summary>
    public static class DeviceInfoTexts
    {
        private const string DefaultCulture = "en-US";

        /// <summary>The texts of <paramref name="name"/> by id; <paramref name="extension"/> follows the culture (".xml" for a driver's file).</summary>
        public static IDictionary<string, string> Read(string folder, string name, string extension = "")
        {
            var texts = new Dictionary<string, string>(StringComparer.Ordinal);
            if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(name))
            {
                return texts;
            }

            var path = new[] { CultureInfo.CurrentUICulture.Name, DefaultCulture }
                .Select(culture => Path.Combine(folder, name + "." + culture + extension))
                .FirstOrDefault(File.Exists);
            if (path == null)
            {
                return texts;
            }

            foreach (var stringElement in XDocument.Load(path).Descendants("String"))
            {
                var id = (string)stringElement.Attribute("ID") ?? (string)stringElement.Attribute("StringID");
                if (!string.IsNullOrWhiteSpace(id) && !texts.ContainsKey(id))
                {
                    texts.Add(id, stringElement.Value);
                }
            }

            return texts;
        }
    }
}
