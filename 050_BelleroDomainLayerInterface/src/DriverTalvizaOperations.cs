namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Driver Talviza Operations Datamodel type
    /// </summary>
    public enum DriverTalvizaOperations
    {
        /// <summary>
        /// The backup
        /// </summary>
        Backup = 0,

        /// <summary>
        /// The restore
        /// </summary>
        Restore = 1
    }
}
