/*
 * Builds property inspector metadata for each kind of data logging object, keyed by property name.
 * A record gets plain settings, a condition section driven by ConditionType, and two nested
 * sections for exporting data and its status. Groups, the IDataLogging item and backup settings
 * get one to three entries each. Condition wiring lives in the metadata itself: a determiner entry
 * carries a condition executor and a comma-separated list of the property names it controls, and
 * each property named in such a list is flagged IsConditionImpacted. Both IPropertyObject
 * overloads return null, so only the object-type overload produces metadata.
 */
using System.Collections.Generic;
using System.Globalization;
using Bellero.Infrastructure.Defines;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.DataLogging.ViewModels;

/// <summary>
/// Holds no state. Every call builds new dictionaries and new executor instances, so a caller can
/// change what it receives without affecting later calls.
/// </summary>
public class DataLoggingPropertyInspectorMetadataFactory : IPropertyInspectorMetadataFactory
{
    #region Public methods

    /// <summary>
    /// Always returns null, whatever property object is passed in. The metadata depends only on the
    /// LoggingObjectTypes value given to the other overload.
    /// </summary>
    public Dictionary<string, PropertyInspectorMetadata>? CreateCategorizationMetadata(IPropertyObject propertyObject) => null;

    /// <summary>
    /// Each call returns a new dictionary keyed by the nameof of IDataLoggingPropertyObject
    /// members, so the keys follow renames of those members. Every entry, nested ones included,
    /// sets CategoryID to 1. Collection initializers call Add, so a key repeated within one
    /// dictionary would throw ArgumentException when that case runs. The two Enabled keys below
    /// avoid this only because each one sits in its own Children dictionary.
    /// </summary>
    public Dictionary<string, PropertyInspectorMetadata>? CreateCategorizationMetadata(LoggingObjectTypes objectType)
    {
        // Each case returns directly, so control never falls through. An enum value without a
        // case, including an undefined integer cast to LoggingObjectTypes, leaves the switch and
        // reaches the final return null.
        switch (objectType)
        {
            // A record gets thirteen top-level entries. LogCount, CountStartTime and LogStartTime
            // set IsPropertyVisibleDefaultValue to false. MaxRecord is a binding target but not a
            // source. Most entries use BindSupportedMarkerHelper.ResetAndConstant. Interlock and
            // TriggerVariable instead spell out literal comma-separated lists that include
            // Variable, and TriggerVariable is also marked as a binding target. LogCount is the
            // only top-level entry here without a PropertyUniqueIdentifier, apart from ExportData,
            // ExportStatus and the numeric key.
            case LoggingObjectTypes.DataLoggingRecord:
                // ConditionType is the determiner for its section. Its executor is built with the
                // ConditionalType condition type, and its participant path names Interlock,
                // Frequency, Units, Condition and TriggerVariable, each of which sets
                // IsConditionImpacted. ExportData and ExportStatus hold nested Children. In each
                // of them, an Enabled entry is the determiner for its siblings, and both Enabled
                // executors use the ExportData condition type. FolderName, FileName, SaveStatus
                // and ErrorStatus are both binding source and target, restricted to VariableOnly.
                // The final key is formatted with InvariantCulture, so its digits do not depend on
                // the current culture, and its resource key is empty.
                return new() {
                    {
                        nameof(IDataLoggingPropertyObject.MaxRecord), new()
                        {
                            CategoryID = 1,
                            IsBindingSource = false, 
                            IsBindingTarget = true, 
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, 
                            PropertyResourceKey = "PI_MAXRECORD",
                            PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.MaxRecord)
                        }
                        
                    },
                    {
                        nameof(IDataLoggingPropertyObject.LogCount), new()
                        {
                            PresentationType = null, SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, 
                            CategoryID = 1,
                            IsPropertyVisibleDefaultValue = false, 
                            PropertyResourceKey = "PI_LOGCOUNT", 
                            PropertyDescriptionKey = "PI_DES_TARGET_DATALOGGING_LOGCOUNT"
                        }
                    },
                    {
                        nameof(IDataLoggingPropertyObject.ConditionType),
                        new()
                        {
                            PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.ConditionType), 
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, 
                            IsConditionalDeterminer = true, 
                            ConditionExecutor = new DataLoggingConditionExecutor(DataLoggingConditionExecutor.DataLoggingConditionTypes.ConditionalType), 
                            ConditionChangeParticipantPath = $"{nameof(IDataLoggingPropertyObject.Interlock)},{nameof(IDataLoggingPropertyObject.Frequency)},{nameof(IDataLoggingPropertyObject.Units)},{nameof(IDataLoggingPropertyObject.Condition)},{nameof(IDataLoggingPropertyObject.TriggerVariable)}", 
                            PresentationType = null, 
                            CategoryID = 1,
                            PropertyResourceKey = "PI_CONDITIONTYPE", 
                            PropertyDescriptionKey = "PI_DES_TARGET_DATALOGGING_CONDITIONTYPE"
                        }
                    },
                    {
                        nameof(IDataLoggingPropertyObject.Condition),
                        new()
                        {
                            IsConditionImpacted = true, 
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, 
                            PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.Condition), 
                            PresentationType = null, 
                            CategoryID = 1,
                            PropertyResourceKey = "PI_CONDITION", 
                            PropertyDescriptionKey = "PI_DES_TARGET_DATALOGGING_CONDITION"
                        }
                    },
                    {
                        nameof(IDataLoggingPropertyObject.Frequency),
                        new()
                        {
                            IsConditionImpacted = true, 
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, 
                            PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.Frequency), 
                            PresentationType = null, 
                            CategoryID = 1,
                            PropertyResourceKey = "PI_FREQUENCY"
                        }
                    },
                    {
                        nameof(IDataLoggingPropertyObject.Units),
                        new()
                        {
                            IsConditionImpacted = true, 
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, 
                            PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.Units), 
                            PresentationType = null, 
                            CategoryID = 1,
                            PropertyResourceKey = "PI_SELECTEDUNIT"
                        }
                    },
                    {
                        nameof(IDataLoggingPropertyObject.CountStartTime), new()
                        {
                            PresentationType      = null, SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, 
                            IsPropertyVisibleDefaultValue   = false, 
                            CategoryID = 1,
                            PropertyResourceKey           = "PI_COUNTSTARTTIME", 
                            PropertyUniqueIdentifier= nameof(IDataLoggingPropertyObject.CountStartTime),
                        }
                    },
                    {
                        nameof(IDataLoggingPropertyObject.LogStartTime), new()
                        {
                            PresentationType      = null, SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, 
                            IsPropertyVisibleDefaultValue   = false, 
                            CategoryID = 1,
                            PropertyResourceKey           = "PI_LOGSTARTTIME", 
                            PropertyUniqueIdentifier= nameof(IDataLoggingPropertyObject.LogStartTime),
                        }
                    },
                    {
                        nameof(IDataLoggingPropertyObject.Interlock),
                        new()
                        {
                            IsConditionImpacted = true, 
                            SupportedBindingTypes = "Reset,Constant,Variable", 
                            PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.Interlock), 
                            PresentationType = null, 
                            CategoryID = 1,
                            PropertyResourceKey = "PI_INTERLOCK", 
                            PropertyDescriptionKey = "PI_DES_TARGET_DATALOGGING_INTERLOCK"
                        }
                    },
                    {
                        nameof(IDataLoggingPropertyObject.TriggerVariable),
                        new()
                        {
                            IsConditionImpacted = true, 
                            PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.TriggerVariable), 
                            PresentationType = null, 
                            CategoryID = 1,
                            PropertyResourceKey = "PI_TRIGGERVARIABLE", 
                            PropertyDescriptionKey = "PI_DES_TARGET_DATALOGGING_TRIGGERVARIABLE",
                            SupportedBindingTypes = "Variable,Reset",
                            IsBindingTarget = true
                        }
                    },
                    {
                        nameof(IDataLoggingPropertyObject.ExportData), new()
                        {
                            CategoryID = 1,
                            PresentationType = null,
                            IsBindingSource = false, 
                            IsBindingTarget = false, 
                            Children = new Dictionary<string, PropertyInspectorMetadata>()
                            {
                                {nameof(IDataLoggingPropertyObject.Enabled), new ()
                                {
                                    CategoryID = 1,
                                    PresentationType = null,
                                    IsBindingSource = false, 
                                    IsBindingTarget = false, 
                                    PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.Enabled),
                                    IsConditionalDeterminer = true,
                                    ConditionChangeParticipantPath = $"{nameof(IDataLoggingPropertyObject.WriteDataTo)},{nameof(IDataLoggingPropertyObject.AppendDateTime)},{nameof(IDataLoggingPropertyObject.DetectModification)},{nameof(IDataLoggingPropertyObject.FolderName)},{nameof(IDataLoggingPropertyObject.FileName)}",
                                    ConditionExecutor = new DataLoggingConditionExecutor(DataLoggingConditionExecutor.DataLoggingConditionTypes.ExportData),
                                    PropertyResourceKey = "ENABLED",
                                    PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_ENABLED",
                                }},
                                {nameof(IDataLoggingPropertyObject.WriteDataTo), new()
                                {
                                    CategoryID = 1,
                                    PresentationType = "ExportImportDataLocation", 
                                    IsBindingSource = false, 
                                    IsBindingTarget = false, 
                                    PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.WriteDataTo),
                                    IsConditionImpacted = true,
                                    PropertyResourceKey  = "PI_DATASTORAGE",
                                    PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_WRITEDATATO",
                                }},
                                {nameof(IDataLoggingPropertyObject.AppendDateTime), new()
                                {
                                    CategoryID = 1,
                                    PresentationType = null, 
                                    IsBindingSource = false, 
                                    IsBindingTarget = false, 
                                    PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.AppendDateTime),
                                    IsConditionImpacted       = true,
                                    PropertyResourceKey       = "PI_APPEND_DATETIME",
                                    PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_APPENDDATETIME",
                                }},
                                {nameof(IDataLoggingPropertyObject.DetectModification), new()
                                {
                                    CategoryID = 1,
                                    PresentationType = null, 
                                    IsBindingSource = false, 
                                    IsBindingTarget = false, 
                                    PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.DetectModification),
                                    IsConditionImpacted       = true,
                                    PropertyResourceKey       = "PI_DETECTMODIFICATION",
                                    PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_DETECTMODIFICATION",
                                }},
                                {nameof(IDataLoggingPropertyObject.FolderName), new()
                                {
                                    CategoryID = 1,
                                    PresentationType = null,  
                                    IsBindingSource = true, 
                                    IsBindingTarget = true,
                                    SupportedBindingTypes = BindSupportedMarkerHelper.VariableOnly, 
                                    PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.FolderName),
                                    IsConditionImpacted  = true,
                                    PropertyResourceKey  = "PI_FOLDERNAME",
                                    PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_OUTPUTFOLDERNAME",
                                }},
                                {nameof(IDataLoggingPropertyObject.FileName), new()
                                {
                                    CategoryID = 1,
                                    PresentationType = null, 
                                    IsBindingSource = true, 
                                    IsBindingTarget = true,
                                    SupportedBindingTypes = BindSupportedMarkerHelper.VariableOnly, 
                                    PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.FileName),
                                    IsConditionImpacted  = true,
                                    PropertyResourceKey  = "PI_FILENAME",
                                    PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_OUTPUTFILENAME",
                                }}
                            },
                            PropertyResourceKey = "PI_EXPORTDATA"
                        }
                    },
                    {
                        nameof(IDataLoggingPropertyObject.ExportStatus), new()
                        {
                            CategoryID = 1,
                            PresentationType = null,
                            IsBindingSource = false, 
                            IsBindingTarget = false, 
                            Children = new Dictionary<string, PropertyInspectorMetadata>()
                            {
                                {nameof(IDataLoggingPropertyObject.Enabled), new ()
                                {
                                    CategoryID = 1,
                                    PresentationType = null,
                                    IsBindingSource = false, 
                                    IsBindingTarget = false, 
                                    PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.Enabled),
                                    IsConditionalDeterminer = true,
                                    ConditionChangeParticipantPath = $"{nameof(IDataLoggingPropertyObject.SaveStatus)},{nameof(IDataLoggingPropertyObject.ErrorStatus)}",
                                    ConditionExecutor = new DataLoggingConditionExecutor(DataLoggingConditionExecutor.DataLoggingConditionTypes.ExportData),
                                    PropertyResourceKey = "ENABLED",
                                    PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_ENABLED",
                                }},
                                {nameof(IDataLoggingPropertyObject.SaveStatus), new()
                                {
                                    CategoryID = 1,
                                    PresentationType = "StringProperty",  
                                    IsBindingSource = true, 
                                    IsBindingTarget = true,
                                    SupportedBindingTypes = BindSupportedMarkerHelper.VariableOnly, 
                                    PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.SaveStatus),
                                    IsConditionImpacted  = true,
                                    PropertyResourceKey  = "PI_SAVESTATUS",
                                    PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_SAVESTATUS",
                                }},
                                {nameof(IDataLoggingPropertyObject.ErrorStatus), new()
                                {
                                    CategoryID = 1,
                                    PresentationType = "StringProperty",  
                                    IsBindingSource = true, 
                                    IsBindingTarget = true,
                                    SupportedBindingTypes = BindSupportedMarkerHelper.VariableOnly, 
                                    PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.ErrorStatus),
                                    IsConditionImpacted  = true,
                                    PropertyResourceKey  = "PI_ERR_STATUS",
                                    PropertyDescriptionKey = "PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_ERRORSTATUS",
                                }}
                            },
                            PropertyResourceKey = "PI_EXPORT_STATUS"
                        }
                    },
                    {65535.ToString(CultureInfo.InvariantCulture), new() {PresentationType = null, CategoryID = 1, PropertyResourceKey = string.Empty}}
                };
            // A group gets one entry, VariableName, shown with the VariablePropertyString
            // presentation.
            case LoggingObjectTypes.DataLoggingGroup:
                // This explicit Dictionary type and the target-typed new() in the other cases
                // produce the same type. VariableName is both a binding source and a target here,
                // allowing Reset and Variable.
                return new Dictionary<string, PropertyInspectorMetadata>()
                {
                    {
                        nameof(IDataLoggingPropertyObject.VariableName),
                        new()
                        {
                            PresentationType = "VariablePropertyString", 
                            CategoryID = 1,
                            IsBindingSource = true, 
                            IsBindingTarget = true, 
                            SupportedBindingTypes = "Reset,Variable", 
                            PropertyResourceKey = "PI_VARIABLENAME"
                        }
                    }
                };
            // The IDataLogging item reuses the VariableName key and the VariablePropertyString
            // presentation used for a group, with different flags.
            case LoggingObjectTypes.IDataLogging:
                // Unlike the group entry, input starts disabled, the entry is neither binding
                // source nor target, and it sets no SupportedBindingTypes.
                return new()
                {
                    {
                        nameof(IDataLoggingPropertyObject.VariableName),
                        new()
                        {
                            PresentationType = "VariablePropertyString", 
                            IsPropertyInputEnabledDefaultValue = false, 
                            CategoryID = 1,
                            IsBindingSource = false, 
                            IsBindingTarget = false, 
                            PropertyResourceKey = "PI_VARIABLENAME"
                        }
                    }
                };
            // Backup settings get three entries: WhenExceedLimit, DataLocation and
            // EncryptDatabase. All three are binding targets but not sources, limited to
            // ResetAndConstant.
            case LoggingObjectTypes.Backup:
                // DataLocation is the only determiner here. It uses a
                // DataLocationConditionExecutor, built without a condition type argument, and its
                // participant path is the single name EncryptDatabase, which is flagged
                // IsConditionImpacted. DataLocation also uses the BackupMemoryDataLocation
                // presentation. WhenExceedLimit and EncryptDatabase set no PresentationType.
                return new()
                {
                    {
                        nameof(IDataLoggingPropertyObject.WhenExceedLimit),
                        new()
                        {
                            CategoryID = 1,
                            IsBindingSource = false, 
                            IsBindingTarget = true, 
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, 
                            PropertyResourceKey = "PI_WHENEXCEEDLIMIT_BACKUPMEMORY", 
                            PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.WhenExceedLimit)
                        }
                    },
                    {
                        nameof(IDataLoggingPropertyObject.DataLocation),
                        new()
                        {
                            CategoryID = 1,
                            PresentationType = "BackupMemoryDataLocation", 
                            IsBindingSource = false, 
                            IsBindingTarget = true, 
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, 
                            PropertyResourceKey = "PI_SAVEIN", 
                            ConditionChangeParticipantPath = nameof(IDataLoggingPropertyObject.EncryptDatabase), 
                            IsConditionalDeterminer = true, 
                            ConditionExecutor = new DataLocationConditionExecutor(), 
                            PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.DataLocation)
                        }
                    },
                    {
                        nameof(IDataLoggingPropertyObject.EncryptDatabase),
                        new()
                        {
                            CategoryID = 1,
                            IsBindingSource = false, 
                            IsBindingTarget = true, 
                            SupportedBindingTypes = BindSupportedMarkerHelper.ResetAndConstant, 
                            PropertyResourceKey = "PI_ENCRYPTDATABASE", 
                            IsConditionImpacted = true, 
                            PropertyUniqueIdentifier = nameof(IDataLoggingPropertyObject.EncryptDatabase)
                        }
                    }
                };
        }

        // Reached only for LoggingObjectTypes values that have no case above.
        return null;
    }

    /// <summary>
    /// Always returns null, whatever property object is passed in.
    /// </summary>
    public Dictionary<string, PropertyInspectorMetadata>? GetPresentationProperties(IPropertyObject propertyObject) => null;

    #endregion
}
