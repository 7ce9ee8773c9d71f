/*
 * Builds the property sets that describe alarm configuration, all through the injected
 * IPropertyFactory, with default values read from one static dictionary. It covers default lists
 * for bool, level, group and system alarms, the all-alarms settings with nested ExportData and
 * ExportStatus structs, and operation log settings. It also turns stored alarm records and alarm
 * models into property collections. It rebuilds enum choice lists on properties that were loaded
 * holding plain integers. The Shared methods build their list once and cache it on the instance,
 * while the Get methods build a new list on every call. Choice lists come from reflecting over
 * enum types, and three of them are cached in instance fields after their first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Alarm
{
    using Bellero.DomainLayer.Interface.Models.Alarm;
    using Bellero.DomainLayer.Interface.Services.Alarm;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Models;
    using Bellero.DomainLayer.Models.Alarm;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.DomainLayer.Models.ScreenDesign.Properties;
    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Defines;
    using Bellero.SharedInterfaces.Helper;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Instances hold the injected factory and several lazily filled caches, so two factories built
    /// over the same IPropertyFactory each build their own shared default lists. The static
    /// DefaultValue table belongs to the type, not the instance, and is not part of an instance's
    /// serialized state.
    /// </summary>
    [Serializable]
    internal class AlarmPropertyFactory : IAlarmPropertyFactory
    {
        /// <summary>
        /// Default value for each alarm property name, looked up by indexer, so an unknown key
        /// throws KeyNotFoundException. Enum defaults are stored as boxed int, so the (int)
        /// unboxing casts used below succeed. Each cast must match the stored type: "Enabled" holds
        /// a bool, so (int) on it would throw InvalidCastException.
        /// </summary>
        private static IDictionary<string, object> DefaultValue;

        /// <summary>
        /// Cache for SharedAllAlarmDefaults; null until the first call, then the same list is
        /// returned every time.
        /// </summary>
        private IList<IProperty> _allAlarmDefaults;

        /// <summary>
        /// Cache for SharedBoolAlarmDefaults, filled on first call.
        /// </summary>
        private IList<IProperty> _boolDefaults;

        /// <summary>
        /// Cache for SharedAlarmGroupDefaults, filled on first call and kept apart from the system
        /// list below.
        /// </summary>
        private IList<IProperty> _groupDefaults;

        /// <summary>
        /// Cache for SharedLevelAlarmDefaults, filled on first call.
        /// </summary>
        private IList<IProperty> _levelDefaults;

        /// <summary>
        /// Cache for SharedSystemAlarmDefaults; built from its own call to
        /// GetAlarmGroupDefaultProperties, so it never shares property objects with the group
        /// cache.
        /// </summary>
        private IList<IProperty> _systemDefaults;

        /// <summary>
        /// Cached choice list for the AlarmType enum, built on first use by GetAlarmTypeList and
        /// then shared by every Type property this instance creates.
        /// </summary>
        private List<EnumValueItem> alarmTypeList;

        /// <summary>
        /// Cached DataLocation choice list with description text, built by GetDataLocationList.
        /// </summary>
        private List<EnumValueItem> dataLocationList;

        /// <summary>
        /// Cached WhenExceedLimit choice list with description text, built by
        /// GetDataWhenExceedLimitList.
        /// </summary>
        private List<EnumValueItem> exceedLimitList;

        /// <summary>
        /// Creates every leaf property; set once in the constructor and used by almost every
        /// method, so a null factory only fails when a property is first built.
        /// </summary>
        private IPropertyFactory propertyFactory;

        static AlarmPropertyFactory()
        {
            // Runs once per type before first use. Numbers here flow straight into new properties:
            // for example MaxRecord 100 becomes the default of the read-only MaxRecord property,
            // and Level 0 is turned into the string "0" for level alarms.
            AlarmPropertyFactory.DefaultValue = new Dictionary<string, object>()
                                                    {
                                                        { "Type", (int)AlarmType.HiHi },
                                                        { "Deadband", 0 }, 
                                                        { "IsOnTrigger", false }, 
                                                        { "Enable", false }, 
                                                        { "Level", 0 }, 
                                                        { "Severity", 0 }, 
                                                        { "Parameter", 0 }, 
                                                        { "Message", string.Empty }, 
                                                        { "VariableName", string.Empty }, 
                                                        { "DataLocation", (int)DataLocation.Internal }, 
                                                        { "EncryptDatabase", false }, 
                                                        { "MaxRecord", 100 }, 
                                                        { "WhenExceedLimit", (int)WhenExceedLimit.StopLogging }, 
                                                        { "Enabled", false }, 
                                                        { "WriteDataTo", (int)Storages.LocalStorage },
                                                        { "AppendDateTime", true },
                                                        { "DetectModification", true },
                                                        { "FolderName", @"\Alarm" },
                                                        { "OutputFileName", "Alarm" },
                                                        { "SaveStatus", 0 }, 
                                                        { "ErrorStatus", 0 },
                                                    };
        }

        /// <summary>
        /// Stores the factory only; no property lists or choice lists are built until a method asks
        /// for them.
        /// </summary>
        public AlarmPropertyFactory(IPropertyFactory propFactory)
        {
            this.propertyFactory = propFactory;
        }

        /// <summary>
        /// Returns a new list on each call, so callers may change it freely. The label properties
        /// default to the enum member names, such as the HiHi label holding "HiHi". The four
        /// Current counters and CumulativeActiveCount start at 0, are bound for display and pass
        /// true as the last factory argument, the same flag used for MaxRecord.
        /// </summary>
        public IList<IProperty> GetAlarmGroupDefaultProperties()
        {
            return new List<IProperty>()
                             {
                                 this.propertyFactory.GetProperty("Parameter", Infrastructure.PropertyDataType.Int, 0),
                                 this.propertyFactory.GetProperty("ActiveLabel", Infrastructure.PropertyDataType.String, AlarmState.Active.ToString(), Bindable.Workarea),
                                 this.propertyFactory.GetProperty("ACKLabel", Infrastructure.PropertyDataType.String, AlarmState.Ack.ToString(), Bindable.Workarea),
                                 this.propertyFactory.GetProperty("RTNLabel", Infrastructure.PropertyDataType.String, AlarmState.Return.ToString(), Bindable.Workarea),
                                 this.propertyFactory.GetProperty("HiHiLabel", Infrastructure.PropertyDataType.String, AlarmType.HiHi.ToString(), Bindable.Workarea),
                                 this.propertyFactory.GetProperty("HiLabel", Infrastructure.PropertyDataType.String, AlarmType.Hi.ToString(), Bindable.Workarea),
                                 this.propertyFactory.GetProperty("LoLabel", Infrastructure.PropertyDataType.String, AlarmType.Lo.ToString(), Bindable.Workarea),
                                 this.propertyFactory.GetProperty("LoLoLabel", Infrastructure.PropertyDataType.String, AlarmType.LoLo.ToString(), Bindable.Workarea),
                                 this.propertyFactory.GetProperty("Enable", Infrastructure.PropertyDataType.Bool, AlarmPropertyFactory.DefaultValue["Enable"]),
                                 this.propertyFactory.GetProperty("CurrentActiveCount", Infrastructure.PropertyDataType.Int, 0, Bindable.Display, true),
                                 this.propertyFactory.GetProperty("CurrentRTNCount", Infrastructure.PropertyDataType.Int, 0, Bindable.Display, true),
                                 this.propertyFactory.GetProperty("CurrentACKCount", Infrastructure.PropertyDataType.Int, 0, Bindable.Display, true),
                                 this.propertyFactory.GetProperty("CurrentLogCount", Infrastructure.PropertyDataType.Int, 0, Bindable.Display, true),
                                 this.propertyFactory.GetProperty("CumulativeActiveCount", Infrastructure.PropertyDataType.Int, 0, Bindable.Display, true)
                             };
        }

        /// <summary>
        /// Builds a fresh all-alarms collection: four top-level settings plus two struct properties
        /// whose values are child collections. SharedAllAlarmDefaults builds the same shape but
        /// keeps it in a list and caches it, so a change to one must be matched in the other.
        /// </summary>
        public IPropertyCollection GetAllAlarmProperties()
        {
            // Enum-typed entries get their choices from the cached description lists, so
            // WhenExceedLimit defaults to the StopLogging value and DataLocation to Internal, both
            // stored as ints.
            var result = new PropertyCollection
                             {
                                 propertyFactory.GetProperty(
                                     "MaxRecord",
                                     Infrastructure.PropertyDataType.Int,
                                     (int)AlarmPropertyFactory.DefaultValue["MaxRecord"],
                                     Bindable.Display,
                                     true),
                                 propertyFactory.GetProperty(
                                     "WhenExceedLimit",
                                     Infrastructure.PropertyDataType.Enum,
                                     (int)AlarmPropertyFactory.DefaultValue["WhenExceedLimit"],
                                     this.GetDataWhenExceedLimitList()),
                                 propertyFactory.GetProperty(
                                     "DataLocation",
                                     Infrastructure.PropertyDataType.Enum,
                                     (int)AlarmPropertyFactory.DefaultValue["DataLocation"],
                                     this.GetDataLocationList()),
                                 propertyFactory.GetProperty(
                                     "EncryptDatabase",
                                     Infrastructure.PropertyDataType.Bool,
                                     AlarmPropertyFactory.DefaultValue["EncryptDatabase"])
                             };

            // Children are collected in a separate PropertyCollectionCore and each child's Parent
            // points at the struct property, which links the tree in both directions once the
            // collection becomes the struct's Value.
            var exportData = new PropertyCollectionCore(false);
            // The struct is created before its children because each child needs it as Parent when
            // it is made.
            var exportDataProperty = CreateExportDataProperty("ExportData");
            // The "Enabled" default is shared by ExportData and ExportStatus, so changing it in
            // DefaultValue moves both.
            exportData.Add(CreateBoolProperty("Enabled", (bool)AlarmPropertyFactory.DefaultValue["Enabled"], exportDataProperty));
            // The WriteDataTo choice list is built fresh from the Storages enum here rather than
            // cached, so each call gets its own list.
            exportData.Add(CreateEnumProperty("WriteDataTo", (int)AlarmPropertyFactory.DefaultValue["WriteDataTo"], Infrastructure.PropertyDataType.Enum, GetEnumValueItem(typeof(Storages)), exportDataProperty));
            exportData.Add(CreateBoolProperty("AppendDateTime", (bool)AlarmPropertyFactory.DefaultValue["AppendDateTime"], exportDataProperty));
            exportData.Add(CreateBoolProperty("DetectModification", (bool)AlarmPropertyFactory.DefaultValue["DetectModification"], exportDataProperty));
            // FolderName and OutputFileName are bound for export, while the bool and enum children
            // keep the default Bindable.
            exportData.Add(CreateStringProperty("FolderName", AlarmPropertyFactory.DefaultValue["FolderName"].ToString(), exportDataProperty, Bindable.Export));
            exportData.Add(CreateStringProperty("OutputFileName", AlarmPropertyFactory.DefaultValue["OutputFileName"].ToString(), exportDataProperty, Bindable.Export));
            // The Value is set only after all children are added, so the struct holds the complete
            // child collection.
            exportDataProperty.Value = exportData;
            result.Add(exportDataProperty);

            // ExportStatus follows the same struct pattern with an Enabled flag and two integer
            // status codes starting at 0.
            var exportStatus = new PropertyCollectionCore(false);
            var exportStatusProperty = CreateExportStatusProperty("ExportStatus");
            exportStatus.Add(CreateBoolProperty("Enabled", (bool)AlarmPropertyFactory.DefaultValue["Enabled"], exportStatusProperty));
            exportStatus.Add(CreateIntProperty("SaveStatus", (int)AlarmPropertyFactory.DefaultValue["SaveStatus"], exportStatusProperty, Bindable.Export));
            exportStatus.Add(CreateIntProperty("ErrorStatus", (int)AlarmPropertyFactory.DefaultValue["ErrorStatus"], exportStatusProperty, Bindable.Export));
            exportStatusProperty.Value = exportStatus;
            result.Add(exportStatusProperty);

            return result;
        }

        /// <summary>
        /// Adds the bool-alarm fields, IsOnTrigger and Severity, after the four common ones, giving
        /// six properties in that order on each call.
        /// </summary>
        public IList<IProperty> GetBoolDefaultProperties()
        {
            // A new common list is built for each call, so adding to it here never touches another
            // caller's list.
            var result = this.GetCommonDefaultProperties();

            result.Add(this.propertyFactory.GetProperty("IsOnTrigger", Infrastructure.PropertyDataType.Bool, AlarmPropertyFactory.DefaultValue["IsOnTrigger"]));
            result.Add(this.propertyFactory.GetProperty("Severity", Infrastructure.PropertyDataType.Int, AlarmPropertyFactory.DefaultValue["Severity"]));

            return result;
        }

        /// <summary>
        /// Adds the level-alarm fields, Deadband, Level and Severity, after the four common ones,
        /// giving seven properties.
        /// </summary>
        public IList<IProperty> GetLevelDefaultProperties()
        {
            var result = this.GetCommonDefaultProperties();

            result.Add(this.propertyFactory.GetProperty("Deadband", Infrastructure.PropertyDataType.Int, AlarmPropertyFactory.DefaultValue["Deadband"]));
            // Level is kept as a string property even though its default is the int 0, which
            // becomes "0" through ToString.
            result.Add(this.propertyFactory.GetProperty("Level", Infrastructure.PropertyDataType.String, AlarmPropertyFactory.DefaultValue["Level"].ToString()));
            result.Add(this.propertyFactory.GetProperty("Severity", Infrastructure.PropertyDataType.Int, AlarmPropertyFactory.DefaultValue["Severity"]));

            return result;
        }

        /// <summary>
        /// Builds the operation log settings from literal defaults rather than DefaultValue, on
        /// each call. The list holds three struct properties (Operation Log, ExportData,
        /// ExportStatus) followed by three top-level enum or bool settings whose Parent is null.
        /// </summary>
        public IList<IProperty> GetOperationLogDefaultProperties()
        {
            var properties = new List<IProperty>();

            var operationLog = new PropertyCollectionCore(false);
            // The struct name "Operation Log" contains a space, unlike the other property names;
            // lookups by name must use it exactly.
            var operationLogProperty = new Property("Operation Log") { Type = Bellero.Infrastructure.PropertyDataType.Struct };
            operationLog.Add(this.CreateBoolProperty("Enabled", false, operationLogProperty));
            // SRAMRecords starts at 400 and gets the default Bindable, unlike the export strings
            // below.
            operationLog.Add(this.CreateIntProperty("SRAMRecords", 400, operationLogProperty, default(Bindable)));
            operationLog.Add(this.CreateBoolProperty("GraphicalObjectsWithTouchFunction", true, operationLogProperty));
            operationLog.Add(this.CreateBoolProperty("ScreenChange", true, operationLogProperty));
            operationLog.Add(this.CreateBoolProperty("UserLoginStatus", true, operationLogProperty));
            operationLog.Add(this.CreateBoolProperty("TargetDateTimeChange", true, operationLogProperty));
            operationLog.Add(this.CreateBoolProperty("RuntimeLanguageChange", true, operationLogProperty));
            operationLog.Add(this.CreateBoolProperty("HMIBootShutdownReboot", true, operationLogProperty));
            operationLog.Add(this.CreateBoolProperty("HardwareConfigurationChange", true, operationLogProperty));
            operationLog.Add(this.CreateBoolProperty("TransferProject", true, operationLogProperty));
            // As in the other builders, the child collection is assigned after it is filled.
            operationLogProperty.Value = operationLog;
            properties.Add(operationLogProperty);

            var exportData = new PropertyCollectionCore(false);
            var exportDataProperty = CreateExportDataProperty("ExportData");
            exportData.Add(CreateBoolProperty("Enabled", false, exportDataProperty));
            // This child is named "WirteDataTo", and ReloadOperationLogEnum matches that exact
            // name to restore its Storages choices; changing one spelling without the other leaves
            // the reloaded choice list null.
            exportData.Add(CreateEnumProperty("WirteDataTo", (int)Storages.LocalStorage, PropertyDataType.Enum, GetEnumValueItem(typeof(Storages)), exportDataProperty));
            exportData.Add(CreateBoolProperty("AppendDateTime", true, exportDataProperty));
            exportData.Add(CreateBoolProperty("DetectModification", true, exportDataProperty));
            exportData.Add(CreateStringProperty("FolderName", @"\OperationLog", exportDataProperty, Bindable.Export));
            exportData.Add(CreateStringProperty("OutputFileName", "OperationLog", exportDataProperty, Bindable.Export));
            // InternalMemoryFull defaults to OverWriteOldest and ExternalStorageFull to Stop, each
            // with a choice list built from its own enum type.
            exportData.Add(CreateEnumProperty("InternalMemoryFull", (int)ExportOperationLogOperationType.OverWriteOldest, PropertyDataType.Enum, GetEnumValueItem(typeof(ExportOperationLogOperationType)), exportDataProperty));
            exportData.Add(CreateEnumProperty("ExternalStorageFull", (int)ExternalStorageOverflowAction.Stop, PropertyDataType.Enum, GetEnumValueItem(typeof(ExternalStorageOverflowAction)), exportDataProperty));
            exportDataProperty.Value = exportData;
            properties.Add(exportDataProperty);

            var exportStatus = new PropertyCollectionCore(false);
            var exportStatusProperty = CreateExportStatusProperty("ExportStatus");
            exportStatus.Add(CreateBoolProperty("Enabled", false, exportStatusProperty));
            exportStatus.Add(CreateIntProperty("SaveStatus", 0, exportStatusProperty, Bindable.Export));
            exportStatus.Add(CreateIntProperty("ErrorStatus", 0, exportStatusProperty, Bindable.Export));
            exportStatusProperty.Value = exportStatus;
            properties.Add(exportStatusProperty);

            // These three top-level settings pass null as Parent because they sit directly in the
            // returned list, not inside a struct.
            properties.Add(CreateEnumProperty("DataLocation", (int)DataLocation.Internal, Infrastructure.PropertyDataType.Enum, GetEnumValueItem(typeof(DataLocation)), null));

            properties.Add(CreateBoolProperty("EncryptDatabase", false, null));

            properties.Add(CreateEnumProperty("WhenExceedLimit", (int)WhenExceedLimit.StopLogging, Infrastructure.PropertyDataType.Enum, GetEnumValueItem(typeof(WhenExceedLimit)), null));

            return properties;
        }

        /// <summary>
        /// Maps a stored bool alarm row to properties. IsOnTrigger is true for any nonzero
        /// condition, so a stored condition of 2 yields true just as 1 does. Neither record is
        /// checked for null, so a null argument throws NullReferenceException while the collection
        /// is built.
        /// </summary>
        public IPropertyCollection GetProperties(IAlarmRecord alarmRecord, IBoolAlarmRecord boolAlarmRecord)
        {
            return new PropertyCollection
                             {
                                 this.propertyFactory.GetProperty("VariableName", Infrastructure.PropertyDataType.String, alarmRecord.variable),
                                 this.propertyFactory.GetProperty("Type", Infrastructure.PropertyDataType.Enum, alarmRecord.type_id, this.GetAlarmTypeList()),
                                 this.propertyFactory.GetProperty("IsOnTrigger", Infrastructure.PropertyDataType.Bool, boolAlarmRecord.condition != 0),
                                 this.propertyFactory.GetProperty("Severity", Infrastructure.PropertyDataType.Int, alarmRecord.severity),
                                 this.propertyFactory.GetProperty("Parameter", Infrastructure.PropertyDataType.Int, alarmRecord.parameter),
                                 this.propertyFactory.GetProperty("Message", Infrastructure.PropertyDataType.String, alarmRecord.msg)
                             };
        }

        /// <summary>
        /// Turns grouped label rows into label properties: each row's numeric id is cast to
        /// AlarmState or AlarmType and mapped to a property name through ToPropertyName. Rows whose
        /// name comes back null or blank are skipped. Two rows with the same id both reach Add with
        /// the same name. Either grouping may be null or empty, and the result is then empty or
        /// partial, never null.
        /// </summary>
        public IPropertyCollection GetProperties(IGrouping<int, IStateLabelRecord> stateLabelRecords, IGrouping<int, ITypeLabelRecord> typeLabelRecords)
        {
            var result = new PropertyCollection();

            // Count() enumerates the grouping once before the foreach enumerates it again; a null
            // grouping is skipped rather than throwing.
            if (stateLabelRecords != null && stateLabelRecords.Count() > 0)
            {
                foreach (var item in stateLabelRecords)
                {
                    // The cast accepts any integer, including one with no matching AlarmState
                    // member, which is why the name is checked before use.
                    var propName = ((AlarmState)item.state_id).ToPropertyName();
                    if (!string.IsNullOrWhiteSpace(propName))
                    {
                        result.Add(this.propertyFactory.GetProperty(propName, Infrastructure.PropertyDataType.String, item.state_label));
                    }
                }
            }

            // Type labels are added after the state labels, so the result lists state labels
            // first.
            if (typeLabelRecords != null && typeLabelRecords.Count() > 0)
            {
                foreach (var item in typeLabelRecords)
                {
                    // Same cast-and-filter as for states, but over AlarmType ids and the
                    // type_label text.
                    var propName = ((AlarmType)item.type_id).ToPropertyName();
                    if (!string.IsNullOrWhiteSpace(propName))
                    {
                        result.Add(this.propertyFactory.GetProperty(propName, Infrastructure.PropertyDataType.String, item.type_label));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Level-alarm counterpart of the bool record overload: deadband and level come from the
        /// level row, and everything else comes from the shared alarm row. The stored type id goes
        /// into the Type enum property together with the cached AlarmType choices.
        /// </summary>
        public IPropertyCollection GetProperties(IAlarmRecord alarmRecord, ILevelAlarmRecord levelAlarmRecord)
        {
            return new PropertyCollection
                             {
                                 this.propertyFactory.GetProperty("VariableName", Infrastructure.PropertyDataType.String, alarmRecord.variable),
                                 this.propertyFactory.GetProperty("Type", Infrastructure.PropertyDataType.Enum, alarmRecord.type_id, this.GetAlarmTypeList()),
                                 this.propertyFactory.GetProperty("Deadband", Infrastructure.PropertyDataType.Int, levelAlarmRecord.deadband),
                                 this.propertyFactory.GetProperty("Level", Infrastructure.PropertyDataType.String, levelAlarmRecord.level),
                                 this.propertyFactory.GetProperty("Severity", Infrastructure.PropertyDataType.Int, alarmRecord.severity),
                                 this.propertyFactory.GetProperty("Parameter", Infrastructure.PropertyDataType.Int, alarmRecord.parameter),
                                 this.propertyFactory.GetProperty("Message", Infrastructure.PropertyDataType.String, alarmRecord.msg)
                             };
        }

        /// <summary>
        /// Builds editable properties from a bool alarm model. Unlike the record overload there is
        /// no Message property, so the collection holds five entries. AlarmType is cast to int to
        /// match the enum property's stored form.
        /// </summary>
        public IPropertyCollection GetProperties(IBoolAlarm target)
        {
            return new PropertyCollection
                             {
                                 this.propertyFactory.GetProperty("VariableName", Infrastructure.PropertyDataType.String, target.VariableName),
                                 this.propertyFactory.GetProperty("Type", Infrastructure.PropertyDataType.Enum, (int)target.AlarmType, this.GetAlarmTypeList()),
                                 this.propertyFactory.GetProperty("IsOnTrigger", Infrastructure.PropertyDataType.Bool, target.IsOnTrigger),
                                 this.propertyFactory.GetProperty("Severity", Infrastructure.PropertyDataType.Int, target.Severity),
                                 this.propertyFactory.GetProperty("Parameter", Infrastructure.PropertyDataType.Int, target.Parameter)
                             };
        }

        /// <summary>
        /// Level model counterpart, with Deadband and Level in place of IsOnTrigger and no Message,
        /// giving six entries.
        /// </summary>
        public IPropertyCollection GetProperties(ILevelAlarm target)
        {
            return new PropertyCollection
                             {
                                 this.propertyFactory.GetProperty("VariableName", Infrastructure.PropertyDataType.String, target.VariableName),
                                 this.propertyFactory.GetProperty("Type", Infrastructure.PropertyDataType.Enum, (int)target.AlarmType, this.GetAlarmTypeList()),
                                 this.propertyFactory.GetProperty("Deadband", Infrastructure.PropertyDataType.Int, target.Deadband),
                                 this.propertyFactory.GetProperty("Level", Infrastructure.PropertyDataType.String, target.Level),
                                 this.propertyFactory.GetProperty("Severity", Infrastructure.PropertyDataType.Int, target.Severity),
                                 this.propertyFactory.GetProperty("Parameter", Infrastructure.PropertyDataType.Int, target.Parameter)
                             };
        }

        /// <summary>
        /// Restores choices on an enum property loaded from storage as a plain integer. Non-enum
        /// properties are left untouched. A name outside the three cases leaves enumType null, so
        /// the new EnumValue gets a null choice list. For example a DataLocation child holding
        /// IntValue 1 becomes EnumValue(1, DataLocation items).
        /// </summary>
        public void ReloadAllAlarmEnum(IProperty children)
        {
            if (children.Type == PropertyDataType.Enum)
            {
                Type enumType = null;
                // Matches on the property name only, so the same method serves top-level children
                // and the children of ExportData.
                switch (children.Name)
                {
                    case "WhenExceedLimit":
                        enumType = typeof(WhenExceedLimit);
                        break;
                    case "DataLocation":
                        enumType = typeof(DataLocation);
                        break;
                    // The stored export child is named "WriteDataTo" and is built from the
                    // Storages list, so this reload uses the same Storages type for its
                    // choices after load.
                    case "WriteDataTo":
                        enumType = typeof(Storages);
                        break;
                }

                // The value must arrive as an IntValue with a value; a property already holding
                // some other value type, or an empty IntValue, throws InvalidOperationException.
                var value = (children.Value as IntValue)?.Value;
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                // The value is cleared before the new EnumValue is assigned, so the property
                // passes through null on its way to the enum value.
                children.Value = null;
                children.Value = new EnumValue(value.Value, this.GetEnumValueItem(enumType));
            }
        }

        /// <summary>
        /// Operation log counterpart of ReloadAllAlarmEnum, covering the enum names built in
        /// GetOperationLogDefaultProperties, with the same IntValue requirement and the same null
        /// choice list for unmatched names. Here the new value is assigned directly, without
        /// clearing to null first.
        /// </summary>
        public void ReloadOperationLogEnum(IProperty children)
        {
            if (children.Type == PropertyDataType.Enum)
            {
                Type enumType = null;
                // The case names must equal the names used when the properties were built,
                // including "WirteDataTo".
                switch (children.Name)
                {
                    case "WirteDataTo":
                        enumType = typeof(Storages);
                        break;
                    case "InternalMemoryFull":
                        enumType = typeof(ExportOperationLogOperationType);
                        break;
                    case "ExternalStorageFull":
                        enumType = typeof(ExternalStorageOverflowAction);
                        break;
                    case "DataLocation":
                        enumType = typeof(DataLocation);
                        break;
                    case "WhenExceedLimit":
                        enumType = typeof(WhenExceedLimit);
                        break;
                }

                // Throws when the loaded value is not a usable IntValue.
                var value = (children.Value as IntValue)?.Value;
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                // The integer is kept and only its choice list is rebuilt, so the selected item is
                // unchanged.
                children.Value = new EnumValue(value.Value, this.GetEnumValueItem(enumType));
            }
        }

        /// <summary>
        /// Returns the cached group defaults, building them once. Every caller receives the same
        /// list instance, so changes made through one caller are seen by all later callers on this
        /// instance.
        /// </summary>
        public IList<IProperty> SharedAlarmGroupDefaults()
        {
            // A null field means not yet built; nothing ever resets it to null, so the list is
            // built at most once per instance.
            if (_groupDefaults == null)
            {
                _groupDefaults = this.GetAlarmGroupDefaultProperties();
                // ToDefault runs once, on the freshly built list, before the list is first handed
                // out.
                _groupDefaults.ToDefault();
            }

            return _groupDefaults;
        }

        /// <summary>
        /// Cached form of GetAllAlarmProperties, held as a plain list rather than a
        /// PropertyCollection, with the same settings and the same ExportData and ExportStatus
        /// children.
        /// </summary>
        public IList<IProperty> SharedAllAlarmDefaults()
        {
            if (_allAlarmDefaults == null)
            {
                // Top-level defaults come from DefaultValue through the same casts as
                // GetAllAlarmProperties, so both builders must change together.
                _allAlarmDefaults = new List<IProperty>()
                             {
                                 this.propertyFactory.GetProperty(
                                     "MaxRecord",
                                     Infrastructure.PropertyDataType.Int,
                                     (int)AlarmPropertyFactory.DefaultValue["MaxRecord"],
                                     Bindable.Display,
                                     true),
                                 this.propertyFactory.GetProperty(
                                     "WhenExceedLimit",
                                     Infrastructure.PropertyDataType.Enum,
                                     (int)AlarmPropertyFactory.DefaultValue["WhenExceedLimit"],
                                     this.GetDataWhenExceedLimitList()),
                                 this.propertyFactory.GetProperty(
                                     "DataLocation",
                                     Infrastructure.PropertyDataType.Enum,
                                     (int)AlarmPropertyFactory.DefaultValue["DataLocation"],
                                     this.GetDataLocationList()),
                                 this.propertyFactory.GetProperty(
                                     "EncryptDatabase",
                                     Infrastructure.PropertyDataType.Bool,
                                     AlarmPropertyFactory.DefaultValue["EncryptDatabase"])
                             };

                // Nested export settings are linked child to parent, then the child collection is
                // assigned as the struct's Value.
                var exportData = new PropertyCollectionCore(false);
                var exportDataProperty = CreateExportDataProperty("ExportData");
                exportData.Add(CreateBoolProperty("Enabled", (bool) AlarmPropertyFactory.DefaultValue["Enabled"], exportDataProperty));
                exportData.Add(CreateEnumProperty("WriteDataTo", (int) AlarmPropertyFactory.DefaultValue["WriteDataTo"],
                                                  Infrastructure.PropertyDataType.Enum,
                                                  GetEnumValueItem(typeof (Storages)), exportDataProperty));
                exportData.Add(CreateBoolProperty("AppendDateTime",
                                                  (bool) AlarmPropertyFactory.DefaultValue["AppendDateTime"],
                                                  exportDataProperty));
                exportData.Add(CreateBoolProperty("DetectModification",
                                                  (bool) AlarmPropertyFactory.DefaultValue["DetectModification"],
                                                  exportDataProperty));
                exportData.Add(CreateStringProperty("FolderName",
                                                    AlarmPropertyFactory.DefaultValue["FolderName"].ToString(),
                                                    exportDataProperty, Bindable.Export));
                exportData.Add(CreateStringProperty("OutputFileName",
                                                    AlarmPropertyFactory.DefaultValue["OutputFileName"].ToString(),
                                                    exportDataProperty, Bindable.Export));
                exportDataProperty.Value = exportData;
                _allAlarmDefaults.Add(exportDataProperty);

                var exportStatus = new PropertyCollectionCore(false);
                var exportStatusProperty = CreateExportStatusProperty("ExportStatus");
                exportStatus.Add(CreateBoolProperty("Enabled", (bool) AlarmPropertyFactory.DefaultValue["Enabled"],
                                                    exportStatusProperty));
                exportStatus.Add(CreateIntProperty("SaveStatus",
                                                   (int) AlarmPropertyFactory.DefaultValue["SaveStatus"],
                                                   exportStatusProperty, Bindable.Export));
                exportStatus.Add(CreateIntProperty("ErrorStatus",
                                                   (int) AlarmPropertyFactory.DefaultValue["ErrorStatus"],
                                                   exportStatusProperty, Bindable.Export));
                exportStatusProperty.Value = exportStatus;
                _allAlarmDefaults.Add(exportStatusProperty);

                // ToDefault runs after both structs are appended, so it sees the complete list
                // including the nested children.
                _allAlarmDefaults.ToDefault();
            }

            return _allAlarmDefaults;
        }

        /// <summary>
        /// Cached bool-alarm defaults with the same six properties and order as
        /// GetBoolDefaultProperties, written out instead of built from GetCommonDefaultProperties.
        /// </summary>
        public IList<IProperty> SharedBoolAlarmDefaults()
        {
            if (_boolDefaults == null)
            {
                _boolDefaults = new List<IProperty>()
                                    {
                                        this.propertyFactory.GetProperty(
                                            "VariableName",
                                            Infrastructure.PropertyDataType.String,
                                            AlarmPropertyFactory.DefaultValue["VariableName"].ToString(),
                                            Bindable.Workarea),
                                        this.CreateEnumProperty("Type", (int)AlarmPropertyFactory.DefaultValue["Type"], Infrastructure.PropertyDataType.Enum, this.GetAlarmTypeList()),
                                        this.propertyFactory.GetProperty(
                                            "Parameter",
                                            Infrastructure.PropertyDataType.Int,
                                            AlarmPropertyFactory.DefaultValue["Parameter"]),
                                        this.propertyFactory.GetProperty(
                                            "Message",
                                            Infrastructure.PropertyDataType.String,
                                            AlarmPropertyFactory.DefaultValue["Message"].ToString(),
                                            Bindable.Export),
                                        this.propertyFactory.GetProperty(
                                            "IsOnTrigger",
                                            Infrastructure.PropertyDataType.Bool,
                                            AlarmPropertyFactory.DefaultValue["IsOnTrigger"]),
                                        this.propertyFactory.GetProperty(
                                            "Severity",
                                            Infrastructure.PropertyDataType.Int,
                                            AlarmPropertyFactory.DefaultValue["Severity"])
                                    };
                // Applied once when the cache is built; later calls return the list without
                // calling ToDefault again.
                _boolDefaults.ToDefault();
            }

            return _boolDefaults;
        }

        /// <summary>
        /// Cached level-alarm defaults, matching GetLevelDefaultProperties property for property,
        /// including Level as the string "0".
        /// </summary>
        public IList<IProperty> SharedLevelAlarmDefaults()
        {
            if (_levelDefaults == null)
            {
                _levelDefaults = new List<IProperty>()
                                 {
                                     this.propertyFactory.GetProperty(
                                         "VariableName",
                                         Infrastructure.PropertyDataType.String,
                                         AlarmPropertyFactory.DefaultValue["VariableName"].ToString(),
                                         Bindable.Workarea),
                                     this.CreateEnumProperty("Type", (int)AlarmPropertyFactory.DefaultValue["Type"], Infrastructure.PropertyDataType.Enum, this.GetAlarmTypeList()),
                                     this.propertyFactory.GetProperty(
                                         "Parameter",
                                         Infrastructure.PropertyDataType.Int,
                                         AlarmPropertyFactory.DefaultValue["Parameter"]),
                                     this.propertyFactory.GetProperty(
                                         "Message",
                                         Infrastructure.PropertyDataType.String,
                                         AlarmPropertyFactory.DefaultValue["Message"].ToString(),
                                         Bindable.Export),
                                     this.propertyFactory.GetProperty(
                                         "Deadband",
                                         Infrastructure.PropertyDataType.Int,
                                         AlarmPropertyFactory.DefaultValue["Deadband"]),
                                     this.propertyFactory.GetProperty(
                                         "Level",
                                         Infrastructure.PropertyDataType.String,
                                         AlarmPropertyFactory.DefaultValue["Level"].ToString()),
                                     this.propertyFactory.GetProperty(
                                         "Severity",
                                         Infrastructure.PropertyDataType.Int,
                                         AlarmPropertyFactory.DefaultValue["Severity"])
                                 };
                _levelDefaults.ToDefault();
            }

            return _levelDefaults;
        }

        /// <summary>
        /// System alarm defaults are the group defaults with Enable switched to true, built as a
        /// separate list so the group cache keeps Enable false.
        /// </summary>
        public IList<IProperty> SharedSystemAlarmDefaults()
        {
            if (_systemDefaults == null)
            {
                // A fresh call is used rather than SharedAlarmGroupDefaults, so editing Enable
                // here cannot leak into the group cache.
                _systemDefaults = this.GetAlarmGroupDefaultProperties();

                // Finds Enable by exact name; if it is missing or does not hold a BoolValue, the
                // list is cached unchanged with Enable left at its built value.
                var enable = _systemDefaults.FirstOrDefault(x => x.Name == "Enable");
                if (enable != null)
                {
                    // The existing BoolValue object is changed in place rather than replaced.
                    var defv = enable.Value as BoolValue;
                    if (defv != null)
                    {
                        defv.Value = true;
                    }
                }

                // Called after Enable is flipped, so the list ToDefault receives already has
                // Enable true.
                _systemDefaults.ToDefault();
            }

            return _systemDefaults;
        }

        /// <summary>
        /// Thin wrapper that builds a bool property and sets its Parent; a null parent, the
        /// default, marks a top-level property.
        /// </summary>
        private IProperty CreateBoolProperty(string name, bool value, IProperty parent = null)
        {
            var currentProperty = this.propertyFactory.GetProperty(name, Infrastructure.PropertyDataType.Bool, value);
            // Parent is set after creation because the factory call takes no parent argument.
            currentProperty.Parent = parent;

            return currentProperty;
        }

        /// <summary>
        /// The type is passed through as given, and enumList may be null, as GetEnumValueItem
        /// returns for a null type.
        /// </summary>
        private IProperty CreateEnumProperty(string name, int value, string type, IEnumerable<IEnumValueItem> enumList, IProperty parent = null)
        {
            var currentProperty = this.propertyFactory.GetProperty(name, type, value, enumList);
            currentProperty.Parent = parent;

            return currentProperty;
        }

        /// <summary>
        /// Creates an empty Struct property with the default Bindable; its children and Value are
        /// filled in by the caller. It returns the concrete Property while the status builder
        /// returns IProperty.
        /// </summary>
        private Property CreateExportDataProperty(string exportData)
        {
            var exportDataProperty = new Property(exportData) { Type = Bellero.Infrastructure.PropertyDataType.Struct, Bindable = default(Bindable) };
            return exportDataProperty;
        }

        /// <summary>
        /// Same empty struct as CreateExportDataProperty, used for ExportStatus.
        /// </summary>
        private IProperty CreateExportStatusProperty(string exportStatus)
        {
            var exportStatusProperty = new Property(exportStatus) { Type = Bellero.Infrastructure.PropertyDataType.Struct, Bindable = default(Bindable) };
            return exportStatusProperty;
        }

        /// <summary>
        /// Accepts a nullable int and passes it as given to the factory, then sets Parent and
        /// Bindable.
        /// </summary>
        private IProperty CreateIntProperty(string name, int? value, IProperty parent = null, Bindable bindable = default(Bindable))
        {
            var currentProperty = propertyFactory.GetProperty(name, Infrastructure.PropertyDataType.Int, value);
            currentProperty.Parent = parent;
            // Bindable is always set, so omitting it gives default(Bindable) rather than whatever
            // the factory chose.
            currentProperty.Bindable = bindable;

            return currentProperty;
        }

        /// <summary>
        /// String counterpart of CreateIntProperty, also setting Parent and Bindable after
        /// creation.
        /// </summary>
        private IProperty CreateStringProperty(string name, string value, IProperty parent = null, Bindable bindable = default(Bindable))
        {
            var currentProperty = this.propertyFactory.GetProperty(
                name,
                Infrastructure.PropertyDataType.String,
                value);
            currentProperty.Parent = parent;
            currentProperty.Bindable = bindable;

            return currentProperty;
        }

        /// <summary>
        /// Builds the AlarmType choices once per instance, using each member's name as its text
        /// with no description, unlike the other lists.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetAlarmTypeList()
        {
            if (this.alarmTypeList == null)
            {
                this.alarmTypeList = new List<EnumValueItem>();

                // Enum.GetValues returns the members sorted by value, so the choices appear in
                // numeric order.
                var alarmTypes = Enum.GetValues(typeof(AlarmType));
                foreach (var item in alarmTypes)
                {
                    // Unboxing the boxed enum to int requires AlarmType to have int as its
                    // underlying type; any other underlying type throws InvalidCastException.
                    this.alarmTypeList.Add(new EnumValueItem((int)item, item.ToString()));
                }
            }

            return this.alarmTypeList;
        }

        /// <summary>
        /// The four properties every bool and level default list starts with: VariableName bound to
        /// the work area, Type with AlarmType choices defaulting to HiHi, Parameter 0, and an empty
        /// Message bound for export.
        /// </summary>
        private IList<IProperty> GetCommonDefaultProperties()
        {
            return new List<IProperty>()
                             {
                                 this.propertyFactory.GetProperty(
                                     "VariableName",
                                     Infrastructure.PropertyDataType.String,
                                     AlarmPropertyFactory.DefaultValue["VariableName"].ToString(),
                                     Bindable.Workarea),
                                 this.CreateEnumProperty("Type", (int)AlarmPropertyFactory.DefaultValue["Type"], Infrastructure.PropertyDataType.Enum, this.GetAlarmTypeList()),
                                 this.propertyFactory.GetProperty(
                                     "Parameter",
                                     Infrastructure.PropertyDataType.Int,
                                     AlarmPropertyFactory.DefaultValue["Parameter"]),
                                 this.propertyFactory.GetProperty(
                                     "Message",
                                     Infrastructure.PropertyDataType.String,
                                     AlarmPropertyFactory.DefaultValue["Message"].ToString(),
                                     Bindable.Export)
                             };
        }

        /// <summary>
        /// Cached DataLocation choices, each carrying value, member name and the text read from the
        /// member's description attribute.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetDataLocationList()
        {
            if (this.dataLocationList == null)
            {
                this.dataLocationList = new List<EnumValueItem>();

                var enumList = Enum.GetValues(typeof(DataLocation));

                foreach (var item in enumList)
                {
                    // The boxed value is turned back into a DataLocation through its name so that
                    // EnumHelper can read that member's description.
                    var chTmp = EnumHelper.GetEnumDescriptionAttributeValue(
                        Enum.Parse(typeof(DataLocation), item.ToString()));

                    // Like the AlarmType list, the (int) unboxing assumes an int underlying type.
                    this.dataLocationList.Add(new EnumValueItem((int)item, item.ToString(), chTmp));
                }
            }

            return this.dataLocationList;
        }

        /// <summary>
        /// Cached WhenExceedLimit choices, built the same way as the DataLocation list.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetDataWhenExceedLimitList()
        {
            if (this.exceedLimitList == null)
            {
                this.exceedLimitList = new List<EnumValueItem>();

                var enumList = Enum.GetValues(typeof(WhenExceedLimit));

                foreach (var item in enumList)
                {
                    var chTmp = EnumHelper.GetEnumDescriptionAttributeValue(
                        Enum.Parse(typeof(WhenExceedLimit), item.ToString()));

                    this.exceedLimitList.Add(new EnumValueItem((int)item, item.ToString(), chTmp));
                }
            }

            return this.exceedLimitList;
        }

        /// <summary>
        /// Uncached general form of the two description list builders: each call returns a new list
        /// for the given enum type. A null type returns null rather than an empty list, which the
        /// reload methods pass on when a name is not matched.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetEnumValueItem(Type enumType)
        {
            List<IEnumValueItem> result = null;

            // Only a non-null type is reflected over; enumType must be an enum, since
            // Enum.GetValues rejects other types with an ArgumentException.
            if (enumType != null)
            {
                result = new List<IEnumValueItem>();

                var enumList = Enum.GetValues(enumType);

                foreach (var item in enumList)
                {
                    var chTmp = EnumHelper.GetEnumDescriptionAttributeValue(
                        Enum.Parse(enumType, item.ToString()));

                    // Each item pairs the integer value with the member name and description, the
                    // same shape as the cached lists.
                    result.Add(new EnumValueItem((int)item, item.ToString(), chTmp));
                }
            }

            return result;
        }
    }
}
