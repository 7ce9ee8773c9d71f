/*
 * Declares factory methods for the data logging models. Groups, records and the all-data-logging
 * model are built either empty from an id, plus a name or a parent group id, or from a key/value
 * dictionary of data. Building records from data returns a list tied to the given group.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.DataLogging;

namespace Bellero.DomainLayer.Interface.Services.DataLogging
{
    public interface ILoggingFactory
    {
        ILoggingGroup CreateLoggingGroup(int id, string name);

        ILoggingGroup CreateLoggingGroupModelFromData(IDictionary<string, object> data, int id, bool isEmptyRowRequired = true);

        ILoggingRecord CreateLoggingRecord(int id, int parentGroupId);

        IAllDataLogging CreateAllDataLogging(int id, string name);

        IAllDataLogging CreateAllDataLoggingFromData(IDictionary<string, object> data, int id);

        List<ILoggingRecord> CreateLoggingRecordFromData(IDictionary<string, object> data, ILoggingGroup loggingGroup, bool isNewRecord);
    }
}
