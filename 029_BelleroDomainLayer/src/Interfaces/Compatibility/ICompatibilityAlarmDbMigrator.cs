namespace Bellero.Infrastructure.Interfaces.Compatibility
{
    /// <summary>
    /// Gives a compatibility migration access to the project's alarm database.
    /// </summary>
    public interface ICompatibilityAlarmDbMigrator : ICompatibilityDbMigrator
    {
    }
}
