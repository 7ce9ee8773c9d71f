namespace Bellero.DomainLayer.Services.Device
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using WPFLocalizeExtension.Engine;

    internal partial class BaseDeviceInfo
    {
        protected partial class InternalAsyncLoader
        {
            /// <summary>
            /// Reads the localized strings of a driver folder: Driver.&lt;culture&gt;.xml, else Driver.en-US.xml.
            /// Each String element gives its ID (or StringID) and its text.
            /// </summary>
            /// <param name="resourcePath">The driver folder holding the localized description files.</param>
            /// <returns>String id to text; null when the folder holds no such file.</returns>
            public Dictionary<string, string> GetLocalizedValue(string resourcePath)
            {
                string filePath = Path.Combine(resourcePath, DriverFile + LocalizeDictionary.Instance.Culture.Name + ".xml");
                if (!File.Exists(filePath))
                {
                    filePath = Path.Combine(resourcePath, DefaultLocaleDriverXml + ".xml");
                    if (!File.Exists(filePath))
                    {
                        return null;
                    }
                }

                XmlDocument doc = new XmlDocument();
                doc.Load(filePath);
                Dictionary<string, string> result = new Dictionary<string, string>();
                foreach (XmlNode node in doc.GetElementsByTagName(TagNameString))
                {
                    string key = node.Attributes?[ID]?.Value ?? node.Attributes?[StringId]?.Value;
                    if (key != null && !result.ContainsKey(key))
                    {
                        result.Add(key, node.InnerText);
                    }
                }

                return result;
            }
        }
    }

    internal partial class DeviceInfo
    {
        /// <summary>
        /// Gets the localized strings of the device description files in the given folder.
        /// </summary>
        /// <param name="resourcePath">The driver folder.</param>
        /// <returns>String id to text.</returns>
        public Dictionary<string, string> GetLocalizedValue(string resourcePath)
        {
            return this.AsyncLoader.GetLocalizedValue(resourcePath);
        }
    }
}
