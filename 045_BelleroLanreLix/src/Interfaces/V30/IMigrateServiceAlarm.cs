namespace Bellero.LanreLix.Interfaces.V30
{
    /// <summary>
    /// Migrates the alarms and alarm groups of the legacy project.
    /// </summary>
    internal interface IMigrateServiceAlarm : IMigrateService
    {
    }
}
