namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// Checks a file that the project takes in (an image, a sound, ...) before it is used.
    /// </summary>
    public interface ISubFileValidator
    {
        bool IsValid(string filePath, int? maxSize);
    }
}
