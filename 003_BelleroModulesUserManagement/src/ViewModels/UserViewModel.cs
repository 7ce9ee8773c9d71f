/*
 * Wraps an IUser model so the user management screens can edit it, and records each edit of
 * description, group, name and password on the module's local undo/redo stack before the model
 * changes. Both services are resolved from the "IocContainer" resource held by ResourceHelper. Two
 * model events feed back in: a cancelable property-change event, whose Name changes this class
 * rejects when the name is already taken, and PropertyChanged, where a changed GroupId makes the
 * service move the user. The cached _groupId links the group setter, the model handler and
 * UpdateGroupId. Dispose detaches both handlers before it clears the model reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Modules.UserManagement.UndoableCommands;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.Mvvm;
using BRASANO.MiviTia.Interfaces.Internal;

namespace Bellero.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// User Manager user model.
    /// </summary>
    [Serializable]
    public sealed class UserViewModel : WeakViewModelBase<IUser>, IUserViewModel
    {
        #region Variables

        private IUserManagementService userManagementService;

        /// <summary>
        /// Group id last synced through UpdateGroupId; User_PropertyChanged compares it with
        /// Model.GroupId to find the user's previous group.
        /// </summary>
        private int _groupId;

        private string _selectedGroupName;

        private IUndoRedoFactory undoRedoFactory;

        #endregion

        #region Properties

        /// <summary>
        /// Resolved on first use and cached, so later reads skip the container lookup.
        /// </summary>
        private IUserManagementService UserManagementService => userManagementService ??= (ResourceHelper.GetResource("IocContainer") as IUnityContainer).Resolve<IUserManagementService>();

        /// <summary>
        /// When true, a password set through the Password property is treated as plain text and
        /// IsHashedPassword is cleared; set false to assign a stored hash without changing the
        /// flag.
        /// </summary>
        public bool IsUserInput { get; set; } = true;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor to create User VM.
        /// </summary>
        /// <param name="user">User Model.</param>
        /// <param name="model">Combined of user and assigned group.</param>
        public UserViewModel(IUser user, IUserGroupGridViewModel model) : base(user)
        {
            // A weak handler, so the model's cancel event does not hold this view model alive.
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(user, "PropertyChangedCancelEvent", OnCancelPropertyChanged);
            Model.PropertyChanged += User_PropertyChanged;
            // undoRedoFactory stays null when the resource is not an IUnityContainer.
            undoRedoFactory = ResourceHelper.GetResource("IocContainer") is IUnityContainer container
                ? container.Resolve<IUndoRedoFactory>()
                : null;
            // Seeds _groupId and SelectedGroupName so the first GroupId change on the model can be
            // compared with the group held at construction.
            UpdateGroupId(Model.GroupId);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method to check if name exists in the user management list or not.
        /// </summary>
        /// <param name="name">Name to check.</param>
        /// <returns>True, if name exists else False.</returns>
        private bool IsNameExist(string name)
        {
            // Searches the users of every group, and the match is ordinal, so "Bob" and "bob"
            // count as different names.
            return UserManagementService.UserGroup.Any(x => x.Users.Any(y => string.Equals(y.Name, name, StringComparison.Ordinal)));
        }

        /// <summary>
        /// Handler for Cancel Property Changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">PropertyChangedCancelEventArgs.</param>
        private void OnCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            if (e.Name == "Name")
            {
                // Setting Cancel to true asks the model to refuse the new name when any user in
                // any group already has it.
                e.Cancel = IsNameExist(e.Value.ToString());
            }
        }

        /// <summary>
        /// Method to update Group ID & Name.
        /// </summary>
        /// <param name="id">Id to set.</param>
        private void UpdateGroupId(int id)
        {
            _groupId = id;
            // SelectedGroupName becomes null when no group has this id.
            SelectedGroupName = UserManagementService.FindUserGroupById(_groupId)?.Name;
            OnPropertyChanged("GroupId");
        }

        /// <summary>
        /// Handler of property changed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void User_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The check against _groupId skips notifications that carry no real change, so
            // MoveUser is not called when the ids already agree.
            if (e.PropertyName == "GroupId" && _groupId != Model.GroupId)
            {
                // _groupId still holds the old id here, so the service is given both the source
                // and the target group.
                UserManagementService.MoveUser(User, _groupId, Model.GroupId);
                UpdateGroupId(Model.GroupId);
            }
        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Gets & Sets description.
        /// </summary>
        public string Description
        {
            get
            {
                return Model.Description;
            }

            set
            {
                if (Model.Description != value)
                {
                    // The command is pushed before the assignment so it captures the old value and
                    // the user's current group.
                    PushPropertyChangedUndoableCommand("Description", Model.Description, value);
                    Model.Description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Gets & Sets group Id.
        /// </summary>
        public int GroupId
        {
            get
            {
                return Model.GroupId;
            }

            set
            {
                if (Model.GroupId != value)
                {
                    // If the model raises PropertyChanged for GroupId when assigned,
                    // User_PropertyChanged runs first and still sees the old _groupId, so the
                    // service moves the user; UpdateGroupId below then leaves _groupId equal to
                    // the new id.
                    PushPropertyChangedUndoableCommand("GroupId", Model.GroupId, value);
                    Model.GroupId = value;
                    UpdateGroupId(value);
                }
            }
        }

        /// <summary>
        /// Gets & Sets whether password is hashed or not.
        /// </summary>
        public bool IsHashedPassword
        {
            get
            {
                return Model.IsHashedPassword;
            }

            set
            {
                if (Model.IsHashedPassword != value)
                {
                    Model.IsHashedPassword = value;
                    OnPropertyChanged("IsHashedPassword");
                }
            }
        }

        /// <summary>
        /// Gets & Sets the time when the user was last edited.
        /// </summary>
        public DateTime LastUpdate
        {
            get
            {
                // Only the date part is returned, so a value with a time of day reads back as
                // midnight of that day, while the setter compares the full value.
                return Model.LastUpdate.Date;
            }

            set
            {
                if (Model.LastUpdate != value)
                {
                    Model.LastUpdate = value;
                    OnPropertyChanged("LastUpdate");
                }
            }
        }

        /// <summary>
        /// Gets & Sets name of the user.
        /// </summary>
        public string Name
        {
            get
            {
                return Model.Name;
            }

            set
            {
                // An invalid value is silently ignored. It is accepted only when it differs from
                // the current name, is not taken by any user, is not blank, NameValidation returns
                // false and IsValidMultiByteName returns null or empty.
                if (Model.Name != value && !IsNameExist(value) && !string.IsNullOrWhiteSpace(value) && !Bellero.Infrastructure.Helpers.ValidationHelper.NameValidation(value) && string.IsNullOrEmpty(Bellero.DomainLayer.Helpers.NameValidationHelper.IsValidMultiByteName(value)))
                {
                    PushPropertyChangedUndoableCommand("Name", Model.Name, value);
                    Model.Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets & Sets password of the user.
        /// </summary>
        public string Password
        {
            get
            {
                // A hashed password is masked as "*" so the hash is never shown.
                return IsHashedPassword ? "*" : Model.Password;
            }

            set
            {
                // The comparison uses the masked getter, so assigning "*" while the password is
                // hashed changes nothing.
                if (Password != value)
                {
                    // The command records IsHashedPassword before it is cleared below, so undo can
                    // restore the hashed state.
                    PushPropertyChangedUndoableCommand("Password", Model.Password, value);
                    Model.Password = value;

                    if (IsUserInput)
                    {
                        IsHashedPassword = false;
                    }

                    OnPropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// Gets & Sets selected group name.
        /// </summary>
        public string SelectedGroupName
        {
            get
            {
                // Filled lazily; a lookup that finds no group leaves the field null, so the next
                // read tries again.
                return _selectedGroupName ??= UserManagementService?.FindUserGroupById(GroupId)?.Name;
            }

            set
            {
                SetProperty(ref _selectedGroupName, value);
            }
        }

        /// <summary>
        /// Gets undo redo stack.
        /// </summary>
        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                // The stack is requested from the factory on each read, not cached.
                return undoRedoFactory.GetUndoRedoStack(UndoableModule.UserManagement, UndoRedoStackType.Local);
            }
        }

        /// <summary>
        /// Gets User.
        /// </summary>
        public IUser User
        {
            get
            {
                return Model;
            }
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            // RemoveHandler needs the model to be non-null, so it must run before Model is
            // cleared.
            RemoveHandler();
            CleanUp();
            Model = null;
        }

        /// <summary>
        /// Method to remove handler.
        /// </summary>
        public void RemoveHandler()
        {
            if (Model != null)
            {
                WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.RemoveHandler(Model, "PropertyChangedCancelEvent", OnCancelPropertyChanged);
                Model.PropertyChanged -= User_PropertyChanged;
            }
        }

        #endregion

        #region Push Undoable

        /// <summary>
        /// CallerMemberName fills viewModelPropertyName with the calling property's name, for
        /// example "Description" when called from that setter.
        /// </summary>
        private void PushPropertyChangedUndoableCommand(string propertyName, 
        object oldValue, object newValue, [CallerMemberName]string viewModelPropertyName = null)
        {
            // Nothing is recorded once the model has been cleared by Dispose.
            if (Model != null)
            {
                // Maps the user's id to the group the user is in when the command is created,
                // which is before the edit is applied.
                var oldValueMap = new Dictionary<int, int> { { Model.UserId, Model.GroupId } };

                UserUndoableCommandArgs args = new UserUndoableCommandArgs(UndoableAction.UPDATE, UserManagementService, oldValueMap, propertyName, UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue))
                 { ViewModelPropertyName = viewModelPropertyName, IsHashedPassword = IsHashedPassword };
                UserUndoableCommand command = new UserUndoableCommand(args, null);

                // Push a new command to the undo redo stack with the created command
                this.UndoRedoStack.Push(command, false, false);
            }
        }

        #endregion

    }
}
