namespace Bellero.Modules.Converters.Constants
{
    /// <summary>
    /// These are public static fields, not constants, so any code can reassign them at runtime.
    /// </summary>
    public static class PackUri
    {
        /// <summary>
        /// Gets bit map image path for Converter Directory Icon
        /// </summary>
        public static string ConverterIcon = "Converter";

        /// <summary>
        /// Gets bit map image path for generic Directory Icon
        /// </summary>
        public static string GenericDirectoryIcon = "Folder";
    }
}
