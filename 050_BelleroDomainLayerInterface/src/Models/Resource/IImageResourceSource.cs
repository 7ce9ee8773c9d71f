namespace Bellero.DomainLayer.Interface.Models.Resource
{
    /// <summary>
    ///     Represents Image Resource Source
    /// </summary>
    public interface IImageResourceSource: IResourceSource
    {
        /// <summary>
        ///     Gets the path type.
        /// </summary>
        /// <value>The path.</value>
        string Path { get; }
    }
}
