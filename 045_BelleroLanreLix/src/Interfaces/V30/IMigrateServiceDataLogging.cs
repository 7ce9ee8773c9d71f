namespace Bellero.LanreLix.Interfaces.V30
{
    /// <summary>
    /// Migrates the data logging settings of the legacy project.
    /// </summary>
    internal interface IMigrateServiceDataLogging : IMigrateService
    {
    }
}
