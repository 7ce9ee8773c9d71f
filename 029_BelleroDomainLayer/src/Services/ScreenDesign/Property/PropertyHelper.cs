using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;

namespace Bellero.DomainLayer.Services.ScreenDesign.Property
{
    public static class PropertyHelper
    {
        /// <summary>
        /// create empty property collection
        /// </summary>
        /// <returns></returns>
        public static IPropertyCollection CreateEmptyPropertyCollection()
        {
            return new PropertyCollection();
        }

        /// <summary>
        /// create lattice property from list
        /// </summary>
        /// <param name="itemName">item name</param>
        /// <param name="count">default count</param>
        /// <returns>lattice property</returns>
        public static IListProperty CreateListPropertyForLattice(string itemName, int count = 1)
        {
            var item = new List<object>
            {
                new Dictionary<string, object>
                {
                    {"Name", itemName},
                    {"Type", "String"},
                    {"Value", "*"}
                }
            };

            var items = new List<object>();
            // Each of the count rows shares the same item list instance, so they are not
            // independent copies; a count of zero yields an empty list, and a negative count
            // throws.
            Enumerable.Range(0, count).ForEach(i =>
            {
                items.Add(new Dictionary<string, object> {{"Value", item}});
            });

            // The outer property has an empty name; only its value is returned, cast to a list
            // property, and the result is null if the factory builds another kind.
            var data = new Dictionary<string, object>
            {
                {"Name", ""},
                {"Type", "List"},
                {"SubType", "String"},
                {"Value", items}
            };

            var property = DomainServiceLocator.Default.Resolve<IPropertyFactory>().GetProperty(data);
            return property.Value as IListProperty;
        }

        /// <summary>
        /// create property collection value from array list
        /// </summary>
        /// <param name="list">property  collection value's element list</param>
        /// <returns>property collection value</returns>
        public static IListProperty CreateListValueFromCollection(IEnumerable<IPropertyCollectionValue> list)
        {
            // The factory is built without dependencies, so only its conversion helpers are used
            // here.
            PropertyFactory factory = new PropertyFactory(null, null, null);
            return factory.GetListValueFromList(list);
        }

        /// <summary>
        /// create property collection value from array list
        /// </summary>
        /// <param name="list">property  collection value's element list</param>
        /// <param name="fromType">start of range type</param>
        /// <param name="toType">end of range type</param>
        /// <returns>property collection value</returns>
        public static IListProperty CreateRangeListValueFromCollection(IEnumerable<IPropertyCollectionValue> list, int fromType, int toType)
        {
            var factory = new PropertyFactory(null, null, null);
            return factory.GetRangeListValueFromList(list, fromType, toType);
        }

        /// <summary>
        /// get brush value
        /// </summary>
        /// <param name="list">brush element list</param>
        /// <returns>brush value</returns>
        public static IPropertyValue GetBrushValue(List<IProperty> list, IProperty parent = null)
        {
            return PropertyFactory.GetBrushValueFromList(list, parent);
        }

        /// <summary>
        /// get listvalue from list.
        /// </summary>
        /// <param name="data">list
        /// </param>
        /// <returns>
        /// list value
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// data is null
        /// </exception>
        public static IPropertyValue GetListValue(IDictionary<string, object> data)
        {
            // Null is rejected here with an exception, unlike GetPropertyValue, which returns null
            // for null data.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            PropertyFactory factory = new PropertyFactory(null, null, null);
            return factory.CreateProperty(data).Value;
        }

        /// <summary>
        /// get points value from string
        /// </summary>
        /// <param name="stringValue">string value</param>
        /// <returns>points value</returns>
        public static PointsValue GetPointsValue(string stringValue)
        {
            return new PointsValue(stringValue);
        }

        public static IProperty GetProperty(IDictionary<string, object> data)
        {
            PropertyFactory factory = new PropertyFactory(null, null, null);
            return factory.GetProperty(data);
        }

