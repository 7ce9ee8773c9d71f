/*
 * Builds the property lists that describe data-logging settings: the all-data storage options, the
 * per-group trigger and export settings, and the per-record variable name. Every leaf property
 * comes from the injected IPropertyFactory. Starting values are taken from two static default
 * dictionaries or read from a live ILoggingGroup. Enum properties receive EnumValueItem lists
 * built from enum values and their description attributes; most of these lists are built once per
 * instance and reused. Two of the Shared methods cache and return one list, while the group
 * variant builds new lists that nest export data and status under struct properties. ReloadEnums
 * rebuilds an existing enum property's option list from its name.
 */
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Bellero.DomainLayer.Services.DataLogging
{
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.DataLogging;
    using Bellero.DomainLayer.Models;
    using Bellero.DomainLayer.Models.DataLogging;
    using Bellero.DomainLayer.Models.ScreenDesign;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.DomainLayer.Models.ScreenDesign.Properties;
    using Bellero.DomainLayer.Services.ScreenDesign;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Logging;

    /// <summary>
    /// Holds no logging data of its own. Its state is the factory it delegates to plus caches
    /// filled on first use, so one instance hands the same cached option lists and shared default
    /// lists to all of its callers.
    /// </summary>
    public class LoggingPropertyFactory : ILoggingPropertyFactory
    {
        #region Variables
        /// <summary>
        /// Starting value for the VariableName of a new logging record. It is static, so every
        /// instance shares it, and both record-default methods read it.
        /// </summary>
        private static IDictionary<string, object> DefaultRecordValue;

        /// <summary>
        /// Starting values keyed by property name. Readers unbox entries with exact casts such as
        /// (int) and (bool), so each value must keep the boxed type they expect; storing 100L for
        /// MaxRecord would make the (int) cast throw InvalidCastException.
        /// </summary>
        private static IDictionary<string, object> DefaultValue;

        /// <summary>
        /// Cache for SharedAllDataLoggingDefaults: null until its first call, then returned as the
        /// same list every time.
        /// </summary>
        private IList<IProperty> _loggingAllDataDefaults;

        /// <summary>
        /// Cache for SharedLoggingRecordDefaults, filled on first call in the same way.
        /// </summary>
        private IList<IProperty> _loggingRecordDefaults;

        /// <summary>
        /// Option lists for each enum, built on first use by the matching Get...List method and
        /// reused by every later property built on this instance.
        /// </summary>
        private List<EnumValueItem> conditionList;

        private List<EnumValueItem> conditionTypeList;

        private List<EnumValueItem> countStartTimeList;

        private List<EnumValueItem> DataLocationList;
        private List<EnumValueItem> ExceedLimit;

        /// <summary>
        /// Creates every leaf IProperty this class returns; only the two struct containers in
        /// SharedLoggingGroupDefaults are made directly with new Property.
        /// </summary>
        private IPropertyFactory propertyFactory;

        private List<EnumValueItem> unitList;

        /// <summary>
        /// List of Write options
        /// </summary>
        private List<EnumValueItem> writeOption;
        #endregion

        /// <summary>
        /// Runs once before the type is first used, so both dictionaries exist before any instance
        /// method reads them.
        /// </summary>
        static LoggingPropertyFactory()
        {
            // Repeated keys such as CountStartTime, DataLocation, EncryptDatabase and
            // WhenExceedLimit go through the indexer, so a later entry overwrites the earlier one
            // instead of throwing; the repeats carry the same values. Enabled, SaveStatus and
            // ErrorStatus are read only when SharedLoggingGroupDefaults builds its nested export
            // structs.
            DefaultValue = new Dictionary<string, object>() { ["Condition"] = 0, ["ConditionType"] = 0, ["TriggerVariable"] = string.Empty, ["ExportData"] = false, ["FileName"] = string.Empty, ["FolderName"] = string.Empty, ["Frequency"] = 1, ["Interlock"] = false, ["MaxRecord"] = 100, ["Units"] = 0, ["WriteDataTo"] = 1, ["CountStartTime"] = 0, ["WhenExceedLimit"] = 0, ["DataLocation"] = 0, ["EncryptDatabase"] = false, ["LogCount"] = 0, ["DestinationFolder"] = string.Empty, ["CountStartTime"] = 0, ["LogStartTime"] = true, ["DataLocation"] = 0, ["EncryptDatabase"] = false, ["WhenExceedLimit"] = 0, ["Enabled"] = false, ["AppendDateTime"] = true, ["DetectModification"] = true, ["SaveStatus"] = 0, ["ErrorStatus"] = 0 };

            DefaultRecordValue = new Dictionary<string, object>() { ["VariableName"] = string.Empty };
        }

        /// <summary>
        /// The factory is stored without a null check; a null factory surfaces as a
        /// NullReferenceException in the first method that builds a property through it.
        /// </summary>
        public LoggingPropertyFactory(IPropertyFactory factory)
        {
            this.propertyFactory = factory;
        }

        #region Public Methods

        /// <summary>
        /// Builds a fresh collection with the three all-data storage settings at their defaults on
        /// every call. Unlike SharedAllDataLoggingDefaults, it neither caches the result nor calls
        /// ToDefault on it.
        /// </summary>
        public IPropertyCollection GetAllDataLoggingProperties()
        {
            // create a new empty propertCollection
            IPropertyCollection properties = new PropertyCollection();

            properties.Add(this.propertyFactory.GetProperty("WhenExceedLimit", "Enum", (int)DefaultValue["WhenExceedLimit"], this.GetExceedLimitList()));

            properties.Add(this.propertyFactory.GetProperty("DataLocation", "Enum", (int)DefaultValue["DataLocation"], this.GetDataLocationList()));

            properties.Add(this.propertyFactory.GetProperty("EncryptDatabase", "Bool", (bool)DefaultValue["EncryptDatabase"]));
            return properties;
        }

        /// <summary>
        /// Gets the default values for a logging record property tree.
        /// </summary>
        /// <returns> The default values.</returns>
        public IList<IProperty> GetDefaultLoggingRecordProperties()
        {
            // Variable name
            var RecordProperties = new List<IProperty>()
            {
                 this.propertyFactory.GetProperty("VariableName", "String", (string)DefaultRecordValue["VariableName"], Bindable.Export)
            };

            // The list is created anew on each call, unlike SharedLoggingRecordDefaults, which
            // returns one cached list.
            return RecordProperties;
        }

        /// <summary>
        /// Gets the default properties for the Logging group.
        /// </summary>
        /// <param name="loggingGroup">The loggingGroup.</param>
        /// <returns> The default properties.</returns>
        public IPropertyCollection GetDefaultProperties(ILoggingGroup loggingGroup)
        {
            // create a new empty propertCollection
            IPropertyCollection properties = new PropertyCollection();

            // Condition
            properties.Add(this.propertyFactory.GetProperty("Condition", "Enum", (int)loggingGroup.Condition, this.GetConditionList()));

            // ConditionType
            properties.Add(this.propertyFactory.GetProperty("ConditionType", "Enum", (int)loggingGroup.ConditionType, this.GetConditionTypeList()));

            // Trigger Variable
            properties.Add(this.propertyFactory.GetProperty("TriggerVariable", "String", loggingGroup.TriggerVariable));

            // Logging sample count
            properties.Add(this.propertyFactory.GetProperty("LogCount", "Int", loggingGroup.LogCount, Bindable.Display));

            // Values come from the group passed in, not from DefaultValue, so the result reflects
            // its current condition, trigger and count. Enum members are cast to int to match the
            // integer values carried by the option items.
            return properties;
        }

        /// <summary>
        /// Gets the enum list for generic type T.
        /// </summary>
        /// <typeparam name="T"> generic enum type.</typeparam>
        /// <returns> List of enum value items.</returns>
        public IEnumerable<IEnumValueItem> GetEnumList<T>()
        {
            // T must be an enum type, or Enum.GetValues throws ArgumentException. Unlike the
            // private list builders, these items carry no description text and are not cached.
            List<EnumValueItem> enumValueItemList = new List<EnumValueItem>();

            // Enum.GetValues yields members in order of their numeric value, so items follow that
            // order rather than declaration order.
            foreach (T enumValueItem in Enum.GetValues(typeof(T)))
            {
                // Convert.ToInt32 accepts any underlying type but throws OverflowException for a
                // member outside the int range, for example a uint member equal to 3000000000.
                enumValueItemList.Add(new EnumValueItem(Convert.ToInt32(enumValueItem, CultureInfo.InvariantCulture), enumValueItem.ToString(), null, null));
            }

            return enumValueItemList;
        }

        /// <summary>
        /// Gets the default property tree for a logging group.
        /// </summary>
        /// <returns> The list of default properties.</returns>
        public IList<IProperty> GetLoggingGroupDefaultProperties()
        {
            // Fourteen flat properties. Here ExportData is a plain Bool and WriteDataTo draws its
            // options from the WriteDataTo enum, whereas SharedLoggingGroupDefaults nests
            // ExportData as a struct whose WriteDataTo uses Storages.
            List<IProperty> groupProperties = new List<IProperty>()
            {
                this.propertyFactory.GetProperty("Condition", "Enum", (int)DefaultValue["Condition"], this.GetConditionList()),

                this.propertyFactory.GetProperty("ConditionType", "Enum", (int)DefaultValue["ConditionType"], this.GetConditionTypeList()),

                this.propertyFactory.GetProperty("MaxRecord", "Int", (int)DefaultValue["MaxRecord"], Bindable.Display),

                this.propertyFactory.GetProperty("TriggerVariable", "String", (string)DefaultValue["TriggerVariable"], Bindable.Export),

                this.propertyFactory.GetProperty("LogCount", "Int", (int)DefaultValue["LogCount"], Bindable.Display),

                this.propertyFactory.GetProperty("Frequency", "Int", (int)DefaultValue["Frequency"]),

                this.propertyFactory.GetProperty("Interlock", "Bool", (bool)DefaultValue["Interlock"], Bindable.Export),

                this.propertyFactory.GetProperty("Units", "Enum", (int)DefaultValue["Units"], this.GetSelectedUnitList()),

                this.propertyFactory.GetProperty("LogStartTime", "Bool", (bool)DefaultValue["LogStartTime"]),

                this.propertyFactory.GetProperty("CountStartTime", "Enum", (int)DefaultValue["CountStartTime"], this.GetCountStartTimeList()),

                this.propertyFactory.GetProperty("ExportData", "Bool", (bool)DefaultValue["ExportData"]),

                this.propertyFactory.GetProperty("FileName", "String", DefaultValue["FileName"].ToString(), Bindable.Export),

                this.propertyFactory.GetProperty("FolderName", "String", DefaultValue["FolderName"].ToString(), Bindable.Export),

                this.propertyFactory.GetProperty("WriteDataTo", "Enum", (int)DefaultValue["WriteDataTo"], this.GetWriteOptionList())
            };

            // FileName and FolderName start empty here, while SharedLoggingGroupDefaults derives
            // them from the group name.
            return groupProperties;
        }

        /// <summary>
        /// To generate LoggingGroup properties required for Script
        /// </summary>
        /// <param name="loggingGroup">Logging Group whose property values needs to be generated</param>
        /// <returns>properties</returns>
        public IPropertyCollection GetScriptProperties(ILoggingGroup loggingGroup)
        {
            // A concrete PropertyCollection is used because ExportPropertyCollection takes that
            // type, not the interface.
            PropertyCollection properties = new PropertyCollection();

            // Only the four export settings are added; the result holds no condition, timing or
            // count properties.
            this.ExportPropertyCollection(loggingGroup, properties);

            return properties;
        }

        /// <summary>
        /// Updates an enum property.
        /// </summary>
        /// <param name="property">The property.</param>
        public void ReloadEnums(IProperty property)
        {
            // Properties of any other type are returned untouched.
            if (property.Type == "Enum")
            {
                Type enumType = null;

                // A name not listed here leaves enumType null, and the property then receives an
                // EnumValue whose option list is null.
                switch (property.Name)
                {
                    case "WhenExceedLimit":
                        enumType = typeof(Bellero.DomainLayer.Interface.WhenExceedLimit);
                        break;

                    case "DataLocation":
                        enumType = typeof(DataLocation);
                        break;

                    case "Units":
                        enumType = typeof(Bellero.DomainLayer.Interface.Units);
                        break;

                    case "WriteDataTo":
                        enumType = typeof(WriteDataTo);
                        break;

                    case "ConditionType":
                        enumType = typeof(ConditionTypes);
                        break;

                    case "Condition":
                        enumType = typeof(Condition);
                        break;

                    case "CountStartTime":
                        enumType = typeof(CountStartTimes);
                        break;
                }

                // The stored value must be an IntValue with non-null Data. Any other value kind,
                // or null Data, ends in InvalidOperationException before the property is changed.
                var enumValue = (property.Value as IntValue)?.Data;

                if (enumValue == null)
                {
                    throw new InvalidOperationException();
                }

                // Example: a Units property holding IntValue 2 becomes EnumValue(2, Units items).
                // It keeps the selected number but gets freshly built, uncached option names and
                // descriptions.
                property.Value = null;
                property.Value = new EnumValue((int)enumValue, this.GetEnumValueItem(enumType));
            }
        }

        /// <summary>
        /// Gets the all data logging shared defaults.
        /// </summary>
        /// <returns>list of shared properties.</returns>
        public IList<IProperty> SharedAllDataLoggingDefaults()
        {
            // Static logging default properties
            if (this._loggingAllDataDefaults == null)
            {
                // Built once; later calls return this same list and the same IProperty objects, so
                // a change made through one caller is seen by all other callers on this instance.
                this._loggingAllDataDefaults = new List<IProperty>()
                {
                     this.propertyFactory.GetProperty("WhenExceedLimit", "Enum", (int)DefaultValue["WhenExceedLimit"], this.GetExceedLimitList()),

                     this.propertyFactory.GetProperty("DataLocation", "Enum", (int)DefaultValue["DataLocation"], this.GetDataLocationList()),

                     this.propertyFactory.GetProperty("EncryptDatabase", "Bool", (bool)DefaultValue["EncryptDatabase"])

                };
                // ToDefault is applied only during this first build, not on each call.
                this._loggingAllDataDefaults.ToDefault();
            }

            return this._loggingAllDataDefaults;
        }

        /// <summary>
        /// Gets the logging group shared defaults.
        /// </summary>
        /// <param name="loggingGroupName">Name of the logging group.</param>
        /// <returns>list of shared properties.</returns>
        public IList<IProperty> SharedLoggingGroupDefaults(string loggingGroupName)
        {
            // Built anew on every call, because FolderName and FileName below depend on
            // loggingGroupName.
            List<IProperty> ret = new List<IProperty>()
            {
                this.propertyFactory.GetProperty("Condition", "Enum", (int)DefaultValue["Condition"], this.GetConditionList()),

                this.propertyFactory.GetProperty("ConditionType", "Enum", (int)DefaultValue["ConditionType"], this.GetConditionTypeList()),

                this.propertyFactory.GetProperty("MaxRecord", "Int", (int)DefaultValue["MaxRecord"], Bindable.Display),

                this.propertyFactory.GetProperty("TriggerVariable", "String", (string)DefaultValue["TriggerVariable"], Bindable.Export),

                this.propertyFactory.GetProperty("LogCount", "Int", (int)DefaultValue["LogCount"], Bindable.Display),

                this.propertyFactory.GetProperty("Frequency", "Int", (int)DefaultValue["Frequency"]),

                this.propertyFactory.GetProperty("Interlock", "Bool", (bool)DefaultValue["Interlock"], Bindable.Export),

                this.propertyFactory.GetProperty("Units", "Enum", (int)DefaultValue["Units"], this.GetSelectedUnitList()),

                this.propertyFactory.GetProperty("LogStartTime", "Bool", (bool)DefaultValue["LogStartTime"]),

                this.propertyFactory.GetProperty("CountStartTime", "Enum", (int)DefaultValue["CountStartTime"], this.GetCountStartTimeList())
            };

            // Children of the ExportData struct. Each child's Parent is set to the struct property
            // so it links back to its container.
            PropertyCollectionCore exportData = new PropertyCollectionCore(false);

            // Created directly with type Struct. Its Value is assigned the child collection only
            // after all six children have been added.
            IProperty property = new Property("ExportData") { Type = "Struct", Bindable = Bindable.Export };

            exportData.Add(this.CreateBoolProperty("Enabled", (bool)DefaultValue["Enabled"], property));

            // The default value 1 comes from the shared WriteDataTo entry, but the options come
            // from a fresh Storages list, so 1 is read against Storages' members.
            exportData.Add(this.CreateEnumProperty("WriteDataTo", (int)DefaultValue["WriteDataTo"], "Enum", this.GetEnumValueItem(typeof(Storages)), property));

            exportData.Add(this.CreateBoolProperty("AppendDateTime", (bool)DefaultValue["AppendDateTime"], property));

            exportData.Add(this.CreateBoolProperty("DetectModification", (bool)DefaultValue["DetectModification"], property));

            // Example: a group named Line1 gets FolderName \Line1 and FileName Line1.
            exportData.Add(this.CreateStringProperty("FolderName", "\\" + loggingGroupName, property, Bindable.Export));

            exportData.Add(this.CreateStringProperty("FileName", loggingGroupName, property, Bindable.Export));

            property.Value = exportData;
            ret.Add(property);

            // A second struct holding the export flag and integer status fields. SaveStatus and
            // ErrorStatus start at 0 and are marked Export.
            PropertyCollectionCore exportStatus = new PropertyCollectionCore(false);

            IProperty statusProperty = new Property("ExportStatus") { Type = "Struct", Bindable = Bindable.Export };

            exportStatus.Add(this.CreateBoolProperty("Enabled", (bool)DefaultValue["Enabled"], statusProperty));

            exportStatus.Add(this.CreateIntProperty("SaveStatus", (int)DefaultValue["SaveStatus"], statusProperty, Bindable.Export));

            exportStatus.Add(this.CreateIntProperty("ErrorStatus", (int)DefaultValue["ErrorStatus"], statusProperty, Bindable.Export));

            statusProperty.Value = exportStatus;
            ret.Add(statusProperty);

            // Result: ten flat properties followed by the ExportData and ExportStatus structs,
            // twelve in all.
            return ret;
        }

        /// <summary>
        /// Gets the shared logging record defaults.
        /// </summary>
        /// <returns>list of shared properties to a logging record.</returns>
        public IList<IProperty> SharedLoggingRecordDefaults()
        {
            // Same lazy pattern as SharedAllDataLoggingDefaults: the first call builds the list
            // and applies ToDefault, and later calls return that same list.
            if (this._loggingRecordDefaults == null)
            {
                this._loggingRecordDefaults = new List<IProperty>()
                {
                     this.propertyFactory.GetProperty("VariableName", "String", (string)DefaultRecordValue["VariableName"], Bindable.Export)
                };
                this._loggingRecordDefaults.ToDefault();
            }

            return this._loggingRecordDefaults;
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Only Parent is assigned, so Bindable stays as the factory set it; nested children link
        /// to their struct through Parent.
        /// </summary>
        IProperty CreateBoolProperty(string name, bool value, IProperty parent = null)
        {
            var bl = this.propertyFactory.GetProperty(name, "Bool", value);
            bl.Parent = parent;
            return bl;
        }

        /// <summary>
        /// The type string is passed in rather than fixed. The option list may be any
        /// IEnumValueItem sequence, including a fresh uncached one.
        /// </summary>
        IProperty CreateEnumProperty(string name, int value, string type, IEnumerable<IEnumValueItem> enumList, IProperty parent = null)
        {
            var enumProp = this.propertyFactory.GetProperty(name, type, value, enumList);
            enumProp.Parent = parent;
            return enumProp;
        }

        /// <summary>
        /// The value is nullable, so a null can pass through to the factory. Bindable is always
        /// overwritten and defaults to None.
        /// </summary>
        IProperty CreateIntProperty(string name, int? value, IProperty parent = null, Bindable bindable = Bindable.None)
        {
            var bl = this.propertyFactory.GetProperty(name, "Int", value);
            bl.Parent = parent;
            bl.Bindable = bindable;
            return bl;
        }

        /// <summary>
        /// Like CreateIntProperty, this always overwrites Bindable, so omitting the argument sets
        /// None whatever the factory chose.
        /// </summary>
        IProperty CreateStringProperty(string name, string value, IProperty parent = null, Bindable bindable = Bindable.None)
        {
            var ret = this.propertyFactory.GetProperty(name, "String", value);
            ret.Parent = parent;
            ret.Bindable = bindable;
            return ret;
        }

        /// <summary>
        /// To generate export data propties
        /// </summary>
        /// <param name="loggingGroup">Logging group whose properties needs to be generated</param>
        /// <param name="properties">collection of property</param>
        private void ExportPropertyCollection(ILoggingGroup loggingGroup, PropertyCollection properties)
        {
            // Values come from the group. SelectedWriteOption is cast to int to match the integer
            // values of the WriteDataTo option items.
            properties.Add(this.propertyFactory.GetProperty("ExportData", "Bool", loggingGroup.ExportData));

            properties.Add(this.propertyFactory.GetProperty("FileName", "String", loggingGroup.FileName, Bindable.Export));

            properties.Add(this.propertyFactory.GetProperty("FolderName", "String", loggingGroup.FolderName, Bindable.Export));

            properties.Add(this.propertyFactory.GetProperty("WriteDataTo", "Enum", (int)loggingGroup.SelectedWriteOption, this.GetWriteOptionList()));
        }

        /// <summary>
        /// To get the condition list
        /// </summary>
        /// <returns> List of conditions</returns>
        private IEnumerable<IEnumValueItem> GetConditionList()
        {
            // Built on first call and then cached. Each item pairs the enum's integer value and
            // name with the Description attribute text that EnumHelper reads.
            if (this.conditionList == null)
            {
                this.conditionList = new List<EnumValueItem>();

                foreach (var row in Enum.GetValues(typeof(Condition)))
                {
                    // Enum.Parse on the member's own name turns the boxed value back into the
                    // typed enum before its description is read.
                    string shortDesc = EnumHelper.GetEnumDescriptionAttributeValue((Condition)Enum.Parse(typeof(Condition), row.ToString()));
                    // (int)row unboxes the enum. This works only while the enum's underlying type
                    // is int; any other type throws InvalidCastException.
                    this.conditionList.Add(new EnumValueItem((int)row, row.ToString(), shortDesc, null));
                }
            }

            return this.conditionList;
        }

        /// <summary>
        /// To get condition type list
        /// </summary>
        /// <returns> List of condition types</returns>
        private IEnumerable<IEnumValueItem> GetConditionTypeList()
        {
            // Same cached build as GetConditionList, over ConditionTypes.
            if (this.conditionTypeList == null)
            {
                this.conditionTypeList = new List<EnumValueItem>();

                foreach (var row in Enum.GetValues(typeof(ConditionTypes)))
                {
                    string shortDesc = EnumHelper.GetEnumDescriptionAttributeValue((ConditionTypes)Enum.Parse(typeof(ConditionTypes), row.ToString()));
                    this.conditionTypeList.Add(new EnumValueItem((int)row, row.ToString(), shortDesc, null));
                }
            }

            return this.conditionTypeList;
        }

        /// <summary>
        /// Gets the count start time list.
        /// </summary>
        /// <returns>count start time.</returns>
        private IEnumerable<IEnumValueItem> GetCountStartTimeList()
        {
            // Same cached build as GetConditionList, over CountStartTimes.
            if (this.countStartTimeList == null)
            {
                this.countStartTimeList = new List<EnumValueItem>();

                foreach (var row in Enum.GetValues(typeof(CountStartTimes)))
                {
                    string shortDesc = EnumHelper.GetEnumDescriptionAttributeValue((CountStartTimes)Enum.Parse(typeof(CountStartTimes), row.ToString()));
                    this.countStartTimeList.Add(new EnumValueItem((int)row, row.ToString(), shortDesc, null));
                }
            }

            return this.countStartTimeList;
        }

        /// <summary>
        /// To get data location enum
        /// </summary>
        /// <returns> List of data location enum</returns>
        private IEnumerable<IEnumValueItem> GetDataLocationList()
        {
            // Same cached build as GetConditionList, over DataLocation.
            if (this.DataLocationList == null)
            {
                this.DataLocationList = new List<EnumValueItem>();

                foreach (var row in Enum.GetValues(typeof(DataLocation)))
                {
                    string shortDesc = EnumHelper.GetEnumDescriptionAttributeValue((DataLocation)Enum.Parse(typeof(DataLocation), row.ToString()));
                    this.DataLocationList.Add(new EnumValueItem((int)row, row.ToString(), shortDesc, null));
                }
            }

            return this.DataLocationList;
        }
        /// <summary>
        /// Uncached counterpart of the Get...List methods for any enum Type. A null type yields
        /// null rather than an empty list, and ReloadEnums passes that null on for names it does
        /// not map.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetEnumValueItem(Type enumType)
        {
            List<IEnumValueItem> ret = null;

            if (enumType != null)
            {
                ret = new List<IEnumValueItem>();

                foreach (var row in Enum.GetValues(enumType))
                {
                    // The non-generic Enum.Parse returns a boxed enum, which is passed straight to
                    // EnumHelper.
                    string shortDesc = EnumHelper.GetEnumDescriptionAttributeValue(Enum.Parse(enumType, row.ToString()));
                    ret.Add(new EnumValueItem((int)row, row.ToString(), shortDesc, null));
                }
            }

            return ret;
        }

        /// <summary>
        /// Cached options for the WhenExceedLimit type from the Interface namespace, the same type
        /// ReloadEnums maps.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetExceedLimitList()
        {
            if (this.ExceedLimit == null)
            {
                this.ExceedLimit = new List<EnumValueItem>();

                foreach (var row in Enum.GetValues(typeof(Bellero.DomainLayer.Interface.WhenExceedLimit)))
                {
                    string shortDesc = EnumHelper.GetEnumDescriptionAttributeValue((Bellero.DomainLayer.Interface.WhenExceedLimit)Enum.Parse(typeof(Bellero.DomainLayer.Interface.WhenExceedLimit), row.ToString()));
                    this.ExceedLimit.Add(new EnumValueItem((int)row, row.ToString(), shortDesc, null));
                }
            }

            return this.ExceedLimit;
        }

        /// <summary>
        /// To get the unit list
        /// </summary>
        /// <returns> List of units</returns>
        private IEnumerable<IEnumValueItem> GetSelectedUnitList()
        {
            // Cached options for the Interface Units enum, used by both group-default methods.
            if (this.unitList == null)
            {
                this.unitList = new List<EnumValueItem>();

                foreach (var row in Enum.GetValues(typeof(Bellero.DomainLayer.Interface.Units)))
                {
                    string shortDesc = EnumHelper.GetEnumDescriptionAttributeValue((Bellero.DomainLayer.Interface.Units)Enum.Parse(typeof(Bellero.DomainLayer.Interface.Units), row.ToString()));
                    this.unitList.Add(new EnumValueItem((int)row, row.ToString(), shortDesc, null));
                }
            }

            return this.unitList;
        }

        /// <summary>
        /// this List contains the write option list
        /// </summary>
        /// <returns>list of write options</returns>
        private IEnumerable<IEnumValueItem> GetWriteOptionList()
        {
            // Cached WriteDataTo options, shared by GetLoggingGroupDefaultProperties and
            // ExportPropertyCollection; SharedLoggingGroupDefaults uses Storages instead.
            if (this.writeOption == null)
            {
                this.writeOption = new List<EnumValueItem>();

                foreach (var row in Enum.GetValues(typeof(WriteDataTo)))
                {
                    string shortDesc = EnumHelper.GetEnumDescriptionAttributeValue((WriteDataTo)Enum.Parse(typeof(WriteDataTo), row.ToString()));
                    this.writeOption.Add(new EnumValueItem((int)row, row.ToString(), shortDesc, null));
                }
            }

            return this.writeOption;
        }

        #endregion
    }
}
