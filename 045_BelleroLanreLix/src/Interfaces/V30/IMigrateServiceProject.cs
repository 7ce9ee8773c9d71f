namespace Bellero.LanreLix.Interfaces.V30
{
    /// <summary>
    /// Migrates the project settings of the legacy project.
    /// </summary>
    internal interface IMigrateServiceProject : IMigrateService
    {
    }
}
