namespace Bellero.PropertyInspector.ViewModels.ImageBrowser
{
    using System;
    using System.IO;

    /// <summary>
    /// Image path valdiator
    /// </summary>
    public static class ImagePathValidator
    {
        /// <summary>
        /// Only PNG files are accepted; the check ignores letter case, so ".PNG" also passes.
        /// </summary>
        private const string Extension = ".png";

        /// <summary>
        /// Validate the image path, holds the png extension and file exists in the given path
        /// </summary>
        /// <param name="path">Image path info</param>
        /// <returns>True if supported file is exists, otherwise returns false</returns>
        public static bool IsSupportedFileExists(string path)
        {
            // Null fails first, so neither the extension check nor the disk check ever sees null.
            return path != null 
                && Extension.Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase)
                && File.Exists(path);
        }
    }
}
