namespace Bellero.LanreLix.Interfaces.V30
{
    /// <summary>
    /// Migrates the global actions of the legacy project.
    /// </summary>
    internal interface IMigrateServiceGlobalAction : IMigrateService
    {
    }
}
