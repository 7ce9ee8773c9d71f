namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// The kind of alarm condition an alarm universe item shows.
    /// </summary>
    public enum AlarmConditionType
    {
        All,
        AllAlarm,
        AllAlarms,
        Bit,
        Bool,
        BoolAlarm,
        BoolAlarmType,
        BoolClassic,
        Level,
        LevelAlarm,
        LevelAlarmType,
        LevelClassic,
        Both,
        Multiple,
        Group,
        AlarmGroup,
        OperationLog,
        OperationLogGroup,
        SystemError,
    }
}
