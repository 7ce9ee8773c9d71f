using System.Collections.Generic;
using System.IO;

namespace Bellero.DomainLayer.Services.DataLogging
{
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.DataLogging;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.DataLogging;
    using Bellero.DomainLayer.Models.DataLogging;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;

    /// <summary>
    /// Data logging connector to retrieve and save data
    /// </summary>
    internal class LoggingDataConnector : ILoggingDataConnector
    {
        #region Fields

        /// <summary>
        /// Application environment service
        /// </summary>
        private IApplicationEnvService _appEnvService;

        /// <summary>
        /// Event manager that raises events asynchronously
        /// </summary>
        private IEventPublisher _eventPublisher;

        /// <summary>
        /// Path of the project that identifies the logging project
        /// </summary>
        private string _filePath;

        /// <summary>
        /// Logging factory to retrieve logging instances
        /// </summary>
        private ILoggingFactory _loggingFactory;

        /// <summary>
        /// Query provider for logging data
        /// </summary>
        private LoggingQueryProvider _queryProvider;

        /// <summary>
        /// Observable Collection of logging groups
        /// </summary>
        private LoggingGroupObservableCollection _loggingGroups = new LoggingGroupObservableCollection();

        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingDataConnector"/> class.
        /// </summary>
        /// <param name="appService">Logging data service</param>
        /// <param name="loggingFactory">Logging factory to create instance of model objects</param>
        /// <param name="publisher">Event manager that raises events asynchronously</param>
        public LoggingDataConnector(IApplicationEnvService appService, ILoggingFactory loggingFactory, IScriptAccessService script, IEventPublisher publisher)
        {
            // The query provider holds this connector rather than the collection, so it always
            // reads LoggingGroups through it and sees whatever collection Create or Load last put
            // in place.
            _queryProvider = new LoggingQueryProvider(this);
            this._appEnvService = appService;
            this._loggingFactory = loggingFactory;
            _eventPublisher = publisher;
        }

        #endregion

        #region Property

        /// <summary>
        /// Gets the logging group collection of the model
        /// </summary>
        public LoggingGroupObservableCollection LoggingGroups => this._loggingGroups;

