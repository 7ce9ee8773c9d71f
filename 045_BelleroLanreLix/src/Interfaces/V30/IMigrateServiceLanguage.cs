namespace Bellero.LanreLix.Interfaces.V30
{
    /// <summary>
    /// Migrates the languages and text tables of the legacy project.
    /// </summary>
    internal interface IMigrateServiceLanguage : IMigrateService
    {
    }
}
