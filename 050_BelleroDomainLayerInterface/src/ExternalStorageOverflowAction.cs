namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// What an export does when the external storage has no room left.
    /// </summary>
    public enum ExternalStorageOverflowAction
    {
        /// <summary>
        /// Old exported data is deleted to make room.
        /// </summary>
        Delete = 0,

        /// <summary>
        /// The export stops.
        /// </summary>
        Stop = 1
    }
}
