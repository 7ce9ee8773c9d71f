/*
 * Points FileReadWrite at the Contents folder of the project cache, so relative paths are read and
 * written under it.
 */
using System.IO;
using Bellero.DomainLayer.Services.Compatibility.ReaderWriter;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations
{
    internal class ContentCompatibilityMigrator : FileReadWrite, ICompatibilityContentMigrator
    {
        /// <summary>
        /// Returns the Contents folder, not the cache root, because the base stores the combined
        /// path.
        /// </summary>
        public string CurrentProjectPath   => CurrentProjectCachePath;
        #region Constructor
        public ContentCompatibilityMigrator(string currentProjectCachePath) : base(Path.Combine(currentProjectCachePath, "Contents"))
        {
            
        }
        #endregion Constructor
    }
}
