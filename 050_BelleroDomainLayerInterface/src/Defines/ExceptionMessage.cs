/*
 * Composite-format messages for file copy and read failures; each {0} placeholder takes the file
 * path.
 */
namespace Bellero.DomainLayer.Interface.Defines
{
    public static class ExceptionMessage
    {
        public const string FileCopyFromFailed = "Unable to copy file from {0}";
        public const string FileCopyToFailed = "Unable to copy file to {0}";
        public const string FileReadFailed = "Unable to read file {0}";
    }
}
