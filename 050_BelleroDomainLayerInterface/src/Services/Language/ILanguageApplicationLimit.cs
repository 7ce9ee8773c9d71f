/*
 * Declares limit checks for language tables and their items by count, and an import check over
 * region ids and rows with a replace flag. Create methods build the related limit and import
 * messages.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Language
{
    public interface ILanguageApplicationLimit
    {
        bool CanAddTable(int count);

        bool CanAddTableItem(int count);

        void CreateTableItemLimitInfo();

        void CreateTableMaxLimitInfo();

        bool CanImport(string[] importRegionId, List<string[]> importRows, bool isReplace);

        void CreateImportLimitMessage();
    }
}
