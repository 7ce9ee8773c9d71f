/*
 * Manages the data logging groups and their records for the open project: it creates, finds,
 * imports, pastes from JSON, removes and saves them through an ILoggingDataConnector, and a
 * LoggingQueryProvider over the same connector adds and removes records. Most changes publish
 * events to the rest of the application and revalidate three counts against maximums set from
 * outside: LoggingCount, LoggingRecordCount for each group, and TargetLoggingRecordCount. The
 * project lifecycle overrides load the groups and the AllDataLogging configuration when a project
 * is created, save both on save or rebuild, and dispose them on close. When the target changes,
 * stored storage options are checked against the new device's SD card, USB port and series.
 * Feedback items are mapped back to the group, record or AllDataLogging model they describe.
 */
namespace Bellero.DomainLayer.Services.DataLogging
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.DataLogging;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.DataLogging;
    using Bellero.DomainLayer.Interfaces;
    using Bellero.DomainLayer.Interfaces.DataLogging;
    using Bellero.DomainLayer.Models;
    using Bellero.DomainLayer.Models.DataLogging;
    using Bellero.DomainLayer.Models.Events;
    using Bellero.DomainLayer.Models.ScreenDesign.Properties;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Extensions;
    using Bellero.SharedInterfaces.Helper;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using IPropertyObject = Bellero.SharedInterfaces.Interfaces.IPropertyObject;
    using IServiceBase = Bellero.DomainLayer.Interface.IServiceBase;
    using ErrorLevels = Bellero.DomainLayer.Interface.ErrorLevels;

    /// <summary>
    /// This class represents the service for Data Logging
    /// </summary>
    internal sealed class LoggingService : CoreServiceBase, ILoggingService, ICodeGenerateService, IProjectChangeHandlers, INamingService, ITargetChanged
    {
        #region Constants
        private const string DataFileExtension = ".dat";
        /// <summary>
        /// Base name handed to NamingServiceHelper.GetNextAvailableName when a new group is
        /// created, so new groups get the first free name derived from this template.
        /// </summary>
        private const string LoggingGroup_NAME_TEMPLATE = "LoggingGroup1";
        #endregion

        /// <summary>
        /// Supplies the current project file name, which ExportLoggingRecords uses to build the
        /// project name written into the export.
        /// </summary>
        public Interface.Services.IApplicationEnvService _appEnvironmentVariable;

        #region private members

        /// <summary>
        /// Builds group and record models from deserialized dictionaries during JSON paste and
        /// deserialization.
        /// </summary>
        private ILoggingFactory _loggingFactory;
        private ITargetService _targetService;
        /// <summary>
        /// The AllDataLogging configuration of the open project; null until OnProjectCreating loads
        /// it or CreateAllDataLogging creates it, and reset to null by OnClosingProject.
        /// </summary>
        private IAllDataLogging allDataLogConfig;
        /// <summary>
        /// Owns the live LoggingGroups collection that every lookup, count and validation in this
        /// service reads and changes.
        /// </summary>
        private ILoggingDataConnector loggingDataConnector;
        /// <summary>
        /// The maximum counts stay at 0 until the matching SetMaximum method is called; each setter
        /// stores the value and then revalidates the current count against it.
        /// </summary>
        private int maxGroupCount;
        private int maxRecordCount;
        private int maxTargetRecordCount;
        /// <summary>
        /// Wraps the same connector as loggingDataConnector, so groups and records it adds or
        /// removes are seen by this service's lookups.
        /// </summary>
        private LoggingQueryProvider queryProvider;

        /// <summary>
        /// Lazily built, read-only list of WriteDataTo options, cached by GetWriteOptionList so the
        /// enum is reflected over only once.
        /// </summary>
        private IReadOnlyCollection<EnumValueItem> _writeOption;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingService"/> class.
        /// </summary>
        /// <param name="dataConnector">The logging data connector.</param>
        /// <param name="loggingFactory">The logging factory.</param>
        /// <param name="appEnvironmentVariable">The application environment service.</param>
        public LoggingService(ILoggingDataConnector dataConnector, ILoggingFactory loggingFactory, Interface.Services.IApplicationEnvService appEnvironmentVariable)
        {
            this._loggingFactory = loggingFactory;
            // The query provider shares the connector passed in, keeping record additions and
            // removals and this service's group list on one source.
            this.queryProvider = new LoggingQueryProvider(dataConnector);
            this.loggingDataConnector = dataConnector;
            // Either kind of logging change event marks the service dirty, whichever component
            // publishes it.
            EventHandler.Subscribe<LoggingServiceDataChangedArgs>(args =>
            {
                this.IsDirty = true;
            });
            EventHandler.Subscribe<LoggingGroupChangedArgs>(args =>
            {
                this.IsDirty = true;
            });
            this._appEnvironmentVariable = appEnvironmentVariable;
            // Starts registering the count validators in the background; see
            // UpdateValidationFunctions.
            this.UpdateValidationFunctions();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether logging group can be created
        /// </summary>
        public bool CanCreateLoggingGroup => true;

        /// <summary>
        /// Gets the DataLogging Application Limit. This is a singleton.
        /// </summary>
        public IDataLoggingApplicationLimit DataLoggingApplicationLimit => DomainServiceLocator.Default.Resolve<IDataLoggingApplicationLimit>();

        public ILoggingQueryProvider QueryProvider => this.queryProvider;

        /// <summary>
        /// Gets the type of the target service
        /// </summary>
        internal override ServiceType ServiceType => ServiceType.LOGGING;

        /// <summary>
        /// Gets the TargetService
        /// </summary>
        private ITargetService TargetService
        {
            get
            {
                // Resolved on first use and cached, so the locator is consulted at most once while
                // the field stays set.
                return this._targetService ?? (this._targetService = DomainServiceLocator.Default.Resolve<ITargetService>());
            }
        }

        /// <summary>
        /// This is the class that encapsulates the Data Logging AllDataLogging Parameters.
        /// </summary>
        public IAllDataLogging AllDataLogging
        {
            get
            {
                return this.allDataLogConfig;
            }
        }

        /// <summary>
        /// Gets a value indicating whether logging record can be created
        /// </summary>
        public bool CanCreateLoggingRecord
        {
            get
            {
                // True only when the connector and its group list exist and hold at least one
                // group; a null connector or list makes the lifted comparison false.
                return this.loggingDataConnector?.LoggingGroups?.Count > 0;
            }
        }

        /// <summary>
        /// Gets project path.
        /// </summary>
        public object ProjectPath { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Method for adding logging group to list
        /// </summary>
        /// <param name="group">sets value for DataLogging group</param>
        public void AddLoggingGroup(ILoggingGroup group)
        {
            // A null group is ignored: nothing is added, no events are published and no count is
            // revalidated.
            if (group == null)
            {
                return;
            }

            // The handler marks the project modified on any group property change and republishes
            // the binding event when the name changes.
            group.PropertyChanged += this.OnGroupPropertyChanged;
            this.loggingDataConnector.LoggingGroups.Add(group);
            // The added event takes parallel name and id sequences, here each with a single entry
            // for this group.
            IList<string> groupNames = new List<string> { group.Name };
            List<int> groupIds = new List<int>() { group.Id };
            EventPublisher.Publish(new LoggingGroupsAddedEvent(new Tuple<IEnumerable<string>, IEnumerable<int>>(groupNames, groupIds)));
            EventPublisher.Publish(new LoggingGroupChangedArgs(new List<Tuple<string, string, bool>>
            {
                new Tuple<string, string, bool>(group?.Name, null, false)
            }));
            // Binding listeners get the group object itself, while the events above carry only its
            // name and id.
            EventPublisher.Publish(new LoggingGroupAddedBindingEvent(new List<ILoggingGroup>() { group }));

            // Revalidated after the add so LoggingCount sees the new total, for example 3 groups
            // becoming 4.
            this.ValidateProperty("LoggingCount", this.loggingDataConnector.LoggingGroups.Count);
        }
         
        /// <summary>
        /// Adds the record through the query provider, announces its current errors and the
        /// addition, then revalidates both the group's record count and the total across all
        /// groups.
        /// </summary>
        public void AddLoggingRecord(ILoggingRecord record, bool raiseEvent = true)
        {
            this.QueryProvider.AddLoggingRecord(record, raiseEvent);

            // The record is cast to IValidate directly, so records passed here must implement it.
            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew(((IValidate)record).GetErrors()));

            EventPublisher.Publish(new LoggingRecordAddedEvent(new LoggingRecordEventArgs(record.Id, record.LoggingGroupId)));

            // The group count comes from record.Parent; when Parent is not a logging group the
            // value passed is null.
            this.ValidateProperty("LoggingRecordCount", (record.Parent as ILoggingGroup)?.LoggingRecordCount, record.LoggingGroupId);
            // Counted after the add, so the total already includes this record.
            this.ValidateProperty("TargetLoggingRecordCount", GetAllDataLoggingRecordCount());

        }

        /// <summary>
        /// Clears all logging records from given group.
        /// </summary>
        /// <param name="groupName">Group name.</param>
        /// <param name="isProjectClosing">Project closing flag</param>
        public void ClearAllLoggingRecords(string groupName, bool isProjectClosing = false)
        {
            // An unknown name or a group without a record list makes the call do nothing.
            ILoggingGroup group = this.FindLoggingGroupByName(groupName);
            if (group != null && group.LoggingRecords != null)
            {
                foreach (ILoggingRecord record in group.LoggingRecords)
                {
                    // Outside project closing, each record's errors are withdrawn from the error
                    // list before the records are removed.
                    if (!isProjectClosing)
                    {
                        EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((record as IValidate).GetErrorsOrEmpty()));
                    }

                    // Detaching the handler stops cleared records from triggering
                    // CheckFeedbackItems later.
                    record.PropertyChanged -= this.LoggingRecord_PropertyChanged;
                }

                // Both counts are validated as zero, the state the group and total reach after the
                // records are cleared.
                if (!isProjectClosing)
                {
                    this.ValidateProperty("LoggingRecordCount", 0, group.Id);
                    this.ValidateProperty("TargetLoggingRecordCount", 0);
                }

                // Records are cleared only after their errors and handlers have been handled in
                // the loop above.
                group.ClearLoggingRecords();
                group.PropertyObjects?.Clear(); // Clear all existing groups for copy/ paste from Excel
            }
        }

        /// <summary>
        /// Method to create DataLogging group
        /// </summary>
        /// <returns>logging group</returns>
        public ILoggingGroup CreateLoggingGroup()
        {
            // CanCreateLoggingGroup is fixed at true here, so this guard does not stop creation.
            if (!this.CanCreateLoggingGroup)
            {
                return null;
            }

            // The id comes from the query provider, and the name from NamingServiceHelper with
            // this service as the naming service, whose DoesSuggestedNameExist reports names
            // already used by groups.
            int groupId = this.queryProvider.GetNextAvailableGroupID();
            ILoggingGroup group = this.loggingDataConnector.CreateLoggingGroup(groupId, NamingServiceHelper.GetNextAvailableName(this, LoggingGroup_NAME_TEMPLATE, int.MaxValue, CopyModelType.LoggingGroup));
            if (group == null)
            {
                return null;
            }

            // The trigger variable binding is set before AddLoggingGroup, so the binding exists by
            // the time the add and binding events are published.
            this.LoggingTriggerVariableBindingCreation(group);

            this.AddLoggingGroup(group);

            // Publishes the new group's own validation errors after it has been added to the list.
            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew(((IValidate)group).GetErrors()));
            return group;
        }
        /// <summary>
        /// Uses the given name as is and adds the group through AddLoggingGroup; unlike
        /// CreateLoggingGroup it does not bind the trigger variable or publish the group's errors.
        /// </summary>
        public ILoggingGroup CreateLoggingGroupWithName(string name)
        {
            int groupId = this.queryProvider.GetNextAvailableGroupID();
            ILoggingGroup group = this.loggingDataConnector.CreateLoggingGroup(groupId, name);
            this.AddLoggingGroup(group);
            return group;
        }

        /// <summary>
        /// Method to create DataLogging data
        /// </summary>
        /// <param name="parent">Parent Logging Group</param>
        /// <returns>Logging Record</returns>
        public ILoggingRecord CreateLoggingRecord(ILoggingGroup parent = null)
        {
            // Without a parent the record gets id -1 and group id -1, and no handler, parent or
            // count validation is set up.
            if (parent == null)
            {
                return this.loggingDataConnector.CreateLoggingRecord(-1, -1);
            }

            int groupId = parent.Id;
            // The record id comes from the parent group's own id allocation.
            int loggingId = parent.GetAvailableLoggingRecordId();
            ILoggingRecord record = this.loggingDataConnector.CreateLoggingRecord(loggingId, groupId);
            if (record != null)
            {
                // Changes to the record's VariableName trigger CheckFeedbackItems.
                record.PropertyChanged += this.LoggingRecord_PropertyChanged;
                record.Parent = parent;
                // The record is not yet counted in its group, so the counts are validated as they
                // will be once it is added; a group holding 9 records is checked as 10.
                this.ValidateProperty("LoggingRecordCount", parent?.LoggingRecordCount + 1, parent.Id);
                this.ValidateProperty("TargetLoggingRecordCount", this.GetAllDataLoggingRecordCount() + 1);
            }

            return record;
        }

        /// <summary>
        /// Only logging group names are checked; for every other model type the name is reported as
        /// free.
        /// </summary>
        public bool DoesSuggestedNameExist(string suggestedNewName, CopyModelType modelType, int? parentId = null, object additionalInfo = null)
        {
            return modelType == CopyModelType.LoggingGroup && FindLoggingGroupByName(suggestedNewName) != null;
        }

        /// <summary>
        /// Exports all logging groups to csv and xls based on file extensions.
        /// </summary>
        /// <param name="fileName">file path</param>
        /// <param name="delimiter">Delimiter used in export.</param>
        public bool ExportLoggingRecords(string fileName, string delimiter)
        {
            string projName = string.Empty;
            LoggingImportExport loggingImportExport = new LoggingImportExport();
            // The tool version is "v" followed by the AppVersion application setting, formatted
            // with invariant culture.
            string toolversion = FormattableString.Invariant($"v{ConfigurationManager.AppSettings["AppVersion"]}");

            // The project name is the current project file name up to its last dot, so "Plant.prj"
            // becomes "Plant"; with no project file it stays empty.
            if (this._appEnvironmentVariable.CurrentProjectFileName != null)
            {
                int index = this._appEnvironmentVariable.CurrentProjectFileName.LastIndexOf('.');
                projName = this._appEnvironmentVariable.CurrentProjectFileName.Substring(0, index);
            }

            // The export itself is done by LoggingImportExport, which gets this service so it can
            // read the groups.
            return loggingImportExport.ExportLoggingDetails(fileName, delimiter, projName, toolversion, this);
        }
        /// <summary>
        /// Finds DataLogging group from list using its ID
        /// </summary>
        /// <param name="id">DataLogging group ID</param>
        /// <returns>Returns Logging Group if found, else returns null</returns>
        public ILoggingGroup FindLoggingGroupByID(int id)
        {
            // Returns null when no group has this id.
            ILoggingGroup result = null;
            this.loggingDataConnector.LoggingGroups.TryFindItemById(id, out result);
            return result;
        }

        /// <summary>
        /// Finds DataLogging group from list using its Name
        /// </summary>
        /// <param name="name">DataLogging group Name</param>
        /// <returns>Returns Logging Group if found, else returns null</returns>
        public ILoggingGroup FindLoggingGroupByName(string name)
        {
            ILoggingGroup group;
            this.loggingDataConnector.LoggingGroups.TryFindItemByName(name, out group);
            return group;
        }

        /// <summary>
        /// Finds DataLogging record from list using its ID
        /// </summary>
        /// <param name="parentGroup">Parent logging group</param>
        /// <param name="id">DataLogging record ID</param>
        /// <returns>Returns Data if found, else returns null</returns>
        public ILoggingRecord FindLoggingRecordByID(ILoggingGroup parentGroup, int id)
        {
            // The lookup is done by the group itself, so parentGroup must not be null.
            return parentGroup.FindById(id);
        }

        /// <summary>
        /// Finds DataLogging record from list using its variable name
        /// </summary>
        /// <param name="parentGroup">Parent group</param>
        /// <param name="variableName">DataLogging record variable name</param>
        /// <returns>Returns Data if found, else returns null</returns>
        public ILoggingRecord FindLoggingRecordByVariableName(ILoggingGroup parentGroup, string variableName)
        {
            // The stored variable name is passed through TrimValueSuffix before an ordinal,
            // case-insensitive comparison with the given name, and the first match wins.
            return parentGroup.LoggingRecords.FirstOrDefault(x =>
                string.Equals(x.VariableName.TrimValueSuffix(), variableName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Get total logging record count.
        /// </summary>
        /// <returns> Count of all data log record count.</returns>
        public int GetAllDataLoggingRecordCount()
        {
            // Sums the record count of every group, so groups with 3 and 5 records give 8; with no
            // groups the result is 0.
            int loggingRecordCount = 0;
            foreach (var details in this.loggingDataConnector.LoggingGroups)
            {
                loggingRecordCount += details.LoggingRecordCount;
            }

            return loggingRecordCount;
        }

        /// <summary>
        /// Gets the LoggingGroups
        /// </summary>
        /// <returns> Returns IEnumerable Data logging group</returns>
        public IEnumerable<ILoggingGroup> GetLoggingGroups()
        {
            return this.loggingDataConnector.LoggingGroups;
        }

        public string GetSuggestedName(string suggestedName, CopyModelType modelType)
        {
            return string.Empty;
        }

        /// <summary>
        /// DataLoggingUniverseRefresh after excel or merging of packets completed. after this we no need of datalogging universe in scripting. this only for dlg importing ui purpose.
        /// Similar activity for scripting also exists in scriptservice
        /// </summary>
        public void ImportCompleted()
        {
            // Publishing the refresh event with null marks the end of an import for its listeners.
            EventPublisher.Publish(new DataLoggingUniverseRefreshEvent(null));
        }

        /// <summary>
        /// Import Logging records from file.
        /// </summary>
        /// <param name="fileName">file path</param>
        /// <param name="separator">separator</param>
        /// <param name="isReplace">isReplace parameter</param>
        /// <returns>result</returns>
        public bool ImportLoggingRecords(string fileName, string separator, bool isReplace)
        {
            LoggingImportExport loggingImportExport = new LoggingImportExport();
            HashSet<string> errorMessages;
            // The importer gets the project path, this service and the query provider, and reports
            // each problem it finds into a set of messages.
            loggingImportExport.ImportLoggingRecordsFromExcel(fileName, separator, isReplace, this.ProjectPath, this, this.queryProvider, out errorMessages);
            // Import problems do not change the result; they are joined with commas into one
            // INFO_LOGGING_NOTIMPORTED feedback entry.
            if (errorMessages.Any())
            {
                this.CreateFeedbackInformation("INFO_LOGGING_NOTIMPORTED", string.Join(",", errorMessages));
            }

            // Revalidated because an import can add groups.
            this.ValidateProperty("LoggingCount", this.loggingDataConnector.LoggingGroups.Count);
            return true;
        }

        /// <summary>
        /// Imports the variable logging data.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="loggingGroup">The logging group.</param>
        /// <param name="isReplace">true, if replace.</param>
        public void ImportVariableLoggingData(string variableName, string loggingGroup, bool isReplace)
        {
            LoggingImportExport loggingImportExport = new LoggingImportExport();
            // The importer works on this service and the query provider directly; no counts are
            // revalidated here.
            loggingImportExport.ImportVariableLoggingData(variableName, loggingGroup, isReplace, this, this.queryProvider);
        }

        /// <summary>
        /// Decides whether a feedback item points at something that no longer exists: true when its
        /// record's group or the record itself is gone, false when the record still exists or the
        /// item is not about a logging record.
        /// </summary>
        public bool IsInvalidError(IFeedbackItem item)
        {
           
            LoggingRecordFeedbackItem originalItem = item as LoggingRecordFeedbackItem;
            if (originalItem != null)
            {
                ILoggingGroup group = this.FindLoggingGroupByID(originalItem.LoggingGroupID);
                if (group != null)
                {
                    ILoggingRecord record = this.FindLoggingRecordByID(group, originalItem.LoggingRecordID);
                    // A missing record inside an existing group also removes the item through
                    // RemoveInvalidError before reporting it as invalid.
                    if (record == null)
                    {
                        List<IFeedbackItem> removableItem = new List<IFeedbackItem>();
                        removableItem.Add(originalItem);
                        this.RemoveInvalidError(removableItem);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // A missing group makes the item invalid without removing it here.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Deserialize the given json data to logging group object.
        /// If the data is empty, then returns an empty list.
        /// </summary>
        /// <param name="args">Json serialized group parameters.</param>
        /// <returns>Logging Group model list.</returns>
        public IList<int> JsonDeserializeGroup(IJsonLoggingGroupParameter args)
        {
            List<ILoggingGroup> loggingGroups = new List<ILoggingGroup>();
            if (args == null || string.IsNullOrEmpty(args.Data))
            {
                // Null arguments or empty data yield an empty id list, and no events are
                // published.
                return loggingGroups.Select(x => x.Id).ToList();
            }

            // The JSON is expected to be a list of property dictionaries, one per group; any other
            // shape leaves nothing to create.
            List<object> loggingGroupProperties = JsonHelper.Deserialize(args.Data) as List<object>;

            // Progress counts from 1, so with 4 items the published values are 25, 50, 75 and 100;
            // the event is sent for every item, even one that is then skipped.
            int progress = 1;
            if (loggingGroupProperties != null)
            {
                int test = loggingGroupProperties.Count;
                foreach (object item in loggingGroupProperties)
                {                    
                    double progressStatus = (progress / (double)test) * 100;
                    progress++;

                    EventPublisher.Publish(new CopyPasteProgressUpdated((int)progressStatus));

                    Dictionary<string, object> property = item as Dictionary<string, object>;
                    // CanCreateLoggingGroup is fixed at true here, so this check does not end the
                    // loop.
                    if (!this.CanCreateLoggingGroup)
                    {
                        break;
                    }

                    if (property != null)
                    {
                        int groupId = -1;
                        // The id is a fresh one, or the stored GroupId when existing data is used;
                        // see GetGroupId.
                        groupId = this.GetGroupId(args, property, groupId);

                        // The factory builds the group and its records from the dictionary using
                        // the chosen id.
                        ILoggingGroup loggingGroup = this._loggingFactory.CreateLoggingGroupModelFromData(property, groupId, true);
                        if (!args.UseExistingData)
                        {
                            // Pasted groups are renamed to the next free name so they do not clash
                            // with existing groups; groups restored from existing data keep their
                            // stored names.
                            loggingGroup.Name = NamingServiceHelper.GetNextAvailableName(this, loggingGroup.Name, int.MaxValue, CopyModelType.LoggingGroup);
                        }

                        // The group is added straight to the connector's list, not through
                        // AddLoggingGroup, so no name change handler is attached and no per-group
                        // add events are published; a single batch of events follows after the
                        // loop.
                        this.loggingDataConnector.LoggingGroups.Add(loggingGroup);
                        loggingGroups.Add(loggingGroup);
                        EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew(((IValidate)loggingGroup).GetErrors()));
                        this.ValidateProperty("LoggingCount", this.loggingDataConnector.LoggingGroups.Count);
                        // The errors of every record the factory created are announced as well as
                        // the group's own errors.
                        foreach (var rec in loggingGroup.LoggingRecords)
                        {
                            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew(((IValidate)rec)?.GetErrors()));
                        }
                        // Both counts are revalidated after each group, so an excess becomes
                        // visible as soon as the group that causes it is added.
                        this.ValidateProperty("LoggingRecordCount", loggingGroup?.LoggingRecords?.Count(), loggingGroup.Id);
                        this.ValidateProperty("TargetLoggingRecordCount", this.GetAllDataLoggingRecordCount());
                    }
                }
            }

            // One change event and one binding event cover all groups added in this call.
            EventPublisher.Publish(new LoggingGroupChangedArgs(loggingGroups.Select(x => new Tuple<string, string, bool>(x.Name, null, false)).ToList()));
            EventPublisher.Publish(new LoggingGroupAddedBindingEvent(loggingGroups));

            return loggingGroups.Select(x => x.Id).ToList();
        }

        /// <summary>
        /// Deserialize the given json data to logging record object.
        /// If the data is empty, then returns null.
        /// </summary>
        /// <param name="args"> Json serialized record parameters.</param>
        /// <param name="targetService">The target service.</param>
        /// <param name="pasteRecordCallback">Callback handler for paste records into datalogging</param>
        /// <returns>Logging Record model list.</returns>
        public IList<ILoggingRecord> JsonDeserializeRecord(IJsonLoggingRecordParameter args, ITargetService targetService, Action<ILoggingRecord> pasteRecordCallback = null)
        {
            if (args == null) { return null; }
            // With no groups there is no place to paste records, so nothing is deserialized.
            if (!this.CanCreateLoggingRecord) { return null; }
            List<object> loggingRecordProperties = JsonHelper.Deserialize(args.Data) as List<object>;
            ILoggingGroup loggingGroup = this.FindLoggingGroupByName(args.DestinationGroupName);
            Dictionary<string, object> loggingRecordData = new Dictionary<string, object>
            {
                { "Children", loggingRecordProperties }
            };

            // The factory receives the record list under a Children key, the same shape a group's
            // serialized data has.
            List<ILoggingRecord> deserializedRecords = _loggingFactory.CreateLoggingRecordFromData(loggingRecordData, loggingGroup, args.IsNewRecord);

            // New records need fresh ids and a parent; records that are not new keep whatever the
            // factory gave them.
            if (args.IsNewRecord)
            {
                if (!string.IsNullOrEmpty(args.DestinationGroupName))
                {
                    // With a destination group, every record goes to that group, takes its next
                    // record id and is passed to the paste callback when one is given.
                    loggingGroup = this.FindLoggingGroupByName(args.DestinationGroupName);
                    {
                        foreach (ILoggingRecord record in deserializedRecords)
                        {
                            var loggingId = this.GetNextAvailableLoggingID(loggingGroup);
                            record.Id = loggingId;
                            record.Parent = loggingGroup;

                            if (pasteRecordCallback != null)
                            {
                                pasteRecordCallback(record);
                            }
                        }
                    }
                }
                else
                {
                    foreach (ILoggingRecord record in deserializedRecords)
                    {
                        // Without a destination, each record goes back to the group named by its
                        // own LoggingGroupId; records whose group is gone keep their ids and get
                        // no parent.
                        loggingGroup = this.FindLoggingGroupByID(record.LoggingGroupId);
                        if (loggingGroup != null)
                        {
                            int loggingId = 0;
                            loggingId = this.GetNextAvailableLoggingID(loggingGroup);
                            record.Parent = loggingGroup;
                            record.Id = loggingId;
                            // Only in this branch are the records' errors published here.
                            EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew(((IValidate)record).GetErrors()));
                        }
                    }
                }
            }

            //Synchronize All records
            this.SynchronizeAllRecords(deserializedRecords, targetService);
            if (!string.IsNullOrEmpty(args.DestinationGroupName))
            {
                List<string> groupNames = new List<string>();

                groupNames.Add(args.DestinationGroupName);
            }

            // Runs the collection Synchronize extension on the full list after each record's
            // binding has been synchronized one by one.
            deserializedRecords.Synchronize();
            return deserializedRecords;
        }
        /// <summary>
        /// Clear logged records from last project.
        /// </summary>
        public override void OnClosingProject()
        {
            if (this.loggingDataConnector != null && this.loggingDataConnector.LoggingGroups != null)
            {
                foreach (ILoggingGroup loggingGroup in this.loggingDataConnector.LoggingGroups)
                {
                    // Records are cleared through the normal path before each group is disposed,
                    // and their handlers are detached.
                    this.ClearAllLoggingRecords(loggingGroup.Name, false);
                    loggingGroup.Dispose();
                }

                // The list is emptied only after the loop has finished, so the collection is not
                // changed while it is being enumerated.
                this.loggingDataConnector.LoggingGroups.Clear();
            }

            // The configuration's handler is detached before it is disposed, and the field is set
            // to null so CreateAllDataLogging can build a new one later.
            if (this.allDataLogConfig != null)
            {
                this.allDataLogConfig.PropertyChanged -= this.AllDataLogConfig_PropertyChanged;
                this.allDataLogConfig?.Dispose();
                this.allDataLogConfig = null;
            }

            // The base close handling runs last, after this service's own models are released.
            base.OnClosingProject();
        }

        /// <summary>
        /// Delete clean and create new project.
        /// </summary>
        /// <param name="path">project path</param>
        public override void OnProjectCreating(string path)
        {
            // The path is stored first, because UpdateLoggingGroup and imports read it later.
            ProjectPath = path;
            // The AllDataLogging configuration takes its id from the same sequence as groups.
            int id = this.queryProvider.GetNextAvailableGroupID();
            this.loggingDataConnector.Create(path);
            this.loggingDataConnector.CreateAllDataLogging(id, "AllDataLogging");

            // Groups and the configuration are loaded only for a real path; with a null path the
            // connector's lists are left as Create produced them.
            if (path != null)
            {
                this.loggingDataConnector.Load(path);
                this.allDataLogConfig = this.loggingDataConnector.LoadAllDataLogging(path, id);
                if (this.allDataLogConfig != null)
                {
                    // Removing the handler before adding it ensures the configuration is
                    // subscribed exactly once.
                    this.allDataLogConfig.PropertyChanged -= this.AllDataLogConfig_PropertyChanged;
                    this.allDataLogConfig.PropertyChanged += this.AllDataLogConfig_PropertyChanged;
                }
                this.ValidateProperty("LoggingCount", this.loggingDataConnector.LoggingGroups.Count);
            }

            // Runs whether or not a path was given, validating and subscribing whatever groups the
            // connector now holds.
            this.ValidateAndSubscribeOnPropertyChanged();

            // The base creation handling runs after this service's models are in place.
            base.OnProjectCreating(path);
        }

        /// <summary>
        /// R&R rebuild all project.
        /// </summary>
        public override void OnRebuildingAllProject()
        {
            // Rebuild saves the same two parts as a normal save: the groups through the connector
            // and then the AllDataLogging configuration.
            this.loggingDataConnector.Save();
            this.loggingDataConnector.SaveAllDataLogging(this.allDataLogConfig);
        }

        /// <summary>
        /// Save project files on project saving.
        /// </summary>
        public override void OnSavingProject()
        {
            // Both parts are saved before the base save handling runs.
            this.loggingDataConnector.Save();
            this.loggingDataConnector.SaveAllDataLogging(this.allDataLogConfig);
            base.OnSavingProject();
        }

        /// <summary>
        /// Clears logging group.
        /// </summary>
        /// <param name="groups">DataLogging groups</param>
        public void RemoveDataLoggingGroups(IEnumerable<ILoggingGroup> groups)
        {
            // A null sequence is ignored, and no events are published.
            if (groups == null)
            {
                return;
            }

            IList<string> entryNames = new List<string>();
            IList<int> entryIds = new List<int>();
            Dictionary<int, string> groupDict = new Dictionary<int, string>();

            // The groups are removed one by one while their names and ids are collected, so one
            // set of events can describe the whole batch afterwards.
            foreach (var group in groups)
            {
                entryNames.Add(group.Name);
                entryIds.Add(group.Id);
                // Two groups with the same id make Dictionary.Add throw an ArgumentException,
                // after the earlier groups have already been removed.
                groupDict.Add(group.Id, group.Name);

                group.PropertyChanged -= this.OnGroupPropertyChanged;
                // Clearing with the default flag withdraws the record errors and validates the
                // record counts as zero before the group goes away.
                this.ClearAllLoggingRecords(group.Name);
                // The group's own errors are withdrawn before it is removed and disposed.
                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(((IValidate)group).GetErrors()));
                this.loggingDataConnector.LoggingGroups.Remove(group);
                group.Dispose();
                this.IsModified = true;
            }

            // A null list is published for removals, while adds publish the names they added.
            EventPublisher.Publish(new LoggingGroupChangedArgs(null));
            EventPublisher.Publish(new LoggingGroupsRemovedEvent(new Tuple<IEnumerable<string>, IEnumerable<int>>(entryNames, entryIds)));
            EventPublisher.Publish(new LoggingGroupRemovedBindingEvent(groupDict));
            // Revalidated once, after all removals, against the remaining number of groups.
            this.ValidateProperty("LoggingCount", this.loggingDataConnector.LoggingGroups.Count);
        }

        /// <summary>
        /// Writes back the logging group to local file.
        /// </summary>
        /// <param name="loggingGroup">The logging group value.</param>
        public void UpdateLoggingGroup(ILoggingGroup loggingGroup)
        {
            // Nothing is written without a group or a project path.
            var projectPath = this.ProjectPath?.ToString();
            if (loggingGroup == null || string.IsNullOrEmpty(projectPath))
            {
                return;
            }

            ILoggingGroup loggingGroupData = loggingGroup;
            string path = Path.Combine(projectPath, "logging.dat");
            // The file is written only when logging.dat already exists in the project folder;
            // otherwise the call returns without writing.
            if (!File.Exists(path))
            {
                return;
            }

            string jsonDataWrite = string.Empty;
            // The text written is a JSON list holding the group's save dictionary.
            jsonDataWrite = JsonHelper.Serialize(
                new List<IDictionary<string, object>> { loggingGroupData.GetSaveDictionary() });

            File.WriteAllText(path, jsonDataWrite);
        }
        /// <summary>
        /// A null record is ignored; otherwise its current validation errors are announced as new.
        /// </summary>
        public void ValidateLoggingRecord(ILoggingRecord item)
        {
            if (item != null)
            {
                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((item as IValidate)?.GetErrors()));
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Specify project is modified or not when changing of all data logging object is done.
        /// </summary>
        /// <param name="sender">The Sender.</param>
        /// <param name="e">PropertychangedEventArgs.</param>
        private void AllDataLogConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change to the AllDataLogging configuration marks the project as modified.
            this.IsModified = true;
        }

        /// <summary>
        /// Checks the feedback items.
        /// </summary>
        private void CheckFeedbackItems()
        {
            // Collects the record feedback items currently held by the target service; a missing
            // service or list leaves nothing to check.
            var loggingRecordValidate =
                this.TargetService?.FeedbackItems?.OfType<LoggingRecordFeedbackItem>();

            if (loggingRecordValidate != null)
            {
                // The loop runs over a snapshot, so changes that validation makes to FeedbackItems
                // do not affect it.
                foreach (var item in loggingRecordValidate.ToList())
                {
                    var group = this.GetLoggingGroups()?.FirstOrDefault(loggingGroup => loggingGroup.Id == item.LoggingGroupID);
                    if (group != null)
                    {
                        var record = group.LoggingRecords?.FirstOrDefault(loggingRecord => loggingRecord.Id == item.LoggingRecordID);
                        // The feedback's property name is a dotted path, split into segments to
                        // find the nested property on the record.
                        IProperty property = record?.Properties?.GetProperty(item.PropertyName.Split('.'));
                        if (property != null)
                        {
                            // Only the property named by the feedback item is revalidated, not the
                            // whole record.
                            List<IProperty> propertyList = new List<IProperty> { property };
                            (record as IModelValidate)?.ValidatePropertiesCollection(propertyList);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Creates binding option with expression and source as wanted.
        /// </summary>
        /// <param name="expression">Expression value</param>
        /// <returns>Dictionary</returns>
        private IDictionary<string, object> CreateBindingSource(string expression)
        {
            // Builds the options that BindingService.Create takes for a variable binding: a Source
            // entry describing a variable binding on the named variable's Value.
            Dictionary<string, object> optionDictionary = new Dictionary<string, object>();

            Dictionary<string, object> sourceDictionary = new Dictionary<string, object>()
                {
                    { "Type", "Binding" },
                    { "BindingType", "Variable" },
                    { "VariableName", expression },
                    { "Expression", -1 },
                    { "Property", "Value" }
                };

            optionDictionary.Add("Source", sourceDictionary);

            return optionDictionary;
        }
        /// <summary>
        /// Get Group Id 
        /// </summary>
        /// <param name="args">Serialized parameter</param>
        /// <param name="property">Property of the object</param> 
        /// <param name="groupID">Group Id of logging Group</param>
        /// <returns>Serialized parameter</returns>
        private int GetGroupId(IJsonLoggingGroupParameter args, Dictionary<string, object> property, int groupID)
        {
            // Pasted groups always get a new id; with existing data the stored GroupId is kept,
            // and when that key is missing the incoming value, -1 from JsonDeserializeGroup, is
            // returned.
            if (!args.UseExistingData)
            {
                groupID = this.queryProvider.GetNextAvailableGroupID();
            }
            else if (property.ContainsKey("GroupId"))
            {
                // A GroupId that does not parse as an integer stops deserialization with an
                // InvalidOperationException.
                if (!int.TryParse(property["GroupId"].ToString(), out groupID))
                {
                    throw new InvalidOperationException("LoggingGroup Id NotFound");
                }
            }

            return groupID;
        }

        /// <summary>
        /// returns next available logging ID from logging group
        /// </summary>
        /// <param name="loggingGroup">Access to logging group object</param>
        /// <returns>Next available logging ID</returns>
        private int GetNextAvailableLoggingID(ILoggingGroup loggingGroup)
        {
            // The id comes from the group, so each group keeps its own sequence of record ids.
            return loggingGroup.GetAvailableLoggingRecordId();
        }

        /// <summary>
        /// Logging record property changed busines rules.
        /// </summary>
        /// <param name="sender">logging record object</param>
        /// <param name="e">PropertyChanged Property event arguments</param>
        private void LoggingRecord_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a VariableName change rechecks the record feedback items; other record changes
            // are ignored here.
            if (e.PropertyName == "VariableName")
            {
                this.CheckFeedbackItems();
            }
        }


        private void LoggingTriggerVariableBindingCreation(ILoggingGroup group)
        {
            // The trigger variable's current value, as text, becomes the name of the variable the
            // binding refers to.
            var trigVarValue = group.Properties["TriggerVariable"];

            // The indexer reads the value; the property object itself is then looked up by name so
            // the binding can be set on it.
            IDictionary<string, object> bindingSource = this.CreateBindingSource(trigVarValue.ToString());

            (group.Properties.FirstOrDefault(x => x.Name == "TriggerVariable") as Property)?.SetBinding(this.TargetService.BindingService.Create("Variable", bindingSource));
        }
        /// <summary>
        /// DataLogging Group Name property changed busines rules.
        /// </summary>
        /// <param name="sender">DataLogging Group object</param>
        /// <param name="args">OnGroupPropertyChanged Arguments.</param>
        private void OnGroupPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Every group property change marks the project as modified.
            this.IsModified = true;
            // A rename republishes the binding event so binding listeners see the new name.
            if (args.PropertyName == "Name")
            {
                var group = sender as ILoggingGroup;
                EventPublisher.Publish(new LoggingGroupAddedBindingEvent(new List<ILoggingGroup>() { group }));
            }
        }

        /// <summary>
        /// Subscribes for group property change.
        /// </summary>
        /// <param name="group">Dara logging group object.</param>
        private void SubscribeOnPropertyChanged(ILoggingGroup group)
        {
            // Removing before adding keeps the handler attached exactly once, even when this runs
            // more than once for the same group.
            group.PropertyChanged -= this.OnGroupPropertyChanged;
            group.PropertyChanged += this.OnGroupPropertyChanged;
        }

        /// <summary>
        /// Synchronizes the all records.
        /// </summary>
        /// <param name="records">The deserialized records.</param>
        /// <param name="targetService">The target service.</param>
        private void SynchronizeAllRecords(List<ILoggingRecord> records, ITargetService targetService)
        {
            // Only the first property with a non-null value is looked at, and it is synchronized
            // only when that value is a binding.
            foreach (var record in records)
            {
                (record.Properties.FirstOrDefault(x => x.Value != null)
                    ?.Value as IBinding)?.Synchronize();
            }
        }

        /// <summary>
        /// Validate all groups (and records) at project opening
        /// </summary>
        private void ValidateAndSubscribeOnPropertyChanged()
        {
            // Called at project creation so the loaded groups show their errors and report later
            // changes.
            foreach (var group in this.loggingDataConnector.LoggingGroups)
            {
                this.ValidateGroupWithRecords(group);
                this.SubscribeOnPropertyChanged(group);
            }
        }

        /// <summary>
        /// Validates group and all its records
        /// </summary>
        /// <param name="group">Group to validate</param>
        private void ValidateGroupWithRecords(ILoggingGroup group)
        {
            if (group != null)
            {
                // The record count is validated from the group's own count, before each record's
                // errors are published.
                this.ValidateProperty("LoggingRecordCount", group.LoggingRecordCount, group.Id);
                // Each record's errors are announced, then the group's own errors.
                group.LoggingRecords.ForEach(x => this.ValidateLoggingRecord(x));
                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((group as IValidate)?.GetErrors()));
            }
        }

        /// <summary>
        /// Updates the validation functions.
        /// </summary>
        private void UpdateValidationFunctions()
        {
            // Registration runs on a thread-pool task, so the validators can become available
            // after the constructor has returned.
            Task.Run(() =>
            {
                Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> loggingCountValidateFunc =
                    LoggingServiceValidator.GetValidationFunction("LoggingCount");
                Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> loggingRecordCountValidateFunc =
                    LoggingServiceValidator.GetValidationFunction("LoggingRecordCount");
                Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> mergeSizeValidateFunc =
                    LoggingServiceValidator.GetValidationFunction("TargetLoggingRecordCount");
                // Each validator receives this service under the Service key, which lets it read
                // the maximum counts and the groups.
                Dictionary<string, object> validationInfo = new Dictionary<string, object> { { "Service", this } };

                // A validator is registered only when LoggingServiceValidator supplies a function
                // for that name; the three names match those used in ValidateProperty calls.
                if (loggingCountValidateFunc != null)
                {
                    EventPublisher.Publish(
                        new ServiceValidationAddedEvent(this, "LoggingCount", loggingCountValidateFunc, new ReadOnlyDictionary<string, object>(validationInfo)));
                }

                if (loggingRecordCountValidateFunc != null)
                {
                    EventPublisher.Publish(
                        new ServiceValidationAddedEvent(this, "LoggingRecordCount", loggingRecordCountValidateFunc, new ReadOnlyDictionary<string, object>(validationInfo)));
                }

                if (mergeSizeValidateFunc != null)
                {
                    EventPublisher.Publish(
                        new ServiceValidationAddedEvent(this, "TargetLoggingRecordCount", mergeSizeValidateFunc, new ReadOnlyDictionary<string, object>(validationInfo)));
                }
            });
        }
        #endregion

        #region Validate & SetMaximum counts for logging
        /// <summary>
        /// Returns the existing configuration, or creates one when none is loaded; repeated calls
        /// return the same object.
        /// </summary>
        public IAllDataLogging CreateAllDataLogging()
        {
            if (this.allDataLogConfig == null)
            {
                // The id comes from the same sequence as groups, as in OnProjectCreating.
                int id = this.queryProvider.GetNextAvailableGroupID();
                this.allDataLogConfig = this.loggingDataConnector.CreateAllDataLogging(id, "AllDataLogging");
                if (this.allDataLogConfig != null)
                {
                    this.allDataLogConfig.PropertyChanged -= this.AllDataLogConfig_PropertyChanged;
                    // Subscribed once, so configuration changes mark the project modified.
                    this.allDataLogConfig.PropertyChanged += this.AllDataLogConfig_PropertyChanged;
                }
            }
            return this.allDataLogConfig;
        }

        /// <summary>
        /// Code is generated only when there are no validation errors; the generator is resolved at
        /// each call and receives only the output path.
        /// </summary>
        public void Generate(string outputPath, bool isIncremental, bool isValidationError, Action<int, string, string> progressNotification = null)
        {
            if (isValidationError)
            {
                return;
            }
            DomainServiceLocator.Default.Resolve<IDataLoggingCodeGenerator>().Generate(outputPath);
        }

        /// <summary>
        /// Returns the data location and encryption setting of the configuration; with no
        /// configuration loaded the dictionary is empty.
        /// </summary>
        public IDictionary<string, object> GetDBDataLocationValues()
        {
            Dictionary<string, object> dataLocationValues = new Dictionary<string, object>();
            if (this.allDataLogConfig != null)
            {
                dataLocationValues.Add("DataLocation", this.allDataLogConfig.DataLocation);
                dataLocationValues.Add("EncryptDatabase", this.allDataLogConfig.Encryption);
            }

            return dataLocationValues;
        }

        /// <summary>
        /// Returns the stored maximum, 0 until SetMaximumLoggingCount has been called.
        /// </summary>
        public int GetMaximumLoggingCount()
        {
            return this.maxGroupCount;
        }

        public int GetMaximumLoggingRecordCount()
        {
            return this.maxRecordCount;
        }

        public int GetMaximumTargetLoggingRecordCount()
        {
            return this.maxTargetRecordCount;
        }

        /// <summary>
        /// Removes a record and raises the removal event, the same as calling the overload with
        /// raiseEvent set to true.
        /// </summary>
        public void RemoveLoggingRecord(ILoggingRecord record)
        {
            RemoveLoggingRecord(record, true);
        }
        /// <summary>
        /// Removes a record from its group through the query provider after validating the counts
        /// it will leave, then rechecks record feedback items, announces the removal and disposes
        /// the record.
        /// </summary>
        public void RemoveLoggingRecord(ILoggingRecord record, bool raiseEvent)
        {
            // The handler is detached even when no group owns the record, so the record stops
            // triggering feedback checks.
            var group = this.queryProvider.GetLoggingGroup(record);
            record.PropertyChanged -= this.LoggingRecord_PropertyChanged;
            if (group != null)
            {
                // The record is still counted, so the counts are validated as they will be after
                // removal; a group of 10 is checked as 9.
                this.ValidateProperty("LoggingRecordCount", group?.LoggingRecordCount - 1, group.Id);
                this.ValidateProperty("TargetLoggingRecordCount", this.GetAllDataLoggingRecordCount() - 1);
            }
                     
            this.QueryProvider.RemoveRecord(record, raiseEvent);

            // Rechecked after the removal, so feedback items for records that remain are
            // revalidated.
            this.CheckFeedbackItems();

            // Id and group id are read from the record before it is disposed.
            EventPublisher.Publish(new LoggingRecordRemovedEvent(new LoggingRecordEventArgs(record.Id, record.LoggingGroupId)));

            record.Dispose();
        }

        /// <summary>
        /// Stores the new maximum and at once revalidates the current group count against it.
        /// </summary>
        public void SetMaximumLoggingCount(int count)
        {
            this.maxGroupCount = count;
            this.ValidateProperty("LoggingCount", this.loggingDataConnector?.LoggingGroups?.Count);
        }

        public void SetMaximumLoggingRecordCount(int count)
        {
            // Every group's record count is revalidated against the new limit.
            this.maxRecordCount = count;

            var item = this.loggingDataConnector?.LoggingGroups;
            if (item != null)
            {
                foreach (var group in item)
                {
                    this.ValidateProperty("LoggingRecordCount", group?.LoggingRecordCount, group?.Id);
                }
            }
        }

        public void SetMaximumTargetLoggingRecordCount(int count)
        {
            // Stores the new maximum and revalidates the total record count of all groups against
            // it.
            this.maxTargetRecordCount = count;
            this.ValidateProperty("TargetLoggingRecordCount", this.GetAllDataLoggingRecordCount());
        }
        #endregion

        /// <summary>
        /// method to target changed exports storage option values and call the validation check for all logging groups
        /// </summary>
        /// <param name="target">The target device info</param>
        public void TargetChanged(ITarget target)
        {
            // The configuration's DataLocation is checked first, then each group's
            // ExportData.WriteDataTo choice against the new target.
            ValidateSaveInOnTargetchange(this.allDataLogConfig, "DataLocation", target);
            foreach (var group in this.loggingDataConnector.LoggingGroups)
            {
                this.ValidateDataStorageOnTargetchange(group, string.Format(CultureInfo.InvariantCulture, "{0}.{1}", "ExportData", "WriteDataTo"), target);
            }
        }

        /// <summary>
        /// Sets the property to the USBStorage option, using the cached list of WriteDataTo
        /// choices.
        /// </summary>
        public void UpdateDataStorageValue(IProperty export)
        {
            export.Value = new EnumValue(Convert.ToInt32(WriteDataTo.USBStorage), this.GetWriteOptionList());
        }

        /// <summary>
        /// Gets the error model. If item is not a group feedback item.
        /// </summary>
        /// <param name="feedbackItem">The instance of feedback item</param>
        /// <returns>Instance of the DomainModel or item is null </returns>
        internal override IValidate GetErrorModel(IFeedbackItem feedbackItem)
        {
            // Group feedback with id 0 refers to the AllDataLogging configuration; other ids refer
            // to groups, and record feedback refers to a record within its group.
            var originalItem = feedbackItem as LoggingGroupFeedbackItem;
            IValidate validate = null;
            if (originalItem != null)
            {
                // Id 0 is also what CreateFeedbackItem gives when no group id is supplied, so
                // service-level feedback maps to the configuration.
                if (originalItem.LoggingGroupID == 0)
                {
                    validate = this.AllDataLogging as IValidate;
                }
                else
                {
                    validate = this.FindLoggingGroupByID(originalItem.LoggingGroupID) as IValidate;
                }
            }
            else
            {
                // Record feedback resolves only when both the group and the record still exist;
                // otherwise null is returned.
                var dataItem = feedbackItem as LoggingRecordFeedbackItem;
                if (dataItem != null)
                {
                    var group = this.FindLoggingGroupByID(dataItem.LoggingGroupID);
                    if (group != null)
                    {
                        validate = this.FindLoggingRecordByID(group, dataItem.LoggingRecordID) as IValidate;
                    }
                }
            }

            return validate;
        }

        /// <summary>
        /// Every feedback item this service creates is a group feedback item; the group id comes
        /// from the first extra parameter, or 0 when there is none.
        /// </summary>
        protected override IFeedbackItem CreateFeedbackItem(ErrorIdentifier error, string propertyName, params object[] parameter)
        {
            int groupId = 0;
            if (parameter != null && parameter.Length > 0)
            {
                // A parameter that is null or does not parse leaves groupId at 0.
                int.TryParse(Convert.ToString(parameter[0], CultureInfo.InvariantCulture), out groupId);
            }

            return new LoggingGroupFeedbackItem(error, groupId, propertyName);
        }

        /// <summary>
        /// Builds the key under which a property's validation is tracked, so counts of different
        /// groups are kept apart.
        /// </summary>
        protected override string GetPropertyKey(string property, params object[] parameter)
        {
            var key = property;
            if (parameter != null && parameter.Length > 0)
            {
                // The first extra parameter must be a boxed int group id; the cast throws for any
                // other value.
                var groupID = (int)parameter[0];
                var group = this.loggingDataConnector?.LoggingGroups?.FirstOrDefault(loggingGroup => loggingGroup.Id == groupID);
                if (group != null)
                {
                    // The group name is appended to the key, so LoggingRecordCount for a group
                    // named LoggingGroup1 becomes LoggingRecordCountLoggingGroup1; an unknown id
                    // leaves the bare property name.
                    key += group.Name;
                }
            }

            return key;
        }

        #region Private method

        /// <summary>
        /// Builds, once, one item per WriteDataTo value holding its integer value, its name and its
        /// description attribute text.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetWriteOptionList()
        {
            if (this._writeOption == null)
            {
                var allvalues = Enum.GetValues(typeof(WriteDataTo));
                List<EnumValueItem> valueItem = new List<EnumValueItem>(allvalues.Length);

                // The items follow the order Enum.GetValues returns, which is the order of the
                // underlying values.
                valueItem.AddRange(allvalues.Cast<WriteDataTo>().Select(v => new EnumValueItem(Convert.ToInt32(v), v.ToString(), EnumHelper.GetEnumDescriptionAttributeValue(v))));

                this._writeOption = valueItem.AsReadOnly();
            }

            return this._writeOption;
        }

        /// <summary>
        /// Updates the error.
        /// </summary>
        /// <param name="model">The DataModel value</param>
        /// <param name="propertyName">The property value</param>
        /// <param name="dataValue">DataValue is an integer value</param>
        /// <param name="storage">The Storage of the value</param>
        /// <param name="isSupported">whether support or not</param>
        private void UpdateError(IDataModel model, string propertyName, int dataValue, Storages storage, bool isSupported)
        {
            // The property path is split on dots, so "ExportData.WriteDataTo" finds WriteDataTo
            // inside ExportData; a property that is not bindable is never changed.
            var property = model.Properties.GetProperty(propertyName.Split('.')) as IBindableProperty;
            // Only the storage that matches the stored value gets a flag: an ERROR when the target
            // lacks it, otherwise a warning with the same message key.
            if (dataValue == (int)storage)
            {
                if (!isSupported)
                {
                    if (property != null)
                    {
                        property.AddError(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_INVALID_STORAGE", string.Empty));
                    }
                }
                else
                {
                    if (property != null)
                    {
                        property.AddError(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_INVALID_STORAGE", string.Empty));
                    }
                }
            }
        }

        /// <summary>
        /// Validates the type of the device.
        /// </summary>
        /// <param name="model">The DataModel value</param>
        /// <param name="propertyName">The property value</param>
        /// <param name="target">The target value</param>
        /// <remarks>Method used to validate whether logging group storage option is enabled or not on all datalog configuration, when target changed.</remarks>
        private void ValidateDataStorageOnTargetchange(IDataModel model, string propertyName, ITarget target)
        {
            // Nothing is checked without device information for the target.
            if (target?.TargetDeviceInfo != null)
            {
                var dataValue = model.Properties[propertyName];
                // SD card support means an SDCard count above 0, and USB support a UsbPortCount
                // above 0.
                bool isUSBSupport = target.TargetDeviceInfo.SDCard > 0;
                bool isUSBPortSupport = target.TargetDeviceInfo.UsbPortCount > 0;
                int outvalue;
                bool isStoragevalue = int.TryParse(dataValue?.ToString(), out outvalue);
                // Local storage counts as supported only for the two series names checked here.
                bool isRetainSupport = target.TargetDeviceInfo.SeriesName == "HMIST6" || target.TargetDeviceInfo.SeriesName == "ST6000";
                // The export flag must be a bool; storage is checked only when export is enabled
                // and the stored value parses as an integer.
                bool export = (bool)model.Properties["ExportData;Enabled"];
                // The stored value matches at most one of the three storages, so at most one call
                // adds a flag.
                if (isStoragevalue && export)
                {
                    this.UpdateError(model, propertyName, outvalue, Storages.SDCard, isUSBSupport);
                    this.UpdateError(model, propertyName, outvalue, Storages.USBStorage, isUSBPortSupport);
                    this.UpdateError(model, propertyName, outvalue, Storages.LocalStorage, isRetainSupport);
                }
            }
        }

        /// <summary>
        /// Validates the type of the save in.
        /// </summary>
        /// <param name="model">The DataModel value</param>
        /// <param name="property">The property value</param>
        /// <param name="target">The target value</param>
        /// <remarks>Method used to validate whether logging group storage option is enabled or not on all datalog configuration, when target changed.</remarks>
        private void ValidateSaveInOnTargetchange(IDataModel model, string property, ITarget target)
        {
            // Both a model with properties and target device information are required; otherwise
            // no error is set.
            if (model?.Properties != null && target?.TargetDeviceInfo != null)
            {
                var dataValue = model.Properties[property];
                int outvalue;
                bool valueBind = false;
                bool value_Use_USB = false;
                bool error = false;
                // SD card support comes from an SDCard count above 0, and USB support from a
                // UsbPortCount above 0.
                if (target.TargetDeviceInfo.SDCard > 0)
                {
                    valueBind = true;
                }

                if (target.TargetDeviceInfo.UsbPortCount > 0)
                {
                    value_Use_USB = true;
                }

                bool isStoragevalue = int.TryParse(dataValue?.ToString(), out outvalue);
                if (isStoragevalue)
                {
                    // Stored value 1 is flagged when the target has no SD card, and value 2 when
                    // it has no USB port; any other value is not flagged.
                    if ((outvalue == 1) && !valueBind || ((outvalue == 2) && !value_Use_USB))
                    {
                        error = true;
                    }
                }

                // The property is looked up by its single name and must be bindable to receive the
                // error.
                var item =
                    model.Properties.GetProperty(new string[] { property }) as IBindableProperty;
                if (error && item != null)
                {
                    item.AddError(new ErrorIdentifier(ErrorLevels.ERROR, "ERROR_INVALID_STORAGE", string.Empty));
                    return;
                }

                item.AddError(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_INVALID_STORAGE", string.Empty));
            }
        }
        #endregion
    }
}
