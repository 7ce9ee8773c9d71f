/*
 * Migrates the settings of list-style objects: how many lines are visible, the selected value and
 * index, and the list of items. Most classes copy one property under a key of the same name with a
 * fixed value type. ListItems instead walks every ListItem node and builds a list of wrapped
 * entries, so an object with no items still gets an Items entry holding an empty list.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class NumberOfDisplayLine : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public NumberOfDisplayLine(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("NumberOfDisplayLine"), "NumberOfDisplayLine",
                                            PropertyValueType.Int, null);
        }
    }

    internal class SelectedValue : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public SelectedValue(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("SelectedValue"), "SelectedValue", PropertyValueType.String,
                                            null);
        }
    }

    internal class ListItems : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ListItems(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // Selects every ListItem under the ListItems element, and document order becomes the
            // order of the output items.
            XPathNodeIterator navigatorItems = PropertyNavigator.Select(Utility.ConvertToXmlQuery("{ListItems}/ListItems/ListItem"));
            List<object> items = new List<object>();
            foreach (XPathNavigator navigator in navigatorItems)
            {
                // Each item's Value is migrated relative to that item's own node, not relative to
                // PropertyNavigator.
                IDictionary<string, object> item = MigrateProperty(navigator, "{Value}", "Item", PropertyValueType.String);
                // Items that migrate to null are dropped, so the output can be shorter than the
                // node count; for example, three nodes with one null give two entries. Each kept
                // item is wrapped as a one-element Value list.
                if (item != null)
                {
                    items.Add(new Dictionary<string, object>(){
				    {"Value", new List<object>(){item}}
			    });
                }
            }
            return Utility.GetDictionary("Items", PropertyValueType.List, PropertyValueType.String, items);
        }
    }

    internal class SelectedIndex : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public SelectedIndex(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("SelectedIndex"), "SelectedIndex", PropertyValueType.Int, null);
        }
    }
}
