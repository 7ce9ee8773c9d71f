/*
 * Reads and rewrites the alarm and system-error configuration tables through DbExecutor, using
 * SQLite-style DDL. Each From method runs SELECT * on one table and maps each row into a record
 * with lenient converters, so bad or missing values become -1 or null instead of throwing. Each
 * Save method returns quietly when its executor or list is null. Otherwise it creates its table if
 * missing, deletes every row and inserts the given records, so a save replaces the whole table
 * rather than merging. The lookup tables for states, types, error levels and event types are
 * filled from enum values. No Save method calls another, so the caller chooses the order in which
 * referencing and referenced tables are written.
 */
namespace Bellero.DomainLayer.Services.Alarm
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Codeplex.Data;
    using Bellero.DomainLayer.Models.Alarm;
    using Bellero.DomainLayer.Interface;

    public static class DBHelper
    {
        /// <summary>
        /// group_id goes through ToInt, so a null or unparsable value becomes -1, while parameter
        /// and group_type become null; for example a group_id of "abc" reads back as -1.
        /// </summary>
        public static IEnumerable<AlarmGroupRecord> FromAlarmGroupTable(IDbConnection con)
        {
            var qry = @"SELECT * from alarm_group";

            // ToArray reads every row here, so enumerating the result later does not go back to
            // the connection.
            return (from r in DbExecutor.ExecuteReader(con, qry)
                    select new AlarmGroupRecord()
                        {
                            group_id = ToInt(r["group_id"]),
                            group_name = ToString(r["group_name"]),
                            parameter = ToIntNullable(r["parameter"]),
                            group_type = ToIntNullable(r["group_type"])
                        }).ToArray();
        }

        /// <summary>
        /// The NOT NULL integer columns use ToInt, so a group_id or type_id of -1 in the result
        /// marks a value that could not be parsed, not a real id.
        /// </summary>
        public static IEnumerable<AlarmRecord> FromAlarmTable(IDbConnection con)
        {
            var qry = @"SELECT * from alarm_definition";

            return (from r in DbExecutor.ExecuteReader(con, qry)
                    select new AlarmRecord
                        {
                            alarm_id = ToInt(r["alarm_id"]),
                            group_id = ToInt(r["group_id"]),
                            type_id = ToInt(r["type_id"]),
                            variable = ToString(r["variable"]),
                            variable_id = ToInt(r["variable_id"]),
                            equ_name = ToString(r["equ_name"]),
                            msg = ToString(r["msg"]),
                            msg_index = ToIntNullable(r["msg_index"]),
                            severity = ToInt(r["severity"]),
                            parameter = ToIntNullable(r["parameter"])
                        }).ToArray();
        }

        public static IEnumerable<BoolAlarmRecord> FromBoolAlarmTable(IDbConnection con)
        {
            var qry = @"SELECT * from bool_alarm";

            return (from r in DbExecutor.ExecuteReader(con, qry)
                    select new BoolAlarmRecord()
                        {
                            alarm_id = ToInt(r["alarm_id"]),
                            condition = ToInt(r["condition"])
                        }).ToArray();
        }

        /// <summary>
        /// level stays as text. deadband goes through ToInt, so a NULL deadband, which the column
        /// allows, reads back as -1 rather than null.
        /// </summary>
        public static IEnumerable<LevelAlarmRecord> FromLevelAlarmTable(IDbConnection con)
        {
            var qry = @"SELECT * from level_alarm";

            return (from r in DbExecutor.ExecuteReader(con, qry)
                    select new LevelAlarmRecord
                        {
                            alarm_id = ToInt(r["alarm_id"]),
                            level = ToString(r["level"]),
                            deadband = ToInt(r["deadband"])
                        }).ToArray();
        }

        /// <summary>
        /// The composite key (group_id, state_id) is read as two plain ints; a bad
        /// state_label_index becomes null.
        /// </summary>
        public static IEnumerable<StateLabelRecord> FromStateLabelTable(IDbConnection con)
        {
            var qry = @"SELECT * from state_label";

            return (from r in DbExecutor.ExecuteReader(con, qry)
                    select new StateLabelRecord
                        {
                            group_id = ToInt(r["group_id"]),
                            state_id = ToInt(r["state_id"]),
                            state_label = ToString(r["state_label"]),
                            state_label_index = ToIntNullable(r["state_label_index"])
                        }).ToArray();
        }

        public static IEnumerable<TypeLabelRecord> FromTypeLabelTable(IDbConnection con)
        {
            var qry = @"SELECT * from type_label";

            return (from r in DbExecutor.ExecuteReader(con, qry)
                    select new TypeLabelRecord()
                        {
                            group_id = ToInt(r["group_id"]),
                            type_id = ToInt(r["type_id"]),
                            type_label = ToString(r["type_label"]),
                            type_label_index = ToIntNullable(r["type_label_index"])
                        }).ToArray();
        }

        /// <summary>
        /// Gives each alarm one row that carries only its alarm_id. Every other column takes its
        /// default: state_id 3, all counts and durations 0, hidden 0, event_type_id 1, and null
        /// times and value.
        /// </summary>
        public static void SaveActiveAlarmOrgTable(DbExecutor exec, IEnumerable<AlarmRecord> alarms)
        {
            if (exec == null || alarms == null)
            {
                return;
            }

            // Because every insert uses event_type_id 1, UNIQUE (alarm_id, event_type_id) ON
            // CONFLICT IGNORE makes a duplicate alarm_id in the input a silent no-op instead of an
            // error. active_id, as INTEGER PRIMARY KEY, is assigned by the database.
            var createTable = @"CREATE TABLE IF NOT EXISTS alarm_active_org (
                active_id   INTEGER PRIMARY KEY NOT NULL,
                alarm_id    INTEGER NOT NULL,
                state_id    INTEGER NOT NULL DEFAULT ( 3 ),
                alarm_count INTEGER NOT NULL DEFAULT ( 0 ),
                act_time    INTEGER,
                ack_time    INTEGER,
                rtn_time    INTEGER,
                act_value   TEXT,
                ack_count   INTEGER NOT NULL DEFAULT ( 0 ),
                duration_by_ack    INTEGER NOT NULL DEFAULT ( 0 ),
                duration_by_rtn    INTEGER NOT NULL DEFAULT ( 0 ),
                hidden		INTEGER NOT NULL DEFAULT ( 0 ),
                event_type_id      INTEGER NOT NULL DEFAULT ( 1 ) REFERENCES event_type,
                UNIQUE ( alarm_id, event_type_id )  ON CONFLICT IGNORE
            );";
            // IF NOT EXISTS leaves the schema of an existing table as it is, so a column change in
            // this text only affects databases where the table is missing.
            exec.ExecuteNonQuery(createTable);

            var delete = @"DELETE FROM alarm_active_org";
            // Clearing the table before inserting leaves it holding exactly the given alarms, even
            // when the list is empty.
            exec.ExecuteNonQuery(delete);

            foreach (var alarm in alarms)
            {
                exec.Insert("alarm_active_org", new { alarm_id = alarm.alarm_id });
            }
        }

        public static void SaveAlarmGroupTable(DbExecutor exec, IEnumerable<AlarmGroupRecord> groups)
        {
            if (exec == null || groups == null)
            {
                return;
            }

            var createTable =
           @"CREATE TABLE IF NOT EXISTS alarm_group (
                group_id   INTEGER PRIMARY KEY NOT NULL,
                group_name TEXT NOT NULL UNIQUE,
                parameter  INTEGER,
                group_type INTEGER
            );";
            exec.ExecuteNonQuery(createTable);

            var delete =
           @"DELETE FROM alarm_group";
            exec.ExecuteNonQuery(delete);

            // Records with a null group_name are skipped because that column is NOT NULL. Two
            // records with the same name would still break its UNIQUE constraint.
            foreach (var group in groups.Where(x => x.group_name != null))
            {
                // The whole record is inserted, so its property names have to match the column
                // names, group_id included.
                exec.Insert("alarm_group", group);
            }
        }

        public static void SaveAlarmStateTable(DbExecutor exec)
        {
            if (exec == null)
            {
                return;
            }

            var createTable =
           @"CREATE TABLE IF NOT EXISTS alarm_state (
                state_id         INTEGER PRIMARY KEY
                                 NOT NULL,
                state_name       TEXT
            );";
            exec.ExecuteNonQuery(createTable);

            var delete =
           @"DELETE FROM alarm_state";
            exec.ExecuteNonQuery(delete);

            // Each AlarmState member becomes one row, with its numeric value as state_id and its
            // name as state_name. Two members sharing a value would produce the same state_id
            // twice.
            var states = Enum.GetValues(typeof(AlarmState)).OfType<AlarmState>();
            foreach (var state in states)
            {
                exec.Insert("alarm_state", new { state_id = (int)state, state_name = Enum.GetName(typeof(AlarmState), state) });
            }
        }

        public static void SaveAlarmTable(DbExecutor exec, IEnumerable<AlarmRecord> alarms)
        {
            if (exec == null || alarms == null)
            {
                return;
            }

            var createTable =
           @"CREATE TABLE IF NOT EXISTS alarm_definition (
                alarm_id    INTEGER PRIMARY KEY NOT NULL,
                group_id    INTEGER NOT NULL REFERENCES alarm_group,
                type_id     INTEGER NOT NULL REFERENCES alarm_type,
                variable    TEXT NOT NULL,
                variable_id INTEGER NOT NULL,
                equ_name    TEXT,
                msg         TEXT,
                msg_index   INTEGER,
                severity    INTEGER,
                parameter   INTEGER
            );";
            exec.ExecuteNonQuery(createTable);

            var delete =
           @"DELETE FROM alarm_definition";
            exec.ExecuteNonQuery(delete);

            foreach (var alarm in alarms)
            {
                // Records are inserted as given, including alarm_id. group_id and type_id are not
                // checked against alarm_group or alarm_type here.
                exec.Insert("alarm_definition", alarm);
            }
        }

        public static void SaveAlarmTypeTable(DbExecutor exec)
        {
            if (exec == null)
            {
                return;
            }

            var createTable =
           @"CREATE TABLE IF NOT EXISTS alarm_type (
                type_id         INTEGER PRIMARY KEY
                                NOT NULL,
                type_name       TEXT
            );";
            exec.ExecuteNonQuery(createTable);

            var delete =
           @"DELETE FROM alarm_type";
            exec.ExecuteNonQuery(delete);

            // Same enum-to-rows pattern as the state table; alarm_definition and type_label
            // reference these type_id values.
            var types = Enum.GetValues(typeof(AlarmType)).OfType<AlarmType>();
            foreach (var type in types)
            {
                exec.Insert("alarm_type", new { type_id = (int)type, type_name = Enum.GetName(typeof(AlarmType), type) });
            }
        }

        public static void SaveBoolAlarmTable(DbExecutor exec, IEnumerable<BoolAlarmRecord> boolAlarms)
        {
            if (exec == null || boolAlarms == null)
            {
                return;
            }

            var createTable =
           @"CREATE TABLE IF NOT EXISTS bool_alarm (
                alarm_id  INTEGER PRIMARY KEY NOT NULL REFERENCES alarm_definition,
                condition INTEGER NOT NULL
            );";
            exec.ExecuteNonQuery(createTable);

            var delete =
           @"DELETE FROM bool_alarm";
            exec.ExecuteNonQuery(delete);

            foreach (var boolAlarm in boolAlarms)
            {
                // bool_alarm rows share alarm_id with alarm_definition as their primary key, so
                // each alarm has at most one bool row.
                exec.Insert("bool_alarm", boolAlarm);
            }
        }

        public static void SaveErrorLevelTable(DbExecutor exec)
        {
            if (exec == null)
            {
                return;
            }

            var createTable =
           @"CREATE TABLE IF NOT EXISTS syserr_level (
                level_id         INTEGER PRIMARY KEY
                                 NOT NULL,
                level_name       VARCHAR NOT NULL UNIQUE
            );";
            exec.ExecuteNonQuery(createTable);

            var delete =
           @"DELETE FROM syserr_level";
            exec.ExecuteNonQuery(delete);

            // level_name is UNIQUE, so each SystemErrorLevel name can appear only once.
            var values = Enum.GetValues(typeof(SystemErrorLevel)).OfType<SystemErrorLevel>();
            foreach (var value in values)
            {
                exec.Insert("syserr_level", new { level_id = (int)value, level_name = Enum.GetName(typeof(SystemErrorLevel), value) });
            }
        }

        public static void SaveEventTypeTable(DbExecutor exec)
        {
            if (exec == null)
            {
                return;
            }

            var createTable =
           @"CREATE TABLE IF NOT EXISTS event_type (
                event_type_id  INTEGER PRIMARY KEY NOT NULL,
                event_name TEXT UNIQUE
            );";
            exec.ExecuteNonQuery(createTable);

            var delete =
           @"DELETE FROM event_type";
            exec.ExecuteNonQuery(delete);

            // These ids become the event_type_id values that alarm_active_org references, where 1
            // is the default.
            var values = Enum.GetValues(typeof(AlarmEventType)).OfType<AlarmEventType>();
            foreach (var value in values)
            {
                exec.Insert("event_type", new { event_type_id = (int)value, event_name = Enum.GetName(typeof(AlarmEventType), value) });
            }
        }

        public static void SaveLevelAlarmTable(DbExecutor exec, IEnumerable<LevelAlarmRecord> levelAlarms)
        {
            if (exec == null || levelAlarms == null)
            {
                return;
            }

            var createTable =
           @"CREATE TABLE IF NOT EXISTS level_alarm (
                alarm_id INTEGER PRIMARY KEY NOT NULL REFERENCES alarm_definition,
                level    TEXT NOT NULL,
                deadband INTEGER
            );";
            exec.ExecuteNonQuery(createTable);

            var delete =
           @"DELETE FROM level_alarm";
            exec.ExecuteNonQuery(delete);

            foreach (var levelAlarm in levelAlarms)
            {
                // level is NOT NULL, so a null, empty or blank level is stored as "0". The
                // assignment changes the caller's record object as well as the stored row.
                if (string.IsNullOrWhiteSpace(levelAlarm.level))
                {
                    levelAlarm.level = "0";
                }

                exec.Insert("level_alarm", levelAlarm);
            }
        }

        /// <summary>
        /// Rows use the composite key (group_id, state_id); a repeated pair breaks the primary key.
        /// </summary>
        public static void SaveStateLabelTable(DbExecutor exec, IEnumerable<StateLabelRecord> labels)
        {
            if (exec == null || labels == null)
            {
                return;
            }

            var createTable =
           @"CREATE TABLE IF NOT EXISTS state_label (
                group_id          INTEGER NOT NULL REFERENCES alarm_group,
                state_id          INTEGER NOT NULL REFERENCES alarm_state,
                state_label       TEXT,
                state_label_index INTEGER,
                PRIMARY KEY ( group_id, state_id )
            );";
            exec.ExecuteNonQuery(createTable);

            var delete =
           @"DELETE FROM state_label";
            exec.ExecuteNonQuery(delete);

            foreach (var label in labels)
            {
                exec.Insert("state_label", label);
            }
        }

        /// <summary>
        /// Only exec is null-checked here. A null sysErrs throws when the loop starts, after the
        /// table has already been emptied.
        /// </summary>
        public static void SaveSystemErrorTable(DbExecutor exec, IEnumerable<Interface.Models.Alarm.ISystemError> sysErrs)
        {
            if (exec == null)
            {
                return;
            }

            var createTable =
           @"CREATE TABLE IF NOT EXISTS syserr_definition (
                msg_id     INTEGER PRIMARY KEY NOT NULL,
                error_code VARCHAR NOT NULL UNIQUE,
                type_id    INTEGER NOT NULL REFERENCES syserr_type ( type_id ),
                level_id   INTEGER NOT NULL REFERENCES syserr_level ( level_id ),
                detail_msg VARCHAR NOT NULL,
                simple_msg VARCHAR,
                solution   VARCHAR
            );";
            exec.ExecuteNonQuery(createTable);

            var delete =
           @"DELETE FROM syserr_definition";
            exec.ExecuteNonQuery(delete);

            foreach (var err in sysErrs)
            {
                // The properties are mapped to columns by hand. The two enums are stored as ints
                // that reference syserr_type and syserr_level.
                exec.Insert("syserr_definition",
                            new
                            {
                                msg_id = err.Id,
                                error_code = err.ErrorCode,
                                type_id = (int)err.SystemErrorType,
                                level_id = (int)err.Level,
                                detail_msg = err.DetailMessage,
                                simple_msg = err.SimpleMessage,
                                solution = err.Solution
                            });
            }
        }

        public static void SaveSystemErrorTypeTable(DbExecutor exec)
        {
            if (exec == null)
            {
                return;
            }

            var createTable =
           @"CREATE TABLE IF NOT EXISTS syserr_type (
                type_id         INTEGER PRIMARY KEY
                                NOT NULL,
                type_name       VARCHAR NOT NULL UNIQUE
            );";
            exec.ExecuteNonQuery(createTable);

            var delete =
           @"DELETE FROM syserr_type";
            exec.ExecuteNonQuery(delete);

            var values = Enum.GetValues(typeof(SystemErrorType)).OfType<SystemErrorType>();
            foreach (var value in values)
            {
                exec.Insert("syserr_type", new { type_id = (int)value, type_name = Enum.GetName(typeof(SystemErrorType), value) });
            }
        }

        /// <summary>
        /// Same replace-all pattern with key (group_id, type_id), which references alarm_group and
        /// alarm_type.
        /// </summary>
        public static void SaveTypeLabelTable(DbExecutor exec, IEnumerable<TypeLabelRecord> labels)
        {
            if (exec == null || labels == null)
            {
                return;
            }

            var createTable =
           @"CREATE TABLE IF NOT EXISTS type_label (
                group_id         INTEGER NOT NULL REFERENCES alarm_group,
                type_id          INTEGER NOT NULL REFERENCES alarm_type,
                type_label       TEXT,
                type_label_index INTEGER,
                PRIMARY KEY ( group_id, type_id )
            );";
            exec.ExecuteNonQuery(createTable);

            var delete =
           @"DELETE FROM type_label";
            exec.ExecuteNonQuery(delete);

            foreach (var label in labels)
            {
                exec.Insert("type_label", label);
            }
        }

        /// <summary>
        /// Uses -1 as the value for anything that is not a parseable Int32. DBNull turns into an
        /// empty string, so it also gives -1, as do "12.5" and "3000000000", which overflows.
        /// </summary>
        private static int ToInt(object data)
        {
            if (data == null)
            {
                return -1;
            }

            int n;
            if (!Int32.TryParse(data.ToString(), out n))
            {
                return -1;
            }

            return n;
        }

        /// <summary>
        /// Parses like ToInt but returns null instead of -1, so NULL columns stay null.
        /// </summary>
        private static int? ToIntNullable(object data)
        {
            if (data == null)
            {
                return null;
            }

            int n;
            if (!Int32.TryParse(data.ToString(), out n))
            {
                return null;
            }

            return n;
        }

        /// <summary>
        /// Hides object.ToString inside this class. Null and DBNull become null, and other values
        /// use their own ToString, so the number 5 becomes "5".
        /// </summary>
        private static string ToString(object data)
        {
            if (data == null || data is DBNull)
            {
                return null;
            }

            return data.ToString();
        }
    }
}