        /// <summary>
        /// Property to set and retrieve project file name
        /// </summary>
        private string ProjectFileName
        {
            get => _filePath;
            // The setter stores a file path, not a directory: "C:\Proj" is kept as
            // "C:\Proj\logging.dat", and the getter returns that combined path.
            set => _filePath = Path.Combine(value, "logging.dat");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create new instance of <see cref="LoggingGroupObservableCollection"/> for the project
        /// </summary>
        /// <param name="path_">Path of the project</param>
        public void Create(string path_)
        {
            // A null or empty path leaves both the stored file path and the current group
            // collection unchanged.
            if (string.IsNullOrEmpty(path_))
            {
                return;
            }

            this.ProjectFileName = path_;
            // A new collection instance replaces the old one, so a reference taken earlier from
            // LoggingGroups no longer tracks this connector's groups.
            this._loggingGroups = new LoggingGroupObservableCollection();
        }

        /// <summary>
        /// Creates a new All data logging model
        /// </summary>
        /// <param name="id">Identity of the model</param>
        /// <param name="name">Name of the model</param>
        /// <returns>Instance of model class</returns>
        public IAllDataLogging CreateAllDataLogging(int id, string name)
        {
            return _loggingFactory.CreateAllDataLogging(id, name);
        }

        /// <summary>
        /// Creates a new logging group model
        /// </summary>
        /// <param name="id">Identity of the model</param>
        /// <param name="name">Name of the model</param>
        /// <returns>Instance of model class</returns>
        public ILoggingGroup CreateLoggingGroup(int id, string name)
        {
            return _loggingFactory.CreateLoggingGroup(id, name);
        }

        /// <summary>
        /// Creates a new logging record model
        /// </summary>
        /// <param name="id">Identity of the model</param>
        /// <param name="parentGroupId">Identity of the parent logging group</param>
        /// <returns>Instance of model class</returns>
        public ILoggingRecord CreateLoggingRecord(int id, int parentGroupId)
        {
            return _loggingFactory.CreateLoggingRecord(id, parentGroupId);
        }

        /// <summary>
        /// Load the logging group collection
        /// </summary>
        /// <param name="path_">Path of the project</param>
        public void Load(string path_)
        {
            // Load does not clear the collection; groups read from the file are appended to
            // whatever it already holds.
            this.ProjectFileName = path_;

            if (this.ProjectFileName != null && File.Exists(this.ProjectFileName))
            {
                // Only a top-level list is accepted; any other shape becomes null through the
                // as-cast, so no groups are added, but the event below is still published.
                var lgData = JsonHelper.Deserialize(File.ReadAllText(this.ProjectFileName)) as List<object>;

                if (lgData != null)
                {
                    foreach (var item in lgData)
                    {
                        var dictItem = item as Dictionary<string, object>;
                        // The id is requested before each add, so every group is numbered against
                        // the collection with the earlier groups already in it. An id is fetched
                        // even for an entry that turns out not to be a dictionary.
                        var groupId = _queryProvider.GetNextAvailableGroupID();

                        if (dictItem != null)
                        {
                            // Passing false drops stored records whose VariableName is null or
                            // empty.
                            var loggingGroup = this._loggingFactory.CreateLoggingGroupModelFromData(dictItem, groupId, false);
                            LoggingGroups.Add(loggingGroup);
                        }
                    }
                }

                // This is published whenever the file exists, even if nothing was added.
                _eventPublisher.Publish(new LoggingGroupAddedBindingEvent(LoggingGroups));
            }
        }

        /// <summary>
        /// Loads all data logging model
        /// </summary>
        /// <param name="projectPath">Project Path</param>
        /// <param name="id">Model Id</param>
        /// <returns>Returns null if model data file does not exist</returns>
        public IAllDataLogging LoadAllDataLogging(string projectPath, int id)
        {
            projectPath = Path.Combine(projectPath, @"AllDataLogging.dat");

            if (projectPath != null && File.Exists(projectPath))
            {
                // The id comes from the caller, not from the file; only the name and properties
                // are read from the data.
                var allLgData = JsonHelper.Deserialize(File.ReadAllText(projectPath)) as Dictionary<string, object>;

                return this._loggingFactory.CreateAllDataLoggingFromData(allLgData, id);
            }

            return null;
        }

        /// <summary>
        /// Save the current model to the project location
        /// </summary>
        public void Save()
        {
            var loggingGroups = LoggingGroups;
            // The target directory is the application's current project cache path, not the path
            // given to Create or Load. When it is null, nothing is written.
            var directoryPath = this._appEnvService.CurrentProjectCachePath;
            if (directoryPath != null)
            {
                var path = Path.Combine(directoryPath, @"logging.dat");
                var data = string.Empty;

                var modelData = new List<IDictionary<string, object>>();

                // Groups are written in collection order, which is the order Load appends them on
                // the next read.
                foreach (var item in loggingGroups)
                {
                    modelData.Add(item.GetSaveDictionary());
                }

                data = JsonHelper.Serialize(modelData);

                // This replaces any existing file at the path with the serialized list.
                File.WriteAllText(path, data);
            }
        }

        /// <summary>
        /// Save the all data logging model to the project location
        /// </summary>
        /// <param name="allDataLogging">Model instance of All data logging</param>
        public void SaveAllDataLogging(IAllDataLogging allDataLogging)
        {
            // A null model leaves any existing AllDataLogging.dat untouched.
            if (allDataLogging == null)
            {
                return;
            }

            var directoryPath = this._appEnvService.CurrentProjectCachePath;
            if (directoryPath != null)
            {
                var path = Path.Combine(directoryPath, @"AllDataLogging.dat");
                var data = string.Empty;
                data = JsonHelper.Serialize(allDataLogging.GetSaveDictionary());

                File.WriteAllText(path, data);
            }
        }

        #endregion
    }
}
