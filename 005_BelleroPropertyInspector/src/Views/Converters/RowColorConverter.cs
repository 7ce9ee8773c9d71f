/*
 * Maps a row-color property to a code string and rebuilds the property from that code. "1" means a
 * basic color, "2" a binding to "Status", and "3" a binding to any other source; ConvertBack fills
 * code "3" with "Alarm Severity". ConvertBack hands the result to
 * PropertyFactory.GetRowColorProperty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface;

namespace Bellero.PropertyInspector.Views.Converters
{
    public class RowColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var rowColor = value as IPropertyValue;
            if (rowColor == null)
            {
                return "1";
            }

            object pType;
            object pSource;
            IDictionary<string, object> rowColorValue;
            rowColor.GetSaveDictionary().TryGetValue("Value", out rowColorValue);

            // An entry counts as a binding only if it has Type "ItemBinding" and also has a
            // "Source". A missing "Value" entry, another type or no source gives "1".
            if (rowColorValue != null && 
                rowColorValue.TryGetValue("Type", out pType) && (pType as string == "ItemBinding") &&
                rowColorValue.TryGetValue("Source", out pSource))
            {
                // The match is ordinal and case-sensitive. The source "Status" gives "2"; "Alarm
                // Severity" or any other source gives "3".
                if (string.CompareOrdinal(pSource as string, "Status") == 0)
                {
                    return "2";
                }
                return "3";
            }

            return "1";

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var strVal = value as string;

            // return default color
            if (strVal == null)
            {
                return PropertyFactory.GetRowColorProperty(null);
            }

            if (string.IsNullOrEmpty(strVal))
            {
                return PropertyFactory.GetRowColorProperty(null);
            }

            IDictionary<string, object> ruleData = new Dictionary<string, object>();
            // Only the first character counts, so "2" and "2x" are the same code. Any first
            // character other than '1', '2' or '3' leaves ruleData empty and wraps it under
            // "Value" unchanged.
            switch (strVal.First())
            {
                case '1':   // Use basic
                    // The basic color uses a separate overload that takes the empty ruleData and
                    // 24, not the "Value" wrapper used further down.
                    return PropertyFactory.GetRowColorProperty(ruleData, 24);
                case '2':   // Alarm Status
                    // Each key becomes the ColorIndex for rows whose status matches the expression
                    // string. For example, status 'Ack' maps to 27.
                    var statusDictionary = new Dictionary<int, string>
                    {
                        {43, "x=='Active'" },
                        {27, "x=='Ack'" }, 
                        {26, "x=='Return'"}
                    };
                    UpdateRangeConverterDictonary(ref ruleData, "Status", statusDictionary);
                    break;
                case '3':   // Alarm Severity
                    // Same shape as the status table, but the expressions compare a number:
                    // severities 1, 2 and 3 map to color indexes 4, 6 and 8.
                    var severityDictionary = new Dictionary<int, string>
                    {
                        {4, "x==1"},
                        {6, "x==2"},
                        {8, "x==3"}
                    };
                    UpdateRangeConverterDictonary(ref ruleData, "Alarm Severity", severityDictionary);
                    break;
            }

            // For codes 2 and 3, ruleData now holds Type, Source and Converter. It is nested under
            // "Value", which is the entry Convert reads back.
            return PropertyFactory.GetRowColorProperty(new Dictionary<string, object> { { "Value", ruleData } });
        }

        /// <summary>
        /// Writes an item-binding description into dict: the source name plus a "RangeConverter".
        /// Its Properties list holds a name entry, a default solid brush with ColorIndex 10, and a
        /// "Predicates" list. Each reff entry becomes one predicate: the key is its expression
        /// string, and the value is a solid brush using the entry's key as ColorIndex, with zero
        /// transparency. Any existing Type, Source or Converter keys in dict are overwritten.
        /// </summary>
        private void UpdateRangeConverterDictonary(ref IDictionary<string, object> dict, string SourceName, IDictionary<int, string> reffDictonary)
        {
            dict["Type"] = "ItemBinding";
            dict["Source"] = SourceName;
            var converter = new Dictionary<string, object>();
            converter["Type"] = "RangeConverter";
            var converterList = new List<object>();
            converterList.Add(new Dictionary<string, object>{ { "Name", "Name" }, { "Value", "[RangeConverter]" } });
            converterList.Add(new Dictionary<string, object> {
                {"Name", "DefaultValue"},
                {"Type", "Any"},
                {"Value", new Dictionary<string, object>{
                    {"Name", ""},
                    {"Type", "Brush"},
                    {"Value", new Dictionary<string, object>{
                        {"ColorIndex", 10},
                        {"Transparency", 0},
                        {"Type", "SolidColor"}
                    }}
                }}
            });
            var rangeList = new List<object>();
            foreach (var kvp in reffDictonary)
            {
                rangeList.Add(new Dictionary<string,object>{
                    {"Key", new Dictionary<string,object>{
                        {"Name", ""},
                        {"Type", "Any"},
                        {"Value", new Dictionary<string,object>{
                            {"Name", ""},
                            {"Type", "Expression"},
                            {"Value", kvp.Value }
                        }}
                    }},
                    {"Value", new Dictionary<string,object>{
                        {"Name", "DefaultValue"},
                        {"Type", "Any"},
                        {"Value", new Dictionary<string,object>{
                            {"Name", ""},
                            {"Type", "Brush"},
                            {"Value", new Dictionary<string,object>{
                                {"ColorIndex", kvp.Key},
                                {"Transparency", 0},
                                {"Type", "SolidColor"}
                            }}
                        }}
                    }}
                });
            }
            converterList.Add(new Dictionary<string,object>{
                {"Name", "Predicates"},
                {"Type", "List"},
                {"SubType", "KeyValuePair"},
                {"Value", rangeList }
            });
            converter["Properties"] = converterList;
            dict["Converter"] = converter;
        }
    }
}
