namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Operation Log Export Operation Type
    /// </summary>
    public enum ExportOperationLogOperationType
    {
        /// <summary>
        /// The New File creation Option
        /// </summary>
        New = 0,

        /// <summary>
        /// The Append Data to Existing file Option
        /// </summary>
        Append = 1,

        /// <summary>
        /// The oldest data is overwritten
        /// </summary>
        OverWriteOldest = 2
    }
}
