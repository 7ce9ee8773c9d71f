/*
 * Offers two file-system queries: GetAttributes reports "file" or "directory" for a path when mode
 * is exactly "mode", and an empty string otherwise or when nothing exists there;
 * GetFileSystemEntries returns the bare names of a folder's direct entries.
 */
using System.IO;
using System.Linq;

namespace Bellero.Modules.ScreenDesign.Services
{
    public class FileStreamWrapper
    {
        public static string GetAttributes(string path, string mode)
        {      
            string attribute = string.Empty;

            if (mode == "mode")
            {
                if (File.Exists(path))
                {
                    attribute = "file";
                }
                else if (Directory.Exists(path))
                {
                    attribute = "directory";
                }
            }

            return attribute;
        }

        public static string[] GetFileSystemEntries(string path)
        {
            return Directory.EnumerateFileSystemEntries(path)
                .Select(x => new FileInfo(x))
                .Select(x => x.Name)
                .ToArray();
        }
    }
}
