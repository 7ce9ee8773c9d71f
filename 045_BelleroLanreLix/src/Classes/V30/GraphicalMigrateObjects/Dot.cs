/*
 * Migrates a dot as an Ellipse whose size comes from a single Size value. After the base
 * properties and Fill are collected, Height and Width are found by name in the Properties list and
 * set to that size, or added when missing. Border is forced to a value of type 0, and
 * ObjectAlignment is replaced with fixed values.
 */
#region

using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.SharedInterfaces.Interfaces;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects
{
    internal class Dot : BaseGraphicObject
    {
        private readonly XPathNavigator _objectNavigator;

        public Dot(XPathNavigator objectNavigator, IScreen currentScreen)
            : base(objectNavigator, currentScreen)
        {
            _objectNavigator = objectNavigator;
        }
        #region Public Methods

        public override IDictionary<string, object> Migrate()
        {
            var x = base.Migrate();
            x["Type"] = "Ellipse";
            var properties = x["Properties"] as List<object>;
            properties.AddIfNotNull(PropertyFactory.GetProperty("Fill").Migrate());
            // Example: a Size of 8 gives Height 8 and Width 8, replacing whatever the base Height
            // and Width properties produced.
            var size = _objectNavigator.GetIntValueFromProperty("Size");
            var height = GetDictionary(properties, "Height");
            if (height != null)
            {
                height["Value"] = size;
            }
            else
            {
                properties?.Add(Utility.GetDictionary("Height", PropertyValueType.Int, size));
            }

            var width = GetDictionary(properties, "Width");
            if (width != null)
            {
                width["Value"] = size;
            }
            else
            {
                properties?.Add(Utility.GetDictionary("Width", PropertyValueType.Int, size));
            }

            // Whether the base list already holds Border depends on the element's Type node.
            // Either way, the result is a Border whose value list holds a single Type entry of 0.
            var border = GetDictionary(properties, "Border");
            if (border != null)
            {
                border["Value"] = new List<object>
                {
                    Utility.GetDictionary("Type", PropertyValueType.Int, 0)
                };
            }
            else
            {
                properties?.Add(Utility.GetDictionary("Border", PropertyValueType.Brush,
                    new List<object>
                    {
                        Utility.GetDictionary("Type", PropertyValueType.Int, 0)
                    }));
            }

            // Alignment is only replaced here, never added. The base Migrate always appends
            // ObjectAlignment, so it is found.
            var alignment = GetDictionary(properties, "ObjectAlignment");
            if (alignment != null)
            {
                alignment["Value"] = new List<object>
                {
                    Utility.GetDictionary("Horizontal", PropertyValueType.Enum, 1),
                    Utility.GetDictionary("Vertical", PropertyValueType.Enum, 32)
                };
            }

            return x;
        }

        #endregion

        /// <summary>
        /// Returns the first entry whose Name equals the given text, or null when none matches.
        /// Each entry is cast to Dictionary&lt;string, object&gt; to read its Name.
        /// </summary>
        private Dictionary<string, object> GetDictionary(List<object> properties, string value)
        {
            return properties.FirstOrDefault(
                x => (x as Dictionary<string, object>)["Name"].ToString() == value) as Dictionary<string, object>;
        }
    }
}
