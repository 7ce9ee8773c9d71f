/*
 * Maps an XML element that describes a graphical object to the migrate object that converts it,
 * and keeps a name-to-type lookup of panel objects. GetMigrateObject takes the type from the
 * element's "Type" property, falls back to the element name, and admits only names in
 * SupportedObjects, compared without regard to case. Unsupported elements give null. Several names
 * map to classes with other names, such as ListBox to DropdownList, OpenPath to Bezier, ClosedPath
 * to Path and SpreadSheet to AlarmSummary, and Canvas alone also receives the factory itself.
 * GetObjectTypeByName returns null until SetPanelObjects has supplied a non-empty dictionary.
 */
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Linq;

namespace Bellero.LanreLix.Classes.V30
{
    internal class GraphicObjectFactory : IGraphicObjectFactory
    {
        /// <summary>
        /// Stays null until SetPanelObjects is called, and it holds the caller's dictionary by
        /// reference, so later changes by the caller show through here.
        /// </summary>
        private Dictionary<string, string> _panelObjects;

        /// <summary>
        /// The set uses the default case-sensitive comparer, so the case-ignoring lookups below run
        /// LINQ's Contains over every entry. Each of the 36 names has a matching switch case, and a
        /// name added here without a case makes the switch throw.
        /// </summary>
        public static readonly HashSet<string> SupportedObjects = new HashSet<string>()
        {
            "Arc",
            "Arch",
            "DateTimeDisplay",
            "Dot",
            "Doughnut",
            "Ellipse",
            "Image",
            "Lamp",
            "Line",
            "ListBox",
            "NumericDisplay",
            "Pie",
            "Polygon",
            "Polyline",
            "Rectangle",
            "StringDisplay",
            "Switch",
            "TextBox",
            "SymPolygon",
            "CheckBox",
            "RadioSwitch",
            "StateLamp",
            "ToggleSwitch",
            "Frame",
            "IngredientViewer",
            "RecipeListBox",
            "OpenPath",
            "ClosedPath",
            "Scale",
            "Trend",
            "WebBrowser",
            "BlockTrend",
            "PictureDisplay",
            "SpreadSheet",
            "ComplexObject",
            "Canvas"
        };

        public IMigrateObject GetMigrateObject(XPathNavigator child, IScreen currentScreen)
        {
            // When Type is empty or unsupported, the element name is used instead; for example, an
            // element named "Ellipse" with no Type property still yields an Ellipse, and a Type of
            // "rectangle" is admitted as "Rectangle".
            var type = child.GetStringValueFromProperty("Type");
            if (!SupportedObjects.Contains(type, StringComparer.InvariantCultureIgnoreCase))
            {
                type = child.Name;
                if (!SupportedObjects.Contains(type, StringComparer.InvariantCultureIgnoreCase))
                {
                    return null;
                }
            }


            // The switch compares case-sensitively, while the lookup above ignores case, so the
            // admitted name is first mapped to its spelling in SupportedObjects.
            type = SupportedObjects.First(s => string.Equals(s, type, StringComparison.InvariantCultureIgnoreCase));
            // After the normalization above, every admitted name hits a case, so the default
            // branch is reached only if the set and the switch diverge.
            switch (type)
            {
                case "Arc":
                    return new Arc(child, currentScreen);

                case "Arch":
                    return new Arch(child, currentScreen);

                case "DateTimeDisplay":
                    return new DateTimeDisplay(child, currentScreen);

                case "Dot":
                    return new Dot(child, currentScreen);

                case "Doughnut":
                    return new Doughnut(child, currentScreen);

                case "Ellipse":
                    return new Ellipse(child, currentScreen);

                case "Image":
                    return new Image(child, currentScreen);

                case "Lamp":
                    return new Lamp(child, currentScreen);

                case "Line":
                    return new Line(child, currentScreen);

                case "ListBox":
                    return new DropdownList(child, currentScreen);

                case "NumericDisplay":
                    return new NumericDisplay(child, currentScreen);

                case "Pie":
                    return new Pie(child, currentScreen);

                case "Polygon":
                    return new Polygon(child, currentScreen);

                case "Polyline":
                    return new Polyline(child, currentScreen);

                case "Rectangle":
                    return new Rectangle(child, currentScreen);

                case "Scale":
                    return new Scale(child, currentScreen);

                case "StringDisplay":
                    return new StringDisplay(child, currentScreen);

                case "Switch":
                    return new Switch(child, currentScreen);

                case "TextBox":
                    return new TextBox(child, currentScreen);

                case "SymPolygon":
                    return new SymPolygon(child, currentScreen);

                case "CheckBox":
                    return new CheckBox(child, currentScreen);

                case "RadioSwitch":
                    return new RadioSwitch(child, currentScreen);

                case "StateLamp":
                    return new StateLamp(child, currentScreen);

                case "ToggleSwitch":
                    return new ToggleSwitch(child, currentScreen);

                case "Frame":
                    return new Frame(child, currentScreen);

                case "IngredientViewer":
                    return new IngredientViewer(child, currentScreen);

                case "RecipeListBox":
                    return new RecipeListBox(child, currentScreen);

                case "OpenPath":
                    return new Bezier(child, currentScreen);

                case "ClosedPath":
                    return new Path(child, currentScreen);

                case "Trend":
                    return new Trend(child, currentScreen);

                case "WebBrowser":
                    return new WebBrowser(child, currentScreen);

                case "BlockTrend":
                    return new BlockTrend(child, currentScreen);

                case "PictureDisplay":
                    return new PictureDisplay(child, currentScreen);

                case "SpreadSheet":
                    return new AlarmSummary(child, currentScreen);

                case "ComplexObject":
                    return new ComplexObject(child, currentScreen);

                case "Canvas":
                    // Canvas is the only object constructed with this factory as an extra
                    // argument.
                    return new Canvas(child, this, currentScreen);

                default:
                    throw new InvalidOperationException("Invalid object");
            }
        }

        /// <summary>
        /// Returns null when no lookup is set, when it is empty, or when the name is absent;
        /// matching follows the supplied dictionary's own comparer, and a null name makes
        /// ContainsKey throw once the dictionary has entries.
        /// </summary>
        public string GetObjectTypeByName(string objectName)
        {
            if (_panelObjects == null || _panelObjects.Count == 0)
            {
                return null;
            }

            if (!_panelObjects.ContainsKey(objectName))
            {
                return null;
            }

            return _panelObjects[objectName];
        }

        /// <summary>
        /// Replaces the whole lookup; passing null or an empty dictionary makes GetObjectTypeByName
        /// return null for every name.
        /// </summary>
        public void SetPanelObjects(Dictionary<string, string> panelObjects)
        {
            _panelObjects = panelObjects;
        }

    }
}
