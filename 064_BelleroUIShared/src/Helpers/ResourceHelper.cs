using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Bellero.UI.Shared.Helpers
{
    /// <summary>Whether a file can be opened for reading and writing, and if not, what is missing.</summary>
    public enum FileState
    {
        Accessible,
        NotExist,
        DirectoryNotExist,
        NotAccessible
    }

    /// <summary>
    /// The user's files of this designer version (local application data) and the files that ship embedded in an assembly.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>The folder of this brand, application and version in the local application data; it may not exist yet.</summary>
        public static string GetLocalApplicationDataFolder()
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                ConfigurationManager.AppSettings["BrandName"] ?? string.Empty,
                ConfigurationManager.AppSettings["AppName"] ?? string.Empty,
                ConfigurationManager.AppSettings["DisplayAppVersion"] ?? string.Empty);
        }

        public static FileState IsFileAccessible(string filePath)
        {
            try
            {
                using (File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                {
                    return FileState.Accessible;
                }
            }
            catch (FileNotFoundException)
            {
                return FileState.NotExist;
            }
            catch (DirectoryNotFoundException)
            {
                return FileState.DirectoryNotExist;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return FileState.NotAccessible;
            }
        }

        /// <summary>Writes an embedded file out to a local file, creating its folder when needed.</summary>
        public static void CopyFromResourceFileToLocalFile(Assembly assembly, string resourceFile, string fullPathOfLocalFile)
        {
            var folder = Path.GetDirectoryName(fullPathOfLocalFile);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            using (var source = GetResourceStream(assembly, resourceFile))
            using (var target = File.Create(fullPathOfLocalFile))
            {
                source.CopyTo(target);
            }
        }

        /// <summary>The one embedded resource whose name contains <paramref name="resourceName"/>; none gives an empty stream.</summary>
        public static Stream GetResourceStream(Assembly assembly, string resourceName)
        {
            var names = assembly.GetManifestResourceNames().Where(x => x.Contains(resourceName)).ToArray();
            if (names.Length > 1)
            {
                throw new ArgumentException("Ambiguous name, Cannot identify resource", nameof(resourceName));
            }

            return names.Length == 1 ? assembly.GetManifestResourceStream(names[0]) : Stream.Null;
        }
    }
}
