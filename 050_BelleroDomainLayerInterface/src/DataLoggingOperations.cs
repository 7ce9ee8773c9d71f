namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// the Data Logging Operation Type
    /// </summary>
    public enum DataLoggingOperations
    {
        /// <summary>
        /// Logging the recorded data
        /// </summary>
        RecordLogging = 0
    }
}
