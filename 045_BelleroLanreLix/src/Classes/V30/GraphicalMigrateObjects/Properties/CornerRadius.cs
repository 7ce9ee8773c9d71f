/*
 * Builds a CornerRadius struct dictionary from a corner element, taking a RoundedCorner child
 * first and a CutCorner child only when that is absent. The navigator is then moved onto the found
 * node so the following relative queries read its fields. Without a corner node, or without a
 * Radius under it, the struct holds only a Style of 0. Otherwise it holds Style plus four corner
 * radii, read separately or copied from one shared Radius depending on ConstrainProportion.
 */
#region Using Directive

using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class CornerRadius : BaseProperty, IMigrateProperty
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="Properties.CornerRadius" /> class.
        /// </summary>
        /// <param name="propertyNavigator">The property navigator.</param>
        public CornerRadius(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Migrates this instance.
        /// </summary>
        public IDictionary<string, object> Migrate()
        {
            var migrateValue = new List<object>();
            // The ?? fallback means RoundedCorner wins when both kinds are present; CutCorner is
            // queried only when no RoundedCorner exists.
            var node = PropertyNavigator.SelectSingleNode(Utility.ConvertToXmlQuery("{Corner}/RoundedCorner")) ??
                       PropertyNavigator.SelectSingleNode(Utility.ConvertToXmlQuery("{Corner}/CutCorner"));
            if (node == null)
            {
                // With no corner element at all, the struct carries just Style 0 and no corner
                // radii.
                migrateValue.Add("Style", PropertyValueType.Enum, 0);
                return Utility.GetDictionary("CornerRadius", PropertyValueType.Struct, migrateValue);
            }
            // Later queries, including those inside MigrateProperty, run against the corner node.
            // When no node was found, the method has already returned with a style of 0.
            PropertyNavigator = node;
            // A corner node without a Radius element is handled like no corner: only Style 0 is
            // emitted, and neither the stored style nor any radii are read from it.
            if (PropertyNavigator?.SelectSingleNode(Utility.ConvertToXmlQuery("{Radius}")) == null)
            {
                migrateValue.Add("Style", PropertyValueType.Enum, 0);
            }
            else
            {
                migrateValue.AddIfNotNull(
                    MigrateProperty("{Style}", "Style", PropertyValueType.Enum));
                // When ConstrainProportion is false each corner keeps its own stored value; when
                // true the single Radius is copied to all four and the per-corner elements are not
                // read.
                if (!PropertyNavigator.GetBooleanValueFromProperty("ConstrainProportion"))
                {
                    migrateValue.AddIfNotNull(MigrateProperty("{RadiusTopLeft}",
                        "TopLeft", PropertyValueType.Int));
                    migrateValue.AddIfNotNull(MigrateProperty("{RadiusTopRight}",
                        "TopRight", PropertyValueType.Int));
                    migrateValue.AddIfNotNull(MigrateProperty("{RadiusBottomLeft}",
                        "BottomLeft", PropertyValueType.Int));
                    migrateValue.AddIfNotNull(MigrateProperty("{RadiusBottomRight}",
                        "BottomRight", PropertyValueType.Int));
                }
                else
                {
                    // Example: with ConstrainProportion true and Radius 8, TopLeft, TopRight,
                    // BottomLeft and BottomRight each get 8.
                    var radius = PropertyNavigator.GetIntValueFromProperty("Radius");
                    migrateValue.Add(Utility.GetDictionary("TopLeft",
                        PropertyValueType.Int,
                        radius));
                    migrateValue.Add(Utility.GetDictionary("TopRight",
                        PropertyValueType.Int,
                        radius));
                    migrateValue.Add(Utility.GetDictionary("BottomLeft",
                        PropertyValueType.Int,
                        radius));
                    migrateValue.Add(Utility.GetDictionary("BottomRight",
                        PropertyValueType.Int,
                        radius));
                }
            }
            // Uses the same struct name as the early return, so callers get one shape holding
            // Style and, when a Radius exists, up to four corner entries.
            return Utility.GetDictionary("CornerRadius", PropertyValueType.Struct, migrateValue);
        }

        #endregion
    }
}
