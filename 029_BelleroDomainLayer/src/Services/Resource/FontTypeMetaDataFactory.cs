/*
 * Reads the font metadata XML from the Resources folder under the data path and returns a map from
 * font code to file name. A missing file or a missing root element gives an empty map. A Font
 * element adds an entry only when both its FontCode and FileName properties are found.
 */
using System;

using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Services.Resource;

using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Resource
{
    /// <summary>
    /// This class is used for FontTypeFactory
    /// </summary>
    [CoverageExcludeAttribute]
    internal class FontTypeMetaDataFactory : IFontTypeMetadataFactory
    {
        /// <summary>
        /// This method returns the Dictionary containning all the Metadata of the font
        /// </summary>
        /// <returns>The Dictionary of all Font Metadata</returns>
        public Dictionary<int, string> GetMetadata()
        {
            Dictionary<int, string> fonts = new Dictionary<int, string>();

            string fullFilePath = Path.Combine(DomainLayerUtilities.GetBelleroDataPath(), "Resources", Defaults.FontMetadataFile);

            if (!File.Exists(fullFilePath))
            {
                return fonts;
            }

            XElement fontInfo = XDocument.Load(fullFilePath).Element(Defaults.FontInfo);
            if (fontInfo == null)
            {
                return fonts;
            }

            foreach (XElement font in fontInfo.Elements(Defaults.Font))
            {
                // The values -1 and the empty string mean "not found yet", so a font that lacks
                // either property is skipped.
                int code = -1;
                string filename = string.Empty;
                foreach (XElement elem in font.Elements(Defaults.Property))
                {
                    if (elem.Attribute(Defaults.ID)?.Value == Defaults.FontCode)
                    {
                        // int.Parse throws on non-numeric text, and nothing here catches it.
                        code = int.Parse(elem.Value, CultureInfo.InvariantCulture);
                    }

                    if (elem.Attribute(Defaults.ID)?.Value == Defaults.FileName)
                    {
                        filename = Convert.ToString(elem.Value, CultureInfo.InvariantCulture);
                    }

                    // Scanning stops once both values are known, so any later duplicate properties
                    // are ignored.
                    if (code != -1 && filename != string.Empty)
                    {
                        break;
                    }
                }

                if (code != -1 && filename != string.Empty)
                {
                    // Dictionary.Add throws if two fonts share the same code.
                    fonts.Add(code, filename);
                }
            }

            return fonts;
        }
    }
}
