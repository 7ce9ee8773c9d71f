using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// The area of responsibility for this interface and its implementation is to provide functionality for
    /// the validation of a PNG file.
    /// </summary>
    public interface IBitmapFileValidator : ISubFileValidator
    {
        int GetImageCount();

        int GetImageHeight();

        int GetImageWidth();

        /// <summary>
        /// Hides the base IsValid. maxSize is nullable, so it may be null.
        /// </summary>
        new bool IsValid(string filePath, int? maxSize);

        /// <summary>
        /// The frame rate is passed already converted, not as the raw setting.
        /// </summary>
        bool IsValidAnimation(string filePath, int convertedFrameRate, bool hasAlphaBlending);
    }
}
