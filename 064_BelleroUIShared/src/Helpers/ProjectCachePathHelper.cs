using System.IO;

namespace Bellero.UI.Shared.Helpers
{
    /// <summary>
    /// The root of the cache folders (opened projects, the merged module list): the user's temp folder, ending with a
    /// separator so names can be appended.
    /// </summary>
    public static class ProjectCachePathHelper
    {
        public static string GetProjectCacheRootPath()
        {
            var path = Path.GetTempPath();
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
