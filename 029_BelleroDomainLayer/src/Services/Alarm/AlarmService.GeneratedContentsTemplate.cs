/*
 * Holds, as one static string on the AlarmService partial class, a Lua script template that
 * declares database schemas for system errors, user alarms and dynamic alarm history, then
 * prepares the databases and starts monitoring. The text contains the placeholders #*MaxRecord*#,
 * #*OverwriteOldData*# and #*SystemError*#, which must be replaced with Lua values before the
 * script can run. Inside a C# verbatim string each doubled quote yields one quote in the Lua text,
 * so any edit must keep quotes doubled. The script runs in order: schema tables, then file names,
 * then Alarm.PrepareDatabase, and only if that returns a truthy value does it start the monitors.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using System;

namespace Bellero.DomainLayer.Services.Alarm
{
    /// <summary>
    /// This class provides support for Alarm function.
    /// </summary>
    internal sealed partial class AlarmService : CoreServiceBase, IAlarmService
    {
        /// <summary>
        /// In AlarmView and HistoricalAlarmView, alarm_id is joined to alarm_definition when
        /// event_type_id is 1 and to syserr when it is 2. syserrGroupName keeps its inner single
        /// quotes so that, once concatenated into the SQL, it is a string literal. In
        /// ActiveAlarmView, the RTN average divides by alarm_count when state_id is 3 and by
        /// alarm_count minus 1 otherwise. For example, with duration_by_rtn 120 and alarm_count 3,
        /// state 3 gives 40 and state 1 gives 60. Parameter falls back to the group's value when
        /// the definition's parameter is 0. The system error monitor starts only when SystemError
        /// is true.
        /// </summary>
        private static readonly string GeneratedContentsTemplate = @"require 'core/Database/DBManager'

local syserrGroupName = ""'SystemErrorGroup'""
local ModelType, MaxRecord, Overwrite = ""permanent"", #*MaxRecord*#, #*OverwriteOldData*#
local systemerrEnable = #*SystemError*#
local syserr_schema = {
    {
        ModelType = ""permanent"",
        TableName = ""syserr"",
        Fields = {
            [""syserr_id""] = DBModel.DBTypeInteger{Primary = true, NotNull = true},
            [""msg_id""]    = DBModel.DBTypeInteger{NotNull = true, Foregin = {TableName = ""syserr_definition"", Key = ""msg_id""}},
            ['detail_msg'] = DBModel.DBTypeString{},
            ['device_name'] = DBModel.DBTypeString{},
        }
    },
    {
        ModelType = ""permanent"",
        TableName = ""syserr_definition"",
        Fields = {
            [""msg_id""]     = DBModel.DBTypeInteger{Primary = true, NotNull = true},
            [""error_code""] = DBModel.DBTypeString{NotNull=true, Unique=true},
            [""type_id""]    = DBModel.DBTypeInteger{NotNull = true, Foregin = {TableName = ""syserr_type"", Key = ""type_id""}},
            [""level_id""]   = DBModel.DBTypeInteger{NotNull = true, Foregin = {TableName = ""syserr_level"", Key = ""level_id""}},
            [""detail_msg""] = DBModel.DBTypeString{NotNull=true},
            [""simple_msg""] = DBModel.DBTypeString{NotNull=true},
            [""solution""]   = DBModel.DBTypeString{},
        }
    },
    {
        ModelType = ""permanent"",
        TableName = ""syserr_level"",
        Fields = {
            [""level_id""]   = DBModel.DBTypeInteger{Primary = true, NotNull = true},
            [""level_name""] = DBModel.DBTypeString{NotNull=true},
        }
    },
    {
        ModelType = ""permanent"",
        TableName = ""syserr_type"",
        Fields = {
            [""type_id""]   = DBModel.DBTypeInteger{Primary = true, NotNull = true},
            [""type_name""] = DBModel.DBTypeString{NotNull=true},
        }
    },
    {
        ModelType = ""permanent"",
        TableName = ""syserr_active"",
        Fields = {
            [""sys_active_id""]    = DBModel.DBTypeInteger{Primary = true, NotNull = true},
            [""msg_id""]    = DBModel.DBTypeInteger{NotNull = true, Foregin = {TableName = ""syserr_definition"", Key = ""msg_id""}},
            ['detail_msg'] = DBModel.DBTypeString{},
            ['device_name'] = DBModel.DBTypeString{},
        }
    },
}

local alarm_schema = {
        {
            ModelType = ""permanent"",
            TableName = ""alarm_state"",
            Fields = {
                [""state_id""]   = DBModel.DBTypeInteger{Primary = true, NotNull = true},
                [""state_name""] = DBModel.DBTypeString{},
            },
        },
        {
            ModelType = ""permanent"",
            TableName = ""alarm_type"",
            Fields = {
                [""type_id""]   = DBModel.DBTypeInteger{Primary = true, NotNull = true},
                [""type_name""] = DBModel.DBTypeString{},
            },
        },
        {
            ModelType = ""permanent"",
            TableName = ""alarm_group"",
            Fields = {
                [""group_id""]   = DBModel.DBTypeInteger{Primary = true, NotNull = true},
                [""group_name""] = DBModel.DBTypeString{NotNull = true, Unique = true},
                [""parameter""]   = DBModel.DBTypeInteger{},
            },
        },
        {
            ModelType = ""permanent"",
            TableName = ""alarm_definition"",
            Fields = {
                [""alarm_id""]  = DBModel.DBTypeInteger{Primary = true, NotNull = true},
                [""group_id""]  = DBModel.DBTypeInteger{NotNull = true, Foregin = {TableName = ""alarm_group"", Key = ""group_id""}},
                [""type_id""]   = DBModel.DBTypeInteger{NotNull = true, Foregin = {TableName = ""alarm_type"", Key = ""type_id""}},
                [""variable""]  = DBModel.DBTypeString{NotNull = true},
                [""equ_name""]  = DBModel.DBTypeString{},
                [""msg""]       = DBModel.DBTypeString{},
                [""msg_index""] = DBModel.DBTypeInteger{},
                [""severity""]  = DBModel.DBTypeInteger{},
                [""parameter""]  = DBModel.DBTypeInteger{},
                [""variable_id""]  = DBModel.DBTypeInteger{NotNull = true},
            },
        },
        {
            ModelType = ""permanent"",
            TableName = ""bool_alarm"",
            Fields = {
                [""alarm_id""]  = DBModel.DBTypeInteger{Primary = true, NotNull = true, Foreign = {TableName = ""alarm_definition"", Key = ""alarm_id""}},
                [""condition""] = DBModel.DBTypeInteger{NotNull = true},
            },
        },
        {
            ModelType = ""permanent"",
            TableName = ""level_alarm"",
            Fields = {
                [""alarm_id""] = DBModel.DBTypeInteger{Primary = true, NotNull = true, Foerign = {TableName = ""alarm_definition"", Key = ""alarm_id""}},
                [""level""]    = DBModel.DBTypeString{NotNull = true},
                [""deadband""] = DBModel.DBTypeInteger{},
            },
        },
        {
            ModelType = ""permanent"",
            TableName = ""state_label"",
            Fields = {
                [""group_id""]          = DBModel.DBTypeInteger{Primary = true, NotNull = true, Foreign = {TableName = ""alarm_group"", Key = ""group_id""}},
                [""state_id""]          = DBModel.DBTypeInteger{Primary = true, NotNull = true, Foreign = {TableName = ""alarm_state"", Key = ""state_id""}},
                [""state_label""]       = DBModel.DBTypeString{},
                [""state_label_index""] = DBModel.DBTypeInteger{},
            },
        },
        {
            ModelType = ""permanent"",
            TableName = ""type_label"",
            Fields = {
                [""group_id""]         = DBModel.DBTypeInteger{Primary = true, NotNull = true, Foreign = {TableName = ""alarm_group"", Key = ""group_id""}},
                [""type_id""]          = DBModel.DBTypeInteger{Primary = true, NotNull = true, Foreign = {TableName = ""alarm_type"", Key = ""type_id""}},
                [""type_label""]       = DBModel.DBTypeString{},
                [""type_label_index""] = DBModel.DBTypeInteger{},
            },
        },
        {
            TableName = ""alarm_log"",
            ModelType = ModelType,
            MaxRecord = MaxRecord,
            Overwrite = Overwrite,
            Fields = {
                [""log_id""]   = DBModel.DBTypeInteger{Primary = true, NotNull = true},
                [""alarm_id""] = DBModel.DBTypeInteger{NotNull = true},
                [""state_id""] = DBModel.DBTypeInteger{NotNull = true, Foregin = {TableName = ""alarm_state"", Key = ""state_id""}},
                [""time""]     = DBModel.DBTypeInteger{NotNull = true},
                [""value""]    = DBModel.DBTypeString{},
                [""hidden""]   = DBModel.DBTypeInteger{NotNull = true},
                [""event_type_id""]   = DBModel.DBTypeInteger{NotNull = true, Foregin = {TableName = ""event_type"", Key = ""event_type_id""}},
            },
        },
        {
            ModelType = ""permanent"",
            TableName = ""alarm_active"",
            Fields = {
                [""active_id""]   = DBModel.DBTypeInteger{Primary = true, NotNull = true},
                [""alarm_id""]    = DBModel.DBTypeInteger{NotNull = true},
                [""state_id""]    = DBModel.DBTypeInteger{NotNull = true, Default = 1},
                [""alarm_count""] = DBModel.DBTypeInteger{NotNull = true, Default = 0},
                [""act_time""]     = DBModel.DBTypeInteger{},
                [""ack_time""]     = DBModel.DBTypeInteger{},
                [""rtn_time""]     = DBModel.DBTypeInteger{},
                [""duration_by_rtn""]     = DBModel.DBTypeInteger{NotNull = true, Default = 0},
                [""duration_by_ack""]     = DBModel.DBTypeInteger{NotNull = true, Default = 0},
                [""ack_count""]     = DBModel.DBTypeInteger{NotNull = true, Default = 0},
                [""act_value""]     = DBModel.DBTypeString{},
                [""hidden""] = DBModel.DBTypeInteger{NotNull = true, Default = 0},
                [""event_type_id""]   = DBModel.DBTypeInteger{NotNull = true, Foregin = {TableName = ""event_type"", Key = ""event_type_id""}},
            },
        },
        {
            ModelType = ""permanent"",
            TableName = ""event_type"",
            Fields = {
                [""event_type_id""] = DBModel.DBTypeInteger{Primary = true, NotNull = true},
                [""event_name""]    = DBModel.DBTypeString{NotNull = true, Unique = true}
            }
        },
        {
            ModelType = ""permanent"",
            TableName = ""AlarmView"",
            Fields = { log_id = DBModel.DBTypeInteger{Primary=true},
                ['Status'] = DBModel.DBTypeString{},
                ['Type'] = DBModel.DBTypeString{},
                ['Date'] = DBModel.DBTypeInteger{},
                ['Time'] = DBModel.DBTypeInteger{},
                ['TargetVariable'] = DBModel.DBTypeString{},
                ['VariableID']=DBModel.DBTypeInteger{},
                ['Alarm Message'] = DBModel.DBTypeString{},
                ['Alarm Message_Index'] = DBModel.DBTypeInteger{},
                ['Value'] = DBModel.DBTypeInteger{},
                ['Alarm Status'] = DBModel.DBTypeString{},
                ['Alarm Status_Index'] = DBModel.DBTypeInteger{},
                ['State_Id'] = DBModel.DBTypeString{},
                ['Alarm Severity'] = DBModel.DBTypeInteger{},
                ['Group Name'] = DBModel.DBTypeString{},
                ['Alarm Type'] = DBModel.DBTypeString{},
                ['Alarm Type_Index'] = DBModel.DBTypeInteger{},
                ['Type_Id'] = DBModel.DBTypeInteger{},
                ['Equipment Name'] = DBModel.DBTypeString{},
                ['Deadband'] = DBModel.DBTypeInteger{},
                ['Condition'] = DBModel.DBTypeInteger{},
                ['Parameter'] = DBModel.DBTypeInteger{},
             },
            View = {
                As =
                [[SELECT
                    time AS 'Date',
                    time AS 'Time',
                                    log_id,
                                    CASE
                                            WHEN variable IS NULL THEN '-'
                                            ELSE variable
                                    END AS 'TargetVariable',
                                    CASE
                                            WHEN msg IS NOT NULL THEN msg
                                            WHEN syserr.detail_msg IS NOT NULL THEN syserr_definition.error_code || ':' ||syserr.detail_msg
                                            WHEN syserr_definition.detail_msg IS NOT NULL THEN syserr_definition.error_code || ':' ||syserr_definition.detail_msg
                                            ELSE '-'
                                    END AS 'Alarm Message',
                    msg_index AS 'Alarm Message Index',
                                    CASE
                                            WHEN value IS NULL THEN '-'
                                            ELSE value
                                    END AS 'Value',
                                    CASE
                                            WHEN state_label IS NULL THEN
                                                    CASE
                                                            WHEN alarm_log.state_id = 1 THEN 'Active'
                                                            WHEN alarm_log.state_id = 3 THEN 'Return'
                                                            ELSE '-'
                                                    END
                                            ELSE state_label
                                    END AS 'Alarm Status',
                    state_label_index AS 'Alarm Status Index',
                                    alarm_state.state_name AS 'Status',
                    alarm_state.state_id AS 'State_Id',
                                    CASE
                                            WHEN severity IS NULL THEN '-'
                                            ELSE severity
                                    END AS 'Alarm Severity',
                                    CASE
                                            WHEN group_name IS NULL THEN ]]..syserrGroupName..[[
                                            ELSE group_name
                                    END AS 'Group Name',
                                    CASE
                                            WHEN type_label IS NULL THEN '-'
                                            ELSE type_label
                                    END AS 'Alarm Type',
                    type_label_index AS 'Alarm Type Index',
                    alarm_type.type_name AS 'Type',
                    alarm_type.type_id AS 'Type_Id',
                    COALESCE(alarm_definition.equ_name, syserr.device_name, '-') AS 'Equipment Name',
                    IFNULL(deadband, '-') AS Deadband,
                    IFNULL(variable_id, 0) AS VariableID,
                    CASE
                        WHEN condition IS NOT NULL THEN condition
                        WHEN level IS NOT NULL THEN level
                        ELSE '-'
                    END AS Condition,
                    CASE
                        WHEN alarm_definition.parameter = 0 THEN alarm_group.parameter
                        ELSE alarm_definition.parameter
                    END AS 'Parameter'

                FROM alarm_log
                    LEFT JOIN alarm_definition ON (alarm_log.event_type_id=1 AND alarm_definition.alarm_id=alarm_log.alarm_id)
                    LEFT JOIN syserr ON (alarm_log.event_type_id=2 AND syserr.syserr_id=alarm_log.alarm_id)
                    LEFT JOIN syserr_definition ON (syserr_definition.msg_id =syserr.msg_id)
                    LEFT JOIN state_label USING ( group_id, state_id )
                    LEFT JOIN alarm_group USING ( group_id )
                    LEFT JOIN type_label USING ( group_id , type_id )
                    LEFT JOIN alarm_state USING ( state_id )
                    LEFT JOIN alarm_type USING ( type_id )
                    LEFT JOIN level_alarm ON (alarm_log.event_type_id=1 AND alarm_log.alarm_id=level_alarm.alarm_id)
                    LEFT JOIN bool_alarm ON (alarm_log.event_type_id=1 AND alarm_log.alarm_id=bool_alarm.alarm_id)
                WHERE
                    alarm_log.hidden=0
                ]],
                Virtual = true
            },
        },
        {
            ModelType = ""permanent"",
            TableName = ""ActiveAlarmView"",
            Fields = { alarm_id =DBModel.DBTypeInteger{},
                ['TargetVariable']=DBModel.DBTypeString{},
                ['Equipment Name']=DBModel.DBTypeString{},
                ['Alarm Message'] = DBModel.DBTypeString{},
                ['Alarm Message_Index'] = DBModel.DBTypeInteger{},
                ['Status']=DBModel.DBTypeString{},
                ['Group Name']=DBModel.DBTypeString{},
                ['Alarm Type']=DBModel.DBTypeString{},
                ['Alarm Type_Index'] = DBModel.DBTypeInteger{},
                ['Type']=DBModel.DBTypeString{},
                ['Deadband'] = DBModel.DBTypeInteger{},
                ['event_type_id'] = DBModel.DBTypeInteger{},
                ['active_id'] = DBModel.DBTypeInteger{Primary = true, NotNull = true},
                ['Condition'] = DBModel.DBTypeInteger{},
                ['Alarm Status'] = DBModel.DBTypeString{},
                ['Alarm Status_Index'] = DBModel.DBTypeInteger{},
                ['State_Id'] = DBModel.DBTypeInteger{},
                ['Type_Id'] = DBModel.DBTypeInteger{},
                ['Alarm Count'] = DBModel.DBTypeInteger{},
                ['Elapsed Time'] = DBModel.DBTypeInteger{},
                ['Time to be RTNed average'] = DBModel.DBTypeInteger{},
                ['Time to be ACKed average'] = DBModel.DBTypeInteger{},
                ['Active Time'] = DBModel.DBTypeInteger{},
                ['Active Date'] = DBModel.DBTypeInteger{},
                ['ACK Time'] = DBModel.DBTypeInteger{},
                ['RTN Time'] = DBModel.DBTypeInteger{},
                ['Alarm Severity'] = DBModel.DBTypeInteger{},
                ['Active Value'] = DBModel.DBTypeInteger{},
                ['Error Code'] = DBModel.DBTypeInteger{},
                ['ACK Count'] = DBModel.DBTypeInteger{},
                ['Parameter'] = DBModel.DBTypeInteger{},
             },
            View = {
                As =
                [[SELECT
                    IFNULL(deadband, '-') AS Deadband,
                    IFNULL(alarm_definition.alarm_id, '-') AS alarm_id,
                    event_type_id,
                    active_id,
                    CASE
                        WHEN condition IS NOT NULL THEN condition
                        WHEN level IS NOT NULL THEN level
                        ELSE '-'
                    END AS Condition,
                    IFNULL(variable,'-') AS TargetVariable,
                    COALESCE(equ_name, syserr_active.device_name, '-') AS 'Equipment Name',
                    CASE
                        WHEN msg IS NOT NULL THEN msg
                        WHEN syserr_active.detail_msg IS NOT NULL THEN syserr_definition.error_code || ':' ||syserr_active.detail_msg
                        WHEN syserr_definition.detail_msg IS NOT NULL THEN syserr_definition.error_code || ':' ||syserr_definition.detail_msg
                        ELSE '-'
                    END AS 'Alarm Message',
                    msg_index AS 'Alarm Message Index',
                    CASE
                        WHEN state_label IS NULL THEN
                        CASE
                            WHEN alarm_active.state_id = 1 THEN 'Active'
                            WHEN alarm_active.state_id = 3 THEN 'Return'
                            ELSE '-'
                        END
                        ELSE state_label
                    END AS 'Alarm Status',
                    state_label_index AS 'Alarm Status Index',
                    IFNULL(state_name,'-') AS 'Status',
                    IFNULL(alarm_state.state_id,'-') AS 'State_Id',
                    IFNULL(group_name,'SystemErrorGroup') AS 'Group Name',
                    IFNULL(type_label,'-') AS 'Alarm Type',
                    type_label_index AS 'Alarm Type Index',
                    IFNULL(alarm_type.type_name,'-') AS 'Type',
                    IFNULL(alarm_type.type_id,'') AS 'Type_Id',
                    alarm_count AS 'Alarm Count',
                    duration_by_rtn AS 'Elapsed Time',
                    CASE
                        WHEN alarm_count  = 0 OR ( alarm_count  = 1 AND NOT alarm_active.state_id  = 3)  THEN '-'
                        WHEN alarm_active.state_id  = 3  THEN ROUND(duration_by_rtn * 1.0 / alarm_count)
                        ELSE ROUND(duration_by_rtn * 1.0 / (alarm_count - 1 ))
                    END AS 'Time to be RTNed average',
                    CASE
                        WHEN ack_count  = 0 THEN '-'
                        ELSE ROUND(duration_by_ack * 1.0 / ack_count )
                    END AS 'Time to be ACKed average',
                    IFNULL(act_time,'') as 'Active Time',
                    IFNULL(act_time,'') as 'Active Date',
                    IFNULL(ack_time,'') as 'ACK Date',
                    IFNULL(ack_time,'') as 'ACK Time',
                    IFNULL(rtn_time,'') As 'RTN Date',
                    IFNULL(rtn_time,'') As 'RTN Time',
                    IFNULL(severity,'-') As 'Alarm Severity',
                    IFNULL(act_value,'-') AS 'Active Value',
                    IFNULL(syserr_definition.error_code,'-') AS 'Error Code',
                    ack_count AS 'ACK Count',
                    CASE
                        WHEN alarm_definition.parameter = 0 THEN alarm_group.parameter
                        ELSE alarm_definition.parameter
                    END AS 'Parameter'
                FROM
                    alarm_active
                    LEFT JOIN alarm_definition ON alarm_active.event_type_id=1 AND alarm_active.alarm_id=alarm_definition.alarm_id
                    LEFT JOIN syserr_active ON alarm_active.event_type_id=2 AND alarm_active.alarm_id=syserr_active.sys_active_id
                    LEFT JOIN syserr_definition ON (syserr_definition.msg_id =syserr_active.msg_id)
                    LEFT JOIN state_label USING ( group_id , state_id )
                    LEFT JOIN alarm_group USING ( group_id )
                    LEFT JOIN type_label USING ( group_id , type_id )
                    LEFT JOIN alarm_state USING ( state_id )
                    LEFT JOIN alarm_type USING ( type_id )
                    LEFT JOIN level_alarm ON (alarm_active.event_type_id=1 AND alarm_active.alarm_id=level_alarm.alarm_id)
                    LEFT JOIN bool_alarm ON (alarm_active.event_type_id=1 AND alarm_active.alarm_id=bool_alarm.alarm_id)
                WHERE
                    alarm_active.hidden=0
                ]],
                Virtual=true
            },
        },
    }
    local dynamic_alarm_schema = {
		{
			TableName = ""alarm_historical"",
            ModelType = ""temporary"",
            MaxRecord = MaxRecord,
            Overwrite = Overwrite,
            Fields = {
                [""log_id""] = DBModel.DBTypeInteger{Primary = true, NotNull = true},
                [""alarm_id""] = DBModel.DBTypeInteger{NotNull = true},
                [""state_id""] = DBModel.DBTypeInteger{NotNull = true, Foregin = {TableName = ""alarm_state"", Key = ""state_id""}
            },
            [""time""]  = DBModel.DBTypeInteger{NotNull = true},
            [""value""]           = DBModel.DBTypeString{},
            [""hidden""]          = DBModel.DBTypeInteger{NotNull = true},
            [""event_type_id""]   = DBModel.DBTypeInteger{NotNull = true, Foregin = {TableName = ""event_type"", Key = ""event_type_id""}},
            [""ACK_log_id""]      = DBModel.DBTypeInteger{},
            [""ACK_time""]        = DBModel.DBTypeInteger{},
            [""ACK_hidden""]      = DBModel.DBTypeInteger{},
            [""RTN_log_id""]      = DBModel.DBTypeInteger{},
            [""RTN_time""]        = DBModel.DBTypeInteger{},
            [""RTN_hidden""]      = DBModel.DBTypeInteger{},
        },
    },
    {
            ModelType = ""permanent"",
            TableName = ""HistoricalAlarmView"",
            Fields = { log_id = DBModel.DBTypeInteger{Primary=true},
                ['Status'] = DBModel.DBTypeString{},
                ['Type'] = DBModel.DBTypeString{},
                ['Active Date'] = DBModel.DBTypeInteger{},
                ['Active Time'] = DBModel.DBTypeInteger{},
                ['ACK Date'] = DBModel.DBTypeInteger{},
                ['ACK Time'] = DBModel.DBTypeInteger{},
                ['RTN Date'] = DBModel.DBTypeInteger{},
                ['RTN Time'] = DBModel.DBTypeInteger{},
                ['TargetVariable'] = DBModel.DBTypeString{},
                ['VariableID']=DBModel.DBTypeInteger{},
                ['Alarm Message'] = DBModel.DBTypeString{},
                ['Alarm Message_Index'] = DBModel.DBTypeInteger{},
                ['Active Value'] = DBModel.DBTypeInteger{},
                ['Alarm Status'] = DBModel.DBTypeString{},
                ['Alarm Status_Index'] = DBModel.DBTypeInteger{},
                ['State_Id'] = DBModel.DBTypeString{},
                ['Alarm Severity'] = DBModel.DBTypeInteger{},
                ['Group Name'] = DBModel.DBTypeString{},
                ['Alarm Type'] = DBModel.DBTypeString{},
                ['Alarm Type_Index'] = DBModel.DBTypeInteger{},
                ['Type_Id'] = DBModel.DBTypeInteger{},
                ['Equipment Name'] = DBModel.DBTypeString{},
                ['Deadband'] = DBModel.DBTypeInteger{},
                ['Condition'] = DBModel.DBTypeInteger{},
                ['Parameter'] = DBModel.DBTypeInteger{},
             },
            View = {
                As =
                [[
        SELECT
            Time AS 'Active Date',
            Active_time AS 'Active Time',
            CASE
				WHEN RTN_hidden IS NOT NULL AND RTN_hidden = 0 THEN
					CASE
                        WHEN RTN_time IS NULL THEN ''
                        ELSE RTN_time
					END
				ELSE ''
            END AS 'RTN Date',
            CASE
                WHEN RTN_hidden IS NOT NULL AND RTN_hidden = 0 THEN
					CASE
						WHEN RTN_time IS NULL THEN ''
						ELSE RTN_time
					END
				ELSE ''
			END AS 'RTN Time',
            CASE
                WHEN ACK_hidden IS NOT NULL AND ACK_hidden = 0 THEN
					CASE
						WHEN ACK_time IS NULL THEN ''
						ELSE ACK_time
					END
				ELSE ''
			END AS 'ACK Date',
            CASE
                WHEN ACK_hidden IS NOT NULL AND ACK_hidden = 0 THEN
					CASE
						WHEN ACK_time IS NULL THEN ''
						ELSE ACK_time
					END
				ELSE ''
			END AS 'ACK Time',
            alarm_id,
            TargetVariable,
            [Alarm Message],
            [Alarm Message Index],
            [Active Value],
            CASE
                WHEN RTN_time IS NOT NULL THEN
                    CASE
                        WHEN event_type_id = 1 THEN
                            (
                                SELECT
                                    state_label.state_label AS 'RTN_state_label'
                                FROM
                                    state_label
                                WHERE
                                    alarm_group_id = state_label.group_id AND state_label.state_id = 3
                                LIMIT 1
                            )
                        ELSE 'Return'
                    END
                WHEN ACK_time IS NOT NULL THEN
                    CASE
                        WHEN event_type_id = 1 THEN
                            (
                                SELECT
                                    state_label.state_label AS 'RTN_state_label'
                                FROM
                                    state_label
                                WHERE
                                    alarm_group_id = state_label.group_id AND state_label.state_id = 2
                                LIMIT 1
                            )
                        ELSE 'ACK'
                    END
                ELSE
                    CASE
                        WHEN event_type_id = 1 THEN
                            (
                                SELECT
                                    state_label.state_label AS 'Active_state_label'
                                FROM
                                    state_label
                                WHERE
                                    alarm_group_id = state_label.group_id AND state_label.state_id = 1
                                LIMIT 1
                            )
                        ELSE 'Active'
                    END
            END AS 'Alarm Status',
            [Alarm Status Index],
            CASE
                WHEN RTN_time IS NOT NULL THEN 'Return'
                WHEN ACK_time IS NOT NULL THEN 'Ack'
                ELSE 'Active'
            END AS 'Status',
            State_Id,
            [Alarm Severity],
            [Alarm Type],
            [Alarm Type Index],
            Type,
            Type_Id,
            [Equipment Name],
            Deadband,
            VariableID,
            Condition,
            Parameter,
            log_id,
            RTN_log_id,
            ACK_log_id,
            rowid,
            [Group Name]
FROM
            (SELECT
                    alarm_historical.RTN_time	AS 'RTN_time',
					alarm_historical.RTN_log_id	AS 'RTN_log_id',
					alarm_historical.RTN_hidden	AS 'RTN_hidden',
					alarm_historical.ACK_time	AS 'ACK_time',
					alarm_historical.ACK_log_id	AS 'ACK_log_id',
					alarm_historical.ACK_hidden	AS 'ACK_hidden',
					alarm_historical.time AS 'Active_time',
					time AS 'Time',
					log_id,
					alarm_historical.alarm_id AS 'alarm_id',
                    CASE
                        WHEN variable IS NULL THEN '-'
                        ELSE variable
                    END AS 'TargetVariable',
                    CASE
                        WHEN msg IS NOT NULL THEN msg
                        WHEN syserr.detail_msg IS NOT NULL THEN syserr_definition.error_code || ':' ||syserr.detail_msg
                        WHEN syserr_definition.detail_msg IS NOT NULL THEN syserr_definition.error_code || ':' ||syserr_definition.detail_msg
                        ELSE '-'
                    END AS 'Alarm Message',
                    msg_index AS 'Alarm Message Index',
                    CASE
                        WHEN value IS NULL THEN '-'
                        ELSE value
                    END AS 'Active Value',
                    CASE
                        WHEN state_label IS NULL THEN
                            CASE
                                WHEN alarm_historical.state_id = 1 THEN 'Active'
								WHEN alarm_historical.state_id = 3 THEN 'Return'
                                ELSE '-'
                            END
                        ELSE state_label
                    END AS 'Alarm Status',
                    state_label_index AS 'Alarm Status Index',
                    alarm_state.state_name AS 'Status',
                    alarm_state.state_id AS 'State_Id',
                    CASE
                        WHEN severity IS NULL THEN '-'
                        ELSE severity
                    END AS 'Alarm Severity',
                    CASE
                        WHEN group_name IS NULL THEN ]]..syserrGroupName..[[
                        ELSE group_name
                    END AS 'Group Name',
                    CASE
                        WHEN type_label IS NULL THEN '-'
                        ELSE type_label
                    END AS 'Alarm Type',
                    type_label_index AS 'Alarm Type Index',
                    alarm_type.type_name AS 'Type',
                    alarm_type.type_id AS 'Type_Id',
                    COALESCE(alarm_definition.equ_name, syserr.device_name, '-') AS 'Equipment Name',
                    IFNULL(deadband, '-') AS Deadband,
                    IFNULL(variable_id, 0) AS VariableID,
                    CASE
                        WHEN condition IS NOT NULL THEN condition
                        WHEN level IS NOT NULL THEN level
                        ELSE '-'
                    END AS Condition,
                    alarm_historical.rowid AS 'rowid',
                    CASE
                        WHEN alarm_definition.parameter = 0 THEN alarm_group.parameter
                        ELSE alarm_definition.parameter
                    END AS 'Parameter',
                    CASE
                        WHEN alarm_definition.group_id IS NOT NULL THEN alarm_definition.group_id
                        ELSE - 1
                    END AS 'alarm_group_id',
                    alarm_historical.event_type_id AS 'event_type_id'
                FROM alarm_historical
					LEFT JOIN alarm_definition ON (alarm_historical.event_type_id=1 AND alarm_definition.alarm_id=alarm_historical.alarm_id)
					LEFT JOIN syserr ON (alarm_historical.event_type_id=2 AND syserr.syserr_id=alarm_historical.alarm_id)
                    LEFT JOIN syserr_definition ON(syserr_definition.msg_id = syserr.msg_id)
                    LEFT JOIN state_label USING(group_id, state_id)
                    LEFT JOIN alarm_group USING(group_id)
                    LEFT JOIN type_label USING(group_id, type_id)
                    LEFT JOIN alarm_state USING(state_id)
                    LEFT JOIN alarm_type USING(type_id)
                    LEFT JOIN level_alarm ON (alarm_historical.event_type_id=1 AND alarm_historical.alarm_id=level_alarm.alarm_id)
					LEFT JOIN bool_alarm ON (alarm_historical.event_type_id=1 AND alarm_historical.alarm_id=bool_alarm.alarm_id)
                WHERE
                    alarm_historical.hidden=0
            )
                ]],
                Virtual = true
            },
        },
}

local alias = ""Alarm""
local dalias = ""DynamicAlarm""
local initSRAM = require 'core/InitSRAM'
local filename = initSRAM.getFileName(""AlarmDB"")
local dfilename = initSRAM.getFileName(""DynamicAlarmDB"")

require 'core/Alarm/Alarm'
local util = require 'core/Util'
local Alarm = util.singleton('Alarm')
if Alarm.PrepareDatabase(filename, alias, syserr_schema, alarm_schema, dfilename, dalias, dynamic_alarm_schema) then
    if systemerrEnable then
        Alarm.StartSystemErrorMonitor()
    end
    Alarm.StartUserAlarmMonitor()
end
";
    }
}
