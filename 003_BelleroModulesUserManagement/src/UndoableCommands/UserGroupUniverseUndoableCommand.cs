/*
 * Makes add, remove, paste and property-update operations on user groups undoable. The action
 * given at construction selects, through two lookup maps, what redo and undo run. Add and Paste
 * restore groups, Remove deletes them, and Update writes the new or old value into every listed
 * group. Before groups are deleted, SaveTempLocation serializes them with their users to a
 * numbered JSON file in the temp directory, and Add rebuilds them from that file through the
 * service. A static counter shared by all instances numbers these files. The undo description is
 * built once, at construction, from localized labels.
 */
namespace Bellero.Modules.UserManagement.UndoableCommands
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Models.UserManagement;
    using Bellero.DomainLayer.Interface.Services.UserManagement;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Logging.Services;
    using Bellero.Modules.UserManagement.ViewModels;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;
    using WPFLocalizeExtension.Extensions;

    public class UserGroupUniverseUndoableCommand : ExtendedUndoableCommand
    {
        /// <summary>
        /// Ids of the groups the command acts on. Each operation looks them up again through the
        /// service, so ids that no longer resolve are skipped rather than causing a failure.
        /// </summary>
        public IEnumerable<int> UserGroups;
        /// <summary>
        /// Static, so the counter is shared by every instance and temp file names stay distinct
        /// across commands; it is decremented when the file of the latest number is consumed, so a
        /// later save can reuse that number.
        /// </summary>
        private static int _tempFileId;
        /// <summary>
        /// Redo map: Add and Paste both rebuild groups from the snapshot file, Remove deletes them,
        /// and Update applies the new value.
        /// </summary>
        private readonly IDictionary<UndoableAction, Action> _redoActionDictionary;
        private readonly UndoableAction _undoableAction;
        /// <summary>
        /// Undo map, the mirror of the redo map: Add and Paste are undone by removing the groups,
        /// and Remove is undone by rebuilding them from the file.
        /// </summary>
        private readonly IDictionary<UndoableAction, Action> _undoActionDictionary;
        private readonly IUserManagementService _userManagementService;
        /// <summary>
        /// Path of the JSON snapshot. Only SaveTempLocation replaces the initial value, so Add
        /// reads the latest snapshot this instance wrote.
        /// </summary>
        private string _fileName;
        private object mNewValue;
        private object mOldValue;
        private string mPropertyName;
        private IUserManagementUniverseItemViewModel mUserManagementUniverseItemViewModel;

        public UserGroupUniverseUndoableCommand(
            UndoableAction undoableAction,
            IUserManagementService userManagementService,
            IEnumerable<int> userGroups,
            string propertyName,
            object oldValue,
            object newValue,
            IUserManagementUniverseItemViewModel userManagementUniverseItemViewModel,
            IScreenFocusManager focusManager = null)
            : base(focusManager)
        {
            this._undoableAction = undoableAction;
            this._fileName = "tet";
            this._userManagementService = userManagementService;
            this.UserGroups = userGroups;
            this.mPropertyName = propertyName;
            this.mOldValue = oldValue;
            this.mNewValue = newValue;
            this.mUserManagementUniverseItemViewModel = userManagementUniverseItemViewModel;
            // Runs before the action maps are built; it reads only the service, ids and values
            // assigned above.
            this.SetDescription();
            this._redoActionDictionary = new Dictionary<UndoableAction, Action>
            {
                { UndoableAction.Add, this.Add },
                { UndoableAction.Remove, this.Remove },
                { UndoableAction.Paste, this.Add },
                { UndoableAction.Update, this.RedoUpdate }
            };
            this._undoActionDictionary = new Dictionary<UndoableAction, Action>
            {
                { UndoableAction.Add, this.Remove },
                { UndoableAction.Remove, this.Add },
                { UndoableAction.Paste, this.Remove },
                { UndoableAction.Update, this.UnodUpdate }
            };
            // A Remove command snapshots the groups now, while they can still be found, so the
            // first undo has data to rebuild them. If none resolve, no file is written and undo
            // restores nothing.
            if (undoableAction == UndoableAction.Remove)
            {
                this.SaveTempLocation();
            }
        }

        /// <summary>
        /// Resolved from the container on every access; the result is not cached.
        /// </summary>
        private ILocalizationFactory LocalizationFactor => container.Resolve<ILocalizationFactory>();

        private string GetPropertyValueString(object newValue)
        {
            // Prefers the Data of an IValueContainer and falls back to the value's own ToString. A
            // null value yields null, which the string concatenation in SetDescription treats as
            // empty.
            string localizedValue = (newValue as IValueContainer)?.Data?.ToString();
            return localizedValue ?? newValue?.ToString();
        }

        private string GetResourceValue(string key)
        {
            return LocalizationFactor.GetLocalizedValue<string>(key);
        }

        private void RedoUpdate()
        {
            this.UpdatePropertyValue(this.mNewValue);
        }

        private void SetDescription()
        {
            string description = "";
            string name = string.Empty;
            if (this._userManagementService != null)
            {
                // Only the first group's name is used. With no ids, FirstOrDefault yields 0 and
                // that id is looked up.
                name = this._userManagementService.FindUserGroupById(this.UserGroups.FirstOrDefault())?.Name;
            }

            // Example: an Update of Name to "Admins" on group "Ops" gives "Ops Name", then the
            // changed-to label, then "Admins". Add always names only the first group, whatever the
            // count.
            switch (this._undoableAction)
            {
                case UndoableAction.Add:
                    description = this.GetResourceValue(Localization.MainLocalizationAssembly + "BTN_ADD_LABEL") + " " +
                                  name;
                    break;
                case UndoableAction.Remove:
                    // More than one group switches to a count-based text. For example, removing
                    // three groups gives the remove label, "3" and the user groups label.
                    if (this.UserGroups.Count() > 1)
                    {
                        description = this.SetMultipleUsersRemovedDescription();
                    }
                    else
                    {
                        description = this.GetResourceValue(Localization.MainLocalizationAssembly + "BTN_REMOVE_LABEL") + " " +
                                      name;
                    }
                    break;
                case UndoableAction.Paste:
                    if (this.UserGroups.Count() > 1)
                    {
                        description = this.SetMultipleUsersPastedDescription();
                    }
                    else
                    {
                        description = this.GetResourceValue(Localization.MainLocalizationAssembly + "BTN_PASTE_LABEL") + " " +
                                      name;
                    }
                    break;
                case UndoableAction.Update:
                    description = string.Join(",", new[] { name }) + " " + this.mPropertyName + " " +
                                  this.GetResourceValue(Localization.MainLocalizationAssembly + Localization.ChangedTo) + " " +
                                  this.GetPropertyValueString(this.mNewValue);
                    break;
            }
            this.Description = description;
        }

        private string SetMultipleUsersPastedDescription()
        {
            return this.GetResourceValue(Localization.MainLocalizationAssembly + Localization.Paste_Label) +
                   " " + this.UserGroups.Count() + " " +
                               this.GetResourceValue(Localization.UserManagementLocalizationAssembly + "DTG_USERGROUPS_LABEL");
        }

        private string SetMultipleUsersRemovedDescription()
        {
            return this.GetResourceValue(Localization.MainLocalizationAssembly +
                                         "BTN_REMOVE_LABEL") + " " + this.UserGroups.Count() + " " +
                   this.GetResourceValue(Localization.UserManagementLocalizationAssembly + "DTG_USERGROUPS_LABEL");
        }

        private void UnodUpdate()
        {
            this.UpdatePropertyValue(this.mOldValue);
        }

        private void UpdatePropertyValue(object value)
        {
            if (this._userManagementService == null)
            {
                return;
            }
            // Applies the same value to each group that still resolves, so one command can update
            // a whole multi-selection.
            foreach (int userGroupId in this.UserGroups)
            {
                IUserGroup userGroup = this._userManagementService.FindUserGroupById(userGroupId);
                if (userGroup != null)
                {
                    // Name is assigned directly, converted with the invariant culture so that a
                    // value such as 42 becomes "42" whatever the UI culture. Every other property
                    // is set by name through the base UpdateProperty.
                    if (this.mPropertyName == "Name")
                    {
                        userGroup.Name = Convert.ToString(value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        this.UpdateProperty(userGroup, this.mPropertyName, value, false);
                    }
                }
            }
        }

        private string BasePath => ProjectPaths.TempDirectoryName;

        /// <summary>
        /// Read from the application resources on every access. It is null if the resource is
        /// missing or of another type, which Add guards against with null-conditional calls.
        /// </summary>
        private IUnityContainer container => ResourceHelper.GetResource("IocContainer") as IUnityContainer;

        protected override void ConcreteRedo()
        {
            // The dictionary indexer throws KeyNotFoundException for any action other than the
            // four mapped ones.
            this._redoActionDictionary[this._undoableAction]();
        }

        protected override void ConcreteUndo()
        {
            this._undoActionDictionary[this._undoableAction]();
        }

        private void Add()
        {
            if (File.Exists(this._fileName))
            {
                if (!File.Exists(this._fileName))
                {
                    return;
                }
                string userGroupList = File.ReadAllText(this._fileName);
                // The file must deserialize to a list of dictionaries in the shape
                // SaveTempLocation writes; entries of any other shape are skipped. Each rebuilt
                // group is reported to the service before it is collected.
                if (JsonHelper.Deserialize(userGroupList) is List<object> rawUserGroupList)
                {
                    List<IUserGroup> userGroups = new List<IUserGroup>();
                    foreach (object rawUserGroup in rawUserGroupList)
                    {
                        if (rawUserGroup is Dictionary<string, object> userGroupData)
                        {
                            IUserGroup userGroup = this._userManagementService.CreateUserGroupFromData(userGroupData);
                            if (userGroup != null)
                            {
                                this._userManagementService.UserGroupAddedEvent(userGroup);
                                userGroups.Add(userGroup);
                            }
                        }
                    }

                    // Publishes the restored groups as one list whenever the file parsed as a
                    // list, even if that list is empty.
                    this.container?.Resolve<IEventAggregator>()?.GetEvent<UserGroupUniverseItemSelect>()
                        ?.Publish(userGroups);
                }

                // For Add and Paste, the file came from the preceding undo, so it is deleted once
                // read and the next undo writes a fresh one. Trace: the counter is 1, undo writes
                // 2UserGroup.dat and sets it to 2, then redo reads and deletes that file and,
                // because the name matches the counter, sets it back to 1. A Remove command keeps
                // its file so its undo can run again.
                if (this._undoableAction == UndoableAction.Add || this._undoableAction == UndoableAction.Paste)
                {
                    File.Delete(this._fileName);
                    if (this._fileName == this.BasePath + "\\" + _tempFileId + "UserGroup.dat")
                    {
                        _tempFileId -= 1;
                    }
                }
            }
        }

        private void Remove()
        {
            // For Add and Paste, the groups exist only now, so they are saved before removal; the
            // following redo's Add reads this file back.
            if (this._undoableAction == UndoableAction.Add || this._undoableAction == UndoableAction.Paste)
            {
                this.SaveTempLocation();
            }

            if (this._userManagementService == null)
            {
                return;
            }

            List<IUserGroup> userGroupTobeRemoved = new List<IUserGroup>();
            foreach (int userGroupId in this.UserGroups)
            {
                IUserGroup userGroup = this._userManagementService.FindUserGroupById(userGroupId);
                if (userGroup != null)
                {
                    userGroupTobeRemoved.Add(userGroup);
                }
            }

            // When none of the ids resolve, both the service call and the view model call are
            // skipped.
            if (userGroupTobeRemoved.Count > 0)
            {
                this._userManagementService.RemoveUserGroup(userGroupTobeRemoved);
                this.mUserManagementUniverseItemViewModel.RemoveUndoableCommands(this.UserGroups);
            }
        }

        private void SaveTempLocation()
        {
            try
            {
                if (this._userManagementService == null)
                {
                    return;
                }

                // Builds one dictionary per group from GetSaveDictionary, extended with GroupId
                // and a Users list whose entries each carry GroupName and UserId. Dictionary.Add
                // throws if such a key already exists, and the catch below logs that.
                List<IDictionary<string, object>> tempUserGroup = new List<IDictionary<string, object>>();
                foreach (int userGroupId in this.UserGroups)
                {
                    IUserGroup userGroup = this._userManagementService.FindUserGroupById(userGroupId);
                    if (userGroup != null)
                    {
                        IEnumerable<IUser> users = userGroup.Users;
                        List<IDictionary<string, object>> tempUsers = new List<IDictionary<string, object>>();

                        foreach (IUser user in users)
                        {
                            IDictionary<string, object> userData = user.GetSaveDictionary();
                            userData.Add("GroupName", userGroup.Name);
                            userData.Add("UserId", user.UserId);
                            tempUsers.Add(userData);
                        }
                        IDictionary<string, object> data = userGroup.GetSaveDictionary();
                        data.Add("Users", tempUsers);
                        data.Add("GroupId", userGroup.GroupId);
                        tempUserGroup.Add(data);
                    }
                }
                // The counter advances only when a file is actually written, so a snapshot with no
                // resolvable groups leaves both the counter and _fileName unchanged.
                if (this.BasePath != null && tempUserGroup.Count > 0)
                {
                    _tempFileId++;

                    this._fileName = this.BasePath + "\\" + _tempFileId + "UserGroup.dat";

                    File.WriteAllText(this._fileName, JsonHelper.Serialize(tempUserGroup, false));
                }
            }
            catch (Exception ex)
            {
                LogService.LogError(LogService.GetExceptionMessage(ex));
            }
        }
    }
}
