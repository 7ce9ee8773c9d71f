/*
 * Declares the data logging limit checks: bool Can queries for adding groups, adding records to a
 * group by id, pasting records into a group and importing rows, plus Create methods with no
 * arguments that build limit and import information.
 */
namespace Bellero.DomainLayer.Interface.Services.DataLogging
{
    using System.Collections.Generic;
    using global::Bellero.DomainLayer.Interface.Models.DataLogging;

    public interface IDataLoggingApplicationLimit
    {
        bool CanAddLoggingGroup(int count);

        bool CanAddLoggingRecord(int groupId, int count);

        void CreateLoggingGroupMaxLimitInfo();

        void CreateLoggingRecordMaxLimitInfo();

        bool CanPasteLoggingRecord(ILoggingGroup loggingGroup, IList<object> deserializedProperties);

        /// <summary>
        /// The import check gets the raw rows, an int-to-string map, the index of the header row,
        /// the field delimiter and whether the import replaces existing data.
        /// </summary>
        bool CanImport(List<string> importRows, Dictionary<int, string> importMap, int importHeaderIndex, char delimiter, bool isReplace);

        void CreateLoggingGroupImportInfo();
    }
}
