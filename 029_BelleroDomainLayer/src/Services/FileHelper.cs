namespace Bellero.DomainLayer.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// File system look-ups that the services make, where a missing folder means "nothing found"
    /// rather than an error.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// The folders under <paramref name="root"/> that match <paramref name="searchPattern"/>; none when
        /// the root folder does not exist.
        /// </summary>
        public static IEnumerable<string> GetEnumerateDirectories(string root, string searchPattern, SearchOption searchOption)
        {
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
            {
                return Enumerable.Empty<string>();
            }

            return Directory.EnumerateDirectories(root, searchPattern, searchOption);
        }

        public static bool FileExists(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        /// <summary>
        /// The file in <paramref name="folder"/> named <paramref name="fileName"/> with any extension, or null
        /// when there is none.
        /// </summary>
        public static string GetTargetFile(string folder, string fileName)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return null;
            }

            return Directory.EnumerateFiles(folder)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), fileName, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                .FirstOrDefault();
        }
    }
}
