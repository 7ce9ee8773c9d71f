/*
 * Keeps settings as "Setting" elements, each with a Name attribute and the serialized value as
 * text, in a user.config file under local application data, in a folder named after
 * ApplicationName. GetPropertyValues reads the file on every call and gives each requested
 * property its stored text; a property with no stored entry keeps its default. SetPropertyValues
 * loads the file, or starts an empty Settings root, then updates or appends one element per value
 * and saves. Both methods rebuild the path from ApplicationName each time, so changing it reads
 * and writes another file.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Bellero.UI.Shared.CustomSettingsProvider
{
    /// <summary>
    /// Keeps user-scoped settings in one XML file per application in the user's local application data, so that the
    /// settings survive a new build (the default provider keys its folder by the build's evidence).
    /// </summary>
    public class CustomSettingsProvider : SettingsProvider
    {
        private const string SettingElement = "Setting";

        public override string ApplicationName { get; set; } = AppDomain.CurrentDomain.FriendlyName;

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(string.IsNullOrEmpty(name) ? nameof(CustomSettingsProvider) : name, config);
        }

        private string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Bellero", ApplicationName, "user.config");

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            // Two elements with the same Name make ToDictionary throw.
            var stored = File.Exists(FilePath)
                ? XDocument.Load(FilePath).Root?.Elements(SettingElement).ToDictionary(e => (string)e.Attribute("Name"), e => e.Value)
                : null;
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                // Marked not dirty, so a value that was only loaded does not count as a change.
                var value = new SettingsPropertyValue(property) { IsDirty = false };
                if (stored != null && stored.TryGetValue(property.Name, out var serializedValue))
                {
                    value.SerializedValue = serializedValue;
                }

                values.Add(value);
            }

            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            var document = File.Exists(FilePath) ? XDocument.Load(FilePath) : new XDocument(new XElement("Settings"));
            foreach (SettingsPropertyValue value in collection)
            {
                // Elements are matched by name and updated in place, so stored settings that are
                // absent from the collection stay in the file.
                var element = document.Root.Elements(SettingElement).FirstOrDefault(e => (string)e.Attribute("Name") == value.Name);
                if (element == null)
                {
                    element = new XElement(SettingElement, new XAttribute("Name", value.Name));
                    document.Root.Add(element);
                }

                // A null serialized value is stored as empty text.
                element.Value = value.SerializedValue?.ToString() ?? string.Empty;
            }

            // The folder does not exist before the first save.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            document.Save(FilePath);
        }
    }
}
