/*
 * Reads the comma-separated Margin value under Layout and maps its first four pieces, in order, to
 * Left, Top, Right and Bottom inside a Margin Struct. A missing Layout/Margin element yields null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Margin between text and the edge of the object.
    /// </summary>
    internal class Margin : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">property element</param>
        public Margin(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        /// Migrate the property
        /// </summary>
        /// <returns>Dictionary property name, value or null if the property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            if (!AssignNavigator(Utility.CreatePropertyQuery("Layout") + "/Layout/" + Utility.CreatePropertyQuery("Margin")))
            {
                return null;
            }

            var properties = new List<object>();
            // Pieces are stored as the split strings without trimming or parsing, so "5, 10"
            // yields Left "5" and Top " 10".
            var internalValues = PropertyNavigator.Value.Split(',');

            if (!internalValues.Any())
            {
                return null;
            }

            properties.Add("Left", PropertyValueType.Int, internalValues[0]);

            // ElementAtOrDefault gives null past the end of the array, so a value with two pieces
            // gets only Left and Top. Any pieces beyond the fourth are ignored.
            if (internalValues.ElementAtOrDefault(1) != null)
            {
                properties.Add("Top", PropertyValueType.Int, internalValues[1]);
            }

            if (internalValues.ElementAtOrDefault(2) != null)
            {
                properties.Add("Right", PropertyValueType.Int, internalValues[2]);
            }

            if (internalValues.ElementAtOrDefault(3) != null)
            {
                properties.Add("Bottom", PropertyValueType.Int, internalValues[3]);
            }

            return Utility.GetDictionary("Margin", PropertyValueType.Struct, properties);
        }
    }
}
