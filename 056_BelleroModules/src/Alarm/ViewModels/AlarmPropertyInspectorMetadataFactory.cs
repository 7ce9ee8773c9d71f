/*
 * Builds the property-inspector metadata tables for alarm-related objects. For each editable
 * property name, it supplies a PropertyInspectorMetadata holding the category, presentation type,
 * binding direction, allowed binding markers and localization resource keys. The overload that
 * takes an AlarmConditionType is the entry point: it picks one builder per condition type and
 * returns that builder's newly created dictionary. Grouped settings appear as a parent entry whose
 * Children holds a nested dictionary. Conditional behaviour is wired by pairing an entry flagged
 * IsConditionalDeterminer, whose ConditionChangeParticipantPath lists sibling keys, with siblings
 * flagged IsConditionImpacted. The builders share no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.PropertyInspector.ViewModels;
using Bellero.Infrastructure.Defines;

namespace Bellero.Modules.Alarm.ViewModels
{
	/// <summary>
	/// The class has no fields, and every method builds its result from literals and marker values
	/// on each call. One instance can therefore serve any number of callers, and a dictionary
	/// returned to one caller is never handed to another.
	/// </summary>
	public class AlarmPropertyInspectorMetadataFactory : IPropertyInspectorMetadataFactory
	{
		#region Implementation of IPropertyInspectorMetadataFactory

		/// <summary>
		/// The interface-level overload yields no metadata table. Callers that need alarm metadata
		/// must use the overload that also takes an AlarmConditionType, because the property object
		/// alone does not select a table here.
		/// </summary>
		public Dictionary<string, PropertyInspectorMetadata> CreateCategorizationMetadata(IPropertyObject propertyObject)
		{
			return null;
		}

        /// <summary>
        /// Dispatches purely on the condition type. Each branch returns a brand-new dictionary, so
        /// a caller may add or remove entries without affecting later calls or other callers.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> CreateCategorizationMetadata(IPropertyObject propertyObject, AlarmConditionType alarmType)
        {
            switch (alarmType)
            {
                case AlarmConditionType.Bit:
                    return GetCategorizationForBoolAlarm();
                case AlarmConditionType.Level:
                    return GetCategorizationForLevelAlarm();
                case AlarmConditionType.SystemError:
                    return GetCategorizationForSystemErrorGroup();
                case AlarmConditionType.OperationLog:
                    return GetCategorizationForOperationLog();
                case AlarmConditionType.AllAlarm:
                    return GetCategorizationForAllAlarm();
                // Any condition type not matched above falls through to the alarm-group label
                // table instead of throwing. A new enum member therefore receives group metadata
                // until it is given its own case.
                default:
                    return GetCategorizationForAlarmGroup();
            }
        }

        /// <summary>
        /// Returns the label set for an alarm group. Seven label entries (LoLo, Lo, Hi, HiHi,
        /// Active, ACK, RTN) accept constant, external and language bindings as targets only. A
        /// Parameter entry takes no binding at all.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForAlarmGroup()
        {
            // Append returns the builder itself, so builder and supportedBindingTypes are one
            // object. Nothing is appended after this line, so every ToString call below yields the
            // same text: the Constant, External and Language markers separated by two commas.
            StringBuilder builder = new StringBuilder();
            StringBuilder supportedBindingTypes = builder.Append(BindingMarkerType.Constant + "," + BindingMarkerType.External + "," + BindingMarkerType.Language);

            // The collection initializer calls Add for each pair, and Add throws ArgumentException
            // on a repeated key, so every key must be unique. All eight entries share the
            // AlarmGroupLabel presentation type. Parameter differs only in being no binding target
            // and carrying no SupportedBindingTypes, which leaves it with no allowed markers.
            return new Dictionary<string, PropertyInspectorMetadata>
            {
                {
                    "LoLoLabel",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "AlarmGroupLabel",
                        IsBindingSource = false,
                        IsBindingTarget = true,
						SupportedBindingTypes = supportedBindingTypes.ToString(),
						PropertyResourceKey = "PI_LOLOLABEL",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_LOLOLABEL"
                    }
                },
                {
                    "LoLabel",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "AlarmGroupLabel",
                        IsBindingSource = false,
                        IsBindingTarget = true,
						SupportedBindingTypes = supportedBindingTypes.ToString(),
						PropertyResourceKey = "PI_LOLABEL",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_LOLABEL"
                    }
                },
                {
                    "HiLabel",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "AlarmGroupLabel",
                        IsBindingSource = false,
                        IsBindingTarget = true,
						SupportedBindingTypes = supportedBindingTypes.ToString(),
						PropertyResourceKey = "PI_HILABEL",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_HILABEL"
                    }
                },
                {
                    "HiHiLabel",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "AlarmGroupLabel",
                        IsBindingSource = false,
                        IsBindingTarget = true,
						SupportedBindingTypes = supportedBindingTypes.ToString(),
						PropertyResourceKey = "PI_HIHILABEL",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_HIHILABEL"
                    }
                },
                {
                    "ActiveLabel",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "AlarmGroupLabel",
                        IsBindingSource = false,
                        IsBindingTarget = true,
						SupportedBindingTypes = supportedBindingTypes.ToString(),
						PropertyResourceKey = "PI_ACTIVELABEL",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_ACTIVELABEL"
                    }
                },
                {
                    "ACKLabel",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "AlarmGroupLabel",
                        IsBindingSource = false,
                        IsBindingTarget = true,
						SupportedBindingTypes = supportedBindingTypes.ToString(),
						PropertyResourceKey = "PI_ACKLABEL",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_ACKLABEL"
                    }
                },
                {
                    "RTNLabel",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "AlarmGroupLabel",
                        IsBindingSource = false,
                        IsBindingTarget = true,
						SupportedBindingTypes = supportedBindingTypes.ToString(),
						PropertyResourceKey = "PI_RTNLABEL",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_RTNLABEL"
                    }
                },
                {
                    "Parameter",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "AlarmGroupLabel",
                        IsBindingSource = false,
                        IsBindingTarget = false,
						PropertyResourceKey = "PI_PARAMETER",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_PARAMETER"
                    }
                },
            };
        }

        /// <summary>
        /// Builds the settings for the all-alarm list. It adds four flat storage entries
        /// (MaxRecord, WhenExceedLimit, DataLocation, EncryptDatabase), followed by two nested
        /// groups, ExportData and ExportStatus. Each nested group is gated by its own Enabled
        /// determiner.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForAllAlarm()
        {
            // Entries are added one at a time with Add, which throws ArgumentException if a key
            // repeats. Each key may therefore appear once per dictionary, though separate child
            // dictionaries may reuse a key.
            Dictionary<string, PropertyInspectorMetadata> dic = new Dictionary<string, PropertyInspectorMetadata>();
            // The four flat storage entries are binding targets but not sources, and all accept
            // only the ResetAndConstant marker set.
            dic.Add("MaxRecord", new PropertyInspectorMetadata { CategoryID = 1, IsBindingSource = false, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, PropertyResourceKey = "PI_MAXRECORD", PropertyUniqueIdentifier = "MaxRecord" });
            dic.Add("WhenExceedLimit", new PropertyInspectorMetadata { CategoryID = 1, IsBindingSource = false, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, PropertyResourceKey = "PI_WHENEXCEEDLIMIT_BACKUPMEMORY", PropertyUniqueIdentifier = "WhenExceedLimit" });
            // DataLocation determines EncryptDatabase: its ConditionChangeParticipantPath names
            // that single key, and a new DataLocationConditionExecutor is attached to it. The path
            // string and the impacted entry's key must stay identical, so renaming EncryptDatabase
            // means changing both strings.
            dic.Add("DataLocation", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = "BackupMemoryDataLocation", IsBindingSource = false, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, PropertyResourceKey = "PI_SAVEIN", ConditionChangeParticipantPath = "EncryptDatabase", IsConditionalDeterminer = true, ConditionExecutor = new DataLocationConditionExecutor(),PropertyUniqueIdentifier = "DataLocation" });

            // EncryptDatabase is flagged IsConditionImpacted, which marks it as the entry governed
            // by DataLocation's path.
            dic.Add("EncryptDatabase", new PropertyInspectorMetadata { CategoryID = 1, IsBindingSource = false, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, PropertyResourceKey = "PI_ENCRYPTDATABASE", IsConditionImpacted = true, PropertyUniqueIdentifier = "EncryptDatabase" });
            // Child table for the ExportData group. Its keys live in their own dictionary, so its
            // Enabled key does not clash with the Enabled key of ExportStatus or with any
            // top-level key.
            Dictionary<string, PropertyInspectorMetadata> exportData = new Dictionary<string, PropertyInspectorMetadata>();
            // String.Join yields
            // "WriteDataTo,AppendDateTime,DetectModification,FolderName,OutputFileName". This is
            // the same comma-separated form that the other paths in this class write as literals.
            // Every name in it is a key of exportData that is flagged IsConditionImpacted.
            var pathsOfExportData = String.Join(",", new string[] { "WriteDataTo", "AppendDateTime", "DetectModification", "FolderName", "OutputFileName" });
            // Enabled is the export group's determiner and carries its own
            // OperationLogConditionExecutor. It is neither a binding source nor a target, so it
            // can only be set directly in the inspector.
            exportData.Add("Enabled", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false,PropertyUniqueIdentifier="Enabled", IsConditionalDeterminer = true, ConditionChangeParticipantPath = pathsOfExportData, ConditionExecutor = new OperationLogConditionExecutor(), PropertyResourceKey = "ENABLED", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_ENABLED" });
            exportData.Add("WriteDataTo", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = "ExportImportDataLocation", IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier = "WriteDataTo", IsConditionImpacted = true, PropertyResourceKey = "PI_DATASTORAGE", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_WRITEDATATO" });
            exportData.Add("AppendDateTime", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier = "AppendDateTime", IsConditionImpacted = true, PropertyResourceKey = "PI_APPEND_DATETIME", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_APPENDDATETIME" });
            exportData.Add("DetectModification", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier = "DetectModification", IsConditionImpacted = true, PropertyResourceKey = "PI_DETECTMODIFICATION", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_DETECTMODIFICATION" });
            // FolderName and OutputFileName are the only export children that are both binding
            // source and target, and they accept variable markers only.
            exportData.Add("FolderName", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = true, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.VariableOnly, PropertyUniqueIdentifier = "FolderName", IsConditionImpacted = true, PropertyResourceKey = "PI_FOLDERNAME", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_OUTPUTFOLDERNAME" });
            exportData.Add("OutputFileName", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = true, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.VariableOnly, PropertyUniqueIdentifier = "OutputFileName", IsConditionImpacted = true, PropertyResourceKey = "PI_FILENAME", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_OUTPUTFILENAME" });
            // The group parent has no PropertyUniqueIdentifier and no binding. Its role is to
            // carry the nested table through Children under the PI_EXPORTDATA resource key.
            dic.Add("ExportData", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, Children = exportData, PropertyResourceKey = "PI_EXPORTDATA" });
            // Separate child table for the ExportStatus group, built the same way as exportData
            // with its own Enabled determiner.
            Dictionary<string, PropertyInspectorMetadata> exportStatus = new Dictionary<string, PropertyInspectorMetadata>();
            // Names the two siblings that the ExportStatus Enabled entry governs. Both are added
            // below with IsConditionImpacted set.
            var pathOfExportStatus = "SaveStatus,ErrorStatus";
            exportStatus.Add("Enabled", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier = "Enabled", IsConditionalDeterminer = true, ConditionChangeParticipantPath = pathOfExportStatus, ConditionExecutor = new OperationLogConditionExecutor(), PropertyResourceKey = "ENABLED", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_ENABLED" });
            // The status entries use the StringProperty presentation and, like the export paths,
            // bind to variables only in either direction.
            exportStatus.Add("SaveStatus", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = "StringProperty", IsBindingSource = true, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.VariableOnly, PropertyUniqueIdentifier = "SaveStatus", IsConditionImpacted = true, PropertyResourceKey = "PI_SAVESTATUS", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_SAVESTATUS" });
            exportStatus.Add("ErrorStatus", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = "StringProperty", IsBindingSource = true, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.VariableOnly, PropertyUniqueIdentifier = "ErrorStatus", IsConditionImpacted = true, PropertyResourceKey = "PI_ERR_STATUS", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_ERRORSTATUS" });
            // The second group parent follows the same shape as ExportData: no binding, just the
            // Children table and a resource key.
            dic.Add("ExportStatus", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, Children = exportStatus, PropertyResourceKey = "PI_EXPORT_STATUS" });
            // The result holds six top-level keys: the four flat storage entries plus the two
            // group parents.
            return dic;
        }

        /// <summary>
        /// Builds the metadata for a bit-triggered alarm. Only IsOnTrigger and Message are both
        /// binding source and target. VariableName is a target that accepts variable markers only.
        /// Type, Severity and Parameter take no binding.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForBoolAlarm()
        {
            StringBuilder builder = new StringBuilder();
            // Same single-append builder pattern as the group builder. Here its text is read only
            // by the Message entry.
            StringBuilder supportedBindingTypes = builder.Append(BindingMarkerType.Constant + "," + BindingMarkerType.External + "," + BindingMarkerType.Language);
            // IsOnTrigger and Type allow the Constant and External markers without Language.
            // Message also permits Language through the builder text, as in the example above.
            return new Dictionary<string, PropertyInspectorMetadata>
            {
                {
                    "Type",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = null,
                        IsBindingSource = false,
                        IsBindingTarget = false,
                        SupportedBindingTypes = BindingMarkerType.Constant + "," +
                                                BindingMarkerType.External,
						PropertyResourceKey = "PI_ALARMTYPE",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_TYPE"
                    }
                },
                {
                    "IsOnTrigger",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = null,
                        IsBindingSource = true,
                        IsBindingTarget = true,
                        SupportedBindingTypes = BindingMarkerType.Constant + "," +
                                                BindingMarkerType.External,
						PropertyDescriptionKey = "PI_DES_TARGET_BOOLALARM_CONDITION",
						PropertyResourceKey = "PI_BOOL_ALARM_CONDITION"
                    }
                },
                {
                    "Severity",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = null,
                        IsBindingSource = false,
                        IsBindingTarget = false,
						PropertyResourceKey = "PI_SEVERITY",
						PropertyDescriptionKey = "PI_DES_TARGET_BOOLALARM_SEVERITY"
                    }
                },
                {
                    "Parameter",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = null,
                        IsBindingSource = false,
                        IsBindingTarget = false,
						PropertyResourceKey = "PI_PARAMETER",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_PARAMETER"
                    }
                },
                {
                    "VariableName",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "VariablePropertyString",
                        IsBindingSource = false,
                        IsBindingTarget = true,
                        SupportedBindingTypes = BindingMarkerType.Variable.ToString(),
						PropertyResourceKey = "PI_VARIABLE",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_VARIABLE"
                    }
                },
                {
                    "Message",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "MultilineText",
                        IsBindingSource = true,
                        IsBindingTarget = true,
                        SupportedBindingTypes = supportedBindingTypes.ToString(),
						PropertyResourceKey = "PI_MESSAGE",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_MESSAGE"
                    }
                },
            };
        }

        /// <summary>
        /// Builds the metadata for a level alarm. It keeps the Message, Type, Severity, Parameter
        /// and VariableName keys of the bit alarm but replaces IsOnTrigger with Level and Deadband.
        /// Message is the only entry here that is a binding source.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForLevelAlarm()
        {
            StringBuilder builder = new StringBuilder();
            // Built exactly as in the bit-alarm builder and read only by the Message entry below.
            StringBuilder supportedBindingTypes = builder.Append(BindingMarkerType.Constant + "," + BindingMarkerType.External + "," + BindingMarkerType.Language);

            // Severity uses its own PI_DES_TARGET_LEVELALARM_SEVERITY description key. Type,
            // Parameter, VariableName and Message reuse the shared alarm description keys, so
            // editing those resources changes both alarm kinds.
            return new Dictionary<string, PropertyInspectorMetadata>
            {
                {
                    "Message",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "MultilineText",
                        IsBindingSource = true,
                        IsBindingTarget = true,
                        SupportedBindingTypes = supportedBindingTypes.ToString(),
						PropertyResourceKey = "PI_MESSAGE",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_MESSAGE"
                    }
                },
                {
                    "Type",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = null,
                        IsBindingSource = false,
                        IsBindingTarget = false,
						PropertyResourceKey = "PI_ALARMTYPE",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_TYPE"
                    }
                },
                {
                    "Level",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = null,
                        IsBindingSource = false,
                        IsBindingTarget = false,
						PropertyResourceKey = "PI_LEVEL_ALARM_CONDITION",
						PropertyDescriptionKey = "PI_DES_TARGET_LEVELLALARM_CONDITION"
                    }
                },
                {
                    "Deadband",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = null,
                        IsBindingSource = false,
                        IsBindingTarget = false,
						SupportedBindingTypes = BindingMarkerType.Constant + "," +
												BindingMarkerType.External,
						PropertyResourceKey = "PI_DEADBAND",
						PropertyDescriptionKey = "PI_DES_TARGET_LEVELLALARM_DEADBAND"
                    }
                },
                {
                    "Severity",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = null,
                        IsBindingSource = false,
                        IsBindingTarget = false,
						PropertyResourceKey = "PI_SEVERITY",
						PropertyDescriptionKey = "PI_DES_TARGET_LEVELALARM_SEVERITY"
                    }
                },
                {
                    "Parameter",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = null,
                        IsBindingSource = false,
                        IsBindingTarget = false,
						PropertyResourceKey = "PI_PARAMETER",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_PARAMETER"
                    }
                },
                {
                    "VariableName",
                    new PropertyInspectorMetadata
                    {
                        CategoryID = 1,
                        PresentationType = "VariablePropertyString",
                        IsBindingSource = false,
                        IsBindingTarget = true,
                        SupportedBindingTypes = BindingMarkerType.Variable.ToString(),
						PropertyResourceKey = "PI_VARIABLE",
						PropertyDescriptionKey = "PI_DES_TARGET_ALARM_VARIABLE"
                    }
                },
            };
        }


        /// <summary>
        /// Builds the operation-log settings in this order: an "Operation Log" group of event
        /// switches, an ExportData group, an ExportStatus group, then the flat WhenExceedLimit,
        /// DataLocation and EncryptDatabase entries. In each group the Enabled entry is the
        /// determiner, and its siblings are flagged IsConditionImpacted.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForOperationLog()
        {

            // Top-level table. It receives the three group parents first and the three flat
            // entries last.
            Dictionary<string, PropertyInspectorMetadata> dic = new Dictionary<string, PropertyInspectorMetadata>();
            // Each group gets its own dictionary, which lets all three reuse the Enabled key
            // without Add throwing.
            Dictionary<string, PropertyInspectorMetadata> operationLog = new Dictionary<string, PropertyInspectorMetadata>();
            // One local holds each group's path in turn and is reassigned before the ExportData
            // and ExportStatus groups. Reassigning a local cannot alter the string already passed
            // to an earlier Enabled entry, so each determiner keeps its own path.
            var pathOfOperationLog = "Name,SRAMRecords,GraphicalObjectsWithTouchFunction,ScreenChange,UserLoginStatus,TargetDateTimeChange,RuntimeLanguageChange,HMIBootShutdownReboot,HardwareConfigurationChange,TransferProject";
            // Enabled governs the event switches through the path above and carries a new
            // OperationLogConditionExecutor.
            operationLog.Add("Enabled", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false,PropertyUniqueIdentifier="Enabled", IsConditionalDeterminer = true, ConditionChangeParticipantPath = pathOfOperationLog, ConditionExecutor=new OperationLogConditionExecutor(), PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_ENABLED", PropertyResourceKey = "ENABLED" });
            // SRAMRecords is the only event switch with a description key. The remaining switches
            // carry just a resource key and no binding.
            operationLog.Add("SRAMRecords", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null,IsConditionImpacted=true, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="SRAMRecords", PropertyResourceKey = "PI_MAX_NUMOF_RECORD", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_SRAMRECORDS" });
            operationLog.Add("GraphicalObjectsWithTouchFunction", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="GraphicalObjectsWithTouchFunction", IsConditionImpacted = true, PropertyResourceKey = "PI_TOUCH" });
            operationLog.Add("ScreenChange", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="ScreenChange", IsConditionImpacted = true, PropertyResourceKey = "PI_SCREENCHANGE" });
            operationLog.Add("UserLoginStatus", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="UserLoginStatus", IsConditionImpacted = true, PropertyResourceKey = "PI_USERLOGINSTATUS" });
            operationLog.Add("TargetDateTimeChange", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="TargetDateTimeChange", IsConditionImpacted = true, PropertyResourceKey = "PI_TARGETDATETIMECHANGE" });
            operationLog.Add("RuntimeLanguageChange", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="RuntimeLanguageChange", IsConditionImpacted = true, PropertyResourceKey = "PI_RUNTIMELANGUAGECHANGE" });
            operationLog.Add("HMIBootShutdownReboot", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="HMIBootShutdownReboot", IsConditionImpacted = true, PropertyResourceKey = "PI_HMIBOOTSHUTDOWN" });
            operationLog.Add("HardwareConfigurationChange", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="HardwareConfigurationChange", IsConditionImpacted = true, PropertyResourceKey = "PI_HARDWARECONFIGCHANGE" });
            operationLog.Add("TransferProject", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="TransferProject", IsConditionImpacted = true, PropertyResourceKey = "PI_TRANSFERPROJECT" });
            // The parent key "Operation Log" contains a space, unlike every other key in this
            // class, so lookups must match it exactly.
            dic.Add("Operation Log", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, Children = operationLog, PropertyResourceKey = "PI_OPERATIONLOG" });

            // Child table for this builder's export group. Compared with the all-alarm export
            // group, it adds two storage-full entries.
            Dictionary<string, PropertyInspectorMetadata> exportData = new Dictionary<string, PropertyInspectorMetadata>();
            // Seven sibling keys are governed by this Enabled entry. Each name here is a key added
            // to exportData below and flagged IsConditionImpacted.
            pathOfOperationLog = "WirteDataTo,AppendDateTime,DetectModification,FolderName,OutputFileName,InternalMemoryFull,ExternalStorageFull";
            // Determiner for the export group, wired with the seven-name path and its own
            // OperationLogConditionExecutor.
            exportData.Add("Enabled", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier = "Enabled", IsConditionalDeterminer = true, ConditionChangeParticipantPath = pathOfOperationLog, ConditionExecutor = new OperationLogConditionExecutor(), PropertyResourceKey = "ENABLED", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_ENABLED" });
            exportData.Add("WirteDataTo", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = "ExportImportDataLocation", IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="WirteDataTo", IsConditionImpacted = true, PropertyResourceKey = "PI_DATASTORAGE", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_WRITEDATATO" });
            exportData.Add("AppendDateTime", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="AppendDateTime", IsConditionImpacted = true, PropertyResourceKey = "PI_APPEND_DATETIME", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_APPENDDATETIME" });
            exportData.Add("DetectModification", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="DetectModification", IsConditionImpacted = true, PropertyResourceKey = "PI_DETECTMODIFICATION", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_DETECTMODIFICATION" });
            exportData.Add("FolderName", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = true, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.VariableOnly, PropertyUniqueIdentifier = "FolderName", IsConditionImpacted = true, PropertyResourceKey = "PI_FOLDERNAME", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_OUTPUTFOLDERNAME" });
            exportData.Add("OutputFileName", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = true, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.VariableOnly, PropertyUniqueIdentifier="OutputFileName",IsConditionImpacted = true, PropertyResourceKey = "PI_FILENAME", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_OUTPUTFILENAME" });
            // InternalMemoryFull reuses the PI_WHENEXCEEDLIMIT_BACKUPMEMORY resource key that the
            // top-level WhenExceedLimit entry also uses, so both resolve to the same resource
            // string.
            exportData.Add("InternalMemoryFull", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="InternalMemoryFull", IsConditionImpacted = true, PropertyResourceKey = "PI_WHENEXCEEDLIMIT_BACKUPMEMORY", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_INTERNALMEMORYFULL" });
            exportData.Add("ExternalStorageFull", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier="ExternalStorageFull", IsConditionImpacted = true, PropertyResourceKey = "PI_WEHEN_EXTERNAL_FULL", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXTERNALSTORAGEFULL" });
            // Group parent for the export table, matching the all-alarm ExportData parent in shape
            // and resource key.
            dic.Add("ExportData", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, Children = exportData, PropertyResourceKey = "PI_EXPORTDATA" });

            Dictionary<string, PropertyInspectorMetadata> exportStatus = new Dictionary<string, PropertyInspectorMetadata>();
            // Reassigned for the status group. The export Enabled entry above keeps its seven-name
            // path.
            pathOfOperationLog = "SaveStatus,ErrorStatus";
            // Status determiner, built like the all-alarm ExportStatus Enabled entry with the same
            // two governed keys.
            exportStatus.Add("Enabled", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, PropertyUniqueIdentifier = "Enabled", IsConditionalDeterminer = true, ConditionChangeParticipantPath = pathOfOperationLog, ConditionExecutor = new OperationLogConditionExecutor(), PropertyResourceKey = "ENABLED", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_ENABLED" });
            exportStatus.Add("SaveStatus", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = "StringProperty", IsBindingSource = true, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.VariableOnly, PropertyUniqueIdentifier = "SaveStatus", IsConditionImpacted = true, PropertyResourceKey = "PI_SAVESTATUS", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_SAVESTATUS" });
            exportStatus.Add("ErrorStatus", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = "StringProperty", IsBindingSource = true, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.VariableOnly, PropertyUniqueIdentifier="ErrorStatus", IsConditionImpacted = true, PropertyResourceKey = "PI_ERR_STATUS", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_ERRORSTATUS" });
            // Third group parent. After it, only the flat storage settings remain to be added.
            dic.Add("ExportStatus", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = false, Children = exportStatus, PropertyResourceKey = "PI_EXPORT_STATUS" });
            // These flat entries follow the all-alarm builder's binding rules: targets only,
            // ResetAndConstant markers. There is no MaxRecord entry, and DataLocation and
            // EncryptDatabase use the resource keys PI_DATALOCATION and PI_ENCRYPTION instead of
            // PI_SAVEIN and PI_ENCRYPTDATABASE.
            dic.Add("WhenExceedLimit", new PropertyInspectorMetadata { CategoryID = 1, IsBindingSource = false, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, PropertyResourceKey = "PI_WHENEXCEEDLIMIT_BACKUPMEMORY", PropertyUniqueIdentifier = "WhenExceedLimit" });
            // As in the all-alarm builder, DataLocation determines EncryptDatabase through a path
            // naming that one key and a new DataLocationConditionExecutor.
            dic.Add("DataLocation", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = "BackupMemoryDataLocation", IsBindingSource = false, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, PropertyUniqueIdentifier="DataLocation",IsConditionalDeterminer = true, ConditionChangeParticipantPath = "EncryptDatabase", ConditionExecutor = new DataLocationConditionExecutor(), PropertyResourceKey = "PI_DATALOCATION", PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_DATALOCATION" });

            // Marked IsConditionImpacted so that it pairs with DataLocation's path. It is the only
            // flat entry here with the shared alarm encryption description key.
            dic.Add("EncryptDatabase", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = null, IsBindingSource = false, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, IsConditionImpacted = true, PropertyUniqueIdentifier = "EncryptDatabase", PropertyResourceKey = "PI_ENCRYPTION", PropertyDescriptionKey = "PI_DES_TARGET_ALARM_ENCRYPTDATABASE" });
            // Returns six top-level keys: three group parents and three flat settings.
            return dic;
        }

        /// <summary>
        /// Builds the two-entry table for the system-error group.
        /// </summary>
        public Dictionary<string, PropertyInspectorMetadata> GetCategorizationForSystemErrorGroup()
        {
            Dictionary<string, PropertyInspectorMetadata> dic = new Dictionary<string, PropertyInspectorMetadata>();
            // Enable uses the Bool presentation and takes no binding.
            dic.Add("Enable", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = "Bool", IsBindingSource = false, IsBindingTarget = false, PropertyResourceKey="PI_ENABLE" });
            // Label is a multiline text that binds in both directions but accepts language markers
            // only.
            dic.Add("Label", new PropertyInspectorMetadata { CategoryID = 1, PresentationType = "MultilineText", IsBindingSource = true, IsBindingTarget = true, SupportedBindingTypes = BindSupportedMarkerHelper.LanguageOnly, PropertyResourceKey = "PI_LABEL" });
            return dic;
        }

        #endregion
        #region IPropertyInspectorMetadataFactory Members

        /// <summary>
        /// Supplies no presentation-property table. In this class, presentation is expressed only
        /// through the PresentationType field of the categorization entries.
        /// </summary>
        public Dictionary<string, Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadata> GetPresentationProperties(IPropertyObject propertyObject)
        {
            return null;
        }

        #endregion
    }
}
