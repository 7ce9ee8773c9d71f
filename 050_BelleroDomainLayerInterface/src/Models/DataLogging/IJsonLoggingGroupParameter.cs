namespace Bellero.DomainLayer.Interface.Models.DataLogging
{
    /// <summary>
    ///     Represents JSON data logging group parameters.
    /// </summary>
    public interface IJsonLoggingGroupParameter
    {
        /// <summary>
        ///     Gets the data.
        /// </summary>
        /// <value>The data.</value>
        string Data { get; }

        /// <summary>
        ///     Gets a value indicating whether to use existing data.
        /// </summary>
        /// <value><c>true</c> if use existing data; otherwise, <c>false</c>.</value>
        bool UseExistingData { get; }
    }
}
