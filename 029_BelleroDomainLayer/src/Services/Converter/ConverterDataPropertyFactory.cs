/*
 * Builds and rebuilds the editable property sets for converter data of four kinds (range, scale,
 * unit and expression), either from fixed defaults or from a dictionary form of saved properties.
 * Each plain property is made by the injected IPropertyFactory through the private CreateProperty
 * overloads. A range converter's Range is instead a StructList whose value is a RangeListValue of
 * rows, each row wrapped as a Struct property named by its position. Condition rows hold FromData,
 * Condition and ToData, and the last row holds only ToData as the else value;
 * rangetoPropertyMapper picks the type and default of FromData and ToData for each type number.
 * The Refresh methods rebuild unit lists or range rows when FromType, ToType, FromUnit or ToUnit
 * changes, and the parsers depend on the order of the entries they read.
 */
namespace Bellero.DomainLayer.Services.Converter
{
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Converter;
    using Bellero.DomainLayer.Interface.Services.Converter;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Models.ScreenDesign.Properties;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Defines;
    using Bellero.SharedInterfaces.Helper;
    using Bellero.SharedInterfaces.Interfaces;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Property factory for <see cref="IConverterData"/>
    /// </summary>
    [Serializable]
    internal class ConverterDataPropertyFactory : IConverterPropertyFactory
    {
        /// <summary>
        /// The default values of the converter properties.
        /// </summary>
        private static IDictionary<string, object> DefaultValue;

        /// <summary>
        /// The property factory.
        /// </summary>
        private IPropertyFactory propertyFactory;

        /// <summary>
        /// Maps the range data type to the creator of its property.
        /// </summary>
        private Dictionary<int, Func<string, IProperty>> rangetoPropertyMapper;

        /// <summary>
        /// Maps the type property name to the data property name.
        /// </summary>
        private Dictionary<string, string> nameMapper = new Dictionary<string, string>
                                                           {
                                                               ["FromType"] = "FromData",
                                                               ["ToType"] = "ToData"
                                                           };

