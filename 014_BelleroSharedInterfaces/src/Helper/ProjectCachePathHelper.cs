using System.IO;

namespace Bellero.SharedInterfaces.Helper
{
    /// <summary>
    /// Where the program keeps its per-project cache files.
    /// </summary>
    public static class ProjectCachePathHelper
    {
        /// <summary>
        /// The user's temporary folder, ending in a directory separator so that callers can append
        /// a name directly.
        /// </summary>
        public static string GetProjectCacheRootPath()
        {
            return Path.GetTempPath();
        }
    }
}
