namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Represents the alarm output mode in the enumeration.
    /// </summary>
    public enum ExportAlarmMode
    {
        /// <summary>
        /// Specifies the all alarm log mode.
        /// </summary>
        Log,

        /// <summary>
        /// Specifies the active alarm only mode.
        /// </summary>
        Active
    }
}
