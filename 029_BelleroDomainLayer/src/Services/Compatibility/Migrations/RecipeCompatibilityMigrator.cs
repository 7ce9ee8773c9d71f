/*
 * Uses FileReadWrite on the project cache root itself, so relative paths passed to Read and Write
 * resolve directly under the cache.
 */
using Bellero.DomainLayer.Services.Compatibility.ReaderWriter;
using Bellero.Infrastructure.Interfaces.Compatibility;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations
{
    internal class RecipeCompatibilityMigrator : FileReadWrite, ICompatibilityRecipeMigrator
    {
        #region Constructor
        public RecipeCompatibilityMigrator(string currentProjectCachePath) : base(currentProjectCachePath)
        {
        }
        #endregion Constructor

    }
}
