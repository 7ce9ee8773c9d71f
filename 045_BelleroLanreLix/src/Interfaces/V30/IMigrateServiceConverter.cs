namespace Bellero.LanreLix.Interfaces.V30
{
    /// <summary>
    /// Migrates the converters of the legacy project.
    /// </summary>
    internal interface IMigrateServiceConverter : IMigrateService
    {
    }
}
