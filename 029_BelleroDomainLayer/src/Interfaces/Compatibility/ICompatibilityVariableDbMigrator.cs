namespace Bellero.Infrastructure.Interfaces.Compatibility
{
    /// <summary>
    /// Gives a compatibility migration access to the project's variable database.
    /// </summary>
    public interface ICompatibilityVariableDbMigrator : ICompatibilityDbMigrator
    {
    }
}
