namespace Bellero.Infrastructure.Interfaces.Compatibility
{
    /// <summary>
    /// Gives a compatibility migration access to the project's screen files.
    /// </summary>
    public interface ICompatibilityScreenMigrator : ICompatibilityFileMigrator
    {
    }
}
