/*
 * Migrates the Output of the Foreground range item named "RangeItem2" in a spreadsheet row as a
 * brush. The item is chosen by its Name property, not its Input, and the resulting dictionary is
 * renamed BodyFontColor1.
 */
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    using System;
    using System.Linq;
    using System.Xml.XPath;

    class BodyFontColor1 : BaseProperty, IMigrateProperty
    {
        public BodyFontColor1(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            var rangeItems = PropertyNavigator.Select(
                "Property[@ID='SpreadSheetRow']/SpreadSheetRow/Property[@ID='Foreground']/ItemBinding/Property[@ID='Converter']/RangeConverterStructureSupported/RangeItem");

            foreach (XPathNavigator rangeItem in rangeItems)
            {
                if (rangeItem.GetStringValueFromProperty("Name") == "RangeItem2")
                {
                    var Object = new Brush(rangeItem).Migrate("{Output}");

                    if (Object != null)
                    {
                        Object["Name"] = "BodyFontColor1";
                    }

                    // Only the first item with that name is used; with no such item, or a null
                    // Brush result, the result is null.
                    return Object;
                }
            }

            return null;
        }
    }
}
