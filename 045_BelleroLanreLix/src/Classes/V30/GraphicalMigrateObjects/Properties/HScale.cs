/*
 * Reuses the TrendScale migration on the HScale trend scale node. It then removes two entries from
 * the result's contents and retags the result as an HScale struct.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class HScale : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public HScale(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            IDictionary<string, object> trendScale =
                new TrendScale(this.PropertyNavigator.SelectSingleNode("Property[@ID='HScale']/TrendScale")).Migrate();

            // The TrendScale result must hold its entries as a list under Value, or this cast
            // throws.
            IList<object> contents = (IList<object>)trendScale["Value"];

            // Matching entries are collected first and removed afterwards. Removing them while the
            // foreach enumerates the same list would invalidate the enumeration.
            var contentsToDelete = new List<object>();
            foreach (IDictionary<string, object> content in contents)
            {
                // Marks for removal the AxisPositionHtype entry and the entry named by
                // SchemeNames.Type.
                if ((string)content[SchemeNames.PropertyNameString] == "AxisPositionHtype" ||
                    (string)content[SchemeNames.PropertyNameString] == SchemeNames.Type)
                {
                    contentsToDelete.Add(content);
                }
            }

            foreach (object o in contentsToDelete)
            {
                contents.Remove(o);
            }

            // The entries are edited in place, so the same dictionary is renamed and returned as a
            // struct.
            trendScale[SchemeNames.PropertyNameString] = "HScale";
            trendScale[SchemeNames.Type] = SchemeNames.Struct;

            return trendScale;
        }
    }
}
