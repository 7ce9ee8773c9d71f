/*
 * Builds the Columns StructList for an alarm summary from the source object's SpreadSheetColumn
 * nodes. Each column becomes a struct holding its name, title, width, title and content
 * alignments, layout-override flags and, for two column names, converter settings. An alignment
 * that holds a binding is passed through unchanged. Otherwise MapHorizontalAlignment or
 * MapVerticalAlignment remaps the source code to the target enum. Each alignment helper reports
 * through an out flag whether its result departs from the target default. A source with no columns
 * yields a single default Date column.
 */
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces.V30;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal class Columns : BaseProperty, IMigrateProperty
    {
        public Columns(XPathNavigator propertyNavigator)
            : base(propertyNavigator)
        {
        }

        public IDictionary<string, object> Migrate()
        {
            // This path is literal: it matches the Columns property by its ID attribute instead of
            // using braced query syntax.
            var columnNodes = PropertyNavigator.Select(@"Property[@ID='Columns']/SpreadSheetColumns/SpreadSheetColumn");
            var columnsList = new List<object>();
            // The target needs at least one column, so an empty source gets the default Date
            // column plus an information entry in both the event log and the file log.
            if (!columnNodes.Cast<XPathNavigator>().Any())
            {
                columnsList.Add(GetDefaultColumn());
                Helper.Log(EventLogEntryType.Information, "3.0 requires atleast one column to be selected for Alarm Summary. Default 'Date' column is added in migration");
                global::LanreLix.FileLogger.Log(EventLogEntryType.Information, "3.0 requires atleast one column to be selected for Alarm Summary. Default 'Date' column is added in migration");

            }
            foreach (XPathNavigator columnNavigator in columnNodes)
            {
                var columnList = new List<object>();
                // The migrated name is kept as plain text because it selects the converter below;
                // a null result, or one without a Value key, leaves it empty and no converter is
                // added.
                var columnName = MigrateColumnName(columnNavigator);
                string name = string.Empty;
                if (columnName != null && columnName.ContainsKey("Value"))
                    name = columnName["Value"].ToString();

                columnList.AddIfNotNull(columnName);
                columnList.AddIfNotNull(MigrateTitle(columnNavigator));
                columnList.AddIfNotNull(MigrateWidth(columnNavigator));
                // The out flags record, for one layout at a time, whether an axis is bound or
                // differs from its default; they are reused for the content layout after being
                // cleared.
                var textAlignmentOverride = false;
                var verticalAlignmentOverride = false;
                columnList.AddIfNotNull(MigrateTitleTextHorizontalAlignment(columnNavigator, out textAlignmentOverride));
                columnList.AddIfNotNull(MigrateTitleTextVerticalAlignment(columnNavigator, out verticalAlignmentOverride));
                // One override entry covers both axes of the title layout. For example, a
                // horizontal code 0 maps to 1 rather than the default 4, so
                // TitleTextLayoutOverride is added as true.
                if (textAlignmentOverride | verticalAlignmentOverride)
                    columnList.Add(Utility.GetDictionary("TitleTextLayoutOverride", PropertyValueType.Bool, true));

                // Cleared so that the content layout's override depends only on its own alignments
                // and not on the title's.
                textAlignmentOverride = verticalAlignmentOverride = false;
                columnList.AddIfNotNull(MigrateContentTextHorizontalAlignment(columnNavigator, out textAlignmentOverride));
                columnList.AddIfNotNull(MigrateContentTextVerticalAlignment(columnNavigator, out verticalAlignmentOverride));
                if (textAlignmentOverride | verticalAlignmentOverride)
                    columnList.Add(Utility.GetDictionary("ContentTextLayoutOverride", PropertyValueType.Bool, true));

                //need to add converter tags for these two cases                
                if (name == "Different")
                {
                    // A column named Different is shown through MapConverter, configured with an
                    // empty Pattern and the three-entry Map built by GetMapDictionary.
                    columnList.AddIfNotNull(Utility.GetDictionary("Converter", PropertyValueType.String, "MapConverter"));
                    columnList.AddIfNotNull(Utility.GetDictionary("ConverterParameter", PropertyValueType.Struct, PropertyValueType.List, GetConverterParameterDictionary()));
                }
                else if (name == "Alarm Severity")
                {
                    // Only the converter name is added here; this case takes no converter
                    // parameter.
                    columnList.AddIfNotNull(Utility.GetDictionary("Converter", PropertyValueType.String, "SeverityToImageConverter"));
                }

                var columnEntry = new Dictionary<string, object>
                {
                    { "Value", columnList }
                };
                columnsList.Add(columnEntry);
            }

            return Utility.GetDictionary("Columns", PropertyValueType.StructList, PropertyValueType.List, columnsList);
        }



        /// <summary>
        /// Builds the ConverterParameter members in order: an empty Pattern string, then the Map
        /// struct.
        /// </summary>
        private List<object> GetConverterParameterDictionary()
        {
            var parameterDic = new List<object>();

            var patternDic = Utility.GetDictionary("Pattern", PropertyValueType.String, string.Empty);
            var mapDic = Utility.GetDictionary("Map", PropertyValueType.Struct, PropertyValueType.List, GetMapDictionary());

            parameterDic.Add(patternDic);
            parameterDic.Add(mapDic);
            
            return parameterDic;
        }

        /// <summary>
        /// The default column has only a Title and a Width, with the width stored as the string 100
        /// to match the String type that MigrateWidth writes; it has no name, alignment or
        /// converter entries.
        /// </summary>
        private Dictionary<string,object> GetDefaultColumn()
        {
            var columnList = new List<object>();
           
            columnList.Add(Utility.GetDictionary("Title", PropertyValueType.String, "Date"));
            columnList.Add(Utility.GetDictionary("Width", PropertyValueType.String, "100"));
            return new Dictionary<string, object>
                {
                    { "Value", columnList }
                };
        }

        /// <summary>
        /// Map entries are keyed by index: [0] and [1] map to empty strings and [2] maps to X. A
        /// fresh list is built on each call.
        /// </summary>
        private List<object> GetMapDictionary()
        {
            List<object> parameterDic = new List<object>();
            IDictionary<string, object> mapItem1 = Utility.GetDictionary("[0]", PropertyValueType.String, string.Empty);
            IDictionary<string, object> mapItem2 = Utility.GetDictionary("[1]", PropertyValueType.String, string.Empty);
            IDictionary<string, object> mapItem3 = Utility.GetDictionary("[2]", PropertyValueType.String, "X");
            parameterDic.Add(mapItem1);
            parameterDic.Add(mapItem2);
            parameterDic.Add(mapItem3);
            return parameterDic;
        }

        /// <summary>
        /// Remaps a source horizontal code: 0 gives 1, 2 gives 2, and every other code, including
        /// 1, gives 4, which the callers treat as the default.
        /// </summary>
        private int MapHorizontalAlignment(int v24Value)
        {
            switch (v24Value)
            {
                case 0:
                    return 1;
                case 2:
                    return 2;
                default:
                    return 4;
            }
        }

        /// <summary>
        /// Vertical counterpart: 0 gives 32, 2 gives 64, and every other code gives 128, which the
        /// callers treat as the default.
        /// </summary>
        private int MapVerticalAlignment(int v24Value)
        {
            switch (v24Value)
            {
                case 0:
                    return 32;
                case 2:
                    return 64;
                default:
                    return 128;
            }
        }

        private IDictionary<string, object> MigrateColumnName(XPathNavigator column)
        {
            return MigrateProperty(column, "{ColumnName}", "Name", PropertyValueType.String);
        }

        private IDictionary<string, object> MigrateContentTextHorizontalAlignment(XPathNavigator column, out bool textAlignmentOverride)
        {
            // The node must exist, since its InnerXml is read directly. When that text contains
            // Binding, the value is migrated as is and the override flag is always set.
            var horizontalAlignment = column.SelectNode("{ContentTextLayout}/Layout/{HorizontalAlignment}");
            if (horizontalAlignment.InnerXml.Contains("Binding"))
            {
                textAlignmentOverride = true;
                return MigrateProperty(column, "{ContentTextLayout}/Layout/{HorizontalAlignment}", "ContentHorizontalAlignment", PropertyValueType.Enum);
            }
            else
            {
                // A literal value must be an integer string, or int.Parse throws. For example, 2
                // maps to 2 and sets the flag, while 1 maps to the default 4 and leaves it false.
                var value = MapHorizontalAlignment(int.Parse(horizontalAlignment.Value));
                textAlignmentOverride = (value != 4);
                return Utility.GetDictionary("ContentHorizontalAlignment", PropertyValueType.Enum, value);
            }
        }

        private IDictionary<string, object> MigrateContentTextVerticalAlignment(XPathNavigator column, out bool textAlignmentOverride)
        {
            var verticalAlignment = column.SelectNode("{ContentTextLayout}/Layout/{VerticalAlignment}");
            if (verticalAlignment.InnerXml.Contains("Binding"))
            {
                textAlignmentOverride = true;
                return MigrateProperty(column, "{ContentTextLayout}/Layout/{VerticalAlignment}", "ContentVerticalAlignment", PropertyValueType.Enum);
            }
            else
            {
                // Same rule for the vertical axis: 0 maps to 32 and sets the flag, while 1 maps to
                // 128 and does not.
                var value = MapVerticalAlignment(int.Parse(verticalAlignment.Value));
                textAlignmentOverride = (value != 128);
                return Utility.GetDictionary("ContentVerticalAlignment", PropertyValueType.Enum, value);
            }
        }

        private IDictionary<string, object> MigrateTitle(XPathNavigator column)
        {
            return MigrateProperty(column, "{Title}", "Title", PropertyValueType.String);
        }

        private IDictionary<string, object> MigrateTitleTextHorizontalAlignment(XPathNavigator column, out bool textAlignmentOverride)
        {
            // The title helpers mirror the content helpers but read the TitleTextLayout node and
            // emit Title-prefixed names.
            var horizontalAlignment = column.SelectNode("{TitleTextLayout}/Layout/{HorizontalAlignment}");
            if (horizontalAlignment.InnerXml.Contains("Binding"))
            {
                textAlignmentOverride = true;
                return MigrateProperty(column, "{TitleTextLayout}/Layout/{HorizontalAlignment}", "TitleHorizontalAlignment", PropertyValueType.Enum);
            }
            else
            {
                var value = MapHorizontalAlignment(int.Parse(horizontalAlignment.Value));
                textAlignmentOverride = (value != 4);

                return Utility.GetDictionary("TitleHorizontalAlignment", PropertyValueType.Enum, value);
            }
        }

        private IDictionary<string, object> MigrateTitleTextVerticalAlignment(XPathNavigator column, out bool textAlignmentOverride)
        {
            var verticalAlignment = column.SelectNode("{TitleTextLayout}/Layout/{VerticalAlignment}");
            if (verticalAlignment.InnerXml.Contains("Binding"))
            {
                textAlignmentOverride = true;
                return MigrateProperty(column, "{TitleTextLayout}/Layout/{VerticalAlignment}", "TitleVerticalAlignment", PropertyValueType.Enum);
            }
            else
            {
                var value = MapVerticalAlignment(int.Parse(verticalAlignment.Value));
                textAlignmentOverride = (value != 128);
                return Utility.GetDictionary("TitleVerticalAlignment", PropertyValueType.Enum, value);
            }
        }

        private IDictionary<string, object> MigrateWidth(XPathNavigator column)
        {
            // A numeric width is rounded to a whole number and written as a string: 99.6 becomes
            // 100, and because Math.Round rounds midpoints to even, 100.5 also gives 100. Text
            // that does not parse as a double is copied unchanged. The Width node must exist.
            var widthNavigator = column.SelectNode("{Width}");
            double width;
            return Utility.GetDictionary("Width", PropertyValueType.String, double.TryParse(widthNavigator.Value, out width)
                                                                                ? Math.Round(width).ToString()
                                                                                : widthNavigator.Value);
        }
    }
}
