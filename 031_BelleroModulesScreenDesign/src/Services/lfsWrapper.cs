/*
 * Classifies a path as a file or directory and lists the bare names of a directory's entries,
 * using static calls with no shared state.
 */
using System.IO;
using System.Linq;

namespace Bellero.Modules.ScreenDesign.Services
{
    public class lfsWrapper
    {
        public static string GetAttributes(string path, string mode)
        {
            var result = string.Empty;
            // Any other mode, or a path that doesn't exist, yields the empty string.
            if (mode == "mode")
            {
                if (File.Exists(path))
                {
                    result = "file";
                }
                else if (Directory.Exists(path))
                {
                    result = "directory";
                }
            }

            return result;
        }

        public static string[] GetFileSystemEntries(string path)
        {
            // FileInfo.Name keeps only the last path segment, also for subdirectories, so
            // "/a/b/c.txt" becomes "c.txt".
            return Directory.EnumerateFileSystemEntries(path).Select(x => new FileInfo(x)).Select(x => x.Name).ToArray();
        }
    }
}
