namespace Bellero.Infrastructure.Interfaces.Services
{
    /// <summary>
    /// Defines the Methods that are used for the MemoryManager
    /// </summary>
    public interface IMemoryManagementService
    {
        #region Methods

        /// <summary>
        /// Starts the garbage collection.
        /// </summary>
        void GoGC();

        #endregion
    }
}
