namespace Bellero.Infrastructure.Interfaces.Compatibility
{
    /// <summary>
    /// Gives a compatibility migration access to the project's driver database.
    /// </summary>
    public interface ICompatibilityDriverDbMigrator : ICompatibilityDbMigrator
    {
    }
}
