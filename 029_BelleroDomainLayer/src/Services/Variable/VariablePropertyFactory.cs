/*
 * Builds property collections that describe a variable (data type, source, device address, size,
 * range, string encoding, retention, data sharing and comments) by passing names, type tags and
 * values to an injected IPropertyFactory. The values come from one of three places: a fixed static
 * table of defaults, a database record whose columns are read by name, or an existing variable
 * whose properties are cloned. Enum-backed properties take their choice lists from two
 * per-instance caches that are built on first use. The data-type property is built directly as a
 * hidden Property holding the selected type name and the primitive type names. SharedDefaults
 * builds the default set once and returns that same list on every later call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using PropertyCollection = Bellero.DomainLayer.Models.ScreenDesign.Properties.PropertyCollection;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Variable
{
    /// <summary>
    /// Every property is created through the factory passed to the constructor, except the
    /// data-type property, which CreateProperty builds itself. Repeated calls on one instance reuse
    /// its cached enum choice lists and its shared default list.
    /// </summary>
    [Serializable]
    internal class VariablePropertyFactory : IVariablePropertyFactory
    {
        /// <summary>
        /// Default values keyed by property name, read by GetDefaultProperties and SharedDefaults.
        /// "StringEncode" must stay a boxed int because the readers unbox it with an (int) cast,
        /// which throws for any other stored type.
        /// </summary>
        private static IDictionary<string, object> DefaultValue;
        /// <summary>
        /// Null until GetDataSharingTypeList first runs, then returned unchanged by every later
        /// call.
        /// </summary>
        private List<EnumValueItem> dataSharingTypeList;
        private IPropertyFactory propFactory;
        /// <summary>
        /// Null until GetVariableStringEncodeEnumValues first runs, then returned unchanged by
        /// every later call.
        /// </summary>
        private List<EnumValueItem> stringEncodeTypes;

        /// <summary>
        /// Null until SharedDefaults first runs; after that it is the one list every SharedDefaults
        /// caller receives.
        /// </summary>
        private IList<IProperty> _defaults;

        /// <summary>
        /// Holds a deferred LINQ query, so each enumeration walks VariableTypes again and no
        /// materialized list is kept.
        /// </summary>
        private static readonly IEnumerable<string> PrimitiveDataTypeList;

        #region Constructor

        static VariablePropertyFactory()
        {
            // Every VariableTypes member except NONE becomes its name string, in the order
            // Enum.GetValues returns them (by underlying value).
            PrimitiveDataTypeList = Enum.GetValues(typeof(VariableTypes))
                .OfType<VariableTypes>().Where(x => x != VariableTypes.NONE).Select(variableType => variableType.ToString());

            DefaultValue = new Dictionary<string, object>
            {
                { "Source", string.Empty },
                { "DeviceAddress", string.Empty },
                { "EnableVariableLength", false },
                { "Size", 0 },
                { "InitialValue", string.Empty },
                { "Input Range", false },
                { "Min", string.Empty },
                { "Max", string.Empty },
                { "VariableLength", string.Empty },
                { "StringEncode", 0},
                { "Retentive", false },
                { "DataType", string.Empty },
                { "DataSharing", 0 },
                { "BaseAddress", false },
                { "Value", string.Empty },
                { VariablePropertyNames.Quality, 0 },
                { VariablePropertyNames.Comments, string.Empty },
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariablePropertyFactory"/> class.
        /// </summary>
        /// <param name="propFactory">
        /// The property factory.
        /// </param>
        public VariablePropertyFactory(IPropertyFactory propFactory)
        {
            // Stored without a null check; every builder except CreateProperty dereferences it.
            this.propFactory = propFactory;
        }

        #endregion

        public IProperty GetDataSharingProperty(object value)
        {
            // Convert.ToInt32 accepts a boxed number or a numeric string under the current
            // culture. Null gives 0, and a non-numeric string throws FormatException.
            return this.propFactory.GetProperty("DataSharing", "Enum", Convert.ToInt32(value, CultureInfo.CurrentCulture), GetDataSharingTypeList());
        }

        public IProperty GetDataTypeProperty(object value)
        {
            // Convert.ToString turns null into an empty string, so the selected type name is then
            // empty; the property is always created hidden.
            return CreateProperty("DataType", Convert.ToString(value, CultureInfo.CurrentCulture), "VariableDataTypeList", GetPrimitiveDataTypesList(), true);
        }

        public IList<IProperty> GetDefaultProperties()
        {
            // Returns a new list of 17 properties on each call, so callers can change it freely.
            // It matches SharedDefaults except that nothing is cached and ToDefault is not called.
            return new List<IProperty>
            {
                GetDataTypeProperty(DefaultValue["DataType"].ToString()),
                this.propFactory.GetProperty("Source", "String", DefaultValue["Source"].ToString()),
                this.propFactory.GetProperty("DeviceAddress", "String", DefaultValue["DeviceAddress"].ToString()),
                this.propFactory.GetProperty("Size", "Int", DefaultValue["Size"]),
                this.propFactory.GetProperty("InitialValue", "String", DefaultValue["InitialValue"].ToString(), Bindable.ReadOnly),
                this.propFactory.GetProperty("Input Range", "Bool", DefaultValue["Input Range"]),
                this.propFactory.GetProperty("Min", "String", DefaultValue["Min"].ToString(), Bindable.ReadOnly),
                this.propFactory.GetProperty("Max", "String", DefaultValue["Max"].ToString(), Bindable.ReadOnly),
                this.propFactory.GetProperty("EnableVariableLength", "Bool", DefaultValue["EnableVariableLength"]),
                this.propFactory.GetProperty("VariableLength", "String", DefaultValue["VariableLength"].ToString()),
                this.propFactory.GetProperty("StringEncode", "Enum", (int)DefaultValue["StringEncode"], GetVariableStringEncodeEnumValues()),
                this.propFactory.GetProperty("Retentive", "Bool", DefaultValue["Retentive"]),
                this.GetDataSharingProperty(DefaultValue["DataSharing"]),
                this.propFactory.GetProperty("BaseAddress", "Bool", DefaultValue["BaseAddress"]),
                this.propFactory.GetProperty("Value", "String", DefaultValue["Value"].ToString(), Bindable.ReadWrite),
                this.propFactory.GetProperty(VariablePropertyNames.Quality, "Int", DefaultValue[VariablePropertyNames.Quality], Bindable.ReadOnly),
                this.propFactory.GetProperty(VariablePropertyNames.Comments, "String", DefaultValue[VariablePropertyNames.Comments].ToString()),
            };
        }

        /// <summary>
        /// The get properties.
        /// </summary>
        /// <param name="record">
        /// The record.
        /// </param>
        /// <returns>
        /// IPropertyCollection type IPropertyCollection.
        /// </returns>
        public IPropertyCollection GetProperties(IDataRecord record)
        {
            var properties = new PropertyCollection();
            VariableStringEncodeTypes stringEncode = default(VariableStringEncodeTypes);

            // Several column names differ from the property names: Address feeds DeviceAddress,
            // Lower/Upper feed Min/Max, RetentiveEnabled feeds Retentive, TypeName feeds DataType
            // and Description feeds Comments.
            var source = (record.GetString(record.GetOrdinal("Source")));

            // For a non-Internal source, everything up to and including the first dot is dropped,
            // e.g. "Dev.Ch.Tag" becomes "Ch.Tag". "Internal", or a source with no dot, is kept as
            // it is.
            if (source != "Internal"  && source.Contains("."))
            {
                source = source.Substring(source.IndexOf('.') + 1);
            }

            properties.Add(this.propFactory.GetProperty("Source", "String", source));
            properties.Add(this.propFactory.GetProperty("DeviceAddress", "String", record.GetString(record.GetOrdinal("Address"))));
            properties.Add(this.propFactory.GetProperty("Size", "Int", record.GetInt32(record.GetOrdinal("Size"))));
            properties.Add(this.propFactory.GetProperty("InitialValue", "String", record.GetString(record.GetOrdinal("InitialValue")), Bindable.ReadOnly));

            var min = record.GetString(record.GetOrdinal("Lower"));
            var max = record.GetString(record.GetOrdinal("Upper"));

            // Min and Max are added without a Bindable argument, unlike the default sets, so they
            // take whatever the factory overload applies.
            properties.Add(this.propFactory.GetProperty("Min", "String", min));
            properties.Add(this.propFactory.GetProperty("Max", "String", max));
            properties.Add(this.propFactory.GetProperty("VariableLength", "String", record.GetString(record.GetOrdinal("VariableLength"))));

            var retStringEncode = record.GetString(record.GetOrdinal("StringEncode"));
            // When the column is null or empty, stringEncode keeps
            // default(VariableStringEncodeTypes), whose underlying value is 0.
            if (string.IsNullOrEmpty( retStringEncode )) {
                retStringEncode = VariableStringEncodeTypes.EquipmentSettingType.ToString();
            } else {
                // TryParse accepts a case-sensitive member name or a numeric string. On failure it
                // sets stringEncode to the default, so an unknown name ends up the same as an
                // empty column.
                Enum.TryParse<VariableStringEncodeTypes>(retStringEncode, out stringEncode);
            }

            // The (int) cast picks the choice by underlying value from the cached encode list.
            properties.Add(this.propFactory.GetProperty("StringEncode", "Enum", (int)stringEncode, GetVariableStringEncodeEnumValues()));

            properties.Add(this.propFactory.GetProperty("Retentive", "Bool", record.GetBoolean(record.GetOrdinal("RetentiveEnabled"))));
            // As in GetDataTypeProperty, the data type is hidden and built by CreateProperty
            // rather than the factory.
            properties.Add(this.CreateProperty("DataType", record.GetString(record.GetOrdinal("TypeName")), "VariableDataTypeList", this.GetPrimitiveDataTypesList(), true));
            properties.Add(this.propFactory.GetProperty("DataSharing", "Enum", record.GetInt32(record.GetOrdinal("DataSharing")), this.GetDataSharingTypeList()));
            // Description is optional: field names are searched case-insensitively, and both a
            // missing column and a DBNull value (whose ToString is empty) give an empty comment.
            var value = Enumerable.Range(0, record.FieldCount).Any(i => string.Equals(record.GetName(i), "Description", StringComparison.OrdinalIgnoreCase)) ? record.GetValue(record.GetOrdinal("Description"))?.ToString() ?? string.Empty : string.Empty;
            properties.Add(this.propFactory.GetProperty(VariablePropertyNames.Comments, "String", value));

            // The collection lacks Input Range, EnableVariableLength, BaseAddress, Value and
            // Quality, which only the default sets carry.
            return properties;
        }             

        /// <summary>
        /// The get properties.
        /// </summary>
        /// <param name="target">
        /// The target.
        /// </param>
        /// <returns>
        /// IPropertyCollection type IPropertyCollection.
        /// </returns>
        public IPropertyCollection GetProperties(IVariable target)
        {
            var properties = new PropertyCollection();
            // A null target, a target that is not an IPropertyObject, or null or empty Properties
            // all give an empty collection.
            if (target is IPropertyObject entity && entity.Properties?.Count > 0)
            {
                {
                    foreach (var property in entity.Properties)
                    {
                        // Each property goes through Clone rather than being added as is, so the
                        // returned entries are not the target's own objects.
                        properties.Add(property.Clone());
                    }
                } 
            }

            return properties;
        }

        public IProperty GetStringEncodeProperty(object value)
        {
            // Follows the same conversion rules as GetDataSharingProperty: null gives 0 and
            // non-numeric text throws.
            return propFactory.GetProperty("StringEncode", "Enum", Convert.ToInt32(value, CultureInfo.CurrentCulture), GetVariableStringEncodeEnumValues());
        }

        /// <summary>
        /// Create preporty
        /// </summary>
        /// <param name="propetyName">Name of property</param>
        /// <param name="name">Selected value of property</param>
        /// <param name="type">Type of property</param>
        /// <param name="enumList">Values to choose from</param>
        /// <param name="hidden">Is this property hidden?</param>
        /// <returns></returns>
        private IProperty CreateProperty(
            string propetyName, 
            string name, 
            string type, 
            IEnumerable<string> enumList, 
            bool hidden = false)
        {
            // Type is set to the "VariableDataTypeList" tag, and Value holds both the selected
            // name and the full choice list.
            return new Property(propetyName)
            {
                Type = type,
                Value = new VariableDataTypeList(name, enumList),
                Hidden = hidden
            };
        }

        /// <summary>
        /// Gets the list of data Sharing type
        /// Enumerates the elements of 'Enum DataSharing'
        /// Set as enum value to the list
        /// </summary>
        /// <returns> 
        /// Returns the data sharing type list
        /// </returns>
        private IEnumerable<IEnumValueItem> GetDataSharingTypeList()
        {
            // Built once per instance; later calls return the same list object.
            if (this.dataSharingTypeList == null)
            {
                this.dataSharingTypeList = new List<EnumValueItem>();
                foreach (DataSharing value in Enum.GetValues(typeof(DataSharing)))
                {
                    // Parsing the member's own name gives back the same member, whose description
                    // attribute EnumHelper then reads.
                    string description = EnumHelper.GetEnumDescriptionAttributeValue(
                                    (DataSharing)Enum.Parse(typeof(DataSharing), value.ToString()));
                    // Each item holds the underlying int, the member name and its description. The
                    // int is what GetDataSharingProperty and the record reader select by.
                    this.dataSharingTypeList.Add(new EnumValueItem((int)value, value.ToString(), description));
                }
            }
             
            return this.dataSharingTypeList;
        }

        /// <summary>
        /// Get the list of primitive data types as string list
        /// 
        /// </summary>
        /// <returns></returns>
        private IEnumerable<string> GetPrimitiveDataTypesList()
        {
            // Returns the shared static query itself, not a copy.
            return PrimitiveDataTypeList;
        }        

        /// <summary>
        ///  Gets the list of variable String Encode types
        ///  Enumerates the elements of 'Enum VariableStringEncodeTypes'
        ///  Set as enum value to the list
        /// </summary>
        /// <returns> 
        /// Returns the VariableStringEncodeTypes list
        /// </returns>
        private IEnumerable<IEnumValueItem> GetVariableStringEncodeEnumValues()
        {            
            if (this.stringEncodeTypes == null)
            {
                this.stringEncodeTypes = new List<EnumValueItem>();
                // Here value is typed object, so the later (int)value is an unbox and succeeds
                // only because the underlying type is int.
                foreach (var value in Enum.GetValues(typeof(VariableStringEncodeTypes)))
                {
                    string description = EnumHelper.GetEnumDescriptionAttributeValue(
                                    (VariableStringEncodeTypes)Enum.Parse(typeof(VariableStringEncodeTypes), value.ToString()));                  

                    // Items pair the underlying int with the name and description. StringEncode
                    // properties select among them by that int.
                    this.stringEncodeTypes.Add(new EnumValueItem((int)value, value.ToString(), description));
                }
            }

            return this.stringEncodeTypes;
        }

        /// <summary>
        /// Builds the default properties, cached for later calls.
        /// </summary>
        public IList<IProperty> SharedDefaults()
        {
            // The first call builds the list. Every later call returns that same instance, so a
            // change made by one caller is seen by all.
            if (_defaults == null)
            {

                var properties = new List<IProperty>();

                properties.Add(GetDataTypeProperty(DefaultValue["DataType"].ToString()));
                properties.Add(this.propFactory.GetProperty("Source", "String", DefaultValue["Source"].ToString()));
                properties.Add(this.propFactory.GetProperty("DeviceAddress", "String", DefaultValue["DeviceAddress"].ToString()));
                properties.Add(this.propFactory.GetProperty("Size", "Int", DefaultValue["Size"]));
                properties.Add(this.propFactory.GetProperty("InitialValue", "String", DefaultValue["InitialValue"].ToString(), Bindable.ReadOnly));
                properties.Add(this.propFactory.GetProperty("Input Range", "Bool", DefaultValue["Input Range"]));
                properties.Add(this.propFactory.GetProperty("Min", "String", DefaultValue["Min"].ToString(), Bindable.ReadOnly));
                properties.Add(this.propFactory.GetProperty("Max", "String", DefaultValue["Max"].ToString(), Bindable.ReadOnly));
                properties.Add(this.propFactory.GetProperty("EnableVariableLength", "Bool", DefaultValue["EnableVariableLength"]));
                properties.Add(this.propFactory.GetProperty("VariableLength", "String", DefaultValue["VariableLength"].ToString()));
                properties.Add(this.propFactory.GetProperty("StringEncode", "Enum", (int)DefaultValue["StringEncode"], GetVariableStringEncodeEnumValues()));
                properties.Add(this.propFactory.GetProperty("Retentive", "Bool", DefaultValue["Retentive"]));
                properties.Add(this.GetDataSharingProperty(DefaultValue["DataSharing"]));
                properties.Add(this.propFactory.GetProperty("BaseAddress", "Bool", DefaultValue["BaseAddress"]));
                properties.Add(this.propFactory.GetProperty("Value", "String", DefaultValue["Value"].ToString(), Bindable.ReadWrite));
                properties.Add(this.propFactory.GetProperty(VariablePropertyNames.Quality, "Int", DefaultValue[VariablePropertyNames.Quality], Bindable.ReadOnly));
                properties.Add(this.propFactory.GetProperty(VariablePropertyNames.Comments, "String", DefaultValue[VariablePropertyNames.Comments].ToString()));

                // ToDefault runs on the whole list before it is cached; GetDefaultProperties never
                // calls it.
                properties.ToDefault();
                _defaults = properties;
            }
            return _defaults;
        }

    }
}