        /// <summary>
        /// Initializes static members of the <see cref="ConverterDataPropertyFactory" /> class.
        /// </summary>
        static ConverterDataPropertyFactory()
        {
            // Defaults shared by every instance, keyed by property name. Most entries are read
            // back with a hard cast such as (int) or (bool), so changing an entry's boxed type
            // here makes that cast throw InvalidCastException at the read site. FromType and
            // ToType hold 1, which GetDefaultRangeConverterProperties uses when no types are
            // given. ToData holds 0, which the Boolean entry of the mapper uses as its initial
            // selection.
            DefaultValue = new Dictionary<string, object>
                               {
                                   ["DecimalPlaces"] = 2,
                                   ["FromUnit"] = 0,
                                   ["UnitDisplay"] = false,
                                   ["Rounding"] = 0,
                                   ["Category"] = 2,
                                   ["ToUnit"] = 1,
                                   ["RetainRange"] = false,
                                   ["FromMax"] = 100,
                                   ["ToMax"] = 100,
                                   ["FromMin"] = 0,
                                   ["ToMin"] = 0,
                                   ["FromType"] = 1,
                                   ["ToType"] = 1,
                                   ["FromData"] = "FromData",
                                   ["ToData"] = 0,
                                   ["Expression"] = "[FromData]"
                               };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterDataPropertyFactory" /> class.
        /// </summary>
        /// <param name="factory">The property factory.</param>
        public ConverterDataPropertyFactory(IPropertyFactory factory)
        {
            // Every property built here, except the StructList and Struct wrappers made directly
            // with new Property, comes from this factory. It must therefore be set before any
            // mapper entry or CreateProperty overload runs.
            this.propertyFactory = factory;
            // Each entry is a lambda that builds a fresh property on every call, so no instance is
            // shared between rows. Numeric stores the RangeToFields.Numeric number itself as its
            // int default. String and LanguageText start empty. Boolean is a ConverterRangeEnum
            // over BooleanToData starting at DefaultValue["ToData"]. Both colour entries go
            // through GetColorValue, and only ColorID sets the colour-index flag. Date_Time reads
            // DateTime.Now when the lambda runs, not when the constructor runs. A type number
            // missing from this table makes GetProperty throw KeyNotFoundException, while
            // CheckAndUpdatePropertyValue simply skips it.
            this.rangetoPropertyMapper = new Dictionary<int, Func<string, IProperty>>
                                             {
                                                 { (int)RangeToFields.Numeric, (name) => this.CreateProperty(name, (int)RangeToFields.Numeric) },
                                                 { (int)RangeToFields.String, (name) => this.CreateProperty(name, string.Empty) },
                                                 { (int)RangeToFields.Boolean, (name) => this.CreateProperty(name, (int)DefaultValue["ToData"], "ConverterRangeEnum", this.GetEnumList<BooleanToData>()) },
                                                 { (int)RangeToFields.ColorCode, (name) => this.GetColorValue(name, 16711680, false) },
                                                 { (int)RangeToFields.ColorID, (name) => this.GetColorValue(name, 3, true) },
                                                 { (int)RangeToFields.Date_Time,  (name) => this.CreateProperty(name, DateTime.Now.ToString(CultureInfo.InvariantCulture)) },
                                                 { (int)RangeToFields.LanguageText, (name) => this.CreateProperty(name, string.Empty) }
                                             };
        }

        /// <summary>
        /// Gets the color value property.
        /// </summary>
        /// <param name="name">The property name</param>
        /// <param name="defalutValue">The color value.</param>
        /// <param name="isColorIndex">The value to identify whther the color is dynamic or not.</param>
        /// <returns>The property</returns>
        private IProperty GetColorValue(string name, int defalutValue, bool isColorIndex)
        {
            // Describes a Color property as a nested dictionary rather than calling a typed
            // overload. The value is a list of two child descriptions: an Int named Value holding
            // the colour number and a Bool named ColorIndexEnabled. GetColorProperty later
            // searches the saved form of this same shape for the child whose entries include the
            // text Value, so renaming that child would break reading saved colours.
            return this.propertyFactory.GetProperty(new Dictionary<string, object>
                                                        {
                                                            { "Name", name },
                                                            { "Type", "Color" },
                                                            {
                                                                "Value", new List<object>
                                                                                     {
                                                                                         new Dictionary
                                                                                             <string,
                                                                                                 object>
                                                                                             {
                                                                                                 {
                                                                                                     "Name",
                                                                                                     "Value"
                                                                                                 },
                                                                                                 {
                                                                                                     "Type",
                                                                                                     "Int"
                                                                                                 },
                                                                                                 {
                                                                                                     "Value",
                                                                                                     defalutValue
                                                                                                 }
                                                                                             },
                                                                                         new Dictionary
                                                                                             <string,
                                                                                                 object>
                                                                                             {
                                                                                                 {
                                                                                                     "Name",
                                                                                                     "ColorIndexEnabled"
                                                                                                 },
                                                                                                 {
                                                                                                     "Type",
                                                                                                     "Bool"
                                                                                                 },
                                                                                                 {
                                                                                                     "Value",
                                                                                                     isColorIndex
                                                                                                 }
                                                                                             }
                                                                                     }
                                                            }
                                                        });
        }

        /// <summary>
        /// Gets The default range converter properties
        /// </summary>
        /// <param name="fromType">Type of from</param>
        /// <param name="toType">Type of to</param>
        /// <returns> The list of property</returns>
        public IList<IProperty> GetDefaultRangeConverterProperties(int? fromType = null, int? toType = null)
        {
            // The result always holds three properties in this order: FromType, ToType and Range.
            // GetRangeConverterProperties reads saved data in the same order and needs the two
            // selectors before Range.
            var defaultValues = new List<IProperty>();
            var defaultFromType =  (int)DefaultValue["FromType"];
            var defaultToType = (int)DefaultValue["ToType"];

            // These two selector properties are created with the values from DefaultValue; only
            // the Range below is built from the fromType and toType arguments.
            defaultValues.Add(this.CreateProperty("FromType", defaultFromType, "Enum", this.GetEnumList<RangeFromFields>()));
            defaultValues.Add(
                this.CreateProperty("ToType", defaultToType, "Enum", this.GetEnumList<RangeToFields>()));

            // A null argument falls back to the default type. For example, (null, 3) gives
            // normalizedFrom 1 and normalizedTo 3.
            var normalizedFrom = fromType ?? defaultFromType;
            var normalizedTo = toType ?? defaultToType;
            // The Range starts with exactly two rows, one condition row and one else row, both
            // typed by the normalized from and to values.
            defaultValues.Add(this.CreateProperty("Range", this.GetRangePropertyCollectionBasedOnType(normalizedFrom, normalizedTo), normalizedFrom, normalizedTo));
            return defaultValues;
        }

        /// <summary>
        /// The default scale converter properties.
        /// </summary>
        /// <returns>
        /// The list of property
        /// </returns>
        public IList<IProperty> GetDefaultScaleConverterProperties()
        {
            // Seven properties in a fixed order, mapping an input range of 0 to 100 onto an output
            // range of 0 to 100 by default. Rounding is the only Enum here, which is why
            // GetScaleConverterProperties attaches the Rounding list to any Enum entry it reads
            // back.
            return new List<IProperty>
                       {
                           this.CreateProperty("FromMin", (int)DefaultValue["FromMin"]),
                           this.CreateProperty("FromMax", (int)DefaultValue["FromMax"]),
                           this.CreateProperty("ToMin", (int)DefaultValue["ToMin"]),
                           this.CreateProperty("ToMax", (int)DefaultValue["ToMax"]),
                           this.CreateProperty("RetainRange", (bool)DefaultValue["RetainRange"]),
                           this.CreateProperty("DecimalPlaces", (int)DefaultValue["DecimalPlaces"]),
                           this.CreateProperty("Rounding", (int)DefaultValue["Rounding"], "Enum", this.GetEnumList<Rounding>())
                       };
        }

        /// <summary>
        /// The default unit converter properties.
        /// </summary>
        /// <returns>Converter property list</returns>
        public IList<IProperty> GetDefaultUnitConverterProperties()
        {
            // Category comes first on purpose: GetUnitConverterProperties reads the Category value
            // before it chooses the lists for FromUnit and ToUnit. Both unit properties start with
            // the UnitWeightList values whatever Category holds; RefreshProperties replaces them
            // with the list for another category.
            return new List<IProperty>
                       {
                           this.CreateProperty("Category", (int)DefaultValue["Category"], "Enum", this.GetEnumList<UnitConverterTypes>()),
                           this.CreateProperty("FromUnit", (int)DefaultValue["FromUnit"], "Enum", this.GetEnumList<UnitWeightList>()),
                           this.CreateProperty("ToUnit", (int)DefaultValue["ToUnit"], "Enum", this.GetEnumList<UnitWeightList>()),
                           this.CreateProperty("DecimalPlaces", (int)DefaultValue["DecimalPlaces"]),
                           this.CreateProperty("UnitDisplay", (bool)DefaultValue["UnitDisplay"]),
                           this.CreateProperty("Rounding", (int)DefaultValue["Rounding"], "Enum", this.GetEnumList<Rounding>())
                       };
        }

        /// <summary>
        /// Gets the enum list.
        /// </summary>
        /// <typeparam name="T">The type of the enum</typeparam>
        /// <returns>List of enum values</returns>
        public IEnumerable<IEnumValueItem> GetEnumList<T>()
        {
            // Lists every value of the enum T through reflection. T must be an enum type,
            // otherwise Enum.GetValues throws ArgumentException. ToList materializes the items, so
            // enumerating the result again gives the same EnumValueItem objects instead of
            // rebuilding them.
            return System.Enum.GetValues(typeof(T)).Cast<T>().Select(
                type =>
                    {
                        // The stored index is the enum member's numeric value, not its position,
                        // so an enum with gaps such as 0, 2, 5 yields those numbers as indexes.
                        var index = Convert.ToInt32(type, CultureInfo.InvariantCulture);
                        var name = type.ToString();
                        // The description comes from EnumHelper and is read from the member's
                        // description attribute, so the UI text can differ from the member name
                        // stored just above.
                        var description = EnumHelper.GetEnumDescriptionAttributeValue(type);
                        return new EnumValueItem(index, name, description, null) as IEnumValueItem;
                    }).ToList();
        }

        /// <summary>
        /// Gets the enum list based on unit type.
        /// </summary>
        /// <param name="selectedUnitType">Type of the selected unit.</param>
        /// <returns> The tuple returns the list and index of the from and to</returns>
        public Tuple<IEnumerable<IEnumValueItem>, int, int> GetEnumListBasedonUnitType(int selectedUnitType)
        {
            IEnumerable<IEnumValueItem> listTobeAdded;
            int fromIndex;
            int toIndex;
            // Selects the unit list for a category together with the from and to values that
            // RefreshProperties uses as initial selections. For example, Length gives
            // UnitLengthList with from 2 and to 4. Pressure starts both sides on the same value 0.
            switch ((UnitConverterTypes)selectedUnitType)
            {
                case UnitConverterTypes.Temperature:
                    listTobeAdded = this.GetEnumList<UnitTempList>();
                    fromIndex = 0;
                    toIndex = 1;
                    break;
                case UnitConverterTypes.Length:
                    listTobeAdded = this.GetEnumList<UnitLengthList>();
                    fromIndex = 2;
                    toIndex = 4;
                    break;
                case UnitConverterTypes.Weight:
                    listTobeAdded = this.GetEnumList<UnitWeightList>();
                    fromIndex = 2;
                    toIndex = 3;
                    break;
                case UnitConverterTypes.Area:
                    listTobeAdded = this.GetEnumList<UnitAreaList>();
                    fromIndex = 0;
                    toIndex = 2;
                    break;
                case UnitConverterTypes.Pressure:
                    listTobeAdded = this.GetEnumList<UnitPressureList>();
                    fromIndex = 0;
                    toIndex = 0;
                    break;
                case UnitConverterTypes.Volume:
                    listTobeAdded = this.GetEnumList<UnitVolumeList>();
                    fromIndex = 3;
                    toIndex = 4;
                    break;
                // Any category number without a case, including values outside UnitConverterTypes,
                // gets the weight list with from 2 and to 3, the same result as Weight.
                default:
                    listTobeAdded = this.GetEnumList<UnitWeightList>();
                    fromIndex = 2;
                    toIndex = 3;
                    break;
            }

            // Item1 is the list, Item2 the from value and Item3 the to value.
            // GetUnitConverterProperties uses only Item1, and RefreshProperties uses all three.
            return new Tuple<IEnumerable<IEnumValueItem>, int, int>(listTobeAdded, fromIndex, toIndex);
        }

        /// <summary>
        /// Gets the converter properties.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>The property collection</returns>
        public IPropertyCollection GetProperties(IConverterData target)
        {
            // A null target or a target with no properties gives an empty collection rather than
            // null.
            var properties = new PropertyCollection();
            var converterProperties = target?.Properties;
            if (converterProperties?.Count > 0)
            {
                foreach (var converterProperty in target.Properties)
                {
                    // Each property is added through Clone(), so the returned collection holds
                    // separate objects rather than the target's own ones.
                    properties.Add(converterProperty.Clone());
                }
            }

            return properties;
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="name">The property name</param>
        /// <param name="type">The property from type</param>
        /// <returns>The property</returns>
        public IProperty GetProperty(string name, int type)
        {
            // Uses the dictionary indexer, so a type number missing from rangetoPropertyMapper
            // throws KeyNotFoundException instead of returning null. GetFromType, GetToType and
            // GetRangeByType all pass through here.
            return this.rangetoPropertyMapper[type].Invoke(name);
        }

        /// <summary>
        /// Gets the range by type.
        /// </summary>
        /// <param name="fromType">Type of from.</param>
        /// <param name="toType">Type of to</param>
        /// <returns>The list of property</returns>
        public IEnumerable<IProperty> GetRangeByType(int fromType, int toType)
        {
            // One condition row in the order FromData, Condition, ToData. The Condition list
            // depends on the from type, because only Numeric and Date_Time allow operators other
            // than "==".
            return new List<IProperty>
                       {
                           this.GetFromType(fromType),
                           this.GetOperatorProperty(fromType),
                           this.GetToType(toType)
                       };
        }

        /// <summary>
        /// Gets the scale converter properties.
        /// </summary>
        /// <param name="data">The property from JSon</param>
        /// <returns>The property collection</returns>
        public IPropertyCollection GetScaleConverterProperties(IDictionary<string, object> data)
        {
            var properties = new PropertyCollection();
            // Without a Properties entry the result is empty. When the entry exists, it must be an
            // IList<object>, otherwise the cast below throws InvalidCastException.
            if (data.TryGetValue("Properties", out var propertyData))
            {
                foreach (var propertyValue in ((IList<object>)propertyData))
                {
                    // Entries that are not dictionaries become null here and fall through every
                    // branch, so they are skipped. A dictionary without a Type or Name key fails
                    // at the indexer instead.
                    var property = propertyValue as IDictionary<string, object>;

                    // Any Enum entry is given the Rounding list, because Rounding is the only enum
                    // among the scale properties that GetDefaultScaleConverterProperties creates.
                    if (property != null && property["Type"].ToString() == "Enum")
                    {
                        properties.Add(
                            this.CreateProperty(
                                Convert.ToString(property["Name"], CultureInfo.InvariantCulture),
                               Convert.ToInt32(property["Value"], CultureInfo.InvariantCulture),
                                "Enum",
                            this.GetEnumList<Rounding>()));
                    }
                    else if (property != null && property["Type"].ToString() == "Bool")
                    {
                        properties.Add(
                            this.CreateProperty(
                                Convert.ToString(property["Name"], CultureInfo.InvariantCulture),
                                Convert.ToBoolean(property["Value"], CultureInfo.InvariantCulture)));
                    }
                    else if (property != null && property["Type"].ToString() == "Int")
                    {
                        properties.Add(this.CreateProperty(Convert.ToString(property["Name"], CultureInfo.InvariantCulture),
                                Convert.ToInt32(property["Value"], CultureInfo.InvariantCulture)));
                    }
                    else if (property != null)
                    {
                        // Every Type other than Enum, Bool and Int, or a Type with any other
                        // spelling, is kept as a String property holding the value's invariant
                        // text.
                        properties.Add(this.CreateProperty(
                                Convert.ToString(property["Name"], CultureInfo.InvariantCulture),
                                Convert.ToString(property["Value"], CultureInfo.InvariantCulture)));
                    }
                }
            }

            return properties;
        }

        /// <summary>
        /// Gets the unit converter properties.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>The property collection.</returns>
        public IPropertyCollection GetUnitConverterProperties(IDictionary<string, object> data)
        {
            var properties = new PropertyCollection();
            // Handles each entry in two steps: the first if-chain picks the enum list according to
            // the Name, and the second chain builds the property according to the Type.
            if (data.TryGetValue("Properties", out var propertyData))
            {
                // Holds the Category value seen so far. Category must come before FromUnit and
                // ToUnit in the saved list, as it does in GetDefaultUnitConverterProperties.
                // Otherwise the unit lists are chosen for category 0.
                var unitTypeCategory = 0;
                // listToAdd is not reset between entries. An Enum entry whose name matches none of
                // the four names below receives the list chosen for the previous entry, or null if
                // no list has been chosen yet.
                IEnumerable<IEnumValueItem> listToAdd = null;
                foreach (var propertyValue in ((IList<object>)propertyData))
                {
                    if (propertyValue is IDictionary<string, object> property && property["Name"].ToString() == "Rounding")
                    {
                        listToAdd = this.GetEnumList<Rounding>();
                    }
                    else if (propertyValue is IDictionary<string, object> category && category["Name"].ToString() == "Category")
                    {
                        listToAdd = this.GetEnumList<UnitConverterTypes>();
                        // The Category value is read from the saved entry here, before the unit
                        // entries that follow it are reached.
                        unitTypeCategory = Convert.ToInt32(category["Value"], CultureInfo.InvariantCulture);
                    }
                    else if (propertyValue is IDictionary<string, object> fromUnit && fromUnit["Name"].ToString() == "FromUnit")
                    {
                        // Only the list of the tuple is used. The saved FromUnit value, not the
                        // tuple's initial value, becomes the selection in the second chain below.
                        listToAdd = this.GetEnumListBasedonUnitType(unitTypeCategory).Item1;
                    }
                    else if (propertyValue is IDictionary<string, object> toUnit && toUnit["Name"].ToString() == "ToUnit")
                    {
                        listToAdd = this.GetEnumListBasedonUnitType(unitTypeCategory).Item1;
                    }

                    // Builds the property from the stored Type. For example, a Category entry of
                    // Type Enum with Value 4 becomes an Enum property of value 4 over the
                    // UnitConverterTypes list chosen above.
                    if (propertyValue is IDictionary<string, object> pValue && pValue["Type"].ToString() == "Enum")
                    {
                        properties.Add(this.CreateProperty(pValue["Name"].ToString(), Convert.ToInt32(pValue["Value"], CultureInfo.InvariantCulture), "Enum", listToAdd));
                    }
                    else if (propertyValue is IDictionary<string, object> value && value["Type"].ToString() == "Bool")
                    {
                        properties.Add(this.CreateProperty(value["Name"].ToString(), Convert.ToBoolean(value["Value"], CultureInfo.InvariantCulture)));
                    }
                    else if (propertyValue is IDictionary<string, object> vauleData1 && vauleData1["Type"].ToString() == "Int")
                    {
                        properties.Add(this.CreateProperty(vauleData1["Name"].ToString(), Convert.ToInt32(vauleData1["Value"], CultureInfo.InvariantCulture)));
                    }
                    else if (propertyValue is IDictionary<string, object> vauleData2)
                    {
                        // Any other dictionary is kept as a String property. ToString is used here
                        // without an invariant culture, unlike the other branches.
                        properties.Add(this.CreateProperty(vauleData2["Name"].ToString(), vauleData2["Value"].ToString()));
                    }
                }
            }

            return properties;
        }

        /// <summary>
        /// Gets the updated struct parent.
        /// </summary>
        /// <param name="item">The item</param>
        /// <param name="propertyIndex">The property index</param>
        /// <returns> The property</returns>
        public IProperty GetUpdatedStructParent(IPropertyValue item, int propertyIndex)
        {
            // Wraps item as a Struct property named by propertyIndex and also adds each of item's
            // children to it. It matches one step of the loop in UpdateRangeProperties, so a
            // single row can be rebuilt without rebuilding the whole Range.
            var structParent = this.CreateProperty(item, propertyIndex);
            foreach (var child in item.Children)
            {
                structParent.Add(child);
            }

            return structParent;
        }

        /// <summary>
        /// Refreshes the properties.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="unitTypeCategory">The unit type category.</param>
        /// <param name="propertyName">Name of the property.</param>
        public void RefreshProperties(IConverterData model, int unitTypeCategory, string propertyName)
        {
            // Only FromUnit and ToUnit change here; any other propertyName leaves the model
            // untouched.
            if (propertyName == "FromUnit" || propertyName == "ToUnit")
            {
                var selectedUnitList = this.GetEnumListBasedonUnitType(unitTypeCategory);
                var lists = selectedUnitList.Item1;
                var defaultFromIndex = selectedUnitList.Item2;
                var defaultToIndex = selectedUnitList.Item3;
                // Adds a new Enum property with the list for the category and the initial value
                // for the side being changed. For example, with the Length category and ToUnit,
                // the property gets value 4 over UnitLengthList. Nothing happens when model is
                // null.
                model?.Properties.Add(propertyName == "FromUnit" ? this.CreateProperty(propertyName, defaultFromIndex, "Enum", lists) : this.CreateProperty(propertyName, defaultToIndex, "Enum", lists));
            }
        }

        /// <summary>
        /// Refreshes the range default properties.
        /// </summary>
        /// <param name="defaultRangeProperty">The default range property.</param>
        /// <param name="selectedTypeIndex">Index of the selected type.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <exception cref="System.ArgumentNullException">Null argument Exception</exception>
        public void RefreshRangeDefaultProperties(ref IProperty defaultRangeProperty, int selectedTypeIndex, string propertyName)
        {
            // Only a null range property is rejected. Missing FromData or ToData children are
            // passed on as null and then skipped.
            if (defaultRangeProperty == null)
            {
                throw new ArgumentNullException(nameof(defaultRangeProperty));
            }

            if (propertyName == "FromType")
            {
                // First range property will have range from type
                var fromDataDefault = defaultRangeProperty.Children.FirstOrDefault(f => f.Name == "FromData");
                // Only the first FromData child is retyped, since only condition rows hold
                // FromData and the code updates a single one of them.
                this.CheckAndUpdatePropertyValue(ref fromDataDefault, selectedTypeIndex);
            }
            else if (propertyName == "ToType")
            {
                // first range property will have  range to type
                var firstToDataDefault =
                    defaultRangeProperty.Children.FirstOrDefault(f => f.Name == "ToData");
                // The first ToData belongs to the first condition row, and the last ToData belongs
                // to the else row. When only one ToData exists, both lookups return the same
                // child, and it is simply updated twice.
                this.CheckAndUpdatePropertyValue(ref firstToDataDefault, selectedTypeIndex);

                // else(range) property will have range to type
                var elseToDataDefault =
                    defaultRangeProperty.Children.LastOrDefault(f => f.Name == "ToData");
                this.CheckAndUpdatePropertyValue(ref elseToDataDefault, selectedTypeIndex);
            }
        }

        /// <summary>
        /// Refreshes the range properties.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="selectedFromType">Type of the selected from.</param>
        /// <param name="selectedToType">Type of the selected to.</param>
        /// <param name="propertyName">Name of the property.</param>
        public void RefreshRangeProperties(IConverterData model, int selectedFromType, int selectedToType, string propertyName)
        {
            if (propertyName == "FromType" || propertyName == "ToType")
            {
                // Looks for the property named Range and passes it on, possibly null; the overload
                // below does nothing for null.
                var rangeProperty = model.Properties.FirstOrDefault(x => x.Name == "Range");
                this.RefreshRangeProperties(rangeProperty, selectedFromType, selectedToType, propertyName);
            }
        }

        /// <summary>
        /// Refreshes the range properties.
        /// </summary>
        /// <param name="rangeProperty">The range property.</param>
        /// <param name="selectedFromType">Type of selected from type.</param>
        /// <param name="selectedToType">Type of the selected to.</param>
        /// <param name="propertyName">Name of the property.</param>
        public void RefreshRangeProperties(IProperty rangeProperty, int selectedFromType, int selectedToType, string propertyName)
        {
            // Collects the replacement rows before any change is made to the Range.
            // UpdateRangeProperties clears the list only at the end, so the old rows are still
            // readable while their values are copied here.
            var propValueCollection = new List<IPropertyCollectionValue>();
            if (rangeProperty != null)
            {
                // Only a RangeListValue is rebuilt; a Range holding any other value type is left
                // as it is.
                if (rangeProperty.Value is RangeListValue itemsCollection)
                {
                    // The list's own from and to types are updated first, so the stored types
                    // match the rows that are about to be rebuilt.
                    itemsCollection.UpdateFromType(selectedFromType);
                    itemsCollection.UpdateToType(selectedToType);
                    // The last item is taken to be the else row, so thenLength is its index and
                    // also the number of condition rows. For example, 3 items give else index 2
                    // and two condition rows. The code expects at least one item.
                    var thenLength = itemsCollection.Count - 1;
                    var thenRangeCount = thenLength;

                    // When selectedFromType is BooleanToValue then its one thenRange else multiple
                    if (selectedFromType == (int)RangeToFields.Boolean)
                    {
                        // A Boolean from type keeps only the first condition row. With 3 items,
                        // only row 0 is rebuilt, row 1 is dropped, and the else row is still read
                        // from index 2, leaving 2 rows.
                        thenRangeCount = 1;
                    }

                    for (int i = 0; i < thenRangeCount; i++)
                    {
                        var item = itemsCollection[i];
                        // Each condition row keeps the side that did not change as a clone and
                        // rebuilds the side that did. Its Condition is always rebuilt, so the
                        // selection returns to the first operator of the new list.
                        propValueCollection.Add(this.GetProperties(selectedFromType, selectedToType, propertyName, item as PropertyCollectionCore));
                    }

                    if (propertyName == "ToType")
                    {
                        // A ToType change gives the else row a fresh ToData of the new type,
                        // because the old value may not fit that type.
                        propValueCollection.Add(new PropertyCollectionCore(new List<IProperty>() { this.GetToType(selectedToType) }, false));
                    }
                    else
                    {
                        var lastItem = itemsCollection[thenLength];

                        // A FromType change leaves the else result as it was: the old else row's
                        // ToData is cloned into the new else row.
                        propValueCollection.Add(new PropertyCollectionCore(new List<IProperty>() { this.GetPropertyFromList(lastItem as PropertyCollectionCore, this.nameMapper["ToType"]) }, false));
                    }

                    // Clears the Range and adds the rebuilt rows again as Struct properties named
                    // "0", "1" and so on.
                    this.UpdateRangeProperties(propValueCollection, rangeProperty, selectedFromType, selectedToType);

                    // To enable the bindable for the children of struct list
                    itemsCollection.SetBindingForChildren();
                }
            }
        }

        /// <summary>
        /// Updates the range properties.
        /// </summary>
        /// <param name="propValueCollection">The prop value collection.</param>
        /// <param name="property">The property.</param>
        /// <param name="fromType">Type of from.</param>
        /// <param name="toType">Type of to.</param>
        public void UpdateRangeProperties(IList<IPropertyCollectionValue> propValueCollection, IProperty property, int fromType, int toType)
        {
            // The existing list is emptied only when the Range's value is an IListProperty.
            // Otherwise the rows are added to whatever the property already holds.
            var rangeList = property.Value as IListProperty;
            var itemIndex = 0;
            if (rangeList != null)
            {
                rangeList.Clear();
            }

            foreach (var item in propValueCollection)
            {
                // Each row becomes a Struct property whose name is its position. For example, two
                // rows produce structs named "0" and "1" in that order, and the else row always
                // comes last.
                var structParent = this.CreateProperty(item, itemIndex);
                foreach (var child in item.Children)
                {
                    structParent.Add(child);
                }

                // The Struct is added to the property itself, not to rangeList.
                property.Add(structParent);
                itemIndex++;
            }
        }

        private void CheckAndUpdatePropertyValue(ref IProperty fromDataDefault, int selectedTypeIndex)
        {
            // Does nothing when the child is missing or the type number has no entry in the
            // mapper, so unknown types keep the child's current value.
            if (fromDataDefault != null && this.rangetoPropertyMapper.TryGetValue(selectedTypeIndex, out var action))
            {
                // Creates a throwaway default under the child's own name, then copies only its
                // Type and Value. The child object keeps its name and every other setting, such as
                // Bindable.
                var defaultValue = action.Invoke(fromDataDefault.Name);
                fromDataDefault.Type = defaultValue.Type;
                fromDataDefault.Value = defaultValue.Value;
            }
        }

        /// <summary>
        /// Creates the property.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="value">The value.</param>
        /// <returns>The property</returns>
        private IProperty CreateProperty(string name, string type, object value)
        {
            // Passes the type name through unchanged. AddToValue uses this overload to keep the
            // raw saved value for LanguageText and to store Date_Time values as String.
            return this.propertyFactory.GetProperty(name, type, value);
        }

        /// <summary>
        /// Creates the property.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <returns>The property</returns>
        private IProperty CreateProperty(string name, int value)
        {
            // Plain integer properties use the type name Int, which is the same name the parsers
            // compare against when reading saved data.
            return this.propertyFactory.GetProperty(name, "Int", value);
        }

        /// <summary>
        /// Creates the property.
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="value">The Value</param>
        /// <returns>The Property</returns>
        private IProperty CreateProperty(string name, string value)
        {
            return this.propertyFactory.GetProperty(name, "String", value);
        }

        /// <summary>
        /// Creates the property.
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="value">The value</param>
        /// <param name="bindable">The bindable option.</param>
        /// <returns>The property</returns>
        private IProperty CreateProperty(string name, string value, Bindable bindable)
        {
            // The Bindable setting is passed to the factory. GetExpressionConverterProperties uses
            // it to restore the binding mode it has read back.
            return this.propertyFactory.GetProperty(name, "String", value, bindable);
        }

        /// <summary>
        /// Creates the property.
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="value">The value</param>
        /// <returns>The property</returns>
        private IProperty CreateProperty(string name, bool value)
        {
            return this.propertyFactory.GetProperty(name, "Bool", value);
        }

        /// <summary>
        /// Creates the property.
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="value">The value</param>
        /// <param name="type">The type</param>
        /// <param name="enumList">The enum list</param>
        /// <returns>The property</returns>
        private IProperty CreateProperty(string name, int value, string type, IEnumerable<IEnumValueItem> enumList)
        {
            // The type name is a parameter because both Enum and ConverterRangeEnum properties are
            // built with a value and an item list.
            return this.propertyFactory.GetProperty(name, type, value, enumList);
        }

        /// <summary>
        /// Creates the property.
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="propValueCollection">The property value</param>
        /// <param name="fromType">TYpe of the from</param>
        /// <param name="toType">Type of the to</param>
        /// <returns>The property</returns>
        private IProperty CreateProperty(string name, IList<IPropertyCollectionValue> propValueCollection, int fromType, int toType)
        {
            // Builds the Range container directly rather than through the factory. It starts with
            // an empty RangeListValue tagged with the from and to types, and UpdateRangeProperties
            // then fills it with the given rows.
            var prop = new Property(name);
            prop.Type = "StructList";

            prop.Value = new RangeListValue(new List<IPropertyCollectionValue>(), fromType, toType, null);

            this.UpdateRangeProperties(propValueCollection, prop, fromType, toType);

            return prop;
        }

        /// <summary>
        /// Creates the property.
        /// </summary>
        /// <param name="value">The property value</param>
        /// <param name="index">The index</param>
        /// <returns>The property</returns>
        private IProperty CreateProperty(IPropertyValue value, int index)
        {
            // The name is the index as invariant text, for example 2 becomes "2", so the names do
            // not depend on the current culture.
            return new Property(FormattableString.Invariant($"{index}"))
            {
                Type = "Struct",
                Value = value
            };
        }

        /// <summary>
        /// Gets the else range.
        /// </summary>
        /// <param name="toType">Type of to.</param>
        /// <returns>List of property</returns>
        private List<IProperty> GetElseRange(int toType)
        {
            // The else row holds one ToData of the target type and no FromData or Condition.
            return new List<IProperty>
                           {
                               this.rangetoPropertyMapper[toType].Invoke("ToData")
                           };
        }

        /// <summary>
        /// Gets the type of the from.
        /// </summary>
        /// <param name="fromType">Type of the from.</param>
        /// <returns>The property</returns>
        private IProperty GetFromType(int fromType)
        {
            // Uses the same table as the to side, so a from type number selects the creator
            // registered under the RangeToFields value with that number.
            return this.GetProperty("FromData", fromType);
        }

        /// <summary>
        /// Gets the operator property.
        /// </summary>
        /// <param name="formType">Type of the from</param>
        /// <returns>The property</returns>
        private IProperty GetOperatorProperty(int formType)
        {
            var operatorList = this.GetOperatorList(formType);
            // The first item of the operator list, "==", is the initial selection for both short
            // and full lists.
            return this.propertyFactory.GetProperty("Condition", "Enum", operatorList.First().Value, operatorList);
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="selectedFromType">Type of the selected from.</param>
        /// <param name="selectedToType">Type of the selected to.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="item">The item.</param>
        /// <returns>The property collection</returns>
        private PropertyCollectionCore GetProperties(int selectedFromType, int selectedToType, string propertyName, PropertyCollectionCore item)
        {
            List<IProperty> properties;

            // After a ToType change, the row's FromData is cloned from the old row, and Condition
            // and ToData are rebuilt. After any other change, FromData and Condition are rebuilt
            // and the old ToData is cloned. Either way, the row keeps the order FromData,
            // Condition, ToData.
            if (propertyName == "ToType")
            {
                properties = new List<IProperty>()
                {
                    this.GetPropertyFromList(item, this.nameMapper["FromType"]),
                    this.GetOperatorProperty(selectedFromType),
                    this.GetToType(selectedToType)
                };
            }
            else
            {
                properties = new List<IProperty>()
                {
                    this.GetFromType(selectedFromType),
                    this.GetOperatorProperty(selectedFromType),
                    this.GetPropertyFromList(item, this.nameMapper["ToType"])
                };
            }

            return new PropertyCollectionCore(properties, false);
        }

        /// <summary>
        /// Gets the property from list.
        /// </summary>
        /// <param name="list">The list</param>
        /// <param name="name">The name</param>
        /// <returns>The property</returns>
        private IProperty GetPropertyFromList(PropertyCollectionCore list, string name)
        {
            // First throws InvalidOperationException when the row has no property of that name.
            // The result is a clone, so the new row does not share the old row's object.
            return list.First(x => x.Name == name).Clone();
        }

        /// <summary>
        /// Gets the range property acccording to the data type
        /// </summary>
        /// <param name="fromType">The index of the item in the from type data field</param>
        /// <param name="toType">The index of the item in the to type data field</param>
        /// <returns> The list of ranges</returns>
        private List<IPropertyCollectionValue> GetRangePropertyCollectionBasedOnType(int fromType, int toType)
        {
            // A fresh range has one condition row followed by one else row. GetRangeProperties
            // also falls back to this pair, typed Numeric/Numeric, when a saved row yields
            // nothing.
            return new List<IPropertyCollectionValue>
                       {
                           new PropertyCollectionCore(this.GetRangeByType(fromType, toType), false),
                           new PropertyCollectionCore(this.GetElseRange(toType), false)
                       };
        }

        /// <summary>
        /// Gets the type of the to.
        /// </summary>
        /// <param name="toType">Type of the to.</param>
        /// <returns>The property</returns>
        private IProperty GetToType(int toType)
        {
            // An unknown toType throws KeyNotFoundException inside GetProperty before this null
            // check is reached, so the check only guards against the factory returning null.
            var property = this.GetProperty("ToData", toType);
            if (property != null)
            {
                // Only a language-text target can be bound (to a language table text); every other to-type is fixed.
                property.Bindable = toType == (int)RangeToFields.LanguageText ? Bindable.ReadWrite : Bindable.None;
            }

            return property;
        }

        /// <summary>
        /// Determines whether [is all operator valid] [the specified type].
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        ///   <c>true</c> if [is all operator valid] [the specified type]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsAllOperatorValid(int type)
        {
            // Only Numeric and Date_Time values can be ordered, so only they get the full operator
            // list in GetOperatorList.
            if (type == (int)RangeToFields.Numeric || type == (int)RangeToFields.Date_Time)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets The default expression converter properties
        /// </summary>
        /// <returns>
        /// The list of property
        /// </returns>
        public IList<IProperty> GetDefaultExpressionConverterProperties()
        {
            // The expression starts with the default text from DefaultValue and is created with
            // Bindable.RTEEXPRESSION. GetExpressionConverterProperties later reads that binding
            // mode back from the saved Bindable entry.
            return new List<IProperty>
                       {
                           this.propertyFactory.GetProperty("Expression", "String", DefaultValue["Expression"].ToString(), Bindable.RTEEXPRESSION),
                           this.CreateProperty("DecimalPlaces", (int)DefaultValue["DecimalPlaces"]),
                           this.CreateProperty("Rounding", (int)DefaultValue["Rounding"], "Enum", this.GetEnumList<Rounding>())
                       };
        }

        /// <summary>
        /// Gets the expression converter properties.
        /// </summary>
        /// <param name="data">The property from model</param>
        /// <returns>The property collection</returns>
        public IPropertyCollection GetExpressionConverterProperties(IDictionary<string, object> data)
        {
            var properties = new PropertyCollection();
            // As in the other parsers, a missing Properties entry gives an empty collection. Any
            // Enum entry is given the Rounding list, the only enum among the expression
            // properties.
            if (data.TryGetValue("Properties", out var propertyData))
            {
                foreach (var propertyValue in ((IList<object>)propertyData))
                {
                    var property = propertyValue as IDictionary<string, object>;

                    if (property != null && property["Type"].ToString() == "Enum")
                    {
                        properties.Add(this.CreateProperty(property["Name"].ToString(), Convert.ToInt32(property["Value"], CultureInfo.InvariantCulture), "Enum", this.GetEnumList<Rounding>()));
                    }
                    else if (property != null && property["Type"].ToString() == "Int")
                    {
                        properties.Add(this.CreateProperty(property["Name"].ToString(), Convert.ToInt32(property["Value"], CultureInfo.InvariantCulture)));
                    }
                    else if (property != null)
                    {
                        // A dictionary value is the saved binding form of the expression. Its text
                        // is read from the Expression entry inside Source, and a Source that is
                        // missing or not a dictionary drops the entry from the result.
                        if (property["Value"] is IDictionary<string, object> sourceObject)
                        {
                            var expressionObject = sourceObject["Source"] as IDictionary<string, object>;
                            var bindable = Bindable.None;
                            if (property.ContainsKey("Bindable"))
                            {
                                // Enum.Parse turns the saved Bindable name back into the enum and
                                // throws ArgumentException for a name that Bindable does not
                                // define. Without a Bindable key, the mode stays None.
                                bindable = (Bindable)System.Enum.Parse(typeof(Bindable), property["Bindable"].ToString());
                            }

                            if (expressionObject != null)
                            {
                                var value = expressionObject["Expression"];
                                properties.Add(this.CreateProperty(property["Name"].ToString(), value?.ToString(), bindable));
                            }
                        }
                        else
                        {
                            // Without an expression dictionary, every other entry, including a
                            // Bool one since this method has no Bool branch, becomes a String
                            // property of the value's text.
                            properties.Add(this.CreateProperty(property["Name"].ToString(), property["Value"].ToString()));
                        }
                    }
                }
            }

            return properties;            
        }

        /// <summary>
        /// Gets the operator list.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The list of the operator</returns>
        public IList<IEnumValueItem> GetOperatorList(int type)
        {
            if (this.IsAllOperatorValid(type))
            {
                // Items are listed in display order rather than value order: "==" first, so
                // GetOperatorProperty's First() picks it, then the comparisons, then "!=".
                return new List<IEnumValueItem>
                           {
                               new EnumValueItem(5, "==", null, null),
                               new EnumValueItem(1, "<", null, null),
                               new EnumValueItem(2, "<=", null, null),
                               new EnumValueItem(3, ">", null, null),
                               new EnumValueItem(4, ">=", null, null),
                               new EnumValueItem(6, "!=", null, null)
                           };
            }

            // Types that cannot be ordered, such as String or Boolean, can only be compared for
            // equality.
            return new List<IEnumValueItem> { new EnumValueItem(5, "==", null, null) };
        }

        /// <summary>
        /// Gets the range converter properties.
        /// </summary>
        /// <param name="data">The property from model.</param>
        /// <returns>The property collection.</returns>
        public IPropertyCollection GetRangeConverterProperties(IDictionary<string, object> data)
        {
            var properties = new PropertyCollection();
            if (data.TryGetValue("Properties", out var propertyData))
            {
                // Both selections start at 0, not at DefaultValue's 1. A Range entry that comes
                // before FromType and ToType in the saved list is therefore typed as 0/0. The
                // default list from GetDefaultRangeConverterProperties keeps the selectors first.
                var rangedropdownSelected = 0;
                var valuedropdownSelected = 0;

                foreach (var propertyValue in ((IList<object>)propertyData))
                {
                    var property = propertyValue as IDictionary<string, object>;

                    var name = string.Empty;
                    property.TryGetValue("Name", out name);

                    // Only the FromType and ToType Enum entries are kept. Each one records its
                    // value for the Range entry that follows and gets its own enum list. An Enum
                    // entry with any other name is dropped.
                    if (property != null && property["Type"].ToString() == "Enum")
                    {
                        if (!string.IsNullOrEmpty(name))
                        {
                            if (name == "FromType")
                            {
                                rangedropdownSelected = Convert.ToInt32(property["Value"], CultureInfo.InvariantCulture);
                                properties.Add(this.CreateProperty(name, rangedropdownSelected, "Enum", this.GetEnumList<RangeFromFields>()));
                            }
                            else if (name == "ToType")
                            {
                                valuedropdownSelected = Convert.ToInt32(property["Value"], CultureInfo.InvariantCulture);
                                properties.Add(this.CreateProperty(name, valuedropdownSelected, "Enum", this.GetEnumList<RangeToFields>()));
                            }
                        }
                    }
                    else if (property != null && name == "Range")
                    {
                        // The saved rows are rebuilt for the from and to types seen so far, then
                        // wrapped into a StructList Range just as for a new range.
                        properties.Add(this.CreateProperty(name, this.GetRangeProperties(property["Value"] as IEnumerable<object>, rangedropdownSelected, valuedropdownSelected), rangedropdownSelected, valuedropdownSelected));
                    }
                    else if (property != null)
                    {
                        // Any other entry is kept as a String property of its value's text.
                        properties.Add(this.CreateProperty(name, property["Value"].ToString()));
                    }
                }
            }

            return properties;
        }

        /// <summary>
        /// Adds the type of from.
        /// </summary>
        /// <param name="fromType">Type of the from.</param>
        /// <param name="rangeProperties">The range properties.</param>
        /// <param name="propertyType">Type of the property.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        private void AddFromValue(int fromType, List<IProperty> rangeProperties, string propertyType, string propertyName, object propertyValue)
        {
            // Chooses how to rebuild FromData or Condition from the type saved with the entry.
            // Types not listed, such as Color, add nothing, so that property is missing from the
            // row.
            switch (propertyType)
            {
                case "Int":
                    // The value goes through invariant text before int.Parse, so any boxed integer
                    // type works. For example, a long 3 becomes "3" and then 3. Text such as "2.5"
                    // throws FormatException.
                    rangeProperties.Add(this.CreateProperty(propertyName, int.Parse(Convert.ToString(propertyValue, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)));
                    break;
                case "Enum":
                    // An Enum entry is kept only when it is the Condition; it is rebuilt with the
                    // operator list for the from type, so its choices match what
                    // GetOperatorProperty would offer.
                    if (propertyName == "Condition")
                    {
                        var operatorList = this.GetOperatorList(fromType);
                        rangeProperties.Add(this.CreateProperty(propertyName, int.Parse(Convert.ToString(propertyValue, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture), "Enum", operatorList));
                    }

                    break;
                case "ConverterRangeEnum":
                    // A ConverterRangeEnum entry is kept only when the from type is Boolean; it
                    // gets the BooleanToData list again. For any other from type the entry is
                    // dropped.
                    if ((propertyName == "FromData" || propertyName == "ToData") && fromType == (int)RangeToFields.Boolean)
                    {
                        var enumItems = this.GetEnumList<BooleanToData>();
                        rangeProperties.Add(this.CreateProperty(propertyName, int.Parse(Convert.ToString(propertyValue, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture), "ConverterRangeEnum", enumItems));
                    }

                    break;
                case "String":
                    rangeProperties.Add(this.CreateProperty(propertyName, Convert.ToString(Convert.ToString(propertyValue, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)));
                    break;
            }
        }

        /// <summary>
        /// Adds the type of to.
        /// </summary>
        /// <param name="toType">Type of the to.</param>
        /// <param name="rangeProperties">The range properties.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        private void AddToValue(int toType, List<IProperty> rangeProperties, string propertyName, object propertyValue)
        {
            // Every entry other than FromData and Condition is rebuilt from the row's to type, not
            // from the type saved with the entry, so the ToData values in a row always take the
            // Range's current target type. A to type without a case adds nothing.
            switch (toType)
            {
                case (int)RangeToFields.Numeric:
                    rangeProperties.Add(this.CreateProperty(propertyName, int.Parse(Convert.ToString(propertyValue, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)));
                    break;
                case (int)RangeToFields.String:
                    rangeProperties.Add(
                        this.CreateProperty(
                            propertyName,
                            Convert.ToString(propertyValue, CultureInfo.InvariantCulture)));
                    break;
                // A language-text target stays bindable, as GetToType sets for new rows.
                case (int)RangeToFields.LanguageText:
                    // The raw saved value is passed as it is, not as text.
                    var propertyStringTo = this.CreateProperty(
                        propertyName, "String", propertyValue);
                    propertyStringTo.Bindable = Bindable.ReadWrite;
                    rangeProperties.Add(propertyStringTo);
                    break;
                case (int)RangeToFields.Boolean:
                    // The saved value is converted with Convert.ToInt16 and widened to int for the
                    // enum property over BooleanToData. A value outside the short range throws
                    // OverflowException.
                    rangeProperties.Add(
                        this.CreateProperty(propertyName, Convert.ToInt16(propertyValue, CultureInfo.InvariantCulture), "Enum", this.GetEnumList<BooleanToData>()));
                    break;
                // Both colour kinds read the stored number from the saved child list and rebuild
                // the two-part Color property. They differ only in the colour-index flag, which is
                // true for ColorID.
                case (int)RangeToFields.ColorID:
                    rangeProperties.Add(
                        this.GetColorValue(propertyName, this.GetColorProperty(propertyValue), true));
                    break;
                case (int)RangeToFields.ColorCode:
                    rangeProperties.Add(
                        this.GetColorValue(propertyName, this.GetColorProperty(propertyValue), false));
                    break;
                // Date_Time values are kept as String properties holding their invariant text, the
                // same form the mapper's default uses.
                case (int)RangeToFields.Date_Time:
                    rangeProperties.Add(
                        this.CreateProperty(
                            propertyName,
                            "String",
                            Convert.ToString(propertyValue, CultureInfo.InvariantCulture)));
                    break;
            }
        }

        /// <summary>
        /// Gets the color property.
        /// </summary>
        /// <param name="colorValue">The color value.</param>
        /// <returns>The color value</returns>
        /// <exception cref="InvalidOperationException">Invalid Color code value</exception>
        private int GetColorProperty(object colorValue)
        {
            // Expects the saved form of GetColorValue's child list. The search stops at the first
            // child whose values include the text Value, which is the child named Value. A null
            // item also matches through ?? true, and an item that is not a dictionary throws
            // InvalidCastException in the cast.
            object value = null;
            var colorItem = (colorValue as IList<object>)?.FirstOrDefault(item => ((IDictionary<string, object>)item)?.Values.Contains("Value") ?? true);
            (colorItem as IDictionary<string, object>)?.TryGetValue("Value", out value);
            // Throws when colorValue is not a list, when no child matches, or when the matching
            // child has no Value entry. A saved colour therefore cannot silently turn into a
            // default colour.
            if (value == null)
            {
                throw new InvalidOperationException("Invalid Color code value");
            }

            // int.TryParse leaves 0 when the text is not an integer, so a stored colour such as
            // "abc" becomes 0 rather than an error. For example, a child holding 3 gives 3.
            int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out var intVal);
            return intVal;
        }

        /// <summary>
        /// Gets the range properties.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="fromType">Type of from.</param>
        /// <param name="toType">Type of to.</param>
        /// <returns>The list of the property collection</returns>
        private List<IPropertyCollectionValue> GetRangeProperties(IEnumerable<object> values, int fromType, int toType)
        {
            List<IProperty> rangeProperties = null;
            var valueRangeParameter = new List<IPropertyCollectionValue>();
            // Each element of values is one saved row. Only dictionaries whose Value entry can be
            // read as a List<object> start a new row; the reading is done through the typed
            // TryGetValue extension from the helper namespace.
            foreach (var threeRangeValue in values)
            {
                if (threeRangeValue is IDictionary<string, object> threeRange && threeRange.TryGetValue("Value", out List<object> convertedData))
                {
                    rangeProperties = new List<IProperty>();
                    // Each saved child must be a Dictionary<string, object>, since foreach casts
                    // it and throws InvalidCastException for any other type.
                    foreach (Dictionary<string, object> propertyValue in convertedData)
                    {
                        var propertyType = Convert.ToString(propertyValue["Type"], CultureInfo.InvariantCulture);
                        // A saved Brush type is treated as Color, so both names follow the same
                        // path below.
                        if (propertyType.Equals("Brush"))
                        {
                            propertyType = "Color";
                        }

                        var name = Convert.ToString(propertyValue["Name"], CultureInfo.InvariantCulture);
                        var value = propertyValue["Value"];
                        // FromData and Condition depend on the from side and are rebuilt by their
                        // saved type; every other name, such as ToData, is rebuilt from the to
                        // type.
                        if (name == "FromData" || name == "Condition")
                        {
                            this.AddFromValue(fromType, rangeProperties, propertyType, name, value);
                        }
                        else
                        {
                            this.AddToValue(toType, rangeProperties, name, value);
                        }
                    }
                }

                // A row that produced at least one property is appended as a collection in the
                // order the properties were read.
                if (rangeProperties.Any())
                {
                    valueRangeParameter.Add(new PropertyCollectionCore(rangeProperties, false));
                }
                else
                {
                    // A row that yields nothing replaces every row collected so far with the
                    // default Numeric/Numeric pair of one condition row and one else row. Any
                    // later rows are appended after that pair.
                    valueRangeParameter = this.GetRangePropertyCollectionBasedOnType((int)RangeToFields.Numeric, (int)RangeToFields.Numeric);
                }
            }

            // The rows are returned unwrapped; the caller, CreateProperty for the StructList,
            // turns them into Struct properties named by position.
            return valueRangeParameter;
        }
    }
}
