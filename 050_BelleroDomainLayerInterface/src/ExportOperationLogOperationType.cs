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
        Append = 1
    }
}
