/*
 * Deletes orphaned binding files from a project cache: in the Screens and then the Contents
 * subdirectory, each "*.binding.dat" file is removed when no "<leading name>.dat" file sits beside
 * it. Migrate runs both passes through one shared helper, and a directory that is absent or holds
 * no binding files is left untouched.
 */
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    internal class Compatibility_HMIIMG_2444 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        private readonly string _currentProjectCachePath;

        public Compatibility_HMIIMG_2444(string currentProjectCachePath) : base(currentProjectCachePath)
        {
            _currentProjectCachePath = currentProjectCachePath;
        }

        // 升级
        public void Migrate()
        {
            CorrectProjectCorruptedPanelFile(GetScreenPath(_currentProjectCachePath));
            CorrectProjectCorruptedPanelFile(GetContentsPath(_currentProjectCachePath));
        }

        /// <summary>
        /// While this project hav a bad migration with a bad file association (.panel) we should correct it to allow screen rendering.
        /// </summary>
        /// <param name="directory">Screen or Content directory where have to correct corrupted panel file</param>
        private void CorrectProjectCorruptedPanelFile(string directory)
        {
            if (!Directory.Exists(directory))
                return;
            // Only the top level of the directory is searched; files in subfolders are not
            // examined.
            var files = Directory.GetFiles(directory, "*.binding.dat").ToArray();
            if (!files.Any())
                return;

            foreach (var corruptedFile in files)
            {
                var corruptedFilePath = Path.Combine(directory, corruptedFile);
                var fileName = Path.GetFileNameWithoutExtension(corruptedFilePath);
                // For example "Page1.binding.dat" gives the name "Page1.binding", whose first
                // segment "Page1" names the page file the binding belongs to.
                var pageProperties = fileName.Split('.');
                if (pageProperties.Length == 0)
                    return;

                //Delete corrupted files
                var filePath = Path.Combine(directory, pageProperties[0] + ".dat");
                // A binding file is kept while its page file, e.g. "Page1.dat", exists; only
                // binding files without one are deleted.
                if (!File.Exists(filePath))
                    File.Delete(corruptedFilePath);
            }
        }

        private string GetContentsPath(string currentProjectCachePath)
        {
            return currentProjectCachePath + "\\Contents";
        }
        private string GetScreenPath(string currentProjectCachePath)
        {
            return currentProjectCachePath + "\\Screens";
        }
    }
}
