/*
 * Migrates a group element into a GroupObject dictionary that carries Fill and a copy of its
 * Location named _GroupOriginalPosition, extended with Width and Height. The injected factory
 * migrates each direct child element other than Property nodes, using the current screen. Every
 * migrated child that has a Location gets a matching _OriginalPosition entry. The children are
 * stored under Children, and a group with no migrated children yields null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Canvas : BaseGraphicObject
    {
        private readonly IGraphicObjectFactory _graphicObjectFactory;
        private readonly XPathNavigator _objectNavigator;

        public Canvas(XPathNavigator objectNavigator, IGraphicObjectFactory graphicObjectFactory, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
            _graphicObjectFactory = graphicObjectFactory;
        }

        public override IDictionary<string, object> Migrate()
        {
            IDictionary<string, object> entries = base.Migrate();
            entries["Type"] = "GroupObject";
            var properties = entries["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());

            // The copy gets its own Value list, so adding Width and Height to it leaves the
            // Location entry as it is.
            var location = GetDictionary(properties, "Location");
            var groupLocation = location != null
                ? new Dictionary<string, object> (location) { ["Value"] = new List<object> (location["Value"] as List<object>) }
                : null;
            if (groupLocation != null)
            {
                // The copy is added first and renamed after; because the list holds the same
                // object, the new name shows in the list.
                properties.AddIfNotNull(groupLocation);
                groupLocation["Name"] = "_GroupOriginalPosition";
                var groupLoctionProperties = groupLocation["Value"] as List<object>;
                groupLoctionProperties.AddIfNotNull(GetDictionary(properties, "Width"));
                groupLoctionProperties.AddIfNotNull(GetDictionary(properties, "Height"));
            }

            var children = new List<object>();
            // Only direct element children are visited here; any deeper levels are left to
            // whatever object the factory returns for each child.
            foreach (XPathNavigator objectNavigator in _objectNavigator.SelectChildren(XPathNodeType.Element))
            {
                if (objectNavigator.Name == "Property")
                    continue;
                var innerEntry = _graphicObjectFactory.GetMigrateObject(objectNavigator, _currentScreen)?.Migrate();
                children.AddIfNotNull(innerEntry);
                if (innerEntry != null)
                {
                    var innerProperties = innerEntry["Properties"];
                    var position = GetDictionary(innerProperties as List<object>, "Location");
                    if (position != null)
                    {
                        // Copied with its own Value list, as the group position is; Width and Height
                        // stay out of the child's Location.
                        var innerPosition = new Dictionary<string, object> (position) { ["Value"] = new List<object> (position["Value"] as List<object>) };
                        innerPosition["Name"] = "_OriginalPosition";
                        var innerPositionProperty = innerPosition["Value"] as List<object>;
                        // Example: a Location whose Value holds two entries gives an
                        // _OriginalPosition with four, those two followed by the child's Width and
                        // Height property dictionaries; a missing Width or Height is looked up as
                        // null.
                        innerPositionProperty.AddIfNotNull(GetDictionary(innerProperties as List<object>, "Width"));
                        innerPositionProperty.AddIfNotNull(GetDictionary(innerProperties as List<object>, "Height"));
                        (innerProperties as List<object>).Add(innerPosition);
                    }
                }
            }

            // A null result means the group produces no dictionary at all, even though Fill and
            // the group position copy were already built.
            if (children.Count == 0)
                return null;
            entries["Children"] = children;

            return entries;
        }

        /// <summary>
        /// Returns the first entry whose Name equals value, or null if none matches; every entry is
        /// expected to be a dictionary with a Name key, since the lookup casts and indexes it
        /// directly.
        /// </summary>
        private Dictionary<string, object> GetDictionary(List<object> properties, string value)
        {
            return properties.FirstOrDefault(x => (x as Dictionary<string, object>)["Name"].ToString() == value) as Dictionary<string, object>;
        }
    }
}
