/*
 * Keeps an in-memory collection of user groups, each holding its users, as the working copy of the
 * project's security data, and persists it through the repositories of the injected database
 * connector. The create, paste and from-data methods build models through the factory, assign ids
 * and unique names, add them to the collection and re-run the count validations. Any change sets
 * IsDirty, either directly or through the subscribed change events. Saving, exporting and
 * generating first write the collection back to the cache database when it is dirty, by dropping
 * and recreating the tables. Generate then copies that database to a simulation or transfer
 * folder, and Export and Import pass database bytes through the runtime import-export object.
 */
namespace Bellero.DomainLayer.Services.UserManagement
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    using Bellero.DomainLayer.EventHandlers;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.UserManagement;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.UserManagement;
    using Bellero.DomainLayer.Interface.Services.UserManagement.ApplicationLimit;
    using Bellero.DomainLayer.Interface.Services.UserManagement.ImportExport;
    using Bellero.DomainLayer.Interfaces;
    using Bellero.DomainLayer.Models.Events;
    using Bellero.DomainLayer.Models.UserManagement;
    using Bellero.DomainLayer.Services.UserManagement.ImportExport;
    using Bellero.DomainLayer.Services.UserManagement.Repository;
    using Bellero.Infrastructure.Constants;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;       

    /// <summary>
    /// Serves as the user management service, as the naming service handed to NamingServiceHelper
    /// for unique names, and as a project change handler whose create, save and close hooks are
    /// overridden below.
    /// </summary>
    public sealed class UserManagementService : CoreServiceBase, IProjectChangeHandlers, IUserManagementService, INamingService
    {
        /// <summary>
        /// Suggested starting name passed to NamingServiceHelper.GetNextAvailableName when a user
        /// is created; the helper returns a name that the naming check reports as free.
        /// </summary>
        private const string USER_NAME_TEMPLATE = "User1";
        private const string USERGROUP_NAME_TEMPLATE = "UserGroup1";

        /// <summary>
        /// Read and cleared only in CreateUser: while it is set, the next created user clears it
        /// and publishes a data-changed event.
        /// </summary>
        private bool _previewEnabled;
        /// <summary>
        /// Working set of groups and their users; replaced on project creation, cleared on close,
        /// and written wholesale to the database by WriteToDB.
        /// </summary>
        private UserGroupCollection _userGroup;
        private IUserManagementFactory factory;
        /// <summary>
        /// Stored by SetMaxUserGroupCount and returned by GetMaxUserGroupCount; it stays zero until
        /// set.
        /// </summary>
        private int maxUserGroups;
        /// <summary>
        /// Stored by SetMaxUserCount and returned by GetMaxUserCount; it stays zero until set.
        /// </summary>
        private int maxUsers;
        /// <summary>
        /// Backing field for the lazily created Settings; OnClosingProject disposes it and sets it
        /// to null, so the next project builds its own.
        /// </summary>
        private ISettings _settings;
        /// <summary>
        /// Value of the "Enable" setting at the last Generate; it is null before the first run,
        /// which forces that first run to generate.
        /// </summary>
        private bool? previousDownload;

        /// <summary>
        /// The subscriptions and the validation registration are set up once per instance, before
        /// any project is loaded.
        /// </summary>
        public UserManagementService(IUserManagementDbConnector userManagementDbConnector, IUserManagementFactory factory, IRuntimeImportExport importExport)
        {
            this._userGroup = new UserGroupCollection();
            this.Context = userManagementDbConnector;
            this.factory = factory;

            // Any published data change or group change marks the service dirty, so the next save,
            // export or generate rewrites the database from memory.
            EventHandler.Subscribe<UserManagementServiceDataChangedArgs>(
                (args) =>
                {
                    this.IsDirty = true;
                });

            EventHandler.Subscribe<UserGroupChangedArgs>(
                (args) =>
                {
                    this.IsDirty = true;
                });

            this.ImportExport = importExport;
            // Registration runs on a background task, so the count validation functions may not be
            // registered yet when the constructor returns.
            this.UpdateValidationFunctions();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Creation is never refused here; a group or user count over the limit appears as
        /// validation feedback from ValidateProperty instead.
        /// </summary>
        public bool CanCreateUser
        {
            get
            {
                return true;
            }
        }

        public bool CanCreateUserGroup
        {
            get
            {
                return true;
            }
        }

        public IUserManagementDbConnector Context { get; }

        public IRuntimeImportExport ImportExport { get; private set; }

        public ISecurityApplicationLimit SecurityApplicationLimit
        {
            get
            {
                // Resolved from the service locator on every access rather than cached.
                return DomainServiceLocator.Default.Resolve<ISecurityApplicationLimit>();
            }
        }

        public ISettings Settings
        {
            get
            {
                // Created from the current target service on first access and cached until the
                // project closes or the instance is disposed.
                return this._settings ?? (this._settings = this.CreateSettings(this.targetService));
            }
        }

        IEnumerable<IUserGroup> IUserManagementService.UserGroup
        {
            get
            {
                // Returns the live collection, so callers see later additions and removals.
                return this._userGroup;
            }
        }

        /// <summary>
        /// Maps each count property to a feedback builder that CreateFeedbackItem looks up by
        /// property name; any other property falls back to the base builder. UserGroupCount is
        /// built with id 0 and an empty group name, and UserCount with the id and name of the
        /// affected group.
        /// </summary>
        private Dictionary<string, Func<int, string, ErrorIdentifier, FeedbackItem>> FeedBackCallbacks = new Dictionary<string, Func<int, string, ErrorIdentifier, FeedbackItem>>()
                              {
                                  { "UserGroupCount", (id, group, error) => new UserGroupFeedbackItem(error, id, group, "UserGroupCount") },
                                  { "UserCount", (id, group, error) => new UserGroupFeedbackItem(error, id, group, "UserCount") }
                              };

        private IRepository<IUserGroup> UserGroupRepository
        {
            get
            {
                // Read through Context on each access, so it follows whatever database
                // Context.Create opened last.
                return this.Context.UserGroupRepository;
            }
        }

        private IUserRepository UserRepository
        {
            get
            {
                return this.Context.UserRepository;
            }
        }

        internal override ServiceType ServiceType
        {
            get
            {
                return ServiceType.UserManagementService;
            }
        }

        /// <summary>
        /// Get the target service to retrieve its settings
        /// </summary>
        private ITargetService targetService
        {
            get
            {
                // Resolved on every access, so Settings and Export use whichever target service is
                // registered at that time.
                return DomainServiceLocator.Default.Resolve<ITargetService>();
            }
        }

        /// <summary>
        /// Adds a user to the group named by its GroupId and returns its id. With generateId the id
        /// becomes one above the highest id in any group, so existing ids 1, 2 and 5 give 6.
        /// UserCount is then validated for that group with the new count.
        /// </summary>
        public int AddUser(IUser user, bool generateId = true)
        {
            // The group with the user's GroupId must already be in the collection, because the
            // result is used without a null check.
            IUserGroup userGroup = this._userGroup.FindItemById(user.GroupId);
            if (generateId)
            {
                user.UserId = this.GetUserId();
            }

            userGroup.AddUser(user);
            this.ValidateProperty("UserCount", userGroup.Users.Count(), user.GroupId);
            return user.UserId;
        }

        /// <summary>
        /// Always overwrites the group's id with the next free one. Only a true ignoreChangeEvent
        /// raises the Add collection notification; paste and data import pass false.
        /// </summary>
        public void AddUserGroup(IUserGroup group, bool ignoreChangeEvent)
        {
            group.GroupId = this._userGroup.GetNextAvailableId();
            this._userGroup.Add(group);

            // Validated after the add, so the count includes the new group.
            this.ValidateProperty("UserGroupCount", this._userGroup.Count);

            if (ignoreChangeEvent)
            {
                this.UserGroupAddedEvent(group);
            }
        }

        /// <summary>
        /// When ignoreIdGeneration is true the caller's GroupId is kept as given;
        /// CreateUserGroupFromData uses this when its data carries a parseable id.
        /// </summary>
        public void AddUserGroup(IUserGroup group, bool ignoreChangeEvent, bool ignoreIdGeneration)
        {
            if (!ignoreIdGeneration)
            {
                group.GroupId = this._userGroup.GetNextAvailableId();
            }

            this._userGroup.Add(group);

            this.ValidateProperty("UserGroupCount", this._userGroup.Count);

            if (ignoreChangeEvent)
            {
                this.UserGroupAddedEvent(group);
            }
        }

        /// <summary>
        /// Always raises the Add notification and returns the id that was assigned.
        /// </summary>
        public int AddUserGroup(IUserGroup group)
        {
            this.AddUserGroup(group, true);
            return group.GroupId;
        }

        public ISettings CreateSettings(ITargetService service)
        {
            return this.factory.CreateSettings(service);
        }

        /// <summary>
        /// Builds a user named from USER_NAME_TEMPLATE, adds it to the given group with a fresh id
        /// and marks the service dirty.
        /// </summary>
        public IUser CreateUser(int groupId)
        {
            IUser user = this.factory.CreateUser(groupId, NamingServiceHelper.GetNextAvailableName(this, USER_NAME_TEMPLATE, int.MaxValue, CopyModelType.User, groupId), DateTime.Now);
            if (this._previewEnabled)
            {
                this._previewEnabled = false;
                // Fires only for the first user created while the preview flag is set, because the
                // flag is cleared first.
                this.EventPublisher.Publish(new UserManagementServiceDataChangedArgs());
            }

            this.IsDirty = true;

            // generateId is true, so any id the factory set is replaced by one above the current
            // maximum.
            this.AddUser(user, true);
            return user;
        }

        /// <summary>
        /// Builds a user from a property dictionary without adding it; null data gives null. "Name"
        /// and "IsHashedPassword" must be present or the indexer throws; UserId defaults to 0 and
        /// GroupId to -1 when absent or null. For example, Name "Op", UserId "7" and no GroupId
        /// give user 7 in group -1.
        /// </summary>
        public IUser CreateUserFromData(Dictionary<string, object> data)
        {
            IUser user = null;

            if (data != null)
            {
                var name = Convert.ToString(data["Name"], CultureInfo.InvariantCulture);
                int userId = 0;
                if (data.ContainsKey("UserId") && data["UserId"] != null)
                {
                    userId = Convert.ToInt32(data["UserId"].ToString(), CultureInfo.InvariantCulture);
                }

                int groupId = -1;
                if (data.ContainsKey("GroupId") && data["GroupId"] != null)
                {
                    groupId = Convert.ToInt32(data["GroupId"].ToString(), CultureInfo.InvariantCulture);
                }

                bool isPasswordHashed = Convert.ToBoolean(data["IsHashedPassword"], CultureInfo.InvariantCulture);

                user = this.factory.CreateUser(groupId, data);
                // Name, id and the hashed flag are set after the factory call, so these values win
                // over anything the factory read from the same dictionary.
                user.Name = name;
                user.UserId = userId;
                user.IsHashedPassword = isPasswordHashed;
            }

            return user;
        }

        /// <summary>
        /// Names the group from USERGROUP_NAME_TEMPLATE; AddUserGroup assigns its id and raises the
        /// Add notification.
        /// </summary>
        public IUserGroup CreateUserGroup()
        {
            IUserGroup group = this.factory.CreateUserGroup(NamingServiceHelper.GetNextAvailableName(this, USERGROUP_NAME_TEMPLATE, int.MaxValue, CopyModelType.UserGroup));

            group.GroupId = this.AddUserGroup(group);
            this.IsDirty = true;

            return group;
        }

        /// <summary>
        /// Rebuilds a group and its users from a dictionary and adds both without a collection
        /// notification. A "GroupId" that parses, such as "3", is kept; a missing or unparseable
        /// one gets the next free id. Each user is moved into this group and given a fresh id by
        /// AddUserLocal, so the user ids stored in the data are not kept.
        /// </summary>
        public IUserGroup CreateUserGroupFromData(Dictionary<string, object> data)
        {
            IUserGroup userGroup = null;

            if (data != null)
            {
                var name = Convert.ToString(data["Name"], CultureInfo.InvariantCulture);

                userGroup = this.factory.CreateUserGroup(name, data);

                int groupId;
                if (data.ContainsKey("GroupId") && int.TryParse(data["GroupId"].ToString(), out groupId))
                {
                    userGroup.GroupId = groupId;
                    this.AddUserGroup(userGroup, false, true);
                }
                else
                {
                    this.AddUserGroup(userGroup, false);
                }

                // "Users" must hold a List<object> of dictionaries; any other value makes the
                // as-cast null, and Cast then throws.
                foreach (var userProperty in (data["Users"] as List<object>).Cast<Dictionary<string, object>>())
                {
                    IUser user = this.CreateUserFromData(userProperty);
                    user.GroupId = userGroup.GroupId;
                    this.AddUserLocal(user, false);
                }
            }

            return userGroup;
        }

        /// <summary>
        /// No parent id is passed, so the check covers the whole model type.
        /// </summary>
        public string GetSuggestedName(string suggestedName, CopyModelType modelType)
        {
            return NamingServiceHelper.GetNextAvailableName(this, suggestedName, int.MaxValue, modelType);
        }

        /// <summary>
        /// Group names are checked against the group collection, and user names against the users
        /// of every group. parentId and additionalInfo are not used, so the group id CreateUser
        /// passes does not narrow the check, and any other model type always reports false. Every
        /// group's Users must be a UserCollection or the cast throws.
        /// </summary>
        public bool DoesSuggestedNameExist(string suggestedNewName, CopyModelType modelType, int? parentId = null, object additionalInfo = null)
        {
            return (modelType == CopyModelType.UserGroup && this._userGroup.ContainsName(suggestedNewName))
                        || (modelType == CopyModelType.User && this._userGroup.Any(x => ((UserCollection)x.Users).ContainsName(suggestedNewName)));
        }

        /// <summary>
        /// Writes an encrypted copy of the cache database to path and returns true on success. An
        /// IOException while writing produces invalid-path feedback and returns false; failures
        /// before the try, such as reading the database, propagate.
        /// </summary>
        public bool Export(string path, string key)
        {
            ITargetService targetService = DomainServiceLocator.Default.Resolve<ITargetService>();

            Header header = new Header();

            // Without a target or its SecuritySettings property, the header stays a default
            // Header.
            if (targetService != null && targetService.Target != null && targetService.Target.Properties["SecuritySettings"] != null)
            {
                header = new Header
                {
                    DownloadLevel = Convert.ToUInt16(targetService.Target.Properties["SecurityLevel"], CultureInfo.InvariantCulture),
                    EnablePasswordManagement = Convert.ToByte((bool)this.Settings.Properties["PasswordManagement"]),
                    EnablePasswordStrength = Convert.ToByte((bool)this.Settings.Properties["PasswordComplexity"]),
                    IsComplexPassword = Convert.ToUInt16(this.Settings.Properties["PasswordComplexity"], CultureInfo.InvariantCulture),
                    PasswordMinLength = (ushort)((bool)this.Settings.Properties["PasswordComplexity"] ? 6 : 1),
                    Hash = new byte[32],
                    Signature = 4056474672u
                };
                header.Hash[0] = 1;
            }

            this.ImportExport.CachePath = this.AppEnvironmentService.CurrentProjectCachePath;

            // Pending edits are written first, so the exported bytes match the in-memory model.
            if (this.IsDirty)
            {
                this.WriteToDB();
            }

            bool isExportSuccess = false;
            var databaseFile = Path.Combine(this.AppEnvironmentService.CurrentProjectCachePath, "Security.db");
            // The whole database file is read and transformed before the try, so only the file
            // write is covered by the catch.
            byte[] buffer = this.ImportExport.Export(key, File.ReadAllBytes(databaseFile), header);

            try
            {
                // FileMode.Create truncates an existing file at path.
                using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
                {
                    stream.Write(buffer, 0, buffer.Length);
                }

                isExportSuccess = true;
            }
            catch (IOException)
            {
                this.CreateFeedbackInformation(Localization.Message_Invalid_Path);
            }

            return isExportSuccess;
        }

        /// <summary>
        /// Linear search through the groups that returns the first user with the id, or null.
        /// Groups whose Users is null are skipped.
        /// </summary>
        public IUser FindUserById(int userId)
        {
            IUser user = null;

            if (this._userGroup != null && this._userGroup.Count > 0)
            {
                foreach (IUserGroup userGroup in this._userGroup)
                {
                    user = userGroup.Users?.FirstOrDefault(x => x.UserId == userId);
                    if (user != null)
                    {
                        break;
                    }
                }
            }

            return user;
        }

        public IUserGroup FindUserGroupById(int groupId)
        {
            IUserGroup group = null;
            // The bool result is ignored; the method returns whatever TryFindItemById leaves in
            // the out value.
            this._userGroup.TryFindItemById(groupId, out group);
            return group;
        }

        public IUserGroup FindUserGroupByName(string name)
        {
            return this._userGroup.FindItemByName(name);
        }

        /// <summary>
        /// Copies and regenerates the security database into the output data folder unless a
        /// validation error is flagged or nothing has changed since the last run. Success clears
        /// IsRTFilesOutdated, failure sets it and rethrows, and either way the file time and the
        /// "Enable" value are recorded.
        /// </summary>
        public void Generate(string outputPath, bool isIncremental, bool isValidationError, Action<int, string, string> progressNotification = null)
        {
            if (isValidationError)
            {
                return;
            }

            // The match ignores case: an outputPath ending in \Simulation\application writes under
            // CurrentSimulationPath\data\SharedBT, and any other path writes under
            // CurrentTransferPath\data\SharedBT.
            string outputPathnew = outputPath.EndsWith(@"\Simulation\application", StringComparison.OrdinalIgnoreCase)
                ? Path.Combine(this.AppEnvironmentService.CurrentSimulationPath, "data\\SharedBT")
                : Path.Combine(this.AppEnvironmentService.CurrentTransferPath, "data\\SharedBT");

            var fileName = Path.Combine(outputPathnew, "Security.db");
            // The "Enable" setting must hold a bool or the cast throws.
            bool sessionSecurityToggle = (bool)this.Settings.Properties["Enable"];
            try
            {
                // Skips only when all four hold: same location, an unchanged file time, no
                // outdated flag, and the same "Enable" value as the last run. Toggling Enable
                // alone forces regeneration.
                if (this.IsGeneratedInSameLocation(outputPathnew)
                        && this.LatestRTFileTimeStamp.Equals(DomainLayerUtilities.GetLastWriteTime(fileName))
                        && !this.IsRTFilesOutdated
                        && this.previousDownload.HasValue && this.previousDownload.Equals(sessionSecurityToggle))
                {
                    return;
                }

                this.GenerateDatabase(outputPathnew, this.AppEnvironmentService, this.Context.UserRepository);
                this.IsRTFilesOutdated = false;
            }
            catch
            {
                // Marks the files outdated, so the next call regenerates even if the file time
                // happens to match.
                this.IsRTFilesOutdated = true;
                throw;
            }
            finally
            {
                // Runs on the early return and on failure too, so the stored time is that of
                // whatever file exists afterwards.
                this.LatestRTFileTimeStamp = DomainLayerUtilities.GetLastWriteTime(fileName);
                this.previousDownload = sessionSecurityToggle;
            }
        }

        public bool GetCanCreateUser(int groupId)
        {
            // groupId is not used; creation is always allowed.
            return true;
        }

        public int GetMaxUserCount()
        {
            return this.maxUsers;
        }

        public int GetMaxUserGroupCount()
        {
            return this.maxUserGroups;
        }

        public IEnumerable<IUserGroup> GetUserGroup(int minLevel)
        {
            // Deferred query with an inclusive bound: minLevel 2 yields the groups at level 2 and
            // above, evaluated against the collection when enumerated.
            return this._userGroup.Where(userGroup => userGroup.SecurityLevel >= minLevel);
        }

        public Tuple<Dictionary<IUserGroup, List<IUser>>, bool, bool> Import(string path, string key)
        {
            // Import does not change the collection; the caller receives the parsed groups and
            // users and decides what to apply.
            this.ImportExport.CachePath = this.AppEnvironmentService.CurrentProjectCachePath;

            return this.ImportExport.Import(File.ReadAllBytes(path), key);
        }

        public EncryptionErrorType IsValid(string file, string password)
        {
            // The whole file is read and passed with the password to the import-export object,
            // which reports the outcome as an EncryptionErrorType.
            return this.ImportExport.IsValid(password, File.ReadAllBytes(file));
        }

        /// <summary>
        /// Takes the user out of the old group if it is there and adds it to the new group if it is
        /// missing. Each group's UserCount is revalidated, and removed and added events carry
        /// false, where OnUserAdded and OnUserRemoved pass true.
        /// </summary>
        public void MoveUser(IUser user, int oldGroupId, int newGroupId)
        {
            // Set before anything else, so the service is marked dirty even when neither group
            // changes.
            this.IsDirty = true;

            IUserGroup userGroup = this._userGroup.FindItemById(oldGroupId);

            if (userGroup.ContainsUser(user))
            {
                userGroup.RemoveUser(user);
                this.ValidateProperty("UserCount", userGroup.Users.Count(), userGroup.GroupId);
                this.EventPublisher.Publish(new UsersRemovedEvent(Tuple.Create<IEnumerable<IUser>, bool>(new List<IUser> { user }, false)));
            }

            // The new group must exist, because ContainsUser is called on the lookup result
            // without a null check.
            userGroup = this._userGroup.FindItemById(newGroupId);

            if (!userGroup.ContainsUser(user))
            {
                userGroup.AddUser(user);
                this.ValidateProperty("UserCount", userGroup.Users.Count(), userGroup.GroupId);
                this.EventPublisher.Publish(new UsersAddedEvent(Tuple.Create<IEnumerable<IUser>, bool>(new List<IUser> { user }, false)));
            }
        }

        public override void OnClosingProject()
        {
            // Disposing and clearing the settings makes the next project build them from its own
            // target.
            this._settings?.Dispose();
            this._settings = null;
            this._userGroup.Clear();

            base.OnClosingProject();
        }

        /// <summary>
        /// Opens the database at path, loads every group, and fills each with the users stored
        /// under its id. Groups whose Users is not a UserCollection are not added. A target
        /// validation request then goes out, and IsDirty is left unchanged.
        /// </summary>
        public override void OnProjectCreating(string path)
        {
            this._userGroup = new UserGroupCollection();
            this.Context.Create(path);

            foreach (IUserGroup userGroup in this.UserGroupRepository.GetAll())
            {
                UserCollection userColl = userGroup.Users as UserCollection;

                if (userColl != null)
                {
                    // The users are read into a list before they are added to the group
                    // collection.
                    foreach (IUser user in this.UserRepository.GetUsersByGroupId(userGroup.GroupId).ToList<IUser>())
                    {
                        userColl.Add(user);
                    }

                    this._userGroup.Add(userGroup);
                }
            }

            this.EventPublisher.Publish(new ValidateTargetPropertyEvent());
            base.OnProjectCreating(path);
        }

        public override void OnSavingProject()
        {
            // Writes only when there are unsaved changes; the write itself clears IsDirty.
            if (this.IsDirty)
            {
                this.WriteToDB();
            }

            base.OnSavingProject();
        }

        public void OnUserAdded(IEnumerable<IUser> users)
        {
            // Publishes the users with the flag set to true; MoveUser publishes the same event
            // with false.
            this.EventPublisher.Publish(new UsersAddedEvent(Tuple.Create(users, true)));
        }

        public void OnUserRemoved(IEnumerable<IUser> users)
        {
            this.EventPublisher.Publish(new UsersRemovedEvent(Tuple.Create(users, true)));
        }

        /// <summary>
        /// Pastes groups from a JSON list of group dictionaries, returning the groups created and
        /// an empty list when the data is not a list. Each group gets a unique name and a fresh id
        /// and is added without a collection notification. Its users get fresh ids and unique names
        /// too, and a final progress update of 100 is always published.
        /// </summary>
        public IList<IUserGroup> PasteGroup(string jsonData)
        {
            var groupList = new List<IUserGroup>();

            var clipBoardData = JsonHelper.Deserialize(jsonData) as List<object>;

            if (clipBoardData == null)
            {
                return new List<IUserGroup>();
            }

            int count = 1;
            int totalGroup = clipBoardData.Count;

            foreach (var entry in clipBoardData)
            {
                // Integer progress truncated from the entry position: with 3 entries it reports
                // 33, 66 and 100. Entries that are not dictionaries still advance it.
                var progress = (count / (double)totalGroup) * 100;
                count++;

                this.EventPublisher.Publish(new CopyPasteProgressUpdated((int)progress));
                var properties = entry as Dictionary<string, object>;

                if (properties != null)
                {
                    var groupName = Convert.ToString(properties["Name"], CultureInfo.InvariantCulture);
                    // Made unique against existing group names, so pasting "Admins" next to an
                    // existing "Admins" yields a different name.
                    groupName = NamingServiceHelper.GetNextAvailableName(this, groupName, int.MaxValue, CopyModelType.UserGroup);
                    IUserGroup userGroup = this.factory.CreateUserGroup(groupName, properties);

                    this.AddUserGroup(userGroup, false);

                    foreach (var userProperty in (properties["Users"] as List<object>).Cast<Dictionary<string, object>>())
                    {
                        IUser user = this.GetUserFrom(userProperty, userGroup.GroupId);
                        this.AddUser(user, true);
                    }

                    groupList.Add(userGroup);
                }
            }

            this.EventPublisher.Publish(new CopyPasteProgressUpdated(100));
            return groupList;
        }

        /// <summary>
        /// Pastes users into groupID, or resolves each user's group from its "GroupName" when
        /// groupID is -1. Every entry must be a dictionary, or Cast throws partway through, after
        /// earlier users have already been added.
        /// </summary>
        public IList<IUser> PasteUsers(string jsonData, int groupID)
        {
            var userList = new List<IUser>();

            var clipBoardData = JsonHelper.Deserialize(jsonData) as List<object>;
            if (clipBoardData == null)
            {
                return new List<IUser>();
            }

            int count = 1;
            int totalGroup = clipBoardData.Count;

            foreach (Dictionary<string, object> properties in clipBoardData.Cast<Dictionary<string, object>>())
            {
                var progress = (count / (double)totalGroup) * 100;
                count++;

                this.EventPublisher.Publish(new CopyPasteProgressUpdated((int)progress));

                int localGroupID = groupID;
                // "GroupName" is read only in this case; when no group has that name, the user
                // keeps -1 as its group id.
                if (groupID == -1)
                {
                    // If the group exists, add the user there, otherwise keep adding to
                    // the runtime security group
                    string groupName = Convert.ToString(properties["GroupName"], CultureInfo.InvariantCulture);
                    if (this._userGroup.ContainsName(groupName))
                    {
                        localGroupID = this._userGroup.FindItemByName(groupName).GroupId;
                    }
                }

                IUser user = this.GetUserFrom(properties, localGroupID);
                // A null list entry gives a null user, which is skipped without being counted in
                // the result.
                if (user != null)
                {
                    this.AddUser(user, true);
                    userList.Add(user);
                }
            }

            return userList;
        }

        /// <summary>
        /// The snapshot lets callers pass a group's own Users, as RemoveUserGroup does, without the
        /// removals disturbing the enumeration. For each user this removes it, revalidates its
        /// group's count and publishes its errors in an old-errors event.
        /// </summary>
        public void RemoveUser(IEnumerable<IUser> users)
        {
            foreach (IUser user in users.ToList())
            {
                IUserGroup group = this._userGroup.FindItemById(user.GroupId);
                group.RemoveUser(user);
                this.IsDirty = true;
                this.ValidateProperty("UserCount", group.Users.Count(), group.GroupId);
                this.EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((user as IValidate).GetErrorsOrEmpty()));
            }
        }

        /// <summary>
        /// Same steps as the list overload for one user, but the errors are published before the
        /// count is revalidated.
        /// </summary>
        public void RemoveUser(IUser user)
        {
            IUserGroup group = this._userGroup.FindItemById(user.GroupId);

            this.IsDirty = true;
            group.RemoveUser(user);
            this.EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld((user as IValidate).GetErrorsOrEmpty()));
            this.ValidateProperty("UserCount", group.Users.Count(), group.GroupId);
        }

        /// <summary>
        /// Removes only groups found in the collection. It clears each group's users first, then
        /// removes the group, raises Remove with its former index, and requests target validation.
        /// The group count is validated once at the end, even if nothing was removed.
        /// </summary>
        public void RemoveUserGroup(List<IUserGroup> groups)
        {
            foreach (IUserGroup group in groups)
            {
                // The index is taken before removal, so the notification reports where the group
                // used to be.
                int index = this._userGroup.IndexOf(group);
                if (index != -1)
                {
                    this.RemoveUser(group.Users.ToList<IUser>());

                    this.IsDirty = true;

                    this._userGroup.Remove(group);

                    this.OnCollectionChanged(NotifyCollectionChangedAction.Remove, group, index);

                    this.EventPublisher.Publish(new ValidateTargetPropertyEvent());
                }
            }

            this.ValidateProperty("UserGroupCount", this._userGroup.Count);
        }

        /// <summary>
        /// Revalidates every group's UserCount against the new limit; a group whose Users is null
        /// is validated with a null count.
        /// </summary>
        public void SetMaxUserCount(int count)
        {
            this.maxUsers = count;

            foreach (var userGroup in this._userGroup)
            {
                this.ValidateProperty("UserCount", userGroup.Users?.Count(), userGroup.GroupId);
            }
        }

        public void SetMaxUserGroupCount(int count)
        {
            this.maxUserGroups = count;
            // Revalidates immediately, so lowering the limit below the current group count shows
            // feedback at once.
            this.ValidateProperty("UserGroupCount", this._userGroup.Count);
        }

        public void UserGroupAddedEvent(IUserGroup group)
        {
            // The index passed is the position of the last item once the group has been added.
            this.OnCollectionChanged(NotifyCollectionChangedAction.Add, group, this._userGroup.Count - 1);
        }

        /// <summary>
        /// Maps a feedback item to the model that owns the error. Count errors belong to the
        /// service, so they map to null. A user item resolves to the matching user in its group,
        /// and any other group item resolves to the group itself.
        /// </summary>
        internal override IValidate GetErrorModel(IFeedbackItem feedbackItem)
        {
            UserFeedbackItem userFeedbacItem = feedbackItem as UserFeedbackItem;
            IValidate model;
            if (userFeedbacItem != null)
            {
                IUserGroup group = this._userGroup?.FindItemById(userFeedbacItem.GroupId);

                // The UserCount key includes the group name, so for group "Admins" it is compared
                // against "UserCountAdmins".
                if (userFeedbacItem.PropertyName == this.GetPropertyKey("UserCount", userFeedbacItem.GroupId))
                {
                    model = null;
                }
                else
                {
                    // Null when the group or the user is not found.
                    model = group?.Users?.FirstOrDefault(user => user.UserId == userFeedbacItem.UserId) as IValidate;
                }
            }
            else
            {
                var userGroupFeedbackItem = feedbackItem as UserGroupFeedbackItem;
                if (userGroupFeedbackItem != null)
                {
                    // GetPropertyKey adds no suffix to UserGroupCount, so that comparison is
                    // against plain "UserGroupCount".
                    if (userGroupFeedbackItem.PropertyName == GetPropertyKey("UserGroupCount", userGroupFeedbackItem.GroupId)
                        || userGroupFeedbackItem.PropertyName == GetPropertyKey("UserCount", userGroupFeedbackItem.GroupId))
                    {
                        model = null;
                    }
                    else
                    {
                        model = this._userGroup?.FindItemById(userGroupFeedbackItem.GroupId) as IValidate;
                    }
                }
                else
                {
                    model = null;
                }
            }

            return model;
        }

        /// <summary>
        /// For UserCount, parameter[0] must be an int group id of an existing group, since its Name
        /// is read for the feedback text. UserGroupCount is built with id 0 and an empty name, and
        /// other properties go to the base with their parameters dropped.
        /// </summary>
        protected override IFeedbackItem CreateFeedbackItem(ErrorIdentifier error, string propertyName, params object[] parameter)
        {
            Func<int, string, ErrorIdentifier, FeedbackItem> createFeedBack;
            if (this.FeedBackCallbacks.TryGetValue(propertyName, out createFeedBack))
            {
                string groupName = string.Empty;
                if (propertyName.Equals("UserCount"))
                {
                    var groupId = (int)parameter[0];
                    groupName = this._userGroup.FindItemById(groupId).Name;
                    return createFeedBack(groupId, groupName, error);
                }

                return createFeedBack(0, groupName, error);
            }

            return base.CreateFeedbackItem(error, propertyName);
        }

        /// <summary>
        /// Gives each group its own UserCount key by appending the group name: group 4 named "Ops"
        /// gives "UserCountOps". An unknown id leaves the suffix empty and the key "UserCount";
        /// other properties keep their name even when parameters are given.
        /// </summary>
        protected override string GetPropertyKey(string property, params object[] parameter)
        {
            var key = property;

            if (parameter != null && parameter.Length > 0)
            {
                var parameterPartOfKey = string.Empty;

                if (property.Equals("UserCount"))
                {
                    var groupId = (int)parameter[0];
                    var group = this._userGroup.FindItemById(groupId);

                    if (group != null)
                    {
                        parameterPartOfKey = group.Name;
                    }
                }

                key = key + parameterPartOfKey;
            }

            return key;
        }

        /// <summary>
        /// Works like AddUser, but the flag is inverted: false generates a new id and true keeps
        /// the user's id. Nothing is returned.
        /// </summary>
        private void AddUserLocal(IUser user, bool ignoreIdGeneration)
        {
            IUserGroup userGroup = this._userGroup.FindItemById(user.GroupId);
            if (!ignoreIdGeneration)
            {
                user.UserId = this.GetUserId();
            }

            userGroup.AddUser(user);
            this.ValidateProperty("UserCount", userGroup.Users.Count(), user.GroupId);
        }

        /// <summary>
        /// Copies the cache database into the output folder and runs the repository's generation
        /// step on the copy.
        /// </summary>
        private void GenerateDatabase(string outputPath, IApplicationEnvService service, IUserRepository rep)
        {
            string source = Path.Combine(service.CurrentProjectCachePath, "Security.db");
            string destination = Path.Combine(outputPath, "Security.db");

            DomainLayerUtilities.CopyFile(source, destination);
            rep.Generate(destination);
        }

        /// <summary>
        /// Returns one above the highest id, or 1 for an empty set; gaps are not reused, so {1, 2,
        /// 5} gives 6.
        /// </summary>
        private int GetNextUserId(HashSet<int> ids)
        {
            int maxValue = 0;

            if (ids.Count > 0)
            {
                maxValue = ids.Max();
            }

            return maxValue + 1;
        }

        /// <summary>
        /// Builds a user for groupId with a fresh id and a name that is unique across all groups;
        /// any id in the properties is discarded. "Name" and "IsHashedPassword" are required keys,
        /// and null properties give null.
        /// </summary>
        private IUser GetUserFrom(Dictionary<string, object> properties, int groupId)
        {
            IUser user = null;
            if (properties != null)
            {
                var name = Convert.ToString(properties["Name"], CultureInfo.InvariantCulture);
                var isPasswordHashed = Convert.ToBoolean(properties["IsHashedPassword"], CultureInfo.InvariantCulture);

                user = this.factory.CreateUser(groupId, properties);
                // GetUserId and the name check only see users already in the collection, so each
                // user must be added before the next is built, or two would get the same id. The
                // paste methods do add each user immediately.
                user.UserId = this.GetUserId();
                user.Name = NamingServiceHelper.GetNextAvailableName(this, name, int.MaxValue, CopyModelType.User);
                user.IsHashedPassword = isPasswordHashed;
            }

            return user;
        }

        private int GetUserId()
        {
            // Collects ids from every group, so ids stay unique across the whole model; every
            // group must have a non-null Users.
            var userIds = from userGroup in this._userGroup from user in userGroup.Users select user.UserId;

            return this.GetNextUserId(new HashSet<int>(userIds));
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, IUserGroup group, int index)
        {
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, group, index));
        }

        /// <summary>
        /// Notifies subscribers first, then validates added groups or publishes the errors of
        /// removed items.
        /// </summary>
        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = this.CollectionChanged;

            if (handler != null)
            {
                handler(this, e);
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IModelValidate item in e.NewItems.OfType<IModelValidate>())
                    {
                        IUserGroup grp = item as IUserGroup;

                        if (grp != null && item != null)
                        {
                            // nameof yields "Name", so only the Name property and the property
                            // collection of the added group are validated.
                            item.Validate(nameof(grp.Name));
                            item.ValidatePropertiesCollection(grp.Properties);
                        }
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (IValidate item in e.OldItems.OfType<IValidate>())
                    {
                        this.EventPublisher.Publish(ModelErrorStateChangedEvent.CreateOld(item.GetErrors()));
                    }

                    break;
            }
        }

        /// <summary>
        /// Publishes the UserGroupCount and UserCount validation functions, each with a read-only
        /// parameter map holding this service under "Service".
        /// </summary>
        private void UpdateValidationFunctions()
        {
            Task.Run(() =>
            {
                var localServiceParameter = new Dictionary<string, object>();
                localServiceParameter.Add("Service", this);

                var groupCountValidationFunction = UserGroupValidator.GetValidationFunction("UserGroupCount");

                if (groupCountValidationFunction != null)
                {
                    this.EventPublisher.Publish(new ServiceValidationAddedEvent(this, "UserGroupCount", groupCountValidationFunction, new ReadOnlyDictionary<string, object>(localServiceParameter)));
                }

                var userCountValidationFunction = UserGroupValidator.GetValidationFunction("UserCount");

                if (groupCountValidationFunction != null)
                {
                    this.EventPublisher.Publish(new ServiceValidationAddedEvent(this, "UserCount", userCountValidationFunction, new ReadOnlyDictionary<string, object>(localServiceParameter)));
                }
            });
        }

        /// <summary>
        /// Rewrites the database in full: it drops and recreates both tables and the database
        /// information, then inserts every group followed by its users. It compacts the file and
        /// then clears IsDirty. An exception partway through leaves IsDirty true, so the next save
        /// tries again.
        /// </summary>
        private void WriteToDB()
        {
            this.UserGroupRepository.DeleteTable();
            this.UserRepository.DeleteTable();
            this.UserGroupRepository.Create();
            this.UserRepository.Create();
            this.UserRepository.CreateDbInformation();

            foreach (IUserGroup grp in this._userGroup)
            {
                this.UserGroupRepository.Add(grp);
                foreach (IUser usr in grp.Users)
                {
                    this.UserRepository.Add(usr);
                }
            }

            this.UserRepository.RunVacuum();
            this.IsDirty = false;
        }

        /// <summary>
        /// Revalidates the Password of each User that is not yet hashed and raises Password change
        /// notifications for all User instances. It then restores the dirty flag saved at the
        /// start, so the validation pass alone does not mark the service dirty.
        /// </summary>
        public override void Validate()
        {
            var state = this.IsDirty;

            var users = from userGroup in this._userGroup from user in userGroup.Users select user;
            foreach (var user in users)
            {
                if (!user.IsHashedPassword)
                {
                    User defaultUser = user as User;
                    if (defaultUser != null)
                    {
                        defaultUser.Validate("Password");
                        defaultUser.OnExternalPropertyChanged("Password");
                    }
                }

                (user as User)?.OnExternalPropertyChanged("Password");
            }

            this.IsDirty = state;
        }

        /// <summary>
        /// Disposes the current instance. 
        /// </summary>
        /// <param name="disposing">If true, managed resources should be disposed; otherwise, only unmanaged resources should be released.</param>
        protected override void Dispose(bool disposing)
        {
            // The cached settings reference is cleared after base disposal.
            base.Dispose(disposing);
            this._settings = null;
        }
    }
}
