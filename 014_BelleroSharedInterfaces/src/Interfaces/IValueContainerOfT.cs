namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Value container whose payload has a known type.
    /// </summary>
    public interface IValueContainer<T> : IValueContainer
    {
        /// <summary>
        /// The typed payload.
        /// </summary>
        new T Data { get; set; }
    }
}
