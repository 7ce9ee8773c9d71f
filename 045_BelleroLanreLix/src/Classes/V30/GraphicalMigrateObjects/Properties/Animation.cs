/*
 * Turns an Animation element into a nested Struct dictionary named Animation. Once the Animation
 * element is located, each position, rotation and scaling value is migrated separately and kept
 * only when MigrateProperty gives a result. The fill-level values are gathered into their own
 * FillLevel Struct, which is nested inside. A missing Animation element yields null. An Animation
 * element with no usable children still yields an Animation Struct with an empty member list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    /// <summary>
    /// Animation configuration.
    /// </summary>
    internal class Animation : BaseProperty, IMigrateProperty
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyNavigator">property element</param>
        public Animation(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        /// <summary>
        /// Migrate the property
        /// </summary>
        /// <returns>Dictionary property name, value or null if the property could not be converted</returns>
        public IDictionary<string, object> Migrate()
        {
            // The paths below are written from the Animation element onward, so a failed lookup
            // ends the migration here with null rather than a partial struct.
            if (!AssignNavigator("{Animation}/Animation"))
            {
                return null;
            }

            var properties = new List<object>();
            properties.AddIfNotNull(MigrateProperty("{Position}/Position/{HorizontalOffset}", "HorizontalOffset", PropertyValueType.Int));
            properties.AddIfNotNull(MigrateProperty("{Position}/Position/{VerticalOffset}", "VerticalOffset", PropertyValueType.Int));
            properties.AddIfNotNull(MigrateProperty("{Rotation}/Rotation/{HorizontalCenter}", "RotationCenterX", PropertyValueType.Int));
            properties.AddIfNotNull(MigrateProperty("{Rotation}/Rotation/{VerticalCenter}", "RotationCenterY", PropertyValueType.Int));
            properties.AddIfNotNull(MigrateProperty("{Rotation}/Rotation/{Angle}", "RotationAngle", PropertyValueType.Int));
            // The scaling center is emitted as HorizontalAnchor and VerticalAnchor, so the target
            // names differ from the source element names here.
            properties.AddIfNotNull(MigrateProperty("{Scaling}/Scaling/{HorizontalCenter}", "HorizontalAnchor", PropertyValueType.Int));
            properties.AddIfNotNull(MigrateProperty("{Scaling}/Scaling/{VerticalCenter}", "VerticalAnchor", PropertyValueType.Int));
            properties.AddIfNotNull(MigrateProperty("{Scaling}/Scaling/{HorizontalScale}", "HorizontalScale", PropertyValueType.Int));
            properties.AddIfNotNull(MigrateProperty("{Scaling}/Scaling/{VerticalScale}", "VerticalScale", PropertyValueType.Int));

            var fillProperties = new List<object>();
            fillProperties.AddIfNotNull(MigrateProperty("{FillLevel}/FillLevel/{Enable}", "Enable", PropertyValueType.Bool));
            fillProperties.AddIfNotNull(MigrateProperty("{FillLevel}/FillLevel/{HorizontalValue}", "HorizontalFill", PropertyValueType.Int));
            fillProperties.AddIfNotNull(MigrateProperty("{FillLevel}/FillLevel/{HorizontalStartPoint}", "HorizontalStartPoint", PropertyValueType.Enum));
            fillProperties.AddIfNotNull(MigrateProperty("{FillLevel}/FillLevel/{VerticalValue}", "VerticalFill", PropertyValueType.Int));
            fillProperties.AddIfNotNull(MigrateProperty("{FillLevel}/FillLevel/{VerticalStartPoint}", "VerticalStartPoint", PropertyValueType.Enum));
            // BackAreaColor goes through MigrateColor instead of MigrateProperty and is stored in
            // the fill struct as BackColor.
            fillProperties.AddIfNotNull(MigrateColor("{FillLevel}/FillLevel/{BackAreaColor}", "BackColor"));
            // FillLevel is attached only when at least one of its six members converted. With
            // none, the Animation struct has no FillLevel entry at all rather than an empty one.
            if (fillProperties.Any())
            {
                properties.Add(Utility.GetDictionary("FillLevel", PropertyValueType.Struct, fillProperties));
            }

            return Utility.GetDictionary("Animation", PropertyValueType.Struct, properties);
        }
    }
}
