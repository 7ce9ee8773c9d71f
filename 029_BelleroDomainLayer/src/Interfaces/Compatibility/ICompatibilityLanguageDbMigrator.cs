namespace Bellero.Infrastructure.Interfaces.Compatibility
{
    /// <summary>
    /// Gives a compatibility migration access to the project's language database.
    /// </summary>
    public interface ICompatibilityLanguageDbMigrator : ICompatibilityDbMigrator
    {
    }
}
