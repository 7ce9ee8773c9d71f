namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Represents the count start time of the value count event.
    /// </summary>
    public enum CountStartTime
    {
        /// <summary>
        /// Represents the log start count starting time..
        /// </summary>
        LoggingStart,

        /// <summary>
        /// Represents the RT Start count starting time.
        /// </summary>
        RTStart
    }
}
