/*
 * Finds the text brush for the "Ack" state in the Foreground binding of a spreadsheet row. The
 * first RangeItem whose Input is "Ack" has its Output migrated as a Brush, and the result is given
 * the name AckTextColor.
 */
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    using System;
    using System.Linq;
    using System.Xml.XPath;

    class AckTextColor : BaseProperty, IMigrateProperty
    {
        public AckTextColor(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            var rangeItems = PropertyNavigator.Select(
                "Property[@ID='SpreadSheetRow']/SpreadSheetRow/Property[@ID='Foreground']/ItemBinding/Property[@ID='Converter']/RangeConverterStructureSupported/RangeItem");

            foreach (XPathNavigator rangeItem in rangeItems)
            {
                if (rangeItem.GetStringValueFromProperty("Input") == "Ack")
                {
                    var Object = new Brush(rangeItem).Migrate("{Output}");

                    if (Object != null)
                    {
                        Object["Name"] = "AckTextColor";
                    }

                    // Later items with the same Input are ignored; no match, or a null Brush
                    // result, yields null.
                    return Object;
                }
            }

            return null;
        }
    }
}
