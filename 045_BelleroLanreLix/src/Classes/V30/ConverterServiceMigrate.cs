/*
 * Migrates converter definitions from an older XML services document into converter objects
 * created through the domain layer's converter service. Migrate selects the Converter nodes, and
 * MigrateConverters sends each one, by its Category property, to a unit, scale, range (also used
 * for color) or expression migration, then copies the node's Name onto the result. The unit and
 * scale paths copy fields and map rounding words. The expression path builds a dictionary
 * description holding an expression binding. The range path rebuilds the Range list from RangeItem
 * nodes, item by item, and appends a default or else entry last. Text values are turned into typed
 * properties through GetPropertyType, GetPropertyValue and CreateProperty.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.LanreLix.Common;
using Bellero.LanreLix.Interfaces;
using Bellero.LanreLix.Interfaces.V24;
using Bellero.LanreLix.Interfaces.V30;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml.XPath;

namespace Bellero.LanreLix.Classes.V30
{
    /// <summary>
    /// Stateless between calls apart from the injected services, so Migrate can run once per loaded
    /// services document; every created converter comes from the target's converter service rather
    /// than being constructed here.
    /// </summary>
    internal class ConverterServiceMigrate : IMigrateServiceConverter
    {
        #region Class Variables

        /// <summary>
        /// Supplies ServiceXmlNavigator, the navigator over the services XML that Migrate queries
        /// for converter nodes.
        /// </summary>
        private readonly IConverterServiceReader _converterServiceReader;
        /// <summary>
        /// Entry point to ProjectService.TargetService.ConverterService, which creates the unit,
        /// scale, range and expression converters filled in below.
        /// </summary>
        private readonly IDomainLayer _domainLayer;
        private readonly IServiceLocator _serviceLocator;

        #endregion Class Variables

        #region Constructor

        public ConverterServiceMigrate(IDomainLayer domainLayer, IServiceLocator serviceLocator)
        {
            _domainLayer = domainLayer;
            _serviceLocator = serviceLocator;
            // The reader is resolved once here, so the locator must already have an
            // IConverterServiceReader registered when this class is built.
            _converterServiceReader = serviceLocator.Resolve<IConverterServiceReader>();
        }
        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Rewrites old date-time pattern letters into .NET custom format letters through chained
        /// single-character replacements. The order matters: 'm' becomes 'M' and 'h' becomes 'H'
        /// before 'n' becomes 'm' and 'i' becomes 'h'. Otherwise the new minute and hour letters
        /// would be rewritten again. Example: "dd/mm/yyyy hh:nn" becomes "dd/MM/yyyy HH:mm", and
        /// "ii:nn p" becomes "hh:mm t".
        /// </summary>
        public static String ConvertToDotNetFormat(String XMLformat)
        {
            return XMLformat.Replace('m', 'M').Replace('h', 'H').Replace('n', 'm').Replace('i', 'h').Replace('p', 't').Replace('P', 't');
        }

        public void Migrate()
        {
            // Reports progress at 25 before any XML is read, so the message appears even when no
            // converters exist.
            Helper.ReportProgress(25, "Migrating converters...");
            var converters = _converterServiceReader.ServiceXmlNavigator.Select("/SoImagine/Services/Converters/Converter");
            // A missing or empty converter list ends the migration with nothing created.
            if (converters == null || converters.Count == 0)
            {
                return;
            }
            MigrateConverters(converters);
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Returns true only when every RangeItem input, other than the "Else" item, parses as a
        /// bool, checked case-insensitively. Returns false at the first item that doesn't parse,
        /// and returns true for an empty list. Example: inputs "True", "FALSE", "Else" give true,
        /// while "True", "3" give false.
        /// </summary>
        private bool CheckForBoolenInput(XPathNodeIterator rangeItems)
        {
            bool isBoolean = true;
            foreach (XPathNavigator rangeItem in rangeItems)
            {
                string inputVal = rangeItem.GetStringValueFromProperty("Input");
                if (inputVal != "Else")
                {
                    // A range-style input keeps its value in LowLevel, with HighLevel as the
                    // fallback. Without a RangeValue child, the plain Input text read above is
                    // tested.
                    XPathNavigator inputRangeItem = rangeItem.SelectSingleNode("Property[@ID='Input']/RangeValue");
                    if (inputRangeItem != null)
                    {
                        inputVal = inputRangeItem.GetStringValueFromProperty("LowLevel");
                        if (String.IsNullOrWhiteSpace(inputVal))
                        {
                            inputVal = inputRangeItem.GetStringValueFromProperty("HighLevel");
                        }
                    }

                    bool bVal;
                    if (!bool.TryParse(inputVal.ToLower(), out bVal))
                    {
                        return false;
                    }
                }
            }

            return isBoolean;
        }

        /// <summary>
        /// Maps the old comparison keywords to the numeric Condition enum values 1 to 6. Any
        /// unrecognised text, including an empty string from a missing LowCondition and
        /// HighCondition, falls through to 5, the same as "EQ".
        /// </summary>
        private int ConditionType(string condition)
        {
            int type = 5;
            switch (condition)
            {
                case "LT":
                    type = 1;
                    break;

                case "LTE":
                    type = 2;
                    break;

                case "GT":
                    type = 3;
                    break;

                case "GTE":
                    type = 4;
                    break;

                case "EQ":
                    type = 5;
                    break;

                case "NEQ":
                    type = 6;
                    break;
            }

            return type;
        }

        /// <summary>
        /// Builds a named property of the given value type. Color values are turned into a Brush
        /// description holding an integer color with color indexing switched off. Every other type
        /// becomes a plain Property that carries the value unchanged.
        /// </summary>
        private IProperty CreateProperty(string name, PropertyValueType type, IPropertyValue value)
        {
            if (type == PropertyValueType.Color)
            {
                int colorNumber;
                // A leading '#' is stripped and the rest parsed as hexadecimal, so "#00FF00" gives
                // 65280. Text that doesn't parse falls back to the fixed number below instead of
                // failing the migration.
                if (!int.TryParse((value as StringValue).Value.Replace("#", ""), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out colorNumber))
                {
                    colorNumber = 16711680;
                }
                return PropertyHelper.GetProperty(new Dictionary<string, object>
                {
                    {"Name", name},
                    {"Type", "Brush"},
                    {
                        "Value", new List<object>
                        {
                            new Dictionary<string, object>
                            {
                                {"Name", "Value"},
                                {"Type", "Int"},
                                {"Value", colorNumber}
                            },
                            new Dictionary<string, object>
                            {
                                {"Name", "ColorIndexEnabled"},
                                {"Type", "Bool"},
                                {"Value", false}
                            }
                        }
                    }
                });
            }

            return new Property(name)
            {
                Type = type.ToString(),
                Value = value
            };
        }

        /// <summary>
        /// Produces the current local time formatted with the converted pattern. The pattern text
        /// is replaced by a concrete timestamp taken at migration time, formatted with the
        /// invariant culture so month and day names don't depend on the machine.
        /// </summary>
        private string GetDateTime(string _value)
        {
            _value = ConvertToDotNetFormat(_value);
            var dateTime = DateTime.Now;

            return dateTime.ToString(_value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a language-text property from the given node. If the property is absent, or its
        /// XML contains a Binding element, it is migrated as a binding. Otherwise its text becomes
        /// a plain string value.
        /// </summary>
        private IPropertyValue GetLanguageProperty(XPathNavigator record, string xmlPath)
        {
            XPathNavigator propertyNode = record.SelectSingleNode(Utility.CreatePropertyQuery(xmlPath));
            if (propertyNode == null || propertyNode.InnerXml.Contains("Binding"))
            {
                return record.MigratePropertyBinding(Utility.CreatePropertyQuery(xmlPath));
            }
            return new StringValue(propertyNode.Value);
        }

        /// <summary>
        /// Map the Converter Field type
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private PropertyValueType GetPropertyType(int dataType)
        {
            // Int is the result for any number outside the listed RangeToFields members.
            PropertyValueType valueType = PropertyValueType.Int;
            switch ((RangeToFields)dataType)
            {
                // Boolean fields are typed as Enum, while their values are stored as IntValue 0 or
                // 1 by GetPropertyValue.
                case RangeToFields.Boolean:
                    {
                        valueType = PropertyValueType.Enum;
                        break;
                    }

                case RangeToFields.Numeric:
                    {
                        valueType = PropertyValueType.Int;
                        break;
                    }

                case RangeToFields.String:
                    {
                        valueType = PropertyValueType.String;
                        break;
                    }

                case RangeToFields.Date_Time:
                    {
                        valueType = PropertyValueType.String;
                        break;
                    }

                case RangeToFields.ColorID:
                    {
                        valueType = PropertyValueType.Int;
                        break;
                    }

                // ColorCode is the only field kind typed as Color, which makes CreateProperty wrap
                // the value in a Brush.
                case RangeToFields.ColorCode:
                    {
                        valueType = PropertyValueType.Color;
                        break;
                    }

                case RangeToFields.LanguageText:
                    {
                        valueType = PropertyValueType.String;
                        break;
                    }
            }
            return valueType;
        }

        /// <summary>
        /// Converts the old text value into a typed value for the given field kind, and returns
        /// null for a kind not listed here. converterName is used only in the log line written when
        /// a numeric value doesn't parse.
        /// </summary>
        private IPropertyValue GetPropertyValue(int dataType, string value, string converterName)
        {
            int intValue;
            IPropertyValue propertyValue = null;
            switch ((RangeToFields)dataType)
            {
                case RangeToFields.Boolean:
                    {
                        bool result;
                        // bool.TryParse ignores case, so "False" gives 0 and "TRUE" gives 1.
                        // Anything that isn't a bool, such as "yes" or "", defaults to true and
                        // becomes 1.
                        propertyValue = new IntValue(Convert.ToInt16(bool.TryParse(value, out result) ? result : true));
                        break;
                    }

                case RangeToFields.Numeric:
                case RangeToFields.ColorID: //v2.4 'Color' converter has 'Output Type' as 'Color ID'. See if any value of type 'True','False', etc appear here instead of Number
                    {
                        if (int.TryParse(value, out intValue))
                        {
                            propertyValue = new IntValue(intValue);
                        }
                        else
                        {
                            bool result;
                            // Non-numeric text falls back to 1 for "True" and for unparseable text
                            // such as "abc", and to 0 for "False". Each fallback is logged to both
                            // the helper log and the file log so the changed value can be traced
                            // to its converter.
                            propertyValue = new IntValue(bool.TryParse(value, out result) ? Convert.ToInt32(result) : 1);
                            string strLog = string.Format("Wrong value found while migrating Converter:{0}, Expected Type:{1}, V2.4's value: {2}", converterName, (RangeToFields)dataType, value);
                            Helper.Log(EventLogEntryType.Information, strLog);
                            global::LanreLix.FileLogger.Log(EventLogEntryType.Information, strLog);
                        }
                        break;
                    }

                case RangeToFields.String:
                case RangeToFields.Date_Time:
                    {
                        propertyValue = new StringValue(value);
                        break;
                    }
                // Color codes stay as text here. CreateProperty parses them as hexadecimal only
                // when the property type is Color.
                case RangeToFields.ColorCode:
                case RangeToFields.LanguageText:
                    {
                        propertyValue = new StringValue(value);
                        break;
                    }
            }

            // Return
            return propertyValue;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.TimeZoneInfo.ConvertTime(System.DateTime,System.TimeZoneInfo)")]
        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.TimeZoneInfo.ConvertTime(System.DateTime,System.TimeZoneInfo,System.TimeZoneInfo)")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "LanreLix.Helper.Log(System.Diagnostics.EventLogEntryType,System.String)")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1#")]
        private IProperty GetStructRange(RangeListValue reangePropertry, PropertyCollectionCore rangeValueList)
        {
            int count = reangePropertry.Count;
            string ind = string.Format("{0}", count);
            IProperty property = CreateProperty(ind, PropertyValueType.Struct, rangeValueList);
            foreach (IProperty propertyg in rangeValueList)
            {
                property.Add(propertyg);
            }
            return property;
        }

        /// <summary>
        /// Migrate all converters
        /// </summary>
        /// <param name="converters"></param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0#")]
        private void MigrateConverters(XPathNodeIterator converters)
        {
            foreach (XPathNavigator node in converters)
            {
                if (node != null)
                {
                    IConverterData converter = null;
                    string type = node.GetStringValueFromProperty("Category");
                    switch (type)
                    {
                        case "Unit":
                            // The unit, scale and expression paths receive the inner converter
                            // element, while the range path receives the whole Converter node
                            // because it also reads FieldType, ToFieldType and the
                            // category-specific child.
                            converter = MigrateUnitConverter(node.SelectSingleNode("Property[@ID='Converter']/UnitConverter"));
                            break;

                        case "ValueScaling":
                            converter = MigrateScaleConverter(node.SelectSingleNode("Property[@ID='Converter']/ScaleConverter"));
                            break;

                        case "Color":
                        case "Range":
                            converter = MigrateRangeConverter(node, type);
                            break;

                        case "Expression":
                            converter = MigrateExpressionConverter(node.SelectSingleNode("Property[@ID='Converter']/ExpressionConverter"));
                            break;
                    }

                    if (converter != null)
                    {
                        // This name replaces the fixed name given to expression converters while
                        // they are being built.
                        converter.Name = node.GetStringValueFromProperty("Name");
                    }
                }
            }
        }

        /// <summary>
        /// Builds the expression converter as a nested dictionary: its Properties list holds
        /// Rounding, read as an integer enum, and Expression, whose value is an expression binding.
        /// The old expression text is translated by Utility before being placed in the binding
        /// source.
        /// </summary>
        private IConverterData MigrateExpressionConverter(XPathNavigator xPathNavigator)
        {
            string expression = Utility.Convertv24ExpressionTov30(xPathNavigator.GetStringValueFromProperty("ConversionExpression"));
            var properties = new List<object>();
            var expressionConverter = new Dictionary<string, object>
            {
                {"Type", "Expression"},
                {"Name", "Conv1"},
                {"Id", 1},
                {"Properties", properties}
            };
            var binding = new Dictionary<string, object>
            {
                {"Type", "Binding"},
                {"BindingType", "Expression"},
                {
                    "Source",
                    new Dictionary<string, object>
                    {
                        {"Expression", expression}
                    }
                }
            };

            properties.Add(Utility.GetDictionary("Rounding", PropertyValueType.Enum, xPathNavigator.GetIntValueFromProperty("Rounding")));
            var dictionaryExpressionValue = Utility.GetDictionary("Expression", PropertyValueType.String, binding);
            // Marking the Expression property ReadWrite bindable lets the binding dictionary stand
            // as its value.
            dictionaryExpressionValue.Add("Bindable", Bindable.ReadWrite);
            properties.Add(dictionaryExpressionValue);

            return _domainLayer.ProjectService.TargetService.ConverterService.CreateConverterFromData(expressionConverter, true);
        }

        /// <summary>
        /// Migrate Range Converter
        /// </summary>
        /// <param name="xPathNavigator"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        private IConverterData MigrateRangeConverter(XPathNavigator xPathNavigator, string category)
        {
            var converterData = _domainLayer.ProjectService.TargetService.ConverterService.CreateRangeConverter();
            RangeFromFields fromType;
            switch (xPathNavigator.GetStringValueFromProperty("FieldType"))
            {
                case "String":
                    fromType = RangeFromFields.String;
                    break;

                case "Boolean":
                    fromType = RangeFromFields.Boolean;
                    break;

                case "DateTime":
                    fromType = RangeFromFields.Date_time;
                    break;

                // Any FieldType other than String, Boolean or DateTime, including a missing one,
                // is treated as Numeric.
                default:
                    fromType = RangeFromFields.Numeric;
                    break;
            }
            RangeToFields toType;
            switch (xPathNavigator.GetStringValueFromProperty("ToFieldType"))
            {
                case "Boolean":
                    toType = RangeToFields.Boolean;
                    break;

                case "Numeric":
                    toType = RangeToFields.Numeric;
                    break;

                case "String":
                    toType = RangeToFields.String;
                    break;

                case "DateTime":
                    toType = RangeToFields.Date_Time;
                    break;

                case "ColorID":
                    toType = RangeToFields.ColorID;
                    break;

                case "ColorCode":
                    toType = RangeToFields.ColorCode;
                    break;

                case "LanguageText":
                    toType = RangeToFields.LanguageText;
                    break;

                // Without a recognised ToFieldType, color converters produce color codes and all
                // other converters produce strings.
                default:

                    switch (category)
                    {
                        case "Color":
                            toType = RangeToFields.ColorCode;
                            break;

                        default:
                            toType = RangeToFields.String;
                            break;
                    }
                    break;
            }

            // The category names the child element, so "Color" reads ColorConverter and "Range"
            // reads RangeConverter.
            var node = xPathNavigator.SelectSingleNode($"Property[@ID='Converter']/{category}Converter");
            var rangeItems = node.Select("RangeItem");

            // A numeric or string input that feeds color codes is treated as Boolean when all its
            // non-else inputs are true/false words. Example: inputs "True", "False", "Else" with
            // ToType ColorCode give FromType Boolean.
            if (fromType == RangeFromFields.Numeric || fromType == RangeFromFields.String)
            {
                if ((toType == RangeToFields.ColorCode) && CheckForBoolenInput(rangeItems))
                {
                    fromType = RangeFromFields.Boolean;
                }
            }

            // FromType and ToType are written even when there are no range items, in which case
            // the Range list keeps whatever the new converter started with.
            converterData.Properties["FromType"] = (int)fromType;
            converterData.Properties["ToType"] = (int)toType;

            if (rangeItems != null && rangeItems.Count > 0)
            {
                var listvalue = converterData.Properties["Range"] as RangeListValue;
                var getRangeProperty = converterData.Properties.GetProperty("Range");
                // The second entry of the new converter's Range list supplies the template
                // collection. It is wrapped into rangeProperty before the list is cleared, and
                // that wrapped entry is appended at the end if nothing replaces it.
                var propertyCollection = listvalue.Contents.ElementAt(1) as PropertyCollectionCore;
                IProperty rangeProperty = GetStructRange(listvalue, propertyCollection);
                listvalue.Clear();
                foreach (XPathNavigator rangeItem in rangeItems)
                {
                    var rangePropertyValue = new PropertyCollectionCore(false);
                    string output = rangeItem.GetStringValueFromProperty("Output");
                    // A DateTime output whose text equals the item's Pattern is a format, not a
                    // value, so it is replaced by the current time rendered in that format.
                    if (toType == RangeToFields.Date_Time &&
                        output == rangeItem.GetStringValueFromProperty("Pattern"))
                    {
                        output = GetDateTime(output);
                    }
                    var toFieldType = toType == RangeToFields.LanguageText
                        ? GetLanguageProperty(rangeItem, "Output")
                        : GetPropertyValue((int)toType, output, converterData.Name);
                    var inputVal = rangeItem.GetStringValueFromProperty("Input");
                    // In a color converter the "Else" item adds no conditional entry. It replaces
                    // the trailing entry with one holding only ToData, and when several Else items
                    // exist the last one is kept.
                    if (category == "Color" && inputVal == "Else")
                    {
                        propertyCollection = new PropertyCollectionCore(false)
                        {
                            CreateProperty("ToData", GetPropertyType((int)toType), toFieldType)
                        };
                        rangeProperty = GetStructRange(listvalue, propertyCollection);
                    }
                    else
                    {
                        string fromValue = string.Empty;
                        string conditionValue = string.Empty;

                        var rangeNode = rangeItem.SelectSingleNode("Property[@ID='Input']/RangeValue");
                        // Range inputs carry condition and level under RangeValue, where the low
                        // side is used when present and the high side is the fallback. Example:
                        // LowCondition "GTE" with LowLevel "10" gives Condition 4 and FromData 10.
                        if (rangeNode != null)
                        {
                            conditionValue = rangeNode.GetStringValueFromProperty("LowCondition");
                            if (String.IsNullOrWhiteSpace(conditionValue))
                            {
                                conditionValue = rangeNode.GetStringValueFromProperty("HighCondition");
                            }

                            fromValue = rangeNode.GetStringValueFromProperty("LowLevel");
                            if (String.IsNullOrWhiteSpace(fromValue))
                            {
                                fromValue = rangeNode.GetStringValueFromProperty("HighLevel");
                            }
                        }
                        else
                        {
                            // Date-time range items without a RangeValue are dropped entirely, so
                            // they add no entry to the list.
                            if (category == "Range" && fromType == RangeFromFields.Date_time)
                            {
                                continue;
                            }

                            // A plain input value is taken as an equality test.
                            conditionValue = "EQ";
                            fromValue = rangeItem.GetStringValueFromProperty("{Input}");
                        }
                        // Input can be "Numeric", "Enum", "Bool" or "String"
                        rangePropertyValue.Add(CreateProperty("FromData", GetPropertyType((int)fromType), GetPropertyValue((int)fromType, fromValue, converterData.Name)));
                        // Each entry is built in the fixed order FromData, Condition, ToData
                        // before being wrapped and appended to the Range property.
                        rangePropertyValue.Add(CreateProperty("Condition", PropertyValueType.Enum, new IntValue(ConditionType(conditionValue))));
                        rangePropertyValue.Add(CreateProperty("ToData", GetPropertyType((int)toType), toFieldType));
                        var rangePropertyNode = GetStructRange(listvalue, rangePropertyValue);
                        getRangeProperty.Add(rangePropertyNode);
                        toFieldType = null;
                    }
                }

                // Handle output type for DateTime override as teh fetched datatime fromate is in V2.4 which gets litrally override in V3.0 at Output
                // Get the output type
                if (category != "Color")
                {
                    // Non-color converters always end with a default entry built from the
                    // converter element's Default value. A DateTime default is always treated as a
                    // pattern and replaced by the current time in that format.
                    string rangeItemDefaultOutput = node.GetStringValueFromProperty("Default");
                    if (toType == RangeToFields.Date_Time)
                    {
                        rangeItemDefaultOutput = GetDateTime(rangeItemDefaultOutput);
                    }
                    var rangeItemDefault = toType == RangeToFields.LanguageText
                    ? GetLanguageProperty(node, "Default")
                    : GetPropertyValue((int)toType, rangeItemDefaultOutput, converterData.Name);

                    propertyCollection = new PropertyCollectionCore(false)
                    {
                        CreateProperty("ToData", GetPropertyType((int)toType), rangeItemDefault)
                    };
                    rangeProperty = GetStructRange(listvalue, propertyCollection);
                }
                // The trailing entry is appended after all item entries. It is the template
                // struct, the Else entry, or the default entry, depending on the category and the
                // items seen.
                getRangeProperty.Add(rangeProperty);
            }
            return converterData;
        }

        /// <summary>
        /// Copies the input and output bounds and the KeepRange flag as read by the navigator
        /// helpers, and fixes DecimalPlaces at 0. "Up" and "Down" map to the matching rounding
        /// modes, and any other text, including a missing value, gives Round_off.
        /// </summary>
        private IConverterData MigrateScaleConverter(XPathNavigator xPathNavigator)
        {
            var converterData = _domainLayer.ProjectService.TargetService.ConverterService.CreateScaleConverter();
            converterData.Properties["FromMin"] = xPathNavigator.GetIntValueFromProperty("InputFrom");
            converterData.Properties["FromMax"] = xPathNavigator.GetIntValueFromProperty("InputTo");
            converterData.Properties["ToMin"] = xPathNavigator.GetIntValueFromProperty("OutputFrom");
            converterData.Properties["ToMax"] = xPathNavigator.GetIntValueFromProperty("OutputTo");
            converterData.Properties["RetainRange"] = xPathNavigator.GetBooleanValueFromProperty("KeepRange");
            converterData.Properties["DecimalPlaces"] = 0;
            switch (xPathNavigator.GetStringValueFromProperty("Rounding"))
            {
                case "Up":
                    converterData.Properties["Rounding"] = Rounding.Round_up;
                    break;

                case "Down":
                    converterData.Properties["Rounding"] = Rounding.Round_down;
                    break;

                default:
                    converterData.Properties["Rounding"] = Rounding.Round_off;
                    break;
            }
            return converterData;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0#")]
        private IConverterData MigrateUnitConverter(XPathNavigator xPathNavigator)
        {
            var converterData = _domainLayer.ProjectService.TargetService.ConverterService.CreateUnitConverter();
            // The unit type name is parsed case-sensitively, so it must match a UnitConverterTypes
            // member exactly or Enum.Parse throws.
            var unitType = (UnitConverterTypes)Enum.Parse(typeof(UnitConverterTypes), xPathNavigator.GetStringValueFromProperty("UnitType"));
            converterData.Properties["Category"] = unitType;
            string fromUnit = xPathNavigator.SelectSingleNode("Property[@ID='From']/Unit/Property[@ID='Unit']").Value;
            string toUnit = xPathNavigator.SelectSingleNode("Property[@ID='To']/Unit/Property[@ID='Unit']").Value;
            switch (unitType)
            {
                case UnitConverterTypes.Temperature:
                    // For temperature, only the exact text "C" selects Celsius, and every other
                    // unit text selects Fahrenheit.
                    converterData.Properties["FromUnit"] = fromUnit == "C"
                        ? UnitTempList.C
                        : UnitTempList.F;
                    converterData.Properties["ToUnit"] = toUnit == "C"
                        ? UnitTempList.C
                        : UnitTempList.F;
                    break;

                case UnitConverterTypes.Length:
                    // The other unit lists are parsed ignoring case, so "meter" and "Meter"
                    // resolve to the same member. A unit type not listed in this switch leaves
                    // FromUnit and ToUnit unset.
                    converterData.Properties["FromUnit"] = (UnitLengthList)Enum.Parse(typeof(UnitLengthList), fromUnit, true);
                    converterData.Properties["ToUnit"] = (UnitLengthList)Enum.Parse(typeof(UnitLengthList), toUnit, true);
                    break;

                case UnitConverterTypes.Weight:
                    converterData.Properties["FromUnit"] = (UnitWeightList)Enum.Parse(typeof(UnitWeightList), fromUnit, true);
                    converterData.Properties["ToUnit"] = (UnitWeightList)Enum.Parse(typeof(UnitWeightList), toUnit, true);
                    break;

                case UnitConverterTypes.Area:
                    converterData.Properties["FromUnit"] = (UnitAreaList)Enum.Parse(typeof(UnitAreaList), fromUnit, true);
                    converterData.Properties["ToUnit"] = (UnitAreaList)Enum.Parse(typeof(UnitAreaList), toUnit, true);
                    break;

                case UnitConverterTypes.Pressure:
                    converterData.Properties["FromUnit"] = (UnitPressureList)Enum.Parse(typeof(UnitPressureList), fromUnit, true);
                    converterData.Properties["ToUnit"] = (UnitPressureList)Enum.Parse(typeof(UnitPressureList), toUnit, true);
                    break;

                case UnitConverterTypes.Volume:
                    converterData.Properties["FromUnit"] = (UnitVolumeList)Enum.Parse(typeof(UnitVolumeList), fromUnit, true);
                    converterData.Properties["ToUnit"] = (UnitVolumeList)Enum.Parse(typeof(UnitVolumeList), toUnit, true);
                    break;
            }

            // Unlike the scale converter, the decimal places come from the old DecimalPlace
            // property. Rounding uses the same Up, Down and otherwise Round_off mapping.
            converterData.Properties["DecimalPlaces"] = xPathNavigator.GetIntValueFromProperty("DecimalPlace");
            converterData.Properties["UnitDisplay"] = xPathNavigator.GetBooleanValueFromProperty("UnitDisplay");
            switch (xPathNavigator.GetStringValueFromProperty("Rounding"))
            {
                case "Up":
                    converterData.Properties["Rounding"] = Rounding.Round_up;
                    break;

                case "Down":
                    converterData.Properties["Rounding"] = Rounding.Round_down;
                    break;

                default:
                    converterData.Properties["Rounding"] = Rounding.Round_off;
                    break;
            }
            return converterData;
        }

        #endregion Private Methods
    }
}
