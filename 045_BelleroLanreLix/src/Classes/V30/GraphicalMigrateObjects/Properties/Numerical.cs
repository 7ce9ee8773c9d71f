/*
 * Migrates the display and input settings of numeric and date-time objects. Each class except
 * Format copies one property with a fixed value type, sometimes under a new key: Pattern becomes
 * DateTimeFormat and InsideRadius becomes InnerRadius. Format turns a format name into a numeric
 * code, unless the Format node holds a binding, in which case the binding is migrated as it is.
 * Each class reads only from the navigator it is given, so the classes can run in any order.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Bellero.LanreLix.Common;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class DateTimeFormat : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public DateTimeFormat(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // The key changes from Pattern to DateTimeFormat, and the value is copied as a plain
            // string without checking the pattern.
            return MigrateProperty(Utility.CreatePropertyQuery("Pattern"), "DateTimeFormat", PropertyValueType.String,
                null);
        }
    }

    internal class InputMax : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public InputMax(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // InputMax and InputMin are migrated by separate objects, and nothing here checks that
            // the minimum is below the maximum.
            return MigrateProperty(Utility.CreatePropertyQuery("InputMax"), "InputMax", PropertyValueType.Int, null);
        }
    }

    internal class InputMin : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public InputMin(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("InputMin"), "InputMin", PropertyValueType.Int, null);
        }
    }

    internal class InsideRadius : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public InsideRadius(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // Uses the same source and key as the radius inside Symmetric, so both routes produce
            // InnerRadius.
            return MigrateProperty(Utility.CreatePropertyQuery("InsideRadius"), "InnerRadius", PropertyValueType.Int, null);
        }
    }

    internal class OverwriteInputRange : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public OverwriteInputRange(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("OverwriteInputRange"),
                                            "OverwriteInputRange", PropertyValueType.Bool, null);
        }
    }

    internal class DigitGrouping : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public DigitGrouping(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("DigitGrouping"), "DigitGrouping", PropertyValueType.Bool
                                            , null);
        }
    }

    internal class ZeroSuppress : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public ZeroSuppress(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("ZeroSuppress"), "ZeroSuppress", PropertyValueType.Bool
                                            , null);
        }
    }

    internal class Format : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public Format(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // The code below reads the selected Format node through PropertyNavigator. Without a
            // Format node no entry is produced.
            if (!AssignNavigator(Utility.CreatePropertyQuery("Format")))
            {
                return null;
            }

            // A bound format keeps its binding and goes through the general Enum migration instead
            // of the name table.
            if (PropertyNavigator.InnerXml.Contains("Binding"))
                return MigrateProperty(Utility.CreatePropertyQuery("Format"), "Format", PropertyValueType.Enum, null);

            int formatInt;
            // Matching is exact and case-sensitive. Names not listed map to 6, and no name maps to
            // 5; for example, Hex gives 1 and FloatScientific gives 8.
            switch (PropertyNavigator.Value)
            {
                case "Decimal":
                    formatInt = 0;
                    break;
                case "Hex":
                    formatInt = 1;
                    break;
                case "Octal":
                    formatInt = 2;
                    break;
                case "Binary":
                    formatInt = 3;
                    break;
                case "BCD":
                    formatInt = 4;
                    break;
                case "FloatAuto":
                    formatInt = 7;
                    break;
                case "FloatScientific":
                    formatInt = 8;
                    break;
                default:
                    formatInt = 6;
                    break;
            }

            // The code is emitted as an Enum value under the same Format key that the bound route
            // uses.
            return Utility.GetDictionary("Format", PropertyValueType.Enum, formatInt);
        }
    }

    internal class FloatDigits : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public FloatDigits(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("FloatDigits"), "FloatDigits",
                                            PropertyValueType.Int,
                                            null);
        }
    }

    internal class DisplayZero : BaseProperty, Interfaces.V30.IMigrateProperty
    {
        public DisplayZero(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            return MigrateProperty(Utility.CreatePropertyQuery("DisplayZero"), "DisplayZero", PropertyValueType.Bool
                                            , null);
        }
    }
}
