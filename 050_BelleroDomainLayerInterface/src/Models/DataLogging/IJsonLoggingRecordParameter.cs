namespace Bellero.DomainLayer.Interface.Models.DataLogging
{
    /// <summary>
    ///     Represents JSON logging record parameters
    /// </summary>
    public interface IJsonLoggingRecordParameter
    {
        /// <summary>
        ///     Gets the destination group name.
        /// </summary>
        /// <value>The destination group name.</value>
        string DestinationGroupName { get; }

        /// <summary>
        ///     Gets the data.
        /// </summary>
        /// <value>The data.</value>
        string Data { get; }

        /// <summary>
        ///     Gets a value indicating whether this instance is new record.
        /// </summary>
        /// <value><c>true</c> if this instance is new record; otherwise, <c>false</c>.</value>
        bool IsNewRecord { get; }
    }
}
