/*
 * Backs a grid of user rows for one selected user group, or for every group when none is selected,
 * keeping an observable list of per-user view models in step with the user management service.
 * Rows arrive in three ways: Refresh rebuilds them from the service's groups, Add and Paste create
 * users through the service and append rows, and UsersAdded/UsersRemoved events from the service's
 * event handler add or drop rows. Add, paste, remove and inspector edits push a
 * UserUndoableCommand carrying a user-id-to-group-id map onto the module's screen-specific undo
 * stack. Selecting a row pushes that user into the shared selected-object view model used by the
 * property inspector, and copy/paste moves users through the clipboard as JSON of each user's save
 * dictionary.
 */
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Modules.UserManagement.UndoableCommands;
using Bellero.Shared.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Clipboard = Bellero.Infrastructure.Helpers.Clipboard;

namespace Bellero.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Implements the copy/paste contract with cutting disabled, and the focusable-view contract
    /// through Focus, which re-publishes the current row to the property inspector.
    /// </summary>
    public sealed class UserGridViewModel : FocusableBindableBase, IUserGroupGridViewModel, ICopyPaste, IDisposable, IFocusableView
    {
        /// <summary>
        /// Resolves the copy/paste group, the inspector metadata factory and the universe item view
        /// model from the container stored as the "IocContainer" resource; the metadata factory
        /// field ends up null when the resolved object is not a
        /// UserManagementPropertyInspectorMetadataFactory, and each use of it is null-conditional.
        /// </summary>
        public UserGridViewModel(ITargetService service, IEventAggregator eventAggregatorInstance, ISelectedObjectViewModel selectedObjViewModel, IUndoRedoFactory undoRedoFactory)
        {
            _selectedGroup = null;
            ShowGroupColumn = true;
            SelectedItems = new List<IUserViewModel>();
            subscriptionTokens = new List<IEventSubscriptionToken>();
            this.service = service;
            _eventAggregator = eventAggregatorInstance;
            _users = new ObservableCollection<IUserViewModel>();
            SelectionChangedCommand = new DelegateCommand<IList>(list => { OnSelectionChanged(list); }, _ => true);
            selectedObjectViewModel = selectedObjViewModel;
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            copyPasteGroup = container?.Resolve<ICopyPasteGroup>();
            propertyInspectorMetadataFactory = (container?.Resolve<IPropertyInspectorMetadataFactory>("UserManagementPropertyInspectorMetadataFactory")) as UserManagementPropertyInspectorMetadataFactory;
            mUserManagementUniverseItemViewModel = container.Resolve<Infrastructure.Universe.IUniverseItemViewModel>("UserManagementUniverseItemViewModel") as IUserManagementUniverseItemViewModel;
            _selectedItemViewModel = null;
            this.undoRedoFactory = undoRedoFactory;
            // Service tokens are kept so Dispose can hand each back to the event handler; when the
            // service has no event handler, a null token is stored.
            subscriptionTokens.Add(service.EventHandler?.Subscribe<UsersAddedEvent>(AddUsertoSource));
            subscriptionTokens.Add(service.EventHandler?.Subscribe<UsersRemovedEvent>(RemoveUsertoSource));
            // Cell edits in the grid reach SelectColumn, which selects the edited row and records
            // the edited column name.
            subscriptionToken = _eventAggregator.GetEvent<UserPropertyChanged>()?
                .Subscribe(args =>
                {
                    SelectColumn(args);
                });
            // Unsubscribing the same handler first means this instance holds at most one
            // feedback-selection subscription.
            _eventAggregator.GetEvent<FeedbackItemSelectedEvent>()?.Unsubscribe(HandelFeedbackItemSelection);
            _eventAggregator.GetEvent<FeedbackItemSelectedEvent>()?.Subscribe(HandelFeedbackItemSelection);
        }

        /// <summary>
        /// Drops from both the undo and redo stacks every user command whose Users values include
        /// the given group's GroupId, so those commands can no longer be replayed.
        /// </summary>
        internal void RemoveUnodoRedoStack(IUserGroup userGroup)
        {
            RemoveUndoableCommands(UndoRedoStack.UndoStack, userGroup);
            RemoveUndoableCommands(UndoRedoStack.RedoStack, userGroup);
        }

        public bool ShowGroupColumn
        {
            get => _showGroupColumn;
            set => SetProperty(ref _showGroupColumn, value);
        }

        public IEnumerable<IUserGroup> UserGroups => service.UserManagementService.UserGroup;

        public IUserManagementService UserManagementService => service.UserManagementService;

        public event EventHandler SelectedUserChanged;

        public bool CanAdd => false;

        public bool CancelRowEdit
        {
            get => _cancelRowEdit;
            set => SetProperty(ref _cancelRowEdit, value);
        }

        /// <summary>
        /// Copy needs a selected group and at least one selected row; in the all-groups view
        /// copying stays unavailable even with rows selected.
        /// </summary>
        public bool CanCopy
        {
            get
            {
                if (SelectedGroup != null && SelectedItems != null && SelectedItems.Count > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public bool CanCut => false;

        public bool CanPaste
        {
            get
            {
                //check for group selection
                if (SelectedGroup == null)
                {
                    return false;
                }

                //if clipboard has valid data, update canpaste
                var data = Clipboard.GetDataObject();
                // Paste is offered only when the clipboard holds a CopyProjectInformation whose
                // model type is User; data in any other format or of another model type yields
                // false.
                if (data != null && data.GetDataPresent(typeof(ICopyProjectInformation)))
                {
                    if (data.GetClipboardData(typeof(ICopyProjectInformation)) is CopyProjectInformation board)
                    {
                        if (board?.CopiedModelType == CopyModelType.User)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// SelectedUsers is filled by OnSelectionChanged from rows of concrete type UserViewModel;
        /// before the first selection change it is null, so this yields false.
        /// </summary>
        public bool CanRemove => SelectedUsers != null && SelectedUsers.Any();

        public IUserViewModel HighlightItem
        {
            get => _highlightItem;
            set => SetProperty(ref _highlightItem, value);
        }

        /// <summary>
        /// Published through ShowPasswordEvent each time a different user is pushed to the
        /// inspector.
        /// </summary>
        public bool IsShowPassword { get; set; }

        public IUserGroup SelectedGroup
        {
            get => _selectedGroup;
            set
            {
                // ShowGroupColumn is recomputed only when the group actually changes: the column
                // shows in the all-groups view (null group) and hides when a single group is
                // shown.
                if (SetProperty(ref _selectedGroup, value))
                {
                    ShowGroupColumn = value == null;
                }
            }
        }

        public IList<IUserViewModel> SelectedItems { get; set; }

        public IUserViewModel SelectedItemViewModel
        {
            get => _selectedItemViewModel;
            set
            {
                // OnSelectedUserChanged runs on every assignment, even with an unchanged value,
                // but does nothing for null.
                SetProperty(ref _selectedItemViewModel, value);
                OnSelectedUserChanged(SelectedItemViewModel);
            }
        }

        public List<IUser> SelectedUsers { get; set; }

        public DelegateCommand<IList> SelectionChangedCommand { get; private set; }

        public ObservableCollection<IUserViewModel> Users => _users;

        /// <summary>
        /// Setting HighlightItem to null first makes SetProperty raise a change even when the same
        /// user is highlighted again. The feedback property name is held until the next selection
        /// change, where OnSelectionChanged publishes it and clears it.
        /// </summary>
        private void HandelFeedbackItemSelection(FeedbackItemSelectedEventArgs obj)
        {
            HighlightItem = null;
            // Stays null when no row with that user id is in the current list.
            HighlightItem = Users.FirstOrDefault(item => item.User.UserId == obj.ItemID);
            _errorPropertyName = obj.FeedbackPropertyName;
        }

        /// <summary>
        /// True only when the inspector shows exactly one object and it equals this user; lets
        /// reselection of the same user skip rebuilding the inspector.
        /// </summary>
        private bool IsSameUserInPi(IUser user)
        {
            return selectedObjectViewModel.SelectedObjectModels?.Count == 1 &&
                   Equals(
                       selectedObjectViewModel.SelectedObjectModels.FirstOrDefault(),
                       user);
        }

        private void OnSelectedUserChanged(IUserViewModel target)
        {
            if (target != null)
            {
                if (!IsSameUserInPi(target.User))
                { 
                    // The undo callback is cleared before presentation properties, categories and
                    // objects are replaced, and set to UserUpdateUndoStack only once the new user
                    // is in place.
                    TryFocusMe();

                    selectedObjectViewModel.UpdateUndoStack = null;
                    selectedObjectViewModel.PresentationProperties = propertyInspectorMetadataFactory?.GetPresentationProperties(target.User, UserGroupConditionType);
                    selectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(target.User, UserGroupConditionType);
                    // Assigning null before the new one-item collection resets the inspector
                    // before it receives the user, the same sequence UpdateUserGroupSelection
                    // uses.
                    selectedObjectViewModel.SelectedObjectModels = null;
                    selectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject> { target.User };
                    selectedObjectViewModel.UpdateUndoStack = UserUpdateUndoStack;
                    _eventAggregator.GetEvent<ShowPasswordEvent>().Publish(IsShowPassword);
                }
            }
        }

        /// <summary>
        /// Turns one inspector edit into an Update command keyed by user id to group id, with old
        /// and new values passed through GetValueData and the user's IsHashedPassword flag copied;
        /// objects that are not users are ignored.
        /// </summary>
        private void UserUpdateUndoStack(IPropertyObject propertyObject, string propertyName, object oldValue, object newValue)
        {
            if (propertyObject is IUser user)
            {
                var ids = new Dictionary<int, int>();
                ids.Add(user.UserId, user.GroupId);
                var undoCommand = new UserUndoableCommand(new UserUndoableCommandArgs(UndoableAction.Update, service?.UserManagementService, ids, propertyName,
                    oldValue.GetValueData(), newValue.GetValueData())
                { ViewModelPropertyName = string.Empty, IsHashedPassword = user.IsHashedPassword }, null);
                UndoRedoStack.Push(undoCommand);
            }
        }

        /// <summary>
        /// Raises a change on every set, even with the same value, unlike the SetProperty-backed
        /// properties.
        /// </summary>
        public string ModifiedColumn
        {
            get => _modifiedColumn;
            set
            {
                _modifiedColumn = value;
                OnPropertyChanged(() => (ModifiedColumn));
            }
        }

        /// <summary>
        /// Row positions in Users that the view should select; SelectRow and SelectLastRow assign
        /// whole new lists.
        /// </summary>
        public List<int> SelectedItemIndices
        {
            get => _selectedItemIndices;
            set => SetProperty(ref _selectedItemIndices, value);
        }

        /// <summary>
        /// Fetched from the factory on each access rather than held in a field.
        /// </summary>
        public IUndoRedoStack UndoRedoStack => undoRedoFactory.GetUndoRedoStack(UndoableModule.UserManagement, UndoRedoStackType.ScreenSpecific);

        private List<int> _selectedItemIndices = new List<int>();

        private bool _showGroupColumn = true;

        /// <summary>
        /// Requires SelectedGroup. If the group's limit refuses one more user, the limit object
        /// creates its max-limit info and nothing is added; otherwise the service creates the user,
        /// a row is appended and selected, and an Add command is pushed.
        /// </summary>
        public void Add()
        {
            if (!service.UserManagementService.SecurityApplicationLimit.CanAddUser(SelectedGroup.GroupId, 1))
            {
                service.UserManagementService.SecurityApplicationLimit.CreateUserMaxLimitInfo();
                return;
            }

            var user = service.UserManagementService.CreateUser(SelectedGroup.GroupId);
            if (user != null)
            {
                var ids = new Dictionary<int, int>();
                ids.Add(user.UserId, user.GroupId);
                CreateAndAddUserViewmodel(user);
                var undoCommand = new UserUndoableCommand(new UserUndoableCommandArgs(UndoableAction.Add, service.UserManagementService, ids, string.Empty, null, null), null);
                UndoRedoStack.Push(undoCommand);
            }
        }

        /// <summary>
        /// Appends and selects a row for a user that already exists, without creating it in the
        /// service or recording undo; null is ignored.
        /// </summary>
        public void Add(IUser user)
        {
            if (user != null)
            {
                CreateAndAddUserViewmodel(user);
            }
        }

        /// <summary>
        /// Flipping CancelRowEdit guarantees a change notification whatever its previous value.
        /// Selected rows are released and the selection emptied, then every row is released and the
        /// list emptied.
        /// </summary>
        public void CleanUp()
        {
            if (SelectedItems != null && SelectedItems.Count > 0)
            {
                CancelRowEdit = !CancelRowEdit;

                foreach (var selectedItem in SelectedItems)
                {
                    selectedItem.RemoveHandler();
                    (selectedItem as IDisposable)?.Dispose();
                }
                SelectedItems.Clear();
            }

            if (_users != null && _users.Count > 0)
            {
                foreach (var userViewModel in _users)
                {
                    userViewModel.RemoveHandler();
                    (userViewModel as IDisposable)?.Dispose();
                }
                _users.Clear();
            }
        }

        /// <summary>
        /// Does nothing when no selected row produced data. The clipboard gets two formats: the
        /// project detail under ICopyProjectInformation, which CanPaste checks, and the full
        /// CopyInformation, which Paste reads.
        /// </summary>
        public void Copy()
        {
            var copyData = CreateClipboardData();
            if (copyData == null)
            {
                return;
            }

            copyData.CopyPasteAction = CopyPasteActionType.Copy;
            copyData.CopyProjectDetail.CanPasteAcrossApplication = true;
            var dataObject = new DataObject();
            dataObject.SetData(typeof(ICopyProjectInformation), copyData.CopyProjectDetail);
            dataObject.SetData(typeof(CopyInformation), copyData);
            Clipboard.SetDataObject(dataObject, true);
            // Lets the copy/paste group re-query its commands now that the clipboard content
            // changed.
            if (copyPasteGroup != null)
            {
                copyPasteGroup.CanExecuteChanged();
            }
        }

        public void Cut()
        {
            return;
        }

        /// <summary>
        /// Clearing SelectedItemViewModel goes through its setter, where null causes no inspector
        /// update; then the cell-edit subscription is disposed and each service token is
        /// unsubscribed.
        /// </summary>
        public void Dispose()
        {
            SelectedItemViewModel = null;
            subscriptionToken.Dispose();
            foreach (var token in subscriptionTokens)
            {
                service.EventHandler?.Unsubscribe(token);
            }
        }

        /// <summary>
        /// Reads CopyInformation from the clipboard; when its model type is not User the JSON stays
        /// empty. The service pastes the JSON into SelectedGroup and returns the created users;
        /// each gets a row, all are selected together, one Paste command records every new id, and
        /// UpdateUserGroupUniverseItemName is published.
        /// </summary>
        public void Paste()
        {
            var data = Clipboard.GetDataObject();
            CopyInformation copyInfo;
            var clipboardData = string.Empty;
            if (data != null)
            {
                copyInfo = data.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
                if (copyInfo?.CopyProjectDetail?.CopiedModelType == CopyModelType.User)
                {
                    clipboardData = copyInfo.ClipboardData as string;

                }
                // The deserialized list's length is the requested user count, e.g. three copied
                // users must fit within the group's limit; when the result is not a list the limit
                // check is skipped.
                var users = JsonHelper.Deserialize(clipboardData) as List<object>;
                if(users != null)
                {
                    var userCount = users.Count;
                    if (!service.UserManagementService.SecurityApplicationLimit.CanAddUser(SelectedGroup.GroupId, userCount))
                    {
                        service.UserManagementService.SecurityApplicationLimit.CreateUserMaxLimitInfo();
                        return;
                    }
                }

                // -1 is passed as the group id when no group is selected.
                var result = service.UserManagementService.PasteUsers(clipboardData, SelectedGroup?.GroupId ?? -1);

                var pastedUsers = new List<IUserViewModel>();
                var pastedIds = new Dictionary<int, int>();
                if (result.Count > 0)
                {
                    foreach (var res in result)
                    {
                        var userViewmodel = new UserViewModel(res, this);
                        SelectedItemViewModel = null;
                        pastedUsers.Add(userViewmodel);
                        Users.Add(userViewmodel);
                        pastedIds.Add(res.UserId, res.GroupId);
                    }
                    SelectRow(pastedUsers);
                    var undoCommand = new UserUndoableCommand(
                        new UserUndoableCommandArgs(UndoableAction.Paste, service.UserManagementService, pastedIds, string.Empty, null, null), null);
                    this.UndoRedoStack.Push(undoCommand);

                    _eventAggregator.GetEvent<UpdateUserGroupUniverseItemName>()?.Publish(null);
                }
            }
        }

        /// <summary>
        /// Order matters: CleanUp releases the old rows, the group assignment updates
        /// ShowGroupColumn, and SetItemSource then reads the new group to rebuild the rows.
        /// </summary>
        public void Refresh(IUserGroup group)
        {
            CleanUp();
            SelectedGroup = group;
            SetItemSource();
        }

        /// <summary>
        /// The id map is built from SelectedItems before the loop removes them, so the Remove
        /// command records every removed user. Afterwards the last remaining row is selected, and
        /// if the group is now empty the group itself goes to the inspector.
        /// </summary>
        public void Remove()
        {
            if (SelectedItems != null)
            {
                var ids = GetIdsPair();
                var undoCommand = new UserUndoableCommand(new UserUndoableCommandArgs(UndoableAction.Remove, service.UserManagementService, ids, string.Empty, null, null), null);
                foreach (var selectedItem in SelectedItems)
                {
                    selectedItem.RemoveHandler();
                    Users.Remove(selectedItem);
                    service.UserManagementService.RemoveUser(selectedItem.User);
                }
                UndoRedoStack.Push(undoCommand);

                SelectLastRow();
                UpdateUserGroupSelection();
            }
        }

        /// <summary>
        /// Maps each view model to its position in Users, -1 for one not in the list; e.g. two rows
        /// appended to a list of five give indices 5 and 6.
        /// </summary>
        public void SelectRow(IList<IUserViewModel> users)
        {
            SelectedItemIndices.Clear();
            SelectedItemIndices = users.Select(x => Users.IndexOf(x)).ToList();
        }

        /// <summary>
        /// Item1 holds the added users and Item2 whether the group changed. With a group selected,
        /// only users of that group get rows; in the all-groups view users are added only when
        /// Item2 is true. The new rows, possibly none, are then selected.
        /// </summary>
        private void AddUsertoSource(UsersAddedEvent obj)
        {
            var addedUsers = new List<IUserViewModel>();
            foreach (var user in obj.EventArgs.Item1)
            {
                if (CanAddOrDelete(obj.EventArgs.Item2))
                {
                    if (_selectedGroup == null || user.GroupId == _selectedGroup.GroupId)
                    {
                        var userViewModel = new UserViewModel(user, this);
                        addedUsers.Add(userViewModel);
                        Users.Add(userViewModel);
                    }
                }
            }
            SelectRow(addedUsers);
        }

        /// <summary>
        /// True whenever a group is selected; in the all-groups view only when isGroupChanged is
        /// true, so a null group with false yields false.
        /// </summary>
        private bool CanAddOrDelete(bool isGroupChanged)
        {
            return (_selectedGroup == null && isGroupChanged) || _selectedGroup != null;
        }

        /// <summary>
        /// A row must match by name and then by the same IUser reference before it is disposed and
        /// removed; afterwards the last row is selected, or the selection emptied when no rows
        /// remain.
        /// </summary>
        private void RemoveUsertoSource(UsersRemovedEvent obj)
        {
            foreach (var user in obj.EventArgs.Item1)
            {
                if (CanAddOrDelete(obj.EventArgs.Item2))
                {
                    if (Users.Any(x => x.Name.Equals(user.Name)))
                    {
                        var item = Users.FirstOrDefault(x => x.User == user);
                        if (item != null)
                        {
                            var index = Users.IndexOf(item);
                            (item as IDisposable)?.Dispose();
                            Users.RemoveAt(index);
                        }
                    }
                }
            }
            SelectLastRow();
        }

        /// <summary>
        /// ModifiedColumn is cleared first so a repeated edit in the same column raises a fresh
        /// change; edits for users not in the grid leave it empty. The row is reselected only when
        /// it is not already the current row.
        /// </summary>
        private void SelectColumn(DataGridItemPropertyChangeEventArgs args)
        {
            ModifiedColumn = "";
            var user = args.SelectedRowItem as IUser;
            var userViewModel = Users.FirstOrDefault(x => x.User == user);
            if (user != null && userViewModel != null)
            {
                if (!userViewModel.Equals(SelectedItemViewModel))
                {
                    SelectRow(new List<IUserViewModel>() { userViewModel });
                }
                ModifiedColumn = args.ModifiedColumn.ToString();
            }
        }

        /// <summary>
        /// With a group selected, finds the service's group equal to it and wraps its users;
        /// otherwise wraps the users of every non-null group, e.g. groups with 2 and 3 users give 5
        /// rows. New view models are built each call and appended, so Refresh clears the list
        /// first.
        /// </summary>
        private void SetItemSource()
        {
            IEnumerable<IUserViewModel> userViewModels;
            if (_selectedGroup != null)
            {
                var group = service.UserManagementService.UserGroup.Where(x => x != null).FirstOrDefault(x => x.Equals(_selectedGroup));
                userViewModels = group?.Users.Select(x => new UserViewModel(x, this));
            }
            else
            {
                userViewModels = service.UserManagementService.UserGroup.Where(x => x != null)
                    .SelectMany(x => x.Users.Select(y => new UserViewModel(y, this)));
            }
            Users.AddRange(userViewModels);
        }

        /// <summary>
        /// Clears the current row, then appends the new row and selects it by index.
        /// </summary>
        private void CreateAndAddUserViewmodel(IUser user)
        {
            SelectedItemViewModel = null;
            var userViewModel = new UserViewModel(user, this);
            Users.Add(userViewModel);
            SelectRow(new List<IUserViewModel>() { userViewModel });
        }

        /// <summary>
        /// Serializes each selected user's save dictionary plus a GroupName entry, looking each
        /// group name up once per group id and reusing it for later users of that group. Returns
        /// null when nothing is selected, which makes Copy return early.
        /// </summary>
        private CopyInformation CreateClipboardData()
        {
            CopyInformation copyInfo = null;
            var userlist = new List<IDictionary<string, object>>();
            var groupname = new Dictionary<int, string>();
            foreach (var selectedItem in SelectedItems)
            {
                if (!groupname.ContainsKey(selectedItem.GroupId))
                {
                    var userGroup = service.UserManagementService.FindUserGroupById(selectedItem.GroupId);
                    if (userGroup != null)
                    {
                        groupname.Add(selectedItem.GroupId, userGroup.Name);
                    }
                }
                var user = selectedItem.User.GetSaveDictionary();
                user.Add("GroupName", groupname[selectedItem.GroupId]);
                userlist.Add(user);
            }
            if(userlist.Any())
            {
                copyInfo = new CopyInformation()
                {
                    ClipboardData = JsonHelper.Serialize(userlist, false),
                    CopyProjectDetail = { CopiedModelType = CopyModelType.User }

                };
            }
            return copyInfo;
        }

        /// <summary>
        /// Maps each selected user's id to its group id, skipping null rows and rows without a
        /// user.
        /// </summary>
        private Dictionary<int, int> GetIdsPair()
        {
            var ids = new Dictionary<int, int>();
            foreach (var user in SelectedItems)
            {
                if (user != null && user.User!=null)
                {
                    ids.Add(user.User.UserId, user.User.GroupId);
                }
            }
            return ids;
        }

        /// <summary>
        /// A null list resets SelectedUsers but leaves SelectedItems as it was. SelectedItems takes
        /// every item cast to IUserViewModel, while SelectedUsers takes only UserViewModel
        /// instances. SelectedUserChanged is raised in finally, so it also fires on the early
        /// return or when the cast throws.
        /// </summary>
        private void OnSelectionChanged(IList selectedItems)
        {
            try
            {
                if (selectedItems == null)
                {
                    SelectedUsers = new List<IUser>();
                    return;
                }

                SelectedItems = selectedItems.Cast<IUserViewModel>().ToList();

                SelectedUsers = selectedItems.OfType<UserViewModel>().Select(x => x.User).ToList();

                // A name left by a feedback selection makes the inspector navigate to that
                // property once; clearing it stops later selection changes from repeating the
                // navigation.
                if (!string.IsNullOrEmpty(_errorPropertyName))
                {
                    _eventAggregator.GetEvent<NavigateToPropertyInspectorEvent>().Publish(_errorPropertyName);
                    _errorPropertyName = string.Empty;
                }
            }
            finally
            {
                SelectedUserChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Matches are collected while walking from the top down and removed afterwards, so the
        /// stack is not changed while it is being indexed.
        /// </summary>
        private void RemoveUndoableCommands(IObservableStack observableStack, IUserGroup group)
        {
            var undoableCommands = new List<UserUndoableCommand>();
            var border = observableStack.Count - 1;
            for (var i = border; i >= 0; i--)
            {
                var command = observableStack[i];
                if (command is UserUndoableCommand userUndoable)
                {
                    if (userUndoable.Users.Any(x => x == group.GroupId))
                    {
                        undoableCommands.Add(command as UserUndoableCommand);
                    }
                }
            }
            foreach (var undo in undoableCommands)
            {
                observableStack.Remove(undo);
            }
        }

        /// <summary>
        /// E.g. with four rows the indices become [3] and the fourth row becomes current, which
        /// pushes it to the inspector unless it is already shown there.
        /// </summary>
        private void SelectLastRow()
        {

            if (Users.Count > 0)
            {
                SelectedItemIndices = new List<int> { Users.Count - 1 };
                SelectedItemViewModel = Users.Last();
            }
            else
            {
                SelectedItems?.Clear();
            }
        }

        /// <summary>
        /// Acts only when the shown group has no rows left: the inspector switches to the group
        /// itself with group categories, and its edits go to the universe item's undo handler.
        /// </summary>
        private void UpdateUserGroupSelection()
        {
            if (!Users.Any() && _selectedGroup != null)
            {
                selectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(_selectedGroup, UserGroupConditionType.Group);
                selectedObjectViewModel.SelectedObjectModels = null;
                selectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject> { _selectedGroup };
                selectedObjectViewModel.UpdateUndoStack = mUserManagementUniverseItemViewModel.UpdateUndoStackFromPropertyInspector;
            }
        }

        /// <summary>
        /// Users when one group is shown, UserGroupsUsers in the all-groups view; passed to the
        /// metadata factory to choose the inspector's properties and categories.
        /// </summary>
        private UserGroupConditionType UserGroupConditionType
        {
            get => (SelectedGroup != null ? UserGroupConditionType.Users : UserGroupConditionType.UserGroupsUsers);
        }

        /// <summary>
        /// With no current row the inspector is emptied; otherwise the row is re-published, which
        /// is skipped if the inspector already shows that user.
        /// </summary>
        public void Focus()
        {
            if (SelectedItemViewModel == null)
            {
                selectedObjectViewModel.CategoryInfo = null;
                selectedObjectViewModel.SelectedObjectModels = null;
            }
            else
            {
                OnSelectedUserChanged(SelectedItemViewModel);
            }
        }

        private readonly IEventAggregator _eventAggregator;
        private string _modifiedColumn;
        private IUserGroup _selectedGroup;
        private IUserViewModel _selectedItemViewModel;
        private ObservableCollection<IUserViewModel> _users;

        private ICopyPasteGroup copyPasteGroup;
        private IUserManagementUniverseItemViewModel mUserManagementUniverseItemViewModel;
        private UserManagementPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;
        private ISelectedObjectViewModel selectedObjectViewModel;
        private ITargetService service;
        private IUndoRedoFactory undoRedoFactory;
        /// <summary>
        /// Holds the UserPropertyChanged subscription, disposed in Dispose.
        /// </summary>
        private SubscriptionToken subscriptionToken;
        private List<IEventSubscriptionToken> subscriptionTokens;
        bool _cancelRowEdit;
        IUserViewModel _highlightItem;
        /// <summary>
        /// Set by feedback selection and cleared once OnSelectionChanged has published it.
        /// </summary>
        private string _errorPropertyName = string.Empty;
    }
}
