namespace Bellero.LanreLix.Interfaces.V30
{
    /// <summary>
    /// Migrates the scripts of the legacy project.
    /// </summary>
    internal interface IMigrateServiceScript : IMigrateService
    {
    }
}
