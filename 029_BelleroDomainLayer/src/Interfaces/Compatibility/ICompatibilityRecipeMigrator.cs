namespace Bellero.Infrastructure.Interfaces.Compatibility
{
    /// <summary>
    /// Gives a compatibility migration access to the project's recipe files.
    /// </summary>
    public interface ICompatibilityRecipeMigrator : ICompatibilityFileMigrator
    {
    }
}
