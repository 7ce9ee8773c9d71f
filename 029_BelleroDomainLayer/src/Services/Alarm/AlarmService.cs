/*
 * Keeps the project's alarm groups and their alarms in memory. It creates groups and alarms with
 * free IDs, finds them by ID, name or variable, and publishes validation and binding events as
 * alarms are added. Subscribed change events set IsDirty or IsModified, and ForceSave writes the
 * groups and the operation log through the database connector. Generate fills a Lua template,
 * writes further Lua files and copies the cached alarm database to the runtime target. On the way
 * it may encrypt the database and place it by data location. Generate skips all of this when the
 * output location, database timestamp, data location and encryption state match its previous run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Helpers;
using Alarm = Bellero.DomainLayer.Services.Alarm;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.Validations;
using static Bellero.DomainLayer.Interface.Helpers.CommonHelper;
using Bellero.DomainLayer.Models.Variable;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Services.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Alarm
{
    [ExcludeFromCodeCoverage]

    // added sealed as no inheritation should be there
    internal sealed partial class AlarmService : CoreServiceBase, IAlarmService, INamingService
    {
        /// <summary>
        /// Seed name that CreateAlarmGroup hands to the naming helper, which gets int.MaxValue as
        /// its limit when it looks for an unused group name.
        /// </summary>
        private const string ALARMGROUP_NAME_TEMPLATE = "AlarmGroup1";

        /// <summary>
        /// Creates groups and messages, saves groups and the operation log, and updates the cached
        /// database's labels during Generate.
        /// </summary>
        private readonly IAlarmDbConnector _alarmDbConnector;
        private IAlarmFactory _alarmFactory;

        private IOperationLog _operationLogGroup;

        private ITargetService _targetService;

        private IReadOnlyCollection<Bellero.SharedInterfaces.Helper.EnumValueItem> _writeOption;

        /// <summary>
        /// Resolved from the service locator on every read rather than cached.
        /// </summary>
        public IAlarmApplicationLimit AlarmApplicationLimit => DomainServiceLocator.Default.Resolve<IAlarmApplicationLimit>();

        /// <summary>
        /// Resolves all three dependencies from the service locator and passes them to the internal
        /// overload, which also accepts them directly.
        /// </summary>
        public AlarmService()
            : this(DomainServiceLocator.Default.Resolve<IAlarmDbConnector>(), DomainServiceLocator.Default.Resolve<ITargetService>(), DomainServiceLocator.Default.Resolve<IAlarmFactory>())
        {
        }

        internal AlarmService(IAlarmDbConnector alarmDbConnector, ITargetService targetService,
            IAlarmFactory alarmFactory)
        {
            _alarmDbConnector = alarmDbConnector;
            _targetService = targetService;
            _alarmFactory = alarmFactory;

            // Starts empty; lookups and ID checks all scan this list, so a group must be in it
            // before alarms can attach to it.
            alarmGroups = new List<IAlarmGroup>();

            // Alarm and group change events set IsDirty, while variable data changes and folder
            // renames set IsModified; ForceSave only resets IsModified.
            EventHandler.Subscribe<AlarmServiceDataChangedArgs>(args =>
            {
                IsDirty = true;
            });

            EventHandler.Subscribe<AlarmGroupChangedArgs>(args =>
            {
                IsDirty = true;
            });

            EventHandler.Subscribe<VariableServiceDataChangedArgs>(args =>
            {
                IsModified = true;

            });

            EventHandler.Subscribe<VariableFolderRenamedEvent>(args =>
            {
                IsModified = true;
            });

            UpdateValidationFunctions();


            // Import dispatch table keyed by a group type name; each entry builds a level alarm
            // from an ImportRow and a string-to-int dictionary.
            alarmMethodMapper = new Dictionary<string, Func<ImportRow, Dictionary<string, int>, ILevelAlarm>>
            {
                {"HiHiThresholdAlarmGroup",  SetHIHILevelAlarmModel},
                {"HiThresholdAlarmGroup", SetHILevelAlarmModel},
                {"LoThresholdAlarmGroup", SetLOLOLevelAlarmModel},
                {"LoloThresholdAlarmGroup", SetLOLevelAlarmModel}
            };
        }

        public IEnumerable<IAlarmGroup> AlarmGroups => alarmGroups;

        public IAllAlarm AllAlarmConfig => allAlarmConfig;

        public bool CanCreateAlarm => true;

        public bool CanCreateAlarmGroup => true;

        /// <summary>
        /// The operation log group is created on first read and reused afterwards; ForceSave reads
        /// the backing field, not this property.
        /// </summary>
        public IOperationLog OperationLogGroup => _operationLogGroup ?? (_operationLogGroup = CreateOperationLogGroup());

        public bool SystemEnable
        {
            // A missing group or a null Enable both read as false.
            get { return SystemErrorGroup != null && SystemErrorGroup.Enable.HasValue && SystemErrorGroup.Enable.Value; }
            set
            {
                // Does nothing without a system error group, and assigns only when the value
                // differs from the current one.
                if (SystemErrorGroup != null)
                    if (SystemErrorGroup.Enable != value)
                        SystemErrorGroup.Enable = value;
            }
        }

        public IAlarmGroup SystemErrorGroup => systemErrorGroup;
        internal override ServiceType ServiceType => ServiceType.AlarmService;

        private int fixedID = 1;

        private Bellero.ScriptServices.ScriptHost.Helper.LuaCompiler LuaCompiler =
            new Bellero.ScriptServices.ScriptHost.Helper.LuaCompiler();

        /// <summary>
        /// Starts empty, which equals the data location computed for an Internal or null
        /// configuration.
        /// </summary>
        private string previousDataLocation = string.Empty;

        private IApplicationEnvService appService;

        /// <summary>
        /// Resolved lazily on first use and cached in appService.
        /// </summary>
        private IApplicationEnvService AppService =>
            appService ?? (appService = DomainServiceLocator.Default.Resolve<IApplicationEnvService>());

        public void AddAlarmGroup(IAlarmGroup @group)
        {
            addAlarmGroup(@group, true);
        }

        /// <summary>
        /// An alarm is silently skipped when it is null or when no group's ModelId equals its
        /// AlarmGroupId. Each accepted alarm is attached, has its errors published as new, and
        /// revalidates the parent's AlarmCount. It is then hooked for property changes, announced
        /// through a binding event and synchronized.
        /// </summary>
        public void AddAlarms(IEnumerable<IAlarm> alarms)
        {
            foreach (var alarm in alarms)
            {
                if (alarm == null) continue;

                var parent = AlarmGroups.FirstOrDefault(x => x.ModelId == alarm.AlarmGroupId);

                if (parent == null)
                    continue;
                parent.AddAlarm(alarm);
                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateNew((alarm as IValidate).GetErrorsOrEmpty()));
                // Validated after AddAlarm, so the count already includes the alarm just attached.
                ValidateProperty("AlarmCount", parent.AlarmCount, parent.ModelId);

                alarm.PropertyChanged += Alarm_PropertyChanged;

                EventPublisher?.Publish(new AlarmRecordModifiedBindingEvent(alarm.AlarmGroupId, parent.Name, alarm.Id,
                    AlarmRecordHelper.GetAlarmVariableName(alarm), alarm.AlarmType.ToString(), null));
                alarm.Synchronize();
            }
        }

        /// <summary>
        /// Unhooks the alarm and group handlers before disposing each group so the service keeps no
        /// references to disposed objects. Group errors are published as old so they are withdrawn,
        /// and the list is emptied only after the loop.
        /// </summary>
        public void ClearAlarmGroup()
        {
            foreach (var alarmGroup in alarmGroups)
            {
                foreach (var alarm in alarmGroup.Alarms)
                {
                    alarm.PropertyChanged -= Alarm_PropertyChanged;
                }
                EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((alarmGroup as IValidate).GetErrorsOrEmpty()));
                alarmGroup.PropertyChanged -= new PropertyChangedEventHandler(OnGroupPropertyChanged);
                alarmGroup?.Dispose();
            }
            alarmGroups.Clear();
        }

        /// <summary>
        /// Returns null when the factory is missing or gives no alarm, or when no alarm ID is left.
        /// New alarms always get the next free ID and the group's ModelId. Loaded alarms keep their
        /// ID unless FindById already finds it; for example, loading Id 5 while 5 exists takes the
        /// next free ID. A loaded alarm's AlarmGroupId is not set here, so AddAlarms drops it if
        /// that ID matches no group.
        /// </summary>
        public IAlarm CreateAlarmFromData(IDictionary<string, object> data, IAlarmGroup alarmGroup, bool isNew = false)
        {
            var newAlarm = _alarmFactory?.CreateAlarmFromData(data, alarmGroup, isNew);

            if (newAlarm != null)
            {
                if (isNew)
                {
                    var newId = GetNextAvailableAlarmID();
                    if (!newId.HasValue)
                    {
                        return null;
                    }

                    newAlarm.Id = newId.Value;

                    newAlarm.AlarmGroupId = alarmGroup.ModelId;
                }
                else
                {
                    var checkItem = FindById(newAlarm.Id);
                    if (checkItem != null)
                    {
                        var newId = GetNextAvailableAlarmID();
                        if (!newId.HasValue)
                        {
                            return null;
                        }

                        newAlarm.Id = newId.Value;
                    }
                }

                AddAlarms(new List<IAlarm> { newAlarm });
            }
            return newAlarm;
        }

        /// <summary>
        /// Returns null when no group ID is available; otherwise the connector builds the group
        /// with a unique name derived from the template, and it is registered as an Alarm-type
        /// group.
        /// </summary>
        public IAlarmGroup CreateAlarmGroup()
        {
            var nextId = GetNextAvailableGroupID();
            if (!nextId.HasValue)
            {
                return null;
            }

            var groupId = nextId.Value;

            var newGroup = _alarmDbConnector.CreateAlarmGroup(groupId,
                NamingServiceHelper.GetNextAvailableName(this, ALARMGROUP_NAME_TEMPLATE, int.MaxValue, CopyModelType.AlarmGroup));

            newGroup.GroupType = AlarmGroupType.Alarm;
            AddAlarmGroup(newGroup);
            return newGroup;
        }

        /// <summary>
        /// The factory fills legacyAlarmInfo with one dictionary per alarm stored in the group
        /// data. A new group gets a fresh ID and a unique name based on its own name. A loaded
        /// group keeps its ID unless FindGroupById finds a clash, and then it gets the next free
        /// ID. Returns null when an ID is needed and none is left.
        /// </summary>
        public IAlarmGroup CreateAlarmGroupFromData(IDictionary<string, object> data, bool isNew = false)
        {
            var legacyAlarmInfo = new List<IDictionary<string, object>>();

            var alarmGroup = _alarmFactory?.CreateAlarmGroupModelFromData(data, isNew, ref legacyAlarmInfo);

            if (alarmGroup != null)
            {
                if (isNew)
                {
                    var newId = GetNextAvailableGroupID();
                    if (!newId.HasValue)
                    {
                        return null;
                    }

                    alarmGroup.GroupId = newId.Value;
                    alarmGroup.Name = NamingServiceHelper.GetNextAvailableName(this, alarmGroup.Name, int.MaxValue, CopyModelType.AlarmGroup);
                }
                else
                {
                    var checkItem = FindGroupById(alarmGroup.ModelId);
                    if (checkItem != null)
                    {
                        var newId = GetNextAvailableGroupID();

                        if (!newId.HasValue)
                        {
                            return null;
                        }

                        alarmGroup.GroupId = newId.Value;
                    }
                }
                // Added before the legacy alarms are created because AddAlarms looks parents up in
                // this list; without it every legacy alarm would be skipped.
                alarmGroups.Add(alarmGroup);

                foreach (var info in legacyAlarmInfo)
                {
                    CreateAlarmFromData(info, alarmGroup, isNew);
                }

                addAlarmGroup(alarmGroup, true, true);
            }
            return alarmGroup;
        }

        public IAlarmGroup CreateAlarmGroupWithName(string name)
        {
            return createAlarmGroupWithName(name, true);
        }

        public IMessage CreateAlarmMessage(string message, int? index = null)
        {
            return _alarmDbConnector.CreateAlarmMessage(message, index);
        }

        /// <summary>
        /// Splits propertyString on '.', builds the Source dictionary from the parts and adds
        /// type-specific keys to it. The result wraps the whole binding under a "Source" key. For
        /// example, type "AlarmGroup" with alarmGroupId 3 gives Source an Expression of 3. A null
        /// or unknown type falls to the default branch and records AlarmBindObjectType as "None"
        /// when type is null.
        /// </summary>
        public IDictionary<string, object> CreateBindingDictionary(string propertyString, string mode, IPropertyValue fallbackValue, string type, int alarmGroupId)
        {
            var source = propertyString.Split('.');
            var propertyNames = source.ToList();

            var analyzeDict = new Dictionary<string, object>();
            var bindingData = new Dictionary<string, object>
            {
                ["Type"] = "Binding",
                ["BindingType"] = "Alarm",
                ["Source"] = GraphicObjectBindingHelper.DictionaryFromStringList(propertyNames),
                ["Mode"] = mode,
                ["AlarmBindObjectType"] = type ?? AlarmBindObjectType.None.ToString(),
                ["FallbackValue"] = fallbackValue
            };
            // Relies on DictionaryFromStringList returning a Dictionary<string, object>; any other
            // type makes this cast throw InvalidCastException.
            var itemToAddDict = (Dictionary<string, object>)bindingData["Source"];
            switch (type)
            {
                case "AlarmGroup":
                    itemToAddDict.Add("Expression", alarmGroupId);
                    break;

                case "AlarmRecord":
                    UpdateAlarmRecordDictionary(itemToAddDict, source);
                    break;

                case "OperationLog":
                   // Reading OperationLogGroup creates the operation log group here if it does not
                   // exist yet.
                   itemToAddDict.Add("Expression", OperationLogGroup.GroupId);
                    break;

                default:
                    // Placeholder values: empty names and -1 for both IDs mark a binding that
                    // points at no alarm.
                    itemToAddDict.Add("AlarmGroupName", string.Empty);
                    itemToAddDict.Add("Level", string.Empty);
                    itemToAddDict.Add("VariableName", string.Empty);
                    itemToAddDict.Add("AlarmGroupId", -1);
                    itemToAddDict.Add("Expression", -1);
                    break;
            }

            analyzeDict.Add("Source", bindingData);

            return analyzeDict;
        }

        public IBoolAlarm CreateBoolAlarm(IAlarmGroup parent, AddedAlarmType addedAlarmType)
        {
            return createBoolAlarm(parent, true, addedAlarmType);
        }

        public ILevelAlarm CreateLevelAlarm(IAlarmGroup parent, AddedAlarmType addedAlarmType)
        {
            return createLevelAlarm(parent, true, addedAlarmType);
        }

        /// <summary>
        /// Only alarm group names are checked; every other model type is reported as free, and
        /// parentId and additionalInfo are ignored.
        /// </summary>
        public bool DoesSuggestedNameExist(string suggestedNewName, CopyModelType modelType, int? parentId = null, object additionalInfo = null)
        {
            if (modelType == CopyModelType.AlarmGroup)
            {
                if (FindGroupByName(suggestedNewName) != null) return true;
            }
            return false;
        }

        /// <summary>
        /// Scans groups in list order and returns the first alarm whose variable name, with its
        /// value suffix trimmed, equals varName and whose AlarmType text equals alarmLevel; returns
        /// null when none matches.
        /// </summary>
        public IAlarm FindByAlarmParameters(string varName, string alarmLevel)
        {
            IAlarm ret = null;

            if (AlarmGroups?.Count() > 0)
            {
                foreach (var alarmGroup in AlarmGroups)
                {
                    ret = alarmGroup.Alarms?.FirstOrDefault(x =>
                        x.VariableName.TrimValueSuffix() == varName &&
                        x.AlarmType.ToString() == alarmLevel);
                    if (ret != null) break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Linear search across all groups; returns the first alarm with this Id, or null.
        /// </summary>
        public IAlarm FindById(int id)
        {
            IAlarm ret = null;

            if (AlarmGroups?.Count() > 0)
            {
                foreach (var alarmGroup in AlarmGroups)
                {
                    ret = alarmGroup.Alarms?.FirstOrDefault(x => x.Id == id);
                    if (ret != null) break;
                }
            }

            return ret;
        }

        public IAlarmGroup FindGroupById(int id)
        {
            // Matches on ModelId, the same key AddAlarms uses to find an alarm's parent.
            if (alarmGroups == null || (alarmGroups != null && alarmGroups.Count == 0)) return null;
            foreach (var alarmGroup in alarmGroups)
            {
                if (alarmGroup.ModelId == id) return alarmGroup;


            }
            return null;
        }

        public IAlarmGroup FindGroupByName(string name)
        {
            if (alarmGroups == null || (alarmGroups != null && alarmGroups.Count == 0)) return null;
            // Culture-sensitive and case-sensitive, so "alarmgroup1" does not match "AlarmGroup1";
            // returns the first match.
            return alarmGroups.FirstOrDefault(alarmGroup => alarmGroup.Name.Equals(name, StringComparison.CurrentCulture));
        }

        /// <summary>
        /// IsModified is cleared in the finally block even when a save throws, and the exception
        /// still propagates; IsDirty is left unchanged.
        /// </summary>
        public void ForceSave()
        {
            try
            {
                _alarmDbConnector.Save(alarmGroups);
                _alarmDbConnector.Save(_operationLogGroup);
            }
            finally
            {
                IsModified = false;
            }
        }

        private Dictionary<string, Func<ImportRow, Dictionary<string, int>, ILevelAlarm>> alarmMethodMapper;
        private IAllAlarm allAlarmConfig;

        private int maxAlarmGroup;
        private int maxAlarmRecord;

        /// <summary>
        /// Null until the first Generate, so the first comparison with a bool fails and the first
        /// generation never takes the skip path.
        /// </summary>
        private bool?
            previousEncriptionEnabled =
                null; // check if the the configuration is changed from datalocation(local or remote) or encription is on/off

        private IAlarmGroup systemErrorGroup;
        private List<IAlarmGroup> alarmGroups;

        private Dictionary<string, Dictionary<string, List<IAlarm>>> _alarmCache;

        /// <summary>
        /// Returns at once on a validation error. The target path is under the simulation folder
        /// when outputPath ends with \Simulation\application, and under the transfer folder
        /// otherwise, in both cases at data\SharedBT\Alarm.db.
        /// </summary>
        public void Generate(string outputPath, bool isIncremental, bool isValidationError,
            Action<int, string, string> progressNotification = null)
        {
            if (isValidationError)
                return;

            const string databaseFileName = "Alarm.db";
            var targetFilePath =
                Path.Combine((
                    outputPath.EndsWith("\\Simulation\\application", StringComparison.OrdinalIgnoreCase)
                        ? AppEnvironmentService.CurrentSimulationPath
                        : AppEnvironmentService.CurrentTransferPath) + "\\data\\SharedBT", databaseFileName);
            // Encryption applies only to non-local storage; with DataLocation Internal the database
            // is copied plain even if Encryption is set. A null config means no encryption.
            var usingEnc = (allAlarmConfig?.Encryption ?? false) &&
                           allAlarmConfig?.DataLocation != DataLocation.Internal;
            // USBStorage maps to "usb", SDCard to "sd", anything else (including a null config) to an
            // empty string, which later selects the plain copy back to the target path.
            var dataLocation =
                allAlarmConfig?.DataLocation == DataLocation.USBStorage
                    ? "usb"
                    : allAlarmConfig?.DataLocation == DataLocation.SDCard ? "sd" : string.Empty;
            try
            {
                // Skips all work only when all five conditions hold: the same output location, an
                // unchanged target database timestamp, no outdated flag, and the same data
                // location and encryption state as the last run.
                if (IsGeneratedInSameLocation(outputPath) &&
                    LatestRTFileTimeStamp == DomainLayerUtilities.GetLastWriteTime(targetFilePath) &&
                    !IsRTFilesOutdated && previousDataLocation == dataLocation &&
                    previousEncriptionEnabled == usingEnc)
                    return;

                // Lowercase text because the value is substituted straight into the Lua template.
                var sysEnabled = "false";
                if (SystemEnable)
                    sysEnabled = "true";

                // With a null config, MaxRecord becomes a null int?, which Convert.ToString turns
                // into an empty string.
                var luaContent = GeneratedContentsTemplate
                    .Replace("#*SystemError*#", sysEnabled)
                    .Replace("#*MaxRecord*#",
                        Convert.ToString(allAlarmConfig?.MaxRecord, CultureInfo.InvariantCulture));
                // A null config makes the comparison false, so the old data is treated as not
                // overwritten.
                var content = luaContent.Replace("#*OverwriteOldData*#",
                    Convert.ToString((allAlarmConfig?.WhenExceedLimit == WhenExceedLimit.OverwriteOldData)
                        .ConvertBoolToLowCaseString(), CultureInfo.InvariantCulture));

                LuaCompiler.WriteFile(Path.Combine(outputPath, "Alarm.lua"), content);

                GenerateOperationLogLua(outputPath);
                GenerateAlarmExportLua(outputPath);

                // The labels are updated in the cached database before it is copied, so the target
                // receives the updated copy.
                if (File.Exists(Path.Combine(AppEnvironmentService.CurrentProjectCachePath, databaseFileName)))
                {
                    _alarmDbConnector.UpdateStateAndTypeLabel(Path.Combine(AppEnvironmentService.CurrentProjectCachePath, databaseFileName));
                }

                // The target file then serves as the source for the staged plain or encrypted copy
                // below.
                DomainLayerUtilities.CopyFile(Path.Combine(AppEnvironmentService.CurrentProjectCachePath, "Alarm.db"),
                    targetFilePath);

                // Staging folder that holds the final database between the target copy and its
                // placement.
                var tempFolderForTxDb = Path.Combine(outputPath, "TempDBFiles");
                System.IO.Directory.CreateDirectory(tempFolderForTxDb);

                // Encrypts from the target file into the staging folder; otherwise the staging
                // copy is a plain file copy.
                if (usingEnc)
                {
                    var encryptor = new DbEncryptor(targetFilePath, Path.Combine(tempFolderForTxDb, databaseFileName));
                    encryptor.CreateEncryptedTable();
                }
                else
                {
                    DomainLayerUtilities.CopyFile(targetFilePath, Path.Combine(tempFolderForTxDb, databaseFileName));
                }
                DeleteDatabase();

                // An empty data location copies the staged file back over the target path; for
                // Internal storage that file is never encrypted.
                if (string.IsNullOrEmpty(dataLocation))
                {
                    DomainLayerUtilities.CopyFile(Path.Combine(tempFolderForTxDb, databaseFileName), targetFilePath);
                }
                else
                {

                  
                    if (outputPath != Path.Combine(AppService?.CurrentSimulationPath, "application"))
                    {
                        var dirInfo = new DirectoryInfo(outputPath);
                        if (dirInfo.Parent != null)
                        {
                            var targetFolder =
                                System.IO.Directory.CreateDirectory(Path.Combine(dirInfo.Parent.FullName, "external",
                                    dataLocation, "application"));
                            DomainLayerUtilities.CopyFile(Path.Combine(tempFolderForTxDb, databaseFileName),
                            Path.Combine(targetFolder.FullName, databaseFileName));
                        }
                    }
                    else
                    {
                        DomainLayerUtilities.CopyFile(Path.Combine(tempFolderForTxDb, databaseFileName), targetFilePath);
                    }
                }
             
                // Directory.Delete without the recursive flag only succeeds on an empty folder, so
                // this second delete only removes a staging folder that is already empty.
                DomainLayerUtilities.DeleteDirectory(tempFolderForTxDb);
                if (System.IO.Directory.Exists(tempFolderForTxDb))
                    System.IO.Directory.Delete(tempFolderForTxDb);

                IsRTFilesOutdated = false;
            }
            catch
            {
                // Marks the runtime files outdated so the next Generate cannot take the skip path,
                // then rethrows the original exception.
                IsRTFilesOutdated = true;
                throw;
            }
            finally
            {
                // Runs even after a failure; the timestamp, data location and encryption state
                // recorded here feed the next run's skip check.
                LatestRTFileTimeStamp = DomainLayerUtilities.GetLastWriteTime(targetFilePath);
                previousDataLocation = dataLocation;
                previousEncriptionEnabled = usingEnc;
            }
        }
    }
}
