/*
 * Builds the LabelAttribute struct for a scale object whose scale labels are enabled. Migrate
 * reads the scale type, then calls AssignNavigator with the ScaleLabel path. It next migrates Min,
 * Max, the label position, the alignment and the number format from the queries that follow. Last,
 * MigratePropertyFactory supplies text color, digit, grouping, font and zero-suppress settings.
 * The result is null when labels are disabled or the assignment fails.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using System.Collections.Generic;
using System.Xml.XPath;
using static Bellero.LanreLix.Classes.V30.Extensions;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class LabelAttribute : BaseProperty, IMigrateProperty
    {
        public LabelAttribute(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            if (!PropertyNavigator.GetBooleanValueFromProperty("IsScaleLabel"))
                return null;

            // The scale type is read before AssignNavigator is called, and it serves only to
            // choose the target name for the label position below.
            var scaleType = PropertyNavigator.GetIntValueFromProperty("{Scale}/ScaleAttribute/{ScaleType}");
            if (!AssignNavigator("{ScaleLabel}/ScaleLabel"))
                return null;

            var labelProperties = new List<object>();
            labelProperties.AddIfNotNull(MigrateProperty("{Min}", "Min", PropertyValueType.Int));
            labelProperties.AddIfNotNull(MigrateProperty("{Max}", "Max", PropertyValueType.Int));

            string positionPropertyName;
            // Scale type 1 gives LabelPositionVtype, 2 gives LabelPosition, and any other value
            // gives LabelPositionHtype; the source LabelPosition value is copied unchanged under
            // the chosen name.
            switch (scaleType)
            {
                case 1:
                    positionPropertyName = "LabelPositionVtype";
                    break;

                case 2:
                    positionPropertyName = "LabelPosition";
                    break;

                default:
                    positionPropertyName = "LabelPositionHtype";
                    break;
            }

            labelProperties.AddIfNotNull(MigrateProperty("{LabelPosition}", positionPropertyName, PropertyValueType.Enum));
            labelProperties.AddIfNotNull(MigrateHorizontalAlignment());
            labelProperties.AddIfNotNull(MigrateFormat());

            // The factory is built from the object navigator and the current screen, and it
            // resolves each named property to its own migrator; the results are appended in the
            // order listed.
            var propertyFactory = new MigratePropertyFactory(PropertyNavigator, CurrentScreen);
            labelProperties.AddIfNotNull(propertyFactory.GetProperty("TextColor").Migrate());
            labelProperties.AddIfNotNull(propertyFactory.GetProperty("IntegerDigits").Migrate());
            labelProperties.AddIfNotNull(propertyFactory.GetProperty("FloatDigits").Migrate());
            labelProperties.AddIfNotNull(propertyFactory.GetProperty("DigitGrouping").Migrate());
            labelProperties.AddIfNotNull(propertyFactory.GetProperty("Font").Migrate());
            labelProperties.AddIfNotNull(propertyFactory.GetProperty("ZeroSuppress").Migrate());

            return Utility.GetDictionary("LabelAttribute", PropertyValueType.Struct, labelProperties);
        }

        private IDictionary<string, object> MigrateFormat()
        {
            // When Format is null or empty, no entry is produced. Otherwise BCD gives 4, Binary 3,
            // Hex 1, Octal 2, and any other text gives 5.
            var format = PropertyNavigator.GetStringValueFromProperty("Format");
            if (string.IsNullOrEmpty(format))
                return null;

            int value;
            switch (format)
            {
                case "BCD":
                    value = 4;
                    break;

                case "Binary":
                    value = 3;
                    break;

                case "Hex":
                    value = 1;
                    break;

                case "Octal":
                    value = 2;
                    break;

                default:
                    value = 5;
                    break;
            }

            return Utility.GetDictionary("Format", PropertyValueType.Enum, value);
        }

        private IDictionary<string, object> MigrateHorizontalAlignment()
        {
            // Uses the same remapping as the column alignments: 0 gives 1, 2 gives 2, and any
            // other code gives 4. A missing value produces no entry.
            var horizontalAlignment = PropertyNavigator.GetNullableIntValueFromProperty("{HorizontalAlignment}");
            if (horizontalAlignment == null)
                return null;

            switch (horizontalAlignment.Value)
            {
                case 0:
                    horizontalAlignment = 1;
                    break;
                case 2:
                    horizontalAlignment = 2;
                    break;
                default:
                    horizontalAlignment = 4;
                    break;
            }

            return Utility.GetDictionary("HorizontalAlignment", PropertyValueType.Enum, horizontalAlignment.Value);
        }
    }
}
