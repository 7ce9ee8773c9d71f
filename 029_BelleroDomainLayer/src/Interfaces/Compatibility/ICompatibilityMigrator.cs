namespace Bellero.Infrastructure.Interfaces.Compatibility
{
    /// <summary>
    /// Represents the Interface of the CompatibilityMigrator
    /// </summary>
    public interface ICompatibilityMigrator
    {
        #region Methods

        /// <summary>
        /// Migrates this instance.
        /// </summary>
        void Migrate();

        #endregion Methods
    }
}
