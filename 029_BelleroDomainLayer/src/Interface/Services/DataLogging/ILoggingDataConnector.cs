using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Models.DataLogging;

namespace Bellero.DomainLayer.Interface.Services.DataLogging
{
    /// <summary>
    /// Connector arround DataLogging storage - database file, provides basic operations over existing storage.
    /// </summary>
    internal interface ILoggingDataConnector
    {
        /// <summary>
        /// Groups held by this connector; the collection is the one exposed for the storage opened
        /// by Load or Create.
        /// </summary>
        LoggingGroupObservableCollection LoggingGroups { get; }

        /// <summary>
        /// Creates new DataStorage file, overwrites existing file.
        /// </summary>
        void Create(string path_);

        /// <summary>
        /// Creates new <see cref="IAllDataLogging"/> model instance.
        /// </summary>
        IAllDataLogging CreateAllDataLogging(int id, string name);

        /// <summary>
        /// Creates new <see cref="ILoggingGroup"/> model instance.
        /// </summary>
        ILoggingGroup CreateLoggingGroup(int id, string name);

        /// <summary>
        /// Creates new <see cref="ILoggingRecord"/> model instance.
        /// </summary>
        ILoggingRecord CreateLoggingRecord(int id, int parentGroupId);

        /// <summary>
        /// Opens an existing storage file; Save and SaveAllDataLogging act on the storage opened
        /// here.
        /// </summary>
        void Load(string path_);

        void Save();

        /// <summary>
        /// Reads one data logging model by its id from the file at the given path.
        /// </summary>
        IAllDataLogging LoadAllDataLogging(string path_, int id);

        void SaveAllDataLogging(IAllDataLogging allDataLogging);
    }
}
