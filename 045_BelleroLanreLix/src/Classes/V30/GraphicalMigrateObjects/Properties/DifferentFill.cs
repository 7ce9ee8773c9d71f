/*
 * Migrates the Output brush of the range item named RangeItem1 in the spreadsheet row's Fill range
 * converter. The resulting entry is renamed DifferentFill.
 */
using Bellero.LanreLix.Common;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class DifferentFill : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public DifferentFill(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {

        }

        public IDictionary<string, object> Migrate()
        {
            XPathNodeIterator breakRulesIterator = this.PropertyNavigator.Select("Property[@ID='SpreadSheetRow']/SpreadSheetRow/Property[@ID='Fill']/ItemBinding/Property[@ID='Converter']/RangeConverterStructureSupported/RangeItem");
            foreach (XPathNavigator node in breakRulesIterator)
            {
                // Only the first node named RangeItem1 is used; any later node with that name is
                // ignored.
                if (node.GetStringValueFromProperty("Name") == "RangeItem1")
                {
                    IDictionary<string, object> csvEntry =
                    new Brush(node).Migrate("{Output}");
                    if (csvEntry != null)
                    {
                        // The entry is renamed only when Brush returns one; a null result is
                        // returned as is.
                        csvEntry[SchemeNames.PropertyNameString] = "DifferentFill";
                    }

                    return csvEntry;
                }
            }

            // Null is also returned when no range item is named RangeItem1.
            return null;
        }
    }
}
