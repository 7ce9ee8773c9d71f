namespace System.IO
{
    /// <summary>
    /// File names of the project's data files, which carry more than one extension
    /// ("Variable.bind.json", "Panel12.screen.dat").
    /// </summary>
    internal static class PathExtensions
    {
        /// <summary>
        /// The file name without its directory and without every extension: "Panel12.screen.dat" gives "Panel12".
        /// </summary>
        public static string GetFileNameWithoutMultipleExtension(this string path)
        {
            var fileName = Path.GetFileName(path);
            var dot = fileName.IndexOf('.');
            return dot < 0 ? fileName : fileName.Substring(0, dot);
        }
    }
}
