namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// The kind of data logging object the property panel shows; it picks the panel's categories.
    /// The views name the same kinds from where they stand: a selected record, a group, the
    /// universe's group item, and its root (all logging) whose settings are the backup settings.
    /// </summary>
    public enum LoggingObjectTypes
    {
        Default,
        DataLoggingRecord,
        DataLoggingGroup,
        IDataLogging,
        Backup,
        Record = DataLoggingRecord,
        LoggingRecord = DataLoggingRecord,
        Group = DataLoggingGroup,
        LoggingGroupItem = DataLoggingGroup,
        AllLoggingItem = Backup
    }
}
