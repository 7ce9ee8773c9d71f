/*
 * Declares queries over logging records: counts per group and in total, index lookups, a name
 * check, and paged reads by start index and count, either in one group or across all records. Add
 * and remove each come with and without a raiseEvent flag, and adding returns an int.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.DataLogging;

namespace Bellero.DomainLayer.Interface.Services.DataLogging
{
    public interface ILoggingQueryProvider
    {
        int AddLoggingRecord(ILoggingRecord loggingRecord);

        int GetIndex(ILoggingRecord loggingRecord);

        int GetLoggingRecordCount(int groupId);

        /// <summary>
        /// Returns the group's records in the window given by startIndex and count. The overload
        /// below drops the group id.
        /// </summary>
        IEnumerable<ILoggingRecord> GetPaged(int groupId, int startIndex, int count);

        IEnumerable<ILoggingRecord> GetPaged(int startIndex, int count);

        bool ContainsName(string name);

        int GetTotalLoggingRecordCount();

        int IndexOfAllGroupItem(ILoggingRecord record);

        void RemoveRecord(ILoggingRecord loggingRecord);

        void RemoveRecord(ILoggingRecord loggingRecord, bool raiseEvent);

        int AddLoggingRecord(ILoggingRecord loggingRecord, bool raiseEvent);
    }
}
