/*
 * Declares the main data logging service, which combines the base service, event handling and code
 * generation contracts. It exposes the all-data-logging model, the limit checker and the query
 * provider. It offers create, find, add, remove, import, export, JSON paste and validation methods
 * for groups and records, and each maximum count has a paired Set and Get method.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.DataLogging
{
    public interface ILoggingService : IServiceBase, IEventHandler, ICodeGenerateService
    {
        IAllDataLogging AllDataLogging { get; }

        bool CanCreateLoggingRecord { get; }

        bool CanCreateLoggingGroup { get; }

        IDataLoggingApplicationLimit DataLoggingApplicationLimit { get; }

        ILoggingQueryProvider QueryProvider { get; }

        void AddLoggingGroup(ILoggingGroup group);

        /// <summary>
        /// raiseEvent defaults to true. The two-argument RemoveLoggingRecord overload takes the
        /// same flag.
        /// </summary>
        void AddLoggingRecord(ILoggingRecord record, bool raiseEvent = true);

        /// <summary>
        /// The group is chosen by name, and isProjectClosing defaults to false.
        /// </summary>
        void ClearAllLoggingRecords(string groupName, bool isProjectClosing = false);

        IAllDataLogging CreateAllDataLogging();

        ILoggingGroup CreateLoggingGroup();

        /// <summary>
        /// parent is optional and defaults to null.
        /// </summary>
        ILoggingRecord CreateLoggingRecord(ILoggingGroup parent = null);

        bool ExportLoggingRecords(string fileName, string delimiter);

        ILoggingGroup FindLoggingGroupByID(int id);

        ILoggingGroup FindLoggingGroupByName(string name);

        ILoggingRecord FindLoggingRecordByID(ILoggingGroup parentGroup, int id);

        ILoggingRecord FindLoggingRecordByVariableName(ILoggingGroup parentGroup, string variableName);

        int GetAllDataLoggingRecordCount();

        IDictionary<string, object> GetDBDataLocationValues();

        IEnumerable<ILoggingGroup> GetLoggingGroups();

        int GetMaximumLoggingCount();

        int GetMaximumLoggingRecordCount();

        int GetMaximumTargetLoggingRecordCount();

        void ImportCompleted();

        /// <summary>
        /// Takes a file name, a separator and a replace flag, and returns a bool outcome.
        /// </summary>
        bool ImportLoggingRecords(string fileName, string separator, bool isReplace);

        void ImportVariableLoggingData(string variableName, string loggingGroup, bool isReplace);

        bool IsInvalidError(IFeedbackItem item);

        IList<int> JsonDeserializeGroup(IJsonLoggingGroupParameter args);

        /// <summary>
        /// Returns the list of deserialized records. pasteRecordCallback is optional, defaults to
        /// null, and when given takes an ILoggingRecord.
        /// </summary>
        IList<ILoggingRecord> JsonDeserializeRecord(IJsonLoggingRecordParameter args, ITargetService targetService, System.Action<ILoggingRecord> pasteRecordCallback = null);

        void RemoveDataLoggingGroups(IEnumerable<ILoggingGroup> groups);

        void RemoveLoggingRecord(ILoggingRecord record);

        void RemoveLoggingRecord(ILoggingRecord record, bool raiseEvent);

        void SetMaximumLoggingCount(int count);

        void SetMaximumLoggingRecordCount(int count);

        void SetMaximumTargetLoggingRecordCount(int count);

        void UpdateDataStorageValue(IProperty property);

        void UpdateLoggingGroup(ILoggingGroup loggingGroup);

        void ValidateLoggingRecord(ILoggingRecord item);
    }
}
