using Bellero.DomainLayer.Interface;

using System;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    ///     Define current state of an alarm/event/log.
    /// </summary>
    public enum AlarmState
    {
        /// <summary>
        ///     The active.
        /// </summary>
        Active = 1,

        /// <summary>
        ///     The acknowledge.
        /// </summary>
        Ack = 2,

        /// <summary>
        ///     The return.
        /// </summary>
        Return = 3,

        /// <summary>
        ///     The un acknowledge.
        /// </summary>
        UnAck = 4,

        /// <summary>
        ///     The none.
        /// </summary>
        None = 5,

        /// <summary>
        ///     The state is not defined yet.
        /// </summary>
        NotDefined = 6,

        /// <summary>
        ///     The state is invalid.
        /// </summary>
        Invalid = 7,
    }

    /// <summary>
    ///     Define a type of alarm that has been configured in Alarm tool.
    /// </summary>
    public enum AlarmType
    {
        /// <summary>
        ///     The hi hi.
        /// </summary>
        HiHi = 1,

        /// <summary>
        ///     The hi.
        /// </summary>
        Hi = 2,

        /// <summary>
        ///     The low.
        /// </summary>
        Lo = 3,

        /// <summary>
        ///     The low low.
        /// </summary>
        LoLo = 4,
    }

    /// <summary>
    ///     Define an alarm event type.
    /// </summary>
    public enum AlarmEventType
    {
        /// <summary>
        ///     The condition.
        /// </summary>
        Alarm = 1,

        /// <summary>
        ///     The system error.
        /// </summary>
        SystemError = 2,
    }

    /// <summary>
    ///     Define an alarm group type.
    /// </summary>
    public enum AlarmGroupType
    {
        /// <summary>
        ///     The condition.
        /// </summary>
        Alarm = 1,

        /// <summary>
        ///     The system error.
        /// </summary>
        SystemError = 2,

        /// <summary>
        ///     The operation log.
        /// </summary>
        OperationLog = 3,

        /// <summary>
        ///     The all alarm.
        /// </summary>
        AllAlarm = 4,
    }

    /// <summary>
    ///     The alarm id.
    /// </summary>
    public static class AlarmID
    {
        /// <summary>
        ///     The alarm id not available.
        /// </summary>
        public const int ALARM_ID_NOT_AVAILABLE = -1;
    }

    /// <summary>
    ///     Define an alarm group property name.
    /// </summary>
    public static class AlarmGroupPropertyNames
    {
        //========================================
        // Properties
        //========================================
        /// <summary>
        ///     The alarm group active.
        /// </summary>
        public const string Enable = nameof(Enable);

        /// <summary>
        ///     The alarm group hi hi label.
        /// </summary>
        public const string HiHiLabel = nameof(HiHiLabel);

        /// <summary>
        ///     The alarm group hi label.
        /// </summary>
        public const string HiLabel = nameof(HiLabel);

        /// <summary>
        ///     The alarm group label.
        /// </summary>
        public const string Label = nameof(Label);

        /// <summary>
        ///     The alarm group low label.
        /// </summary>
        public const string LoLabel = nameof(LoLabel);

        /// <summary>
        ///     The alarm group Lo Lo label.
        /// </summary>
        public const string LoLoLabel = nameof(LoLoLabel);

        /// <summary>
        ///     The alarm group active alarm group.
        /// </summary>
        public const string ActiveAlarmGroup = nameof(ActiveAlarmGroup);

        /// <summary>
        ///     The alarm group active system error.
        /// </summary>
        public const string ActiveSystemError = nameof(ActiveSystemError);

        /// <summary>
        ///     The new active Occurrence count.
        /// </summary>
        public const string CumulativeActiveCount = nameof(CumulativeActiveCount);

        /// <summary>
        ///     The new active Occurrence count.
        /// </summary>
        public const string CurrentActiveCount = nameof(CurrentActiveCount);

        /// <summary>
        ///     The alarm group acknowledge label.
        /// </summary>
        public const string ACKLabel = nameof(ACKLabel);

        /// <summary>
        ///     The alarm group return label.
        /// </summary>
        public const string RTNLabel = nameof(RTNLabel);

        /// <summary>
        ///     The alarm group active label.
        /// </summary>
        public const string ActiveLabel = nameof(ActiveLabel);

        /// <summary>
        ///     The current acknowledgement count.
        /// </summary>
        public const string CurrentACKCount = nameof(CurrentACKCount);

        /// <summary>
        ///     The active alarm log count.
        /// </summary>
        public const string CurrentLogCount = nameof(CurrentLogCount);

        /// <summary>
        ///     The return acknowledgement count.
        /// </summary>
        public const string CurrentRTNCount = nameof(CurrentRTNCount);

        /// <summary>
        ///     The alarm group parameter.
        /// </summary>
        public const string Parameter = nameof(Parameter);
    }

    /// <summary>
    ///     Type of alarm related objects
    /// </summary>
    public enum AlarmBindObjectType
    {
        /// <summary>
        /// Members have no explicit values, so they number from zero in declaration order: Alarm 0,
        /// AlarmGroup 1, AlarmGroupObjects 2, AlarmRecord 3, OperationLog 4. Adding a member
        /// anywhere but the end, or reordering, shifts every later number. Any integer form of
        /// these members that is saved or compared would then point at a different kind of object.
        /// Unlike AlarmState and AlarmType, which start at 1, this enum's default value is Alarm.
        /// </summary>
        Alarm,
        /// <summary>
        /// AlarmGroup is 1 here, but AlarmGroupType.Alarm and AlarmEventType.Alarm are also 1. The
        /// numbers belong to unrelated enums, so only convert between them by name, never by
        /// integer.
        /// </summary>
        AlarmGroup,
        /// <summary>
        /// The member name equals BindingKey.AlarmGroupObjects ("AlarmGroupObjects"). Keep the two
        /// spellings aligned if the enum is written as its name next to that key.
        /// </summary>
        AlarmGroupObjects,
        /// <summary>
        /// AlarmRecord is 3, the same number as AlarmState.Return and AlarmType.Lo. A raw integer
        /// alone cannot tell these apart.
        /// </summary>
        AlarmRecord,
        /// <summary>
        /// OperationLog is the last member at 4. Append new members after it to keep existing
        /// numbers stable. The name matches BindingKey.OperationLog, Variable.Values.OperationLog
        /// and AlarmGroupType.OperationLog, where AlarmGroupType.OperationLog is 3, not 4.
        /// </summary>
        OperationLog,
        Id,
        AlarmConfig,
        AlarmInfo,
        /// <summary>No kind given: the binding names no alarm object kind.</summary>
        None,
    }

    /// <summary>
    ///     Define an alarm trigger parameters' condition values.
    /// </summary>
    public enum AlarmConditionTypes
    {
        /// <summary>
        ///     Acknowledge the alarm
        /// </summary>
        Acknowledge,
        /// <summary>
        ///     Delete the log.
        /// </summary>
        Delete,
        /// <summary>
        ///     Set hide flag.
        /// </summary>
        SetHideFlag,
        /// <summary>
        ///     Reset hide flag.
        /// </summary>
        ResetHideFlag,
        /// <summary>
        ///     Delete hidden log
        /// </summary>
        DeleteHiddenLog,
        /// <summary>
        ///     Reset counter
        /// </summary>
        ResetCounter
    };

    /// <summary>
    /// Alarm set hide flag trigger type
    /// </summary>
    public enum AlarmSetHideFlagType
    {
        /// <summary>
        /// Defines when set hide flag by manual
        /// </summary>
        Manual = 0,
        /// <summary>
        /// Defiens when set hide flag by next alarm
        /// </summary>
        NextAlarm = 1
    };

    /// <summary>
    /// Define property name of all alarm
    /// </summary>
    public static class AllAlarmPropertyNames
    {
        /// <summary>
        /// Enebled file name of database
        /// </summary>
        public const string AppendDateTime = nameof(AppendDateTime);
        /// <summary>
        /// Database storage location
        /// </summary>
        public const string DataLocation = nameof(DataLocation);
        /// <summary>
        /// Alarm detect database modification
        /// </summary>
        public const string DetectModification = nameof(DetectModification);
        /// <summary>
        ///  Alarm export data property name
        /// </summary>
        public const string Enabled = nameof(Enabled);
        /// <summary>
        /// Database encryption
        /// </summary>
        public const string EncryptDatabase = nameof(EncryptDatabase);
        /// <summary>
        ///  Error status property name
        /// </summary>
        public const string ErrorStatus = nameof(ErrorStatus);
        /// <summary>
        ///  Export data property name
        /// </summary>
        public const string ExportData = nameof(ExportData);
        /// <summary>
        /// Export status property name
        /// </summary>
        public const string ExportStatus = nameof(ExportStatus);
        /// <summary>
        /// Folder name file name of database
        /// </summary>
        public const string FolderName = nameof(FolderName);
        /// <summary>
        /// Maximum record property name
        /// </summary>
        public const string MaxRecord = nameof(MaxRecord);
        /// <summary>
        /// Output file name property name of database
        /// </summary>
        public const string OutputFileName = nameof(OutputFileName);
        /// <summary>
        /// Status property name
        /// </summary>
        public const string SaveStatus = nameof(SaveStatus);
        /// <summary>
        /// Validation id of data export folder
        /// </summary>
        public const string ValidationExportDataFolderName = ExportData + "." + FolderName;

        /// <summary>
        /// Validation id of data export output file name
        /// </summary>
        public const string ValidationExportDataOutputFileName = ExportData + "." + OutputFileName;
        /// <summary>
        /// When exceed limit
        /// </summary>
        public const string WhenExceedLimit = nameof(WhenExceedLimit);
        /// <summary>
        /// Destination storage property name
        /// </summary>
        public const string WriteDataTo = nameof(WriteDataTo);
    }

    /// <summary>
    /// Define property name of all data logging
    /// </summary>
    public static class AllDataLoggingPropertyNames
    {
        /// <summary>
        /// Database storage location
        /// </summary>
        public const string DataLocation = nameof(DataLocation);
        /// <summary>
        /// Database encryption
        /// </summary>
        public const string EncryptDatabase = nameof(EncryptDatabase);
        /// <summary>
        /// When exceed limit
        /// </summary>
        public const string WhenExceedLimit = nameof(WhenExceedLimit);
    }

    /// <summary>
    ///     Define an alarm name property name.
    /// </summary>
    public static class AlarmPropertyNames
    {
        //========================================
        // Properties
        //========================================
        /// <summary>
        ///     The alarm type.
        /// </summary>
        public const string AlarmType = "Type";

        /// <summary>
        ///     The alarm message.
        /// </summary>
        public const string Message = nameof(Message);

        /// <summary>
        ///     The alarm deadband.
        /// </summary>
        public const string DeadBand = "Deadband";

        /// <summary>
        ///     The alarm on trigger.
        /// </summary>
        public const string IsOnTrigger = nameof(IsOnTrigger);

        /// <summary>
        ///     The alarm severity.
        /// </summary>
        public const string Severity = nameof(Severity);

        /// <summary>
        ///     The alarm trigger.
        /// </summary>
        public const string Triggers = nameof(Triggers);

        /// <summary>
        ///     The alarm level.
        /// </summary>
        public const string Level = nameof(Level);

        /// <summary>
        ///     The parameter array
        /// </summary>
        public const string Parameter = nameof(Parameter);
    }

    /// <summary>
    ///     Define enum for array operation types
    /// </summary>
    public enum ArrayOperations
    {
        /// <summary>
        ///     Set Array Variable's value to Targeted Object's value property
        /// </summary>
        SetTo,

        /// <summary>
        ///     Copy Array Variable's value to Targeted Object's value property
        /// </summary>
        CopyTo
    }

    /// <summary>
    ///     Define enum for beep operation types
    /// </summary>
    public enum BeepOperationType
    {
        /// <summary>
        ///     Turns beep on
        /// </summary>
        On,

        /// <summary>
        ///     Turns beep off
        /// </summary>
        Off,

        /// <summary>
        ///     Turns beep on for a short period of time
        /// </summary>
        OneShot
    }
}
