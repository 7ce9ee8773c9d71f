/*
 * Makes add, remove, paste and property-update operations on users undoable, with all inputs taken
 * from a UserUndoableCommandArgs. The action picks entries in two maps: Add and Paste restore
 * users from a JSON snapshot file, Remove deletes users through the service, and Update writes the
 * new or old value into each user and publishes a property-changed event per user.
 * SaveTempLocation writes the snapshot, either at construction for Remove or just before a removal
 * for Add and Paste. A static counter shared by all instances numbers the files. The description
 * is fixed at construction from localized labels, with passwords masked.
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
    using Bellero.Utilities;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;
    using WPFLocalizeExtension.Extensions;
    using SharedInterfaces.Interfaces;

    public class UserUndoableCommand : ExtendedUndoableCommand
    {
        /// <summary>
        /// Shared by every instance so temp file names stay distinct. For Add and Paste commands,
        /// Add lowers it after deleting a file without checking which number that file used.
        /// </summary>
        private static int _tempFileId;
        private readonly Dictionary<UndoableAction, Action> _redoActionDictionary;
        private readonly Dictionary<UndoableAction, Action> _undoActionDictionary;
        private readonly UndoableAction _undoableAction;
        /// <summary>
        /// Keys are the user ids every operation looks up. The Users property exposes the distinct
        /// values, so {5:2, 7:2, 9:3} gives 2 and 3.
        /// </summary>
        private readonly IDictionary<int, int> _users;
        private readonly IUserManagementService _userManagementService;
        private readonly UserUndoableCommandArgs _userUndoableCommandArgs;
        /// <summary>
        /// Null until SaveTempLocation writes a file.
        /// </summary>
        private string _fileName;
        private IEventAggregator _eventAggregator;
        public IEnumerable<int> Users { get; set; }

        private string _tempPath => ProjectPaths.TempDirectoryName;

        public UserUndoableCommand(UserUndoableCommandArgs userUndoableCommandArgs, IScreenFocusManager focusManager = null)
            : base(focusManager)
        {
            this._undoableAction = userUndoableCommandArgs.Action;
            this._userManagementService = userUndoableCommandArgs.Service;
            this._userUndoableCommandArgs = userUndoableCommandArgs;
            this._users = userUndoableCommandArgs.Users;
            // Distinct is deferred, so the query is evaluated again each time Users is enumerated.
            this.Users = this._users.Values.Distinct();
            this.SetDescription();
            // Snapshotting now, while the users still resolve, is what lets the first undo of a
            // removal rebuild them.
            if (this._undoableAction == UndoableAction.Remove)
            {
                this.SaveTempLocation();
            }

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
        }

        private void Add()
        {
            // File.Exists returns false for a null path, so Add does nothing if no snapshot was
            // ever written.
            if (!File.Exists(this._fileName))
            {
                return;
            }

            string userGroupList = File.ReadAllText(this._fileName);
            // Entries that are not dictionaries, or that the service cannot turn into a user, are
            // skipped. Each rebuilt user is added with the false flag, and OnUserAdded is then
            // raised once for the whole batch.
            if (JsonHelper.Deserialize(userGroupList) is List<object> rawUserGroupList)
            {
                List<IUser> users = new List<IUser>();
                foreach (object rawUserGroup in rawUserGroupList)
                {
                    if (rawUserGroup is Dictionary<string, object> userGroupData)
                    {
                        IUser tempuser = this._userManagementService.CreateUserFromData(userGroupData);
                        if (tempuser != null)
                        {
                            this._userManagementService.AddUser(tempuser, false);
                            users.Add(tempuser);
                        }
                    }
                }
                if (users.Count > 0)
                {
                    this._userManagementService?.OnUserAdded(users);
                }
            }
            // The snapshot is consumed only for Add and Paste, because their next undo writes a
            // new one. A Remove command keeps its file so its undo can repeat.
            if (this._undoableAction == UndoableAction.Add || this._undoableAction == UndoableAction.Paste)
            {
                File.Delete(this._fileName);
                _tempFileId -= 1;
            }
        }

        private void RedoUpdate()
        {
            this.UpdatePropertyValue(this._userUndoableCommandArgs.NewValue, false);
        }

        private void Remove()
        {
            // For Add and Paste, the users exist only now, so they are saved before removal for
            // the next redo to restore.
            if (this._undoableAction == UndoableAction.Add || this._undoableAction == UndoableAction.Paste)
            {
                this.SaveTempLocation();
            }
            List<IUser> users = new List<IUser>();
            if (this._userManagementService != null && this._users != null)
            {
                foreach (KeyValuePair<int, int> user in this._users)
                {
                    IUser tempUser = this._userManagementService.FindUserById(user.Key);
                    if (tempUser != null)
                    {
                        users.Add(tempUser);
                    }
                }
                // RemoveUser and OnUserRemoved each receive the whole list once, and only if at
                // least one id resolved.
                if (users.Count > 0)
                {
                    this._userManagementService.RemoveUser(users);
                    this._userManagementService.OnUserRemoved(users);
                }
            }
        }

        private void UnodUpdate()
        {
            this.UpdatePropertyValue(this._userUndoableCommandArgs.OldValue, true);
        }

        private void UpdatePropertyValue(object value, bool isundo)
        {
            if (this._userManagementService == null)
            {
                return;
            }
            foreach (KeyValuePair<int, int> user in this._users)
            {
                IUser usermodel = this._userManagementService.FindUserById(user.Key);
                if (usermodel != null)
                {
                    // The hashed flag survives only on undo. With the args flag true, undo sets
                    // IsHashedPassword to true and redo sets it to false; with the args flag
                    // false, both set it to false. The password itself is still set below through
                    // UpdateProperty.
                    if (this._userUndoableCommandArgs.PropertyName == "Password")
                    {
                        usermodel.IsHashedPassword = this._userUndoableCommandArgs.IsHashedPassword && isundo;
                    }
                    // Name is converted with the invariant culture; every other property is set by
                    // name with the true flag.
                    if (this._userUndoableCommandArgs.PropertyName == "Name")
                    {
                        usermodel.Name = Convert.ToString(value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        this.UpdateProperty(usermodel, this._userUndoableCommandArgs.PropertyName, value, true);
                    }
                    // One event per user, carrying the name from GetPropertyName, so a GroupId
                    // change is reported as UserGroup.
                    this.EventAggregator.GetEvent<UserPropertyChanged>()?.Publish(
                        new DataGridItemPropertyChangeEventArgs(
                        usermodel,
                        this.GetPropertyName()));
                }
            }
        }

        private IUnityContainer container => ResourceHelper.GetResource("IocContainer") as IUnityContainer;

        /// <summary>
        /// Resolved on first use and cached in _eventAggregator; later accesses skip the container.
        /// </summary>
        private IEventAggregator EventAggregator => this._eventAggregator ??
                                                          (this._eventAggregator = this.container.Resolve<IEventAggregator>());

        private ILocalizationFactory LocalizationFactor => container.Resolve<ILocalizationFactory>();

        protected override void ConcreteRedo()
        {
            this._redoActionDictionary[this._undoableAction]();
        }

        protected override void ConcreteUndo()
        {
            this._undoActionDictionary[this._undoableAction]();
        }

        private string GetPropertyName()
        {
            string propertyname = this._userUndoableCommandArgs.PropertyName;
            // Contains matches any property name that includes GroupId, not only an exact match.
            if (this._userUndoableCommandArgs.PropertyName.Contains("GroupId"))
            {
                propertyname = "UserGroup";
            }
            return propertyname;
        }

        private string GetPropertyValueString(object value)
        {
            string localizedValue = (value as IValueContainer)?.Data?.ToString();
            string valueDictionary = localizedValue ?? value?.ToString();

            // A group id is shown as the group's name. For example, "3" resolves to group 3's
            // name, or to null if that group is not found; text that does not parse is shown as it
            // is.
            if (this._userUndoableCommandArgs.PropertyName.Contains("GroupId"))
            {
                if (int.TryParse(valueDictionary, out int groupId))
                {
                    IUserGroup group = this._userManagementService.FindUserGroupById(groupId);
                    return group?.Name;
                }
                return value?.ToString();
            }
            // Passwords are masked so that the description never shows the value.
            if (this._userUndoableCommandArgs.PropertyName.Contains("Password"))
            {
                return "*";
            }
            return valueDictionary ?? value?.ToString();
        }

        private void SaveTempLocation()
        {
            // Each user's save dictionary gains GroupName (empty if the user's group is not
            // found), UserId and GroupId. There is no catch here, so exceptions from Add or
            // WriteAllText reach the caller, which for Remove is the constructor.
            if (this._userManagementService != null && this._users != null && this._users.Count > 0)
            {
                List<IDictionary<string, object>> tempUsers = new List<IDictionary<string, object>>();
                foreach (int userId in this._users.Keys)
                {
                    IUser user = this._userManagementService.FindUserById(userId);
                    if (user != null)
                    {
                        IUserGroup group = this._userManagementService.FindUserGroupById(user.GroupId);
                        IDictionary<string, object> tempUser = user.GetSaveDictionary();
                        tempUser.Add("GroupName", group == null ? string.Empty : group.Name);
                        tempUser.Add("UserId", user.UserId);
                        tempUser.Add("GroupId", user.GroupId);
                        tempUsers.Add(tempUser);
                    }
                }
                // The counter advances only when a file is written.
                if (this._tempPath != null && tempUsers.Count > 0)
                {
                    _tempFileId++;
                    this._fileName = this._tempPath + "\\" + _tempFileId + "User.dat";
                    File.WriteAllText(this._fileName, JsonHelper.Serialize(tempUsers, false));
                }
            }
        }

        private void SetDescription()
        {
            string name = string.Empty;

            if (this._userManagementService != null && this._users != null)
            {
                // The name comes from the first key only; an empty map looks up id 0.
                IUser firstOrDefault = this._userManagementService.FindUserById(this._users.Keys.FirstOrDefault());
                if (firstOrDefault != null)
                {
                    name = firstOrDefault.Name;
                }
            }

            string description = "";
            // A null map gives an empty description, but only after the name lookup above has
            // already been skipped.
            if (this._users == null)
            {
                this.Description = string.Empty;
                return;
            }

            // Example: updating GroupId to 3 for user "Ann" gives "Ann UserGroup", the changed-to
            // label, then group 3's name.
            switch (this._undoableAction)
            {
                case UndoableAction.Add:
                    description = this.LocalizationFactor.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "BTN_ADD_LABEL") + " " +
                                  string.Join(",", new[] { name });
                    break;
                case UndoableAction.Remove:
                    if (this._users.Count > 1)
                    {
                        description = this.SetMultipleUserRemovedDescription();
                    }
                    else
                    {
                        description = this.LocalizationFactor.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "BTN_REMOVE_LABEL") + " " +
                                      string.Join(",", new[] { name });
                    }
                    break;
                case UndoableAction.Paste:
                    if (this._users.Count > 1)
                    {
                        description = this.SetMultipleUserPastedDescription();
                    }
                    else
                    {
                        description = this.LocalizationFactor.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "BTN_PASTE_LABEL") + " " +
                                      string.Join(",", new[] { name });
                    }
                    break;
                case UndoableAction.Update:
                    description = string.Join(",", new[] { name }) + " " + this.GetPropertyName() + " " +
                                  this.LocalizationFactor.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + Localization.ChangedTo) + " " +
                                  this.GetPropertyValueString(this._userUndoableCommandArgs.NewValue);
                    break;
            }
            this.Description = description;
        }

        private string SetMultipleUserPastedDescription()
        {
            // Count-based text for several users; pasting four gives the paste label, "4" and the
            // editor title label.
            return this.LocalizationFactor.GetLocalizedValue<string>(Localization.MainLocalizationAssembly +
                                                                     Localization.Paste_Label) + " " +
                   this._users.Count + " " +
                   this.LocalizationFactor.GetLocalizedValue<string>(Localization.UserManagementLocalizationAssembly + "TAB_USERGROUPEDITOR_TITLE");
        }

        private string SetMultipleUserRemovedDescription()
        {
            return this.LocalizationFactor.GetLocalizedValue<string>(Localization.UserManagementLocalizationAssembly +
                                                                     "BTN_REMOVE_LABEL") + " " +
                   this._users.Count + " " +
                   this.LocalizationFactor.GetLocalizedValue<string>(Localization.UserManagementLocalizationAssembly + "TAB_USERGROUPEDITOR_TITLE");
        }
    }
}