        /// <summary>
        /// get property value from data.
        /// </summary>
        /// <param name="data">data
        /// </param>
        /// <param name="type">type。 if null type is string</param>
        /// <param name="enumItems">enum items</param>
        /// <param name="nullable">is value nullable</param>
        /// <returns>
        /// property value
        /// </returns>
        public static IPropertyValue GetPropertyValue(this object data, string type = null, IEnumerable<IEnumValueItem> enumItems = null, bool nullable = false)
        {
            PropertyFactory factory = new PropertyFactory(null, null, null);
            if (data != null)
            {
                // The type name picks the conversion; an unknown type, including the default null,
                // returns null rather than a string value.
                if (type == "Bool" || type == "BoolProperty")
                {
                    // bool.Parse throws for text other than "True" or "False" in any casing,
                    // whereas the Int and Double branches fall through to null on bad input.
                    return factory.GetBoolValue(bool.Parse(data.ToString()));
                }
                else if (type == "Int" || type == "IntProperty")
                {
                    int intValue = 0;
                    // This parse uses the current culture, while the Enum branch uses the
                    // invariant culture.
                    if (int.TryParse(data.ToString(), out intValue))
                    {
                        return factory.GetIntValue(intValue);
                    }
                }
                else if (type == "Enum" || type == "ConverterRangeEnum")
                {
                    return GetValue(data, enumItems, factory);
                }
                else if (type == "String" || type == "StringProperty" || type == "VariableString")
                {
                    return factory.GetStringValue(data.ToString());
                }
                else if (type == "Double")
                {
                    double doubleValue;
                    // Written and parsed with the invariant culture, so "1.5" and a boxed 1.5
                    // read the same whatever the machine locale.
                    if (double.TryParse(Convert.ToString(data, CultureInfo.InvariantCulture), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out doubleValue))
                    {
                        return factory.GetDoubleValue(doubleValue);
                    }
                }
            }
            else
            {
                // Only Int types get a default for null data: 0 unless nullable is true; every
                // other type returns null.
                if (!nullable)
                {
                    if (type == "Int" || type == "IntProperty")
                    {
                        int intValue = 0;
                        return factory.GetIntValue(intValue);
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// get stringlist property value
        /// </summary>
        /// <param name="value">string value</param>
        /// <param name="enumItems">string collection</param>
        /// <returns>string list property value</returns>
        public static IPropertyValue GetStringListPropertyValue(object value, IEnumerable<string> enumItems = null)
        {
            // The cast throws if value is not a string; null passes through as a null string.
            return new StringList((string)value, enumItems);
        }

        /// <summary>
        /// get struct element value. StructValue is map 
        /// </summary>
        /// <param name="value">stuct value</param>
        /// <returns>struct value</returns>
        public static IPropertyValue GetStructElementValue(object value)
        {
            PropertyFactory factory = new PropertyFactory(null, null, null);
            return factory.GetStructValue(value);
        }

        /// <summary>
        /// get struct value from array list
        /// </summary>
        /// <param name="list">stuct element list</param>
        /// <returns>struct value</returns>
        public static IPropertyValue GetStructValue(this List<IProperty> list)
        {
            PropertyFactory factory = new PropertyFactory(null, null, null);
            return factory.GetStructValueFromList(list);
        }

        /// <summary>
        /// get variabletypelist property value
        /// </summary>
        /// <param name="value">string value</param>
        /// <param name="enumItems">string collection</param>
        /// <returns>variabletypelist list property value</returns>
        public static IPropertyValue GetVariableTypeListPropertyValue(object value, IEnumerable<string> enumItems = null)
        {
            return new VariableDataTypeList((string)value, enumItems);
        }

        /// <summary>
        /// get enum value or int value
        /// </summary>
        /// <param name="data">value</param>
        /// <param name="enumItems">list of enum, null return int</param>
        /// <param name="factory">factory</param>
        /// <returns>IPropertyValue</returns>
        private static IPropertyValue GetValue(object data, IEnumerable<IEnumValueItem> enumItems, PropertyFactory factory)
        {
            // Without enum items the number is returned as a plain int value; int.Parse throws on
            // non-numeric or out-of-range text, e.g. "abc" or "3000000000".
            if (enumItems != null)
            {
                return factory.GetEnumValue(int.Parse(data.ToString(), CultureInfo.InvariantCulture), enumItems);
            }
            else
            {
                return factory.GetIntValue(int.Parse(data.ToString(), CultureInfo.InvariantCulture));
            }
        }
    }
}
