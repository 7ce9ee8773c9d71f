namespace Bellero.DomainLayer.Interface.Models.Resource
{
    /// <summary>
    ///     Represents an file that accepts image type.
    /// </summary>
    public interface IImageObject
    {
        /// <summary>
        ///     Gets or sets the image file path.
        /// </summary>
        string Path { get; set; }

        /// <summary>
        ///     Deletes the resource file.
        /// </summary>
        void DeleteFile();
    }
}
