/*
 * Migrates TextFontType in one of two ways, depending on the object's Type property. A SpreadSheet
 * object gets both a TextMode and a FontType entry, derived from the raw node text. Any other
 * object gets a single FontType Enum entry through MigrateProperty.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;
using static Bellero.LanreLix.Classes.V30.Extensions;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class TextFontType : BaseProperty, IMigrateProperty
    {
        public TextFontType(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            if (PropertyNavigator.GetStringValueFromProperty("Type").Equals("SpreadSheet"))
            {
                var textNode=PropertyNavigator.SelectSingleNode(Utility.CreatePropertyQuery("TextFontType"));
                var dict= new Dictionary<string, object>();

                // When the spreadsheet has no TextFontType node, the result is an empty dictionary
                // rather than null.
                if (textNode != null)
                {
                    var fontType = 0;
                    var textMode = 0;
                    // Integer text becomes the FontType with TextMode 0. Any other text gives
                    // TextMode 1 and FontType 0, because TryParse leaves 0 when it fails.
                    if (!int.TryParse(textNode.InnerXml, out fontType))
                    {
                        textMode = 1;
                    }
                    dict.Add("TextMode", Utility.GetDictionary("TextMode", PropertyValueType.Enum, textMode));
                    dict.Add("FontType", Utility.GetDictionary("FontType", PropertyValueType.Enum, fontType)); 
                }
                return dict;
            }
            else
            {
                return MigrateProperty(Utility.CreatePropertyQuery("TextFontType"), "FontType", PropertyValueType.Enum);
            }
        }
    }
}
