/*
 * Converts a shadow element into a Shadow struct dictionary. It first points the navigator at the
 * Shadow node, then collects the Show flag as Enabled, the two thicknesses, the alignments after
 * remapping their stored codes, and the first entry of the migrated ShadowColor. Alignment entries
 * whose element is missing are left out, so the struct may be partial.
 */
#region Using Directive

using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

#endregion

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class Shadow : BaseProperty, IMigrateProperty
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="Properties.Shadow" /> class.
        /// </summary>
        /// <param name="propertyNavigator">The property navigator.</param>
        public Shadow(XPathNavigator propertyNavigator) : base(propertyNavigator)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Migrates this instance.
        /// </summary>
        public IDictionary<string, object> Migrate()
        {
            // Later relative queries depend on this repositioning; when it fails the method
            // returns null instead of an empty Shadow struct.
            if (!this.AssignNavigator("{Shadow}/Shadow"))
            {
                return null;
            }
            var shadowPropertyList = new List<object>();
            shadowPropertyList.AddIfNotNull(
                MigrateProperty("{Show}", "Enabled",
                    PropertyValueType.Bool));
            shadowPropertyList.AddIfNotNull(
                MigrateProperty("{HorizontalThickness}", "HorizontalThickness",
                    PropertyValueType.Int));
            shadowPropertyList.AddIfNotNull(
                MigrateProperty("{VerticalThickness}", "VerticalThickness",
                    PropertyValueType.Int));
            // Alignments are not read through MigrateProperty because the stored number must first
            // pass through ConvertToHorizontalValue or ConvertToVerticalValue.
            var horizontalNavigator =
                PropertyNavigator?.SelectSingleNode(Utility.CreatePropertyQuery("HorizontalAlignment"));
            if (horizontalNavigator != null)
            {
                shadowPropertyList.AddIfNotNull(Utility.GetDictionary("HorizontalAlignment",
                    PropertyValueType.Enum,
                    ConvertToHorizontalValue(horizontalNavigator.Value)));
            }
            var verticalNavigator =
                PropertyNavigator?.SelectSingleNode(Utility.CreatePropertyQuery("VerticalAlignment"));
            if (verticalNavigator != null)
            {
                shadowPropertyList.AddIfNotNull(Utility.GetDictionary("VerticalAlignment",
                    PropertyValueType.Enum,
                    ConvertToVerticalValue(verticalNavigator.Value)));
            }
            var shadowColorProperty =
                MigrateColor(Utility.CreatePropertyQuery("ShadowColor"), "Color") as
                    Dictionary<string, object>;
            if (shadowColorProperty != null)
            {
                // Only the first element of the Value list from MigrateColor is added, directly to
                // the Shadow list, without the outer Color dictionary around it.
                var colorObjects = shadowColorProperty["Value"] as List<object>;
                shadowPropertyList.AddIfNotNull(colorObjects?[0]);
            }
            return Utility.GetDictionary("Shadow", PropertyValueType.Struct, shadowPropertyList);
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Maps stored codes 0, 1 and 2 to 1, 4 and 2; any other integer falls back to 4, the same
        /// result as code 1. int.Parse throws a FormatException on non-numeric text.
        /// </summary>
        private int ConvertToHorizontalValue(string value)
        {
            switch (int.Parse(value))
            {
                case 0: return 1;
                case 1: return 4;
                case 2: return 2;
            }
            return 4;
        }

        /// <summary>
        /// Same scheme for the vertical axis: 0, 1 and 2 become 32, 128 and 64, and any other
        /// integer yields 128, matching code 1; for example a stored 5 gives 128.
        /// </summary>
        private int ConvertToVerticalValue(string value)
        {
            switch (int.Parse(value))
            {
                case 0: return 32;
                case 1: return 128;
                case 2: return 64;
            }
            return 128;
        }

        #endregion
    }
}
