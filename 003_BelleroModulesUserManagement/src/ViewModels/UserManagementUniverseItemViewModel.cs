/*
 * Provides the user-management branch of the universe tree. The tree has a settings node and an
 * all-groups node, with one child node per user group that the user management service holds. The
 * tree is rebuilt on each read of ModuleData. Service collection events, group property events and
 * UI-culture changes keep the nodes and their count labels current. Selection changes go out as
 * Prism events and fill the shared selected-object view model, so the property inspector edits the
 * chosen group or the settings. Create, paste, delete and inspector edits push commands onto the
 * module's universe undo/redo stack, and copy and paste pass user groups through the clipboard as
 * JSON.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.UserManagement.UndoableCommands;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;
using Helpers = Bellero.Infrastructure.Helpers;
using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;
using Localization = Bellero.Infrastructure.Constants.Localization;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public class UserManagementUniverseItemViewModel :
        Microsoft.Practices.Prism.Mvvm.BindableBase, IUserManagementUniverseItemViewModel, IUniverseItemViewModel,
        IUndoable, IDisposable
    {
        #region Constructor

        /// <summary>
        /// Resolves the services it needs from the Unity container and hooks the service's group
        /// collection and the global localization dictionary. Dispose unhooks both of these. The
        /// group-selection subscription token goes into mDisposables, so it is released by
        /// Dispose(bool). If SecurityUniverseOrder is missing or not an integer, TryParse leaves
        /// orderId at 0.
        /// </summary>
        public UserManagementUniverseItemViewModel(IEventAggregator eventAggregator, IUnityContainer container,
            IUndoRedoFactory undoRedoFactory, ISelectedObjectViewModel selectedObj,
            ILocalizationFactory localizationFactory)
        {
            mDisposables = new List<IDisposable>();
            this.eventAggregator = eventAggregator;
            this.container = container;
            targetService = container.Resolve<ITargetService>();
            SelectedItems = new ObservableCollection<IUniverseItem>();
            _userManagementService = container.Resolve<IUserManagementService>();
            copyPasteGroup = container.Resolve<ICopyPasteGroup>();
            this.undoRedoFactory = undoRedoFactory;
            selectedObject = selectedObj;
            _localizationFactory = localizationFactory;
            _messageService = container.Resolve<IMessageBoxService>();
            propertyInspectorMetadataFactory =
                container.Resolve<IPropertyInspectorMetadataFactory>("UserManagementPropertyInspectorMetadataFactory")
                    as UserManagementPropertyInspectorMetadataFactory;
            int.TryParse(ConfigurationManager.AppSettings["SecurityUniverseOrder"], out orderId);
            _userManagementService.CollectionChanged += UserGroup_CollectionChanged;
            LocalizeDictionary.Instance.PropertyChanged += UILocalization_Changed;
            // Other modules can publish a list of groups here to select the matching group nodes
            // in this tree.
            mDisposables.Add(eventAggregator.GetEvent<UserGroupUniverseItemSelect>()?.Subscribe(userGroups =>
            {
                SelectUserGroups(userGroups);
            }));

            // The auto-logout notice is subscribed only when the target service exposes an event
            // handler at construction time.
            if (MServiceEventHandler != null)
            {
                MServiceEventHandler.Subscribe<AutoLogoutDisabledEvent>(e =>
                {
                    ShowMessage();
                });
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised whenever selection or group membership changes, so toolbar buttons can re-query
        /// CanCopy, CanDelete and similar properties.
        /// </summary>
        public event EventHandler UpdateButtonsEvent;

        #endregion

        #region Properties

        /// <summary>
        /// Copy is allowed only when the first selected node hangs directly under the current root.
        /// For example, with a group node selected, RootUniverseItem returns the all-groups node,
        /// which is that group node's UniverseParent, so the result is true. With the settings node
        /// selected, the root is the settings node itself, but its UniverseParent is null, so the
        /// result is false.
        /// </summary>
        public bool CanCopy
        {
            get
            {
                if (_selectedItems != null && _selectedItems.Count > 0)
                {
                    var canCopy = _selectedItems.FirstOrDefault()?.UniverseParent == RootUniverseItem;
                    return canCopy;
                }

                return false;
            }
        }

        public bool CanCreateUserGroup
        {
            get
            {
                return _userManagementService.CanCreateUserGroup;
            }
        }

        /// <summary>
        /// True as soon as one selected node is a group node, which is the only kind with both a
        /// group Parent and a UniverseParent. The settings and all-groups nodes are built with a
        /// null UniverseParent, so they alone never enable delete.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                if (_selectedItems != null)
                {
                    if (_selectedItems.Count < 1)
                    {
                        return false;
                    }

                    foreach (var item in _selectedItems)
                    {
                        if (item is UserManagementUniverseItem model && model.Parent != null && model.UniverseParent != null)
                        {
                            return true;
                            
                        }
                    }
                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Only checks the type tag of the project information on the clipboard. The group count
        /// limit is checked later, in Paste.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                var data = Helpers.Clipboard.GetDataObject();

                if (data != null && data.GetDataPresent(typeof(ICopyProjectInformation)))
                {
                    var cut = data.GetClipboardData(typeof(ICopyProjectInformation)) as CopyProjectInformation;
                    if (cut?.CopiedModelType == CopyModelType.UserGroup)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public string Header => _localizationFactory.GetLocalizedValue<string>(
            $"{Localization.UserManagementLocalizationAssembly}TXT_USERMANAGEMENT_UNIVERSE");

        public string ItemImageSource => Constants.PackUri.UserManagementIcon;
        /// <summary>
        /// Each read calls PrepareUniverseItem. When the service exposes a group list, that call
        /// disposes and rebuilds every node and empties the current selection, so callers should
        /// not read this property in a loop.
        /// </summary>
        public ObservableCollection<IUniverseItem> ModuleData
        {
            get
            {
                PrepareUniverseItem();
                return moduleData;
            }
        }

        public int OrderID
        {
            get
            {
                return orderId;
            }
        }
        
        /// <summary>
        /// When the first selection is a group node, the result depends on the fixed node order:
        /// index 0 is settings and index 1 is all groups. Otherwise the result falls back to the
        /// first top-level node that is selected or has a selected child, and then to the first
        /// node.
        /// </summary>
        public IUniverseItem RootUniverseItem
        {
            get
            {
                if (SelectedItems != null && SelectedItems.Any())
                {
                    if (SelectedItems.FirstOrDefault() is UserManagementUniverseItem selectedItem)
                    {
                        if (selectedItem.Type == UserGroupConditionType.UserManagementSettingItem)
                        {
                            return moduleData[0];
                        }
                        return moduleData[1];
                    }
                }

                var item = GetSelectedUniverseItem();
                return item ?? moduleData?.FirstOrDefault();
            }
        }
        
        public ObservableCollection<IUniverseItem> SelectedItems
        {
            get => _selectedItems;
            set
            {
                _selectedItems = value;
                OnPropertyChanged(() => SelectedItems);
            }
        }

        /// <summary>
        /// Looked up from the factory on every access, so all commands from this view model share
        /// the UserManagement universe stack.
        /// </summary>
        public IUndoRedoStack UndoRedoStack
        {
            get { return undoRedoFactory.GetUndoRedoStack(UndoableModule.UserManagement, UndoRedoStackType.Universe); }
        }

        public bool SupportsSearch => true;

        private UserManagementUniverseItem AllUsers { get; set; }
        private IUserManagementGridViewModelFactory Factory
        {
            get { return container.Resolve<IUserManagementGridViewModelFactory>(); }
        }
        private ObservableCollection<IUniverseItem> UserGroupModuleItem { get; set; }
        /// <summary>
        /// Read through the target service and not through the resolved _userManagementService
        /// field. PrepareUniverseItem does nothing while this is null.
        /// </summary>
        private IEnumerable<IUserGroup> UserGroups => targetService?.UserManagementService?.UserGroup;

        private IServiceEventHandler MServiceEventHandler
        {
            get
            {
                return targetService.EventHandler;
            }
        }

        #endregion

        #region Methods

        #region Public Methods

        public bool CanHandleUniverseItem(IUniverseItem item)
        {
            return item is UserManagementUniverseItem;
        }

        /// <summary>
        /// Detaches the per-group membership handlers, disposes the selected group nodes and the
        /// top-level nodes, and then empties both collections. The PropertyChanged handlers added
        /// in CreateUserGroup are not removed here.
        /// </summary>
        public void Clear()
        {
            if (_userManagementService != null && _userManagementService.UserGroup != null)
            {
                foreach (var group in _userManagementService.UserGroup)
                {
                    group.CollectionChanged -= User_CollectionChanged;
                }
            }

            if (_selectedItems != null)
            {
                foreach (var item in _selectedItems)
                {
                    if (item is UserManagementUniverseItem universeItem) universeItem.Dispose();
                }

                _selectedItems.Clear();
            }

            if (moduleData != null)
            {
                foreach (var item in moduleData)
                {
                    (item as IDisposable)?.Dispose();
                }

                moduleData.Clear();
            }
        }

        public void ClearSearch()
        {
        }

        /// <summary>
        /// Copy does nothing when no selected node is a group, because CreateClipboardData then
        /// returns null. The clipboard receives two formats: the project detail, which CanPaste
        /// inspects, and the full CopyInformation with the JSON, which Paste reads.
        /// </summary>
        public void Copy()
        {
            var copiedInformation = CreateClipboardData();
            if (copiedInformation == null)
            {
                return;
            }

            copiedInformation.CopyPasteAction = CopyPasteActionType.Copy;
            copiedInformation.CopyProjectDetail.CanPasteAcrossApplication = true;
            var dataObj = new DataObject();
            dataObj.SetData(typeof(ICopyProjectInformation), copiedInformation.CopyProjectDetail);
            dataObj.SetData(typeof(CopyInformation), copiedInformation);
            Helpers.Clipboard.SetDataObject(dataObj, true);
            // Lets the copy/paste command group re-evaluate, so Paste becomes enabled right after
            // copying.
            copyPasteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// Asks for confirmation with No as the default button. Removal runs only when the nullable
        /// result is explicitly true, so closing the dialog counts as No.
        /// </summary>
        public void Delete()
        {
            if (SelectedItems != null && SelectedItems.Count > 0)
            {
                var result = _messageService.ShowMessage(
                    _localizationFactory.GetLocalizedValue<string>(
                        $"{Localization.MainLocalizationAssembly}MSG_DELETE_LABEL"),
                    _localizationFactory.GetLocalizedValue<string>(
                        $"{Localization.MainLocalizationAssembly}MSG_CONFIRMATION_LABEL"),
                    MessageType.Information, DialogButtons.YesNo, DefaultMessageActionButton.No);
                if (result.HasValue && result.Value)
                {
                    RemoveSelectedUserGroups();
                }
            }
        }

        /// <summary>
        /// The disposing path clears the tree and releases the event subscriptions first. After
        /// that, the service collection handler and the localization handler are detached.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            if (_userManagementService != null)
            {
                _userManagementService.CollectionChanged -= UserGroup_CollectionChanged;
            }
            LocalizeDictionary.Instance.PropertyChanged -= UILocalization_Changed;
        }

        public void OnDoubleClicked(IUniverseItem item)
        {
            OnClick(item, false);
        }

        /// <summary>
        /// The service's application limit is asked whether one more group fits. If not, it
        /// produces its own max-limit information and nothing is created.
        /// </summary>
        public void OnNewUserGroupClicked()
        {
            if (!_userManagementService.SecurityApplicationLimit.CanAddUserGroup(1))
            { 
                _userManagementService.SecurityApplicationLimit.CreateUserGroupMaxLimitInfo();
                return;
            }

            var userGroup = _userManagementService.CreateUserGroup();
            // This selects the nodes whose Parent is the new group. It works only if the group's
            // node already exists under the all-groups node when this line runs.
            ClearAndAddToSelectedItems(AllUsers.Children.Select(x => x as UserManagementUniverseItem)
                .Where(x => Equals(x?.Parent, userGroup)).Cast<IUniverseItem>().ToList());
            if (userGroup != null)
            {
                UpdateButtonsProperty();

                // The undo command records only the new group's id. The empty property name and
                // null values mark this as a structural change, not a property edit.
                var usergroupUndoItem =
                    new UserGroupUniverseUndoableCommand(UndoableAction.UserGroupCreated,
                        targetService.UserManagementService, new List<int> {userGroup.GroupId},
                        string.Empty, null, null, this, null);
                UndoRedoStack?.Push(usergroupUndoItem);
            }
        }

        public void OnSingleClicked(IUniverseItem item)
        {
            OnClick(item, true);
        }

        /// <summary>
        /// Reads the JSON only when the clipboard holds a CopyInformation tagged as a user group.
        /// If the JSON deserializes to a list, its element count is the number of groups to add,
        /// and that count is checked against the limit first. For example, pasting 3 groups when
        /// only 2 more are allowed stops here.
        /// </summary>
        public void Paste()
        {
            var data = Helpers.Clipboard.GetDataObject();
            var clipboardData = string.Empty;
            if (data != null)
            {
                if (data.GetClipboardData(typeof(CopyInformation)) is CopyInformation copiedInfo &&
                    copiedInfo.CopyProjectDetail?.CopiedModelType == CopyModelType.UserGroup)
                {
                    clipboardData = copiedInfo.ClipboardData as string;
                }

                if (JsonHelper.Deserialize(clipboardData) is List<object> userGroupList)
                {
                    var totalNoOfNewUserGroups = userGroupList.Count;
                    if(!_userManagementService.SecurityApplicationLimit.CanAddUserGroup(totalNoOfNewUserGroups))
                    {
                        _userManagementService.SecurityApplicationLimit.CreateUserGroupMaxLimitInfo();
                        return;
                    }
                }

                // Each pasted group is announced through UserGroupAddedEvent. Only non-null groups
                // add their ids to the undo command.
                var userGroups = _userManagementService.PasteGroup(clipboardData);
                var ids = new List<int>();
                foreach (var item in userGroups)
                {
                    _userManagementService.UserGroupAddedEvent(item);
                    if (item != null)
                        ids.Add(item.GroupId);
                }

                // When at least one group was pasted, the new groups become the selection and one
                // undo entry is pushed for the whole paste.
                if (userGroups.Count > 0)
                {
                    SelectUserGroups(userGroups);

                    var item = new UserGroupUniverseUndoableCommand(UndoableAction.UserGroupPasted,
                        _userManagementService, ids, string.Empty, null, null, this);
                    UndoRedoStack.Push(item);
                }
            }
        }

        /// <summary>
        /// Collects the group behind each selected node, including nulls for non-group nodes, while
        /// ids holds only real group ids. The undo command is pushed before the service removes the
        /// groups.
        /// </summary>
        public void RemoveSelectedUserGroups()
        {
            ResourceHelper.GetResource("IocContainer");
            var parentUserGroup = new List<IUserGroup>();
            var ids = new List<int>();
            foreach (var item in _selectedItems)
            {
                var model = item is UserManagementUniverseItem x ? x.Parent : null;
                parentUserGroup.Add(model);
                if (model != null)
                    ids.Add(model.GroupId);
            }

            var service = container.Resolve<IUserManagementService>();
            var undoableItem = new UserGroupUniverseUndoableCommand(UndoableAction.UserGroupRemoved, service, ids,
                string.Empty, null, null, this);
            UndoRedoStack.Push(undoableItem);
            _userManagementService.RemoveUserGroup(parentUserGroup);
            UpdateButtonsProperty();
        }

        /// <summary>
        /// Purges user-level commands for the given groups from both the redo stack and the undo
        /// stack.
        /// </summary>
        public void RemoveUndoableCommands(IEnumerable<int> userGroupIds)
        {
            var ids = userGroupIds as int[] ?? userGroupIds.ToArray();
            RemoveUndoableCommands(ids, UndoRedoStack.RedoStack);
            RemoveUndoableCommands(ids, UndoRedoStack.UndoStack);
        }

        public void Search(string searchText)
        {
        }

        /// <summary>
        /// The group node is found by name under the all-groups node. If no group has the given id,
        /// the settings node is selected instead.
        /// </summary>
        public void SelectGroup(int groupId)
        {
            var selectedGroup = _userManagementService.FindUserGroupById(groupId);
            if (selectedGroup != null)
            {
                // ModuleData is read here, so the tree is rebuilt before the lookup.
                var groupItem = ModuleData?[1]?.Children.FirstOrDefault(x =>
                    (x as UserManagementUniverseItem)?.Parent.Name == selectedGroup.Name);
                if (groupItem != null)
                {
                    groupItem.IsSelected = true;
                    OnSingleClicked(groupItem);
                }
            }
            else
            {
                var settingsItem = ModuleData?[0];
                if (settingsItem != null)
                {
                    OnSingleClicked(settingsItem);
                }
            }
        }

        /// <summary>
        /// Registered as the inspector's undo callback while a group is shown. Each edit becomes
        /// one UserGroupChanged command that holds the old and new values. If no localized format
        /// is found, an English format with the target name and property name is used for the
        /// description.
        /// </summary>
        public void UpdateUndoStackFromPropertyInspector(IPropertyObject target, string propertyName, object oldValue,
            object newValue)
        {
            if (target is IUserGroup userGroup)
            {
                var undoTarget = new UserGroupUniverseUndoableCommand(UndoableAction.UserGroupChanged,
                    _userManagementService, new List<int> {userGroup.GroupId},
                    propertyName, UndoRedoHelper.GetValueData(oldValue),
                    UndoRedoHelper.GetValueData(newValue), this, null) 
                {
                    Description = string.Format(CultureInfo.InvariantCulture,
                        LocExtension.GetLocalizedValue<string>(
                            $"{Localization.MainLocalizationAssembly}UNDO_REDO_MSGFORMAT") ??
                        "Change Value {0} [{1}]", target.Name, propertyName)
                };

                UndoRedoStack.Push(undoTarget);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Replaces the selection, marks each new node as selected, notifies bindings and then
        /// publishes the selection. The order matters because PublishUserGroupSelectEvent reads
        /// _selectedItems.
        /// </summary>
        private void ClearAndAddToSelectedItems(List<IUniverseItem> selectedItem)
        {
            ClearSelectedItems();
            foreach (var item in selectedItem)
            {
                item.IsSelected = true;
                _selectedItems.Add(item);
            }

            OnPropertyChanged(() => SelectedItems);
            PublishUserGroupSelectEvent(selectedItem);
        }

        /// <summary>
        /// Resets IsSelected on the nodes before removing them, so the tree view does not keep
        /// showing stale highlights.
        /// </summary>
        private void ClearSelectedItems()
        {
            foreach (var item in _selectedItems)
            {
                if (item.IsSelected)
                {
                    item.IsSelected = false;
                }
            }

            _selectedItems.Clear();
        }

        /// <summary>
        /// Serializes each selected group with its save dictionary and a Users list. Each user
        /// entry carries the owning group's name under GroupName. Nodes that are not groups are
        /// skipped. The result is null when nothing was collected.
        /// </summary>
        private CopyInformation CreateClipboardData()
        {
            var groupDictionary = new List<IDictionary<string, object>>();
            SelectedItems.ForEach(item =>
            {
                var universeItem = item as UserManagementUniverseItem;
                var userGroup = universeItem?.Parent;
                if (universeItem != null && userGroup != null)
                {
                    var users = new List<IDictionary<string, object>>();
                    foreach (var user in userGroup.Users)
                    {
                        var userData = user.GetSaveDictionary();
                        userData.Add("GroupName", userGroup.Name);
                        users.Add(userData);
                    }

                    var groupData = universeItem.Parent.GetSaveDictionary();
                    groupData.Add("Users", users);
                    groupDictionary.Add(groupData);
                }
            });

            if (!groupDictionary.Any())
            {
                return null;
            }

            return new CopyInformation
            {
                ClipboardData = JsonHelper.Serialize(groupDictionary, false),
                CopyProjectDetail = {CopiedModelType = CopyModelType.UserGroup}
            };
        }

        /// <summary>
        /// Builds the node for one group and attaches it under the all-groups node. The rename-veto
        /// handler is attached through WeakEventManager, so the group does not hold a strong
        /// reference to this view model for that event. The plain PropertyChanged and
        /// CollectionChanged handlers are strong and are detached when the group is removed.
        /// </summary>
        private IUniverseItem CreateUserGroup(IUserGroup userGroup)
        {
            WeakEventManager<IDataModel, PropertyChangedCancelEventArgs>.AddHandler(userGroup,
                "PropertyChangedCancelEvent", OnCancelPropertyChanged);
            var universeItem = new UserManagementUniverseItem(GetUserGroupString(userGroup),
                UserGroupConditionType.UserGroupItem)
            {
                Count = 0
            };
            userGroup.PropertyChanged += UserGroup_PropertyChanged;
            userGroup.CollectionChanged += User_CollectionChanged;
            universeItem.Parent = userGroup;
            universeItem.UniverseParent = AllUsers;
            return universeItem;
        }

        /// <summary>
        /// Only the disposing path does work. It clears the tree and disposes every subscription
        /// token, and null tokens from a missing event are skipped.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Clear();
                foreach (var item in mDisposables)
                {
                    item?.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the first top-level node that is either selected itself or has at least one
        /// selected direct child. Nodes without children are only returned when they are selected.
        /// </summary>
        private IUniverseItem GetSelectedUniverseItem()
        {
            if (moduleData != null)
            {
                foreach (var item in moduleData)
                {
                    if (!item.IsSelected)
                    {
                        if (item.Children == null)
                        {
                            continue;
                        }

                        if (!item.Children.Any(x => x.IsSelected))
                        {
                            continue;
                        }
                    }

                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a label such as "Ops : L3 (2)", where L is the localized level text. It is
        /// re-read on each call, so a culture change takes effect at the next refresh.
        /// </summary>
        private string GetUserGroupString(IUserGroup userGroup)
        {
            _groupLable = _localizationFactory.GetLocalizedValue<string>(
                $"{Localization.UserManagementLocalizationAssembly}TXT_USERMANAGEMENT_LEVEL");
            return string.Format(CultureInfo.InvariantCulture, "{0} : {1}{2} ({3})",
                userGroup.Name, _groupLable, userGroup.SecurityLevel, userGroup.Users.Count());
        }

        /// <summary>
        /// Vetoes a rename when any existing group already has exactly the new name. The comparison
        /// is ordinal, so names differing only in case are allowed.
        /// </summary>
        private void OnCancelPropertyChanged(object sender, PropertyChangedCancelEventArgs e)
        {
            if (e.Name == "Name")
            {
                var service = container.Resolve<IUserManagementService>();
                e.Cancel = service.UserGroup.Any(x => string.Equals(x.Name, e.Value.ToString(), StringComparison.Ordinal));
            }
        }

        /// <summary>
        /// Replaces the selection with the clicked node without touching IsSelected flags. The
        /// editor view is told whether this was a single click or a double click, and then the
        /// selection is published.
        /// </summary>
        private void OnClick(IUniverseItem item, bool isSingleClick)
        {
            if (SelectedItems.Any())
            {
                SelectedItems.Clear();
            }

            if (item is UserManagementUniverseItem parentItem)
            {
                SelectedItems.Add(parentItem);
                eventAggregator.GetEvent<ShowUserManagementEditorViewEvent>()
                    .Publish(isSingleClick);
                PublishUserGroupSelectEvent(new List<IUniverseItem> {parentItem});
            }
        }
        
        /// <summary>
        /// Rebuilds the tree from scratch. Clear disposes the old nodes, a new settings node and a
        /// new all-groups node go in at indexes 0 and 1, and each group gets a child node. The top
        /// two nodes have no UniverseParent.
        /// </summary>
        private void PrepareUniverseItem()
        {
            if (UserGroups == null)
            {
                return;
            }

            Clear();
            UserGroupModuleItem = new ObservableCollection<IUniverseItem>();
            var settingsChildren = new ObservableCollection<IUniverseItem>();
            var settings = new UserManagementUniverseItem(_localizationFactory.GetLocalizedValue<string>(
                $"{Localization.UserManagementLocalizationAssembly}TXT_USERMANAGEMENT_SETTINGS"),
                UserGroupConditionType.UserManagementSettingItem, settingsChildren) {UniverseParent = null};

            AllUsers = new UserManagementUniverseItem(string.Empty, UserGroupConditionType.GeneralUserGroupItem,
                UserGroupModuleItem) {UniverseParent = null};
            moduleData.Add(settings);
            moduleData.Add(AllUsers);
            // This must run after AllUsers is assigned, because it writes that node's label.
            UpdateAllUserDisplayText();
            foreach (var userGroup in UserGroups)
            {
                UserGroupModuleItem.Add(CreateUserGroup(userGroup));
            }
        }

        /// <summary>
        /// Runs on any localization dictionary change, including culture switches. It refreshes
        /// every node's own label, then the composed all-groups and per-group labels, and then
        /// tells bindings the header text changed.
        /// </summary>
        private void UILocalization_Changed(object sender, PropertyChangedEventArgs e)
        {
            if (moduleData?.Count > 0)
            {
                foreach (var item in moduleData)
                {
                    UpdateUniverseItemDisplayText(item);
                }
                UpdateAllUserDisplayText();
                UpdateUserGroupDisplayText();
                OnPropertyChanged("Header");
            }
        }

        /// <summary>
        /// Recurses depth-first, so children refresh before their parent.
        /// </summary>
        private void UpdateUniverseItemDisplayText(IUniverseItem universeItem)
        {
            if (universeItem != null)
            {
                var children = universeItem.Children;
                if (children != null)
                {
                    children.ForEach(i =>
                    {
                        UpdateUniverseItemDisplayText(i);
                    });
                }
            }

            universeItem?.UpdateDisplayLabel();
        }

        /// <summary>
        /// Collects the groups behind the whole current selection, with a null entry for each
        /// non-group node. The kind of the last node in items decides what is published. When items
        /// is empty but a selection exists, nothing is published, but the command, delete and
        /// button refreshes below still run.
        /// </summary>
        private void PublishUserGroupSelectEvent(IEnumerable<IUniverseItem> items)
        {
            if (items != null && _selectedItems != null)
            {
                var universeItemsParents = new List<IUserGroup>();
                _selectedItems.ForEach(x => universeItemsParents.Add((x as UserManagementUniverseItem)?.Parent));
                var universeItems = items as IUniverseItem[] ?? items.ToArray();
                // An empty request together with an empty selection means nothing is selected, so
                // consumers are told that every group applies.
                if (!universeItems.Any() && _selectedItems.Count == 0)
                {
                    eventAggregator.GetEvent<AllUserGroupSelectEvent>().Publish(null);
                    return;
                }

                var lastItem = universeItems.Any()
                    ? universeItems.Last() as UserManagementUniverseItem
                    : null;
                if (lastItem != null)
                {
                    PublishUserGroupSelectEventBasedOnSelectedUserGroup(lastItem, universeItemsParents);
                }
            }
            else
            {
                eventAggregator.GetEvent<AllUserGroupSelectEvent>().Publish(null);
            }

            copyPasteGroup?.CanExecuteChanged();
            eventAggregator?.GetEvent<DeleteUpdateEvent>()?.Publish("Delete");
            UpdateButtonsProperty();
        }
        
        /// <summary>
        /// The case chosen by the node kind sets what the property inspector shows. The all-groups
        /// node clears the inspector. A group node shows that group and sends the selected groups.
        /// The settings node shows the service settings with their own undo callback.
        /// </summary>
        private void PublishUserGroupSelectEventBasedOnSelectedUserGroup(UserManagementUniverseItem userGroupItem,
            List<IUserGroup> universeItemsParents)
        {
            switch (userGroupItem.Type)
            {
                case UserGroupConditionType.GeneralUserGroupItem:
                    eventAggregator.GetEvent<AllUserGroupSelectEvent>().Publish(null);
                    selectedObject.SelectedObjectModels = null;
                    break;

                case UserGroupConditionType.UserGroupItem:
                    var userGroup = userGroupItem.Parent;
                    if (userGroup != null)
                    {
                        selectedObject.CategoryInfo =
                            propertyInspectorMetadataFactory?.CreateCategorizationMetadata(userGroup,
                                UserGroupConditionType.UserGroupItem);
                        selectedObject.SelectedObjectModels = null;
                        // The inspector's models are set to null before the new collection is
                        // assigned.
                        selectedObject.SelectedObjectModels = new ObservableCollection<IPropertyObject>
                        {
                            userGroup
                        };
                        selectedObject.UpdateUndoStack = UpdateUndoStackFromPropertyInspector;
                        eventAggregator.GetEvent<UserGroupSelectEvent>()
                            .Publish(universeItemsParents);
                    }
                    else
                    {
                        selectedObject.SelectedObjectModels = null;
                    }

                    break;

                case UserGroupConditionType.UserManagementSettingItem:
                    eventAggregator.GetEvent<AllUserGroupSelectEvent>().Publish(null);
                    var settings = _userManagementService.Settings;
                    selectedObject.CategoryInfo =
                        propertyInspectorMetadataFactory?.CreateCategorizationMetadata(settings,
                            UserGroupConditionType.UserManagementSettingItem);
                    selectedObject.SelectedObjectModels = null;
                    selectedObject.PresentationProperties = null;
                    selectedObject.SelectedObjectModels = new ObservableCollection<IPropertyObject> {settings};
                    selectedObject.UpdateUndoStack = UpdateUndoStackFromPropertyInspectorForSettings;

                    break;

                default:
                    selectedObject.SelectedObjectModels = null;
                    eventAggregator.GetEvent<UserGroupSelectEvent>().Publish(universeItemsParents);
                    break;
            }
        }

        /// <summary>
        /// Walks the stack from top to bottom and marks each user command that has any user
        /// belonging to one of the given groups. Users are found through the service, so only users
        /// the service still knows can match. Removal happens after the walk, so the stack is not
        /// changed while it is being indexed. Group-level commands are not touched.
        /// </summary>
        private void RemoveUndoableCommands(IEnumerable<int> groupIds, IObservableStack observableStack)
        {
            IList<UndoableCommand> removeArrayItems = new List<UndoableCommand>();
            var userGroupIds = groupIds as int[] ?? groupIds.ToArray();
            for (var i = observableStack.Count - 1; i >= 0; i--)
            {
                var undoableItem = observableStack[i];

                foreach (var id in userGroupIds)
                {
                    var userUndoableCommand = undoableItem as UserUndoableCommand;
                    if (userUndoableCommand != null &&
                        userUndoableCommand.Users.Any(x =>
                            _userManagementService.FindUserById(x)?.GroupId == id))
                    {
                        removeArrayItems.Add(userUndoableCommand);
                    }
                }
            }

            foreach (var item in removeArrayItems)
            {
                observableStack.Remove(item);
            }
        }

        /// <summary>
        /// Selects the group nodes whose groups appear in the given list. Groups without a node are
        /// ignored.
        /// </summary>
        private void SelectUserGroups(IEnumerable<IUserGroup> userGroups)
        {
            var selectedUserGroupUniverseItems = AllUsers.Children.Select(x => x as UserManagementUniverseItem)
                .Where(x => userGroups.Contains(x?.Parent));
            ClearAndAddToSelectedItems(selectedUserGroupUniverseItems.Cast<IUniverseItem>().ToList());
        }

        /// <summary>
        /// Appends the all-groups node to the selection. Callers clear the selection first; this
        /// method does not.
        /// </summary>
        private void SelectAllUsers()

        {
            if (moduleData[1] is UserManagementUniverseItem universeItem)
            {
                universeItem.IsSelected = true;
                _selectedItems.Add(universeItem);
                OnPropertyChanged(() => SelectedItems);
                PublishUserGroupSelectEvent(new List<IUniverseItem>() {universeItem});
            }
        }

        /// <summary>
        /// Awaiting a one-millisecond delay lets the event handler return before the dialog opens.
        /// The notice is shown when there is no selected-object view model or when its model
        /// collection is not empty. A null collection also counts as not empty here.
        /// </summary>
        private async void ShowMessage()
        {
            await Task.Delay(1);
            if (selectedObject == null || selectedObject.SelectedObjectModels?.Count != 0)
            {
                _messageService.ShowMessage(
                    _localizationFactory.GetLocalizedValue<string>(
                        $"{Localization.MainLocalizationAssembly}MSG_DISABLE_AUTOLOGOUT"),
                    _localizationFactory.GetLocalizedValue<string>(
                        $"{Localization.MainLocalizationAssembly}MSG_INFO_TITLE"),
                    MessageType.Information);
            }
        }

        /// <summary>
        /// The count is the sum of users over all groups, for example 2 + 3 gives "(5)". If the
        /// service has no group list, the count part is empty.
        /// </summary>
        private void UpdateAllUserDisplayText()
        {
            _allUserLable = _localizationFactory.GetLocalizedValue<string>(
                $"{Localization.UserManagementLocalizationAssembly}TXT_USERMANAGEMENT_ALLUSERGROUPS");
            AllUsers.DisplayLabel = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", _allUserLable,
                UserGroups?.Sum(x => x.Users.Count()));
        }

        private void UpdateButtonsProperty()
        {
            UpdateButtonsEvent?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Finds the node by object equality with its group and leaves nothing changed when no node
        /// matches.
        /// </summary>
        private void UpdateGroupDisplayLable(IUserGroup userGroup)
        {
            var lableData = AllUsers.Children.Select(x => x as UserManagementUniverseItem).FirstOrDefault(x =>
                x != null && (Equals(x.Parent, userGroup)));
            if (lableData != null)
            {
                lableData.DisplayLabel = GetUserGroupString(userGroup);
            }
        }

        /// <summary>
        /// A leading "SecuritySettings" segment is removed from the property path before the
        /// command is built, so "SecuritySettings.A.B" is recorded as "A.B". The description still
        /// shows the full path.
        /// </summary>
        private void UpdateUndoStackFromPropertyInspectorForSettings(IPropertyObject target,
            string propertyName, object oldValue,
            object newValue)
        {
            if (target is ISettings)
            {
                var propName = propertyName;
                var pathSegments = propName.Split('.').ToList();
                if (pathSegments.Any() && pathSegments[0] == "SecuritySettings")
                {
                    pathSegments.RemoveAt(0);
                    propName = string.Join(".", pathSegments);
                }

                var undoTarget = new SettingsUndoableCommand(propName, UndoRedoHelper.GetValueData(oldValue),
                    UndoRedoHelper.GetValueData(newValue), _userManagementService, null)
                {
                    Description = string.Format(CultureInfo.InvariantCulture,
                        LocExtension.GetLocalizedValue<string>(
                            $"{Localization.MainLocalizationAssembly}UNDO_REDO_MSGFORMAT") ??
                        "Change Value {0} [{1}]", target.Name, propertyName)
                };
                UndoRedoStack.Push(undoTarget);
            }
        }

        private void UpdateUserGroupDisplayText()
        {
            foreach (var item in UserGroupModuleItem)
            {
                if (item is UserManagementUniverseItem lableData)
                {
                    UpdateGroupDisplayLable(lableData.Parent);
                }
            }
        }

        /// <summary>
        /// A change in a group's user list affects both that group's count label and the overall
        /// total.
        /// </summary>
        private void User_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var usergroup = sender as IUserGroup;
            UpdateGroupDisplayLable(usergroup);
            UpdateAllUserDisplayText();
        }

        /// <summary>
        /// Ignored until the tree has been built at least once. Added groups get new nodes. Removed
        /// groups are unhooked, their grid view model is dropped, and their nodes are removed from
        /// the tree and the selection and then disposed. Any other action only refreshes the total.
        /// </summary>
        private void UserGroup_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AllUsers == null || UserGroupModuleItem == null)
            {
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    var universeItem = CreateUserGroup(item as IUserGroup);
                    UserGroupModuleItem.Add(universeItem);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    if (item is IUserGroup userGroup)
                    {
                        userGroup.PropertyChanged -= UserGroup_PropertyChanged;
                        userGroup.CollectionChanged -= User_CollectionChanged;
                        var itemToRemove = AllUsers.Children.Select(x => x as UserManagementUniverseItem).FirstOrDefault(
                            x => Equals(x?.Parent, item));
                        Factory.RemoveUserGroupViewModel(userGroup);
                        AllUsers.Children.Remove(itemToRemove);
                        _selectedItems.Remove(itemToRemove);
                        itemToRemove?.Dispose();
                    }
                }

                // This runs once after all removed entries and replaces the current selection
                // with the all-groups node.
                ClearSelectedItems();
                SelectAllUsers();
            }

            UpdateAllUserDisplayText();
        }

        /// <summary>
        /// Only Level and Name changes affect the label, so other property changes are ignored.
        /// </summary>
        private void UserGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var usergroup = sender as IUserGroup;
            if (e.PropertyName.Equals("Level") || e.PropertyName.Equals("Name"))
            {
                UpdateGroupDisplayLable(usergroup);
            }
        }
        #endregion

        #endregion

        #region Fields

        private readonly ILocalizationFactory _localizationFactory;
        private IMessageBoxService _messageService;
        /// <summary>
        /// Holds the selected nodes. It is created in the constructor and never replaced by this
        /// class's own code, although the public setter allows it.
        /// </summary>
        private ObservableCollection<IUniverseItem> _selectedItems;
        private IUserManagementService _userManagementService;
        private IUnityContainer container;
        private IEventAggregator eventAggregator;
        /// <summary>
        /// Subscription tokens released by Dispose(bool).
        /// </summary>
        private IList<IDisposable> mDisposables;
        /// <summary>
        /// Sort position of this branch among universe modules, taken from configuration. It is 0
        /// when the setting is missing or not an integer.
        /// </summary>
        private int orderId;
        private UserManagementPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;
        private ISelectedObjectViewModel selectedObject;
        private ITargetService targetService;
        private IUndoRedoFactory undoRedoFactory;
        private string _allUserLable;
        private string _groupLable;
        private ICopyPasteGroup copyPasteGroup;
        /// <summary>
        /// Created here, so ModuleData and RootUniverseItem never see null. After a rebuild, index
        /// 0 is the settings node and index 1 is the all-groups node.
        /// </summary>
        private ObservableCollection<IUniverseItem> moduleData = new ObservableCollection<IUniverseItem>();

        #endregion
    }
}
