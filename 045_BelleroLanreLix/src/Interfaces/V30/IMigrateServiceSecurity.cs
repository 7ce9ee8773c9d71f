namespace Bellero.LanreLix.Interfaces.V30
{
    /// <summary>
    /// Migrates the users and security levels of the legacy project.
    /// </summary>
    internal interface IMigrateServiceSecurity : IMigrateService
    {
    }
}
