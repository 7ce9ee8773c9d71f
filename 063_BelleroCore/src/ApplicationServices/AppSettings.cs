using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Bellero.Core.ApplicationServices
{
    /// <summary>User settings of the application by key (window placement, favourites, ...).</summary>
    public interface IAppSettings
    {
        /// <summary>The stored value, or a new <typeparamref name="T"/> (default for types without a parameterless constructor) when none is stored.</summary>
        T GetValue<T>(string key);

        void SetValue(string key, object value);

        void Save();
    }

    /// <summary>
    /// Keeps the user settings as XML in the user's local application data; each value is stored in its XML serialized
    /// form, so any public type with a parameterless constructor can be kept. A settings part that tells its changes
    /// (INotifyPropertyChanged) is handed out as one instance, and stored and saved each time it changes.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        private readonly string _filePath;
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.Ordinal);
        private readonly Dictionary<string, object> _parts = new Dictionary<string, object>(StringComparer.Ordinal);

        public AppSettings() : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Bellero", "AppSettings.xml"))
        {
        }

        public AppSettings(string filePath)
        {
            _filePath = filePath;
            if (File.Exists(filePath))
            {
                foreach (var element in XDocument.Load(filePath).Root?.Elements("Setting") ?? Enumerable.Empty<XElement>())
                {
                    var key = (string)element.Attribute("Key");
                    if (key != null)
                    {
                        _values[key] = element.Value;
                    }
                }
            }
        }

        public T GetValue<T>(string key)
        {
            if (_parts.TryGetValue(key, out var part) && part is T kept)
            {
                return kept;
            }

            var value = ReadValue<T>(key);
            if (value is INotifyPropertyChanged changing)
            {
                _parts[key] = value;
                changing.PropertyChanged += (sender, e) =>
                {
                    if (_parts.TryGetValue(key, out var current) && ReferenceEquals(current, sender))
                    {
                        SetValue(key, sender);
                        Save();
                    }
                };
            }

            return value;
        }

        private T ReadValue<T>(string key)
        {
            if (_values.TryGetValue(key, out var serializedValue))
            {
                using (var reader = new StringReader(serializedValue))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
            }

            return typeof(T).IsValueType || typeof(T).GetConstructor(Type.EmptyTypes) == null ? default(T) : Activator.CreateInstance<T>();
        }

        public void SetValue(string key, object value)
        {
            if (_parts.TryGetValue(key, out var part) && !ReferenceEquals(part, value))
            {
                _parts.Remove(key);
            }

            if (value == null)
            {
                _values.Remove(key);
                return;
            }

            using (var writer = new StringWriter())
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                _values[key] = writer.ToString();
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            new XDocument(new XElement("Settings", _values.Select(v => new XElement("Setting", new XAttribute("Key", v.Key), v.Value)))).Save(_filePath);
        }
    }
}
