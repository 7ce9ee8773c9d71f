/*
 * This view model backs the user management editor tab. It listens for group-selection events on
 * the event aggregator and keeps one grid view model, created on the first selection and refreshed
 * on each later one. Add-user, show-password, copy, paste and delete actions are routed to that
 * grid. Export and import open file dialogs, then a password popup through PopupRequest, and hand
 * the confirmed password to the user management service. Import runs on the dispatcher behind a
 * progress bar, merges groups and users by name, and then resets the module's undo stacks.
 * RegisterForNotification must be called before service data changes are relayed as
 * DocumentDataChanged, and DeregisterFromNotification releases that subscription.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Modules.UserManagement.FileDialog;
using Bellero.SharedInterfaces.Interfaces;
using WPFLocalizeExtension.Engine;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Services;
using Bellero.CommonControls.Interfaces;
using IUser = Bellero.DomainLayer.Interface.Models.UserManagement.IUser;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.Utilities;
using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;

namespace Bellero.Modules.UserManagement.ViewModels
{
    using Constants = Bellero.Infrastructure.Constants;

    /// <summary>
    /// User management view model
    /// </summary>
    public sealed class UserManagementViewModel : Caliburn.Micro.Screen, IDocument, ILayoutItem, IDocumentChangedNotification, ICopyPaste, IUndoable, IDisposable, IDelete, IUserManagementViewModel, IFocusableView
    {
        #region Fields

        /// <summary>
        /// CanAddUser treats a selected group with this GroupId as no usable group.
        /// </summary>
        private const int InvalidId = -1;
        /// <summary>
        /// This field is static, so every instance of this class shares one show-password state
        /// through the IsShowPassword property.
        /// </summary>
        private static bool _isShowPassword;

        private readonly IDialogService _dialogService;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// This factory creates the single grid view model and also drops the per-group view models
        /// when a project closes.
        /// </summary>
        private readonly IUserManagementGridViewModelFactory _gridViewModelFactory;
        private readonly ILocalizationFactory _localizationFactory;
        private readonly ITargetService _resService;
        private readonly ISelectedObjectViewModel _selectedObjectViewModel;
        private readonly IUndoRedoFactory _undoRedoFactory;

        private IUserGroupGridViewModel _currentGridViewModel;

        private string _id = string.Empty;
        private bool _isSelected;
        private IProgressService _progressBarService;
        private IUserGroup _selectedUserGroup;
        /// <summary>
        /// This holds the subscription from RegisterForNotification and is null while not
        /// subscribed.
        /// </summary>
        private IEventSubscriptionToken _token;
        /// <summary>
        /// This is told to re-evaluate its can-execute state whenever the group selection or the
        /// grid's selected user changes.
        /// </summary>
        private IDeleteGroup deleteGroup;
        private string displayName;
        /// <summary>
        /// The container is read from the application resource "IocContainer" in the constructor.
        /// Dialogs, message boxes, the dispatcher and the undo group controller are later resolved
        /// from it.
        /// </summary>
        private IUnityContainer ioc;
        #endregion

        /// <summary>
        /// Occurs when the document data changes.
        /// </summary>
        public event EventHandler DocumentDataChanged;

        #region Ctor
        /// <summary>
        /// The constructor stores the injected services and subscribes to three selection events,
        /// each mapped to its own condition type. It then builds the commands, resolves the dialog,
        /// delete-group and progress services from the container, and sets the tab title.
        /// </summary>
        public UserManagementViewModel(ITargetService service,
            IEventAggregator eventAggregatorInstance,
            ISelectedObjectViewModel selectedObjViewModel,
            IUndoRedoFactory undoRedoFactory,
            ILocalizationFactory localizationFactory,
            IUserManagementGridViewModelFactory gridViewModelFactory)
        {
            _resService = service;
            _eventAggregator = eventAggregatorInstance;
            _selectedObjectViewModel = selectedObjViewModel;
            _undoRedoFactory = undoRedoFactory;
            _localizationFactory = localizationFactory;
            _gridViewModelFactory = gridViewModelFactory;

            // This default stays in force until the first selection event arrives.
            SelectedConditionType = UserGroupConditionType.All;

            // Each selection event carries a collection, and only its last item is used. For
            // example, a payload [A, B] selects B, while a null or empty payload selects no group.
            _eventAggregator.GetEvent<AllUserGroupSelectEvent>()?.Subscribe(
                e => UpdateSelectedUserGroup(e?.LastOrDefault(), UserGroupConditionType.All));

            _eventAggregator.GetEvent<UserGroupSelectEvent>()?.Subscribe(
                e => UpdateSelectedUserGroup(e?.LastOrDefault(), UserGroupConditionType.OnlyUserGroup));

            _eventAggregator.GetEvent<UserSettingsSelectEvent>()?.Subscribe(
                e => UpdateSelectedUserGroup(e?.LastOrDefault(), UserGroupConditionType.OnlyGroupUserSettings));

            // A Prism DelegateCommand re-queries its predicate only when RaiseCanExecuteChanged is
            // called. That is why the selection handler and the actions raise it explicitly.
            AddUserCommand = new DelegateCommand(AddUser, () => CanAddUser);

            ShowPasswordCommand = new DelegateCommand(ShowPassword, () => CanShowPassword);

            ExportCommand = new DelegateCommand(Export, () => CanExport);

            ImportCommand = new DelegateCommand(Import, () => CanImport);

            // This fixed identifier names the document, and the Id setter only notifies when the
            // value changes.
            Id = "USERMANAGEMENT_USERMANAGEMENTEDITOR";

            // The dialog and progress services are resolved with ?. and stay null if no container
            // is found.
            ioc = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            _dialogService = ioc?.Resolve<IDialogService>();
            deleteGroup = ioc.Resolve<IDeleteGroup>();

            PopupRequest = new InteractionRequest<UserPasswordDialogNotification>();

            // A show-password change published by any subscriber, this instance's own ShowPassword
            // included, comes back through UpdatePassword.
            _eventAggregator.GetEvent<ShowPasswordEvent>()?.Subscribe(UpdatePassword);

            _progressBarService = ioc?.Resolve<IProgressService>();
            // When the project closes, the factory removes the view model for each group known to
            // the service and is reset after each removal. The grid is then dropped, so the next
            // selection event creates a new one.
            _eventAggregator.GetEvent<ClosedProjectEvent>()?.Subscribe(s =>
            {
                foreach (var usergroup in _resService.UserManagementService.UserGroup)
                {
                    _gridViewModelFactory.RemoveUserGroupViewModel(usergroup);
                    _gridViewModelFactory.ResetViewModel();
                }

                // Going through the property raises its change notification and disables
                // ShowPasswordCommand, because CanShowPassword requires a grid.
                CurrentGridViewModel = null;

                if (_selectedObjectViewModel != null)
                {
                    _selectedObjectViewModel.UpdateUndoStack = null;
                }
            });

            // The title is set once here and recomputed on each LocalizeDictionary property change
            // through ApplicationLanguageChanged.
            SetViewTitle();

            // Dispose detaches this handler again.
            LocalizeDictionary.Instance.PropertyChanged += ApplicationLanguageChanged;
        }
        #endregion Ctor

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether is show password.
        /// </summary>
        public static bool IsShowPasswordEnabled { get; set; }
        #endregion

        #region Event handling
        /// <summary>
        /// Cultural Settings for Application has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplicationLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the localization dictionary rebuilds the title, not only a
            // culture change.
            SetViewTitle();
        }

        /// <summary>
        /// Set the title displayed on the tab
        /// </summary>
        private void SetViewTitle()
        {
            // The resource key is the localization assembly prefix joined with the editor title
            // constant.
            DisplayName = _localizationFactory.GetLocalizedValue<string>("Bellero.UserManagement.Localization:LocalizedStrings:" +
              Constants.Localization.UserManagementEditorTitle);
            // The DisplayName setter raises no notification itself, so the change is announced
            // here.
            NotifyOfPropertyChange(() => DisplayName);
        }

        /// <summary>
        /// Update show password button
        /// </summary>
        /// <param name="e"></param>
        private void UpdatePassword(bool e)
        {
            // This handles ShowPasswordEvent by pushing the flag to the current grid and to the
            // shared static state, then re-evaluating the command.
            CurrentGridViewModel.IsShowPassword = e;
            IsShowPassword = e;
            ShowPasswordCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region AddUser command
        /// <summary>
        /// Gets the AddUser Command
        /// </summary>
        public DelegateCommand AddUserCommand { get; }

        #endregion

        #region IDocument Interface

        /// <summary>
        /// Gets a value whether the user can copy elements
        /// </summary>
        public bool CanCopy => CurrentGridViewModel.CanCopy;

        /// <summary>
        /// Gets a value whether the user can cut elements
        /// </summary>
        public bool CanCut => false;

        /// <summary>
        /// Gets a value whether the user can paste elements
        /// </summary>
        public bool CanPaste => CurrentGridViewModel.CanPaste;

        /// <summary>
        /// This is null until the first selection event and again after the project closes. CanCopy
        /// and CanPaste read it without a null check.
        /// </summary>
        public IUserGroupGridViewModel CurrentGridViewModel
        {
            get => _currentGridViewModel;
            set
            {
                _currentGridViewModel = value;
                NotifyOfPropertyChange(() => CurrentGridViewModel);
                // CanShowPassword depends only on this property, so the command is re-evaluated on
                // every assignment.
                ShowPasswordCommand.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Gets or sets the display name of the view model
        /// </summary>
        public override string DisplayName { get => displayName; set => displayName = value; }

        /// <summary>
        /// This command is enabled only when no group is selected and at least one group in the
        /// service has a user.
        /// </summary>
        public DelegateCommand ExportCommand { get; }

        public string Id
        {
            get { return _id; }
            set
            {
                // Equals is called on the current value, which starts as an empty string.
                if (!_id.Equals(value))
                {
                    _id = value;
                    NotifyOfPropertyChange(() => Id);
                }
            }
        }

        /// <summary>
        /// This command is enabled only when no group is selected.
        /// </summary>
        public DelegateCommand ImportCommand { get; }

        /// <summary>
        /// Gets or sets whether the document is selected
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (!_isSelected.Equals(value))
                {
                    _isSelected = value;
                    NotifyOfPropertyChange(() => IsSelected);

                    // Losing selection detaches the undo stack hook from the selected-object view
                    // model, as closing the project also does.
                    if (!_isSelected && _selectedObjectViewModel != null)
                    {
                        _selectedObjectViewModel.UpdateUndoStack = null;
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether is show password property.
        /// </summary>
        public bool IsShowPassword
        {
            // The getter reads the static field, so it reflects the latest write from any
            // instance.
            get { return _isShowPassword; }
            set
            {
                _isShowPassword = value;
                NotifyOfPropertyChange(() => IsShowPassword);
            }
        }
        /// <summary>
        /// UpdateSelectedUserGroup sets this to match which of the three selection events arrived.
        /// </summary>
        public UserGroupConditionType SelectedConditionType { get; set; }

        /// <summary>
        /// Gets or sets the selected user group
        /// </summary>
        public IUserGroup SelectedUserGroup
        {
            get => _selectedUserGroup;

            set
            {
                _selectedUserGroup = value;
                NotifyOfPropertyChange(() => SelectedUserGroup);
            }
        }

        /// <summary>
        /// Gets the ShowPassword Command
        /// </summary>
        public DelegateCommand ShowPasswordCommand { get; }

        /// <summary>
        /// This is evaluated on every read, asking the factory for the module's active stack.
        /// </summary>
        public IUndoRedoStack UndoRedoStack => _undoRedoFactory.GetUndoRedoStack(UndoableModule.UserManagement, UndoRedoStackType.IsActive);

        /// <summary>
        /// Gets whether the given action may be executed.
        /// </summary>
        private bool CanAddUser
        {
            get
            {
                // For example, a group with GroupId -1 fails here. A group with GroupId 3 passes
                // only if the service allows creating users in group 3 and the grid is a
                // UserGridViewModel.
                var isValidSelectedUserGroup = SelectedUserGroup != null && SelectedUserGroup.GroupId != InvalidId;
                return CurrentGridViewModel != null && isValidSelectedUserGroup && _resService.UserManagementService.GetCanCreateUser(SelectedUserGroup.GroupId) && CurrentGridViewModel is UserGridViewModel;
            }
        }

        /// <summary>
        /// Adds a user
        /// </summary>
        private void AddUser()
        {
            // After an add, the service may no longer allow more users in the group, so the
            // command is re-evaluated.
            CurrentGridViewModel.Add();
            AddUserCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Gets whether the given action may be executed.
        /// </summary>
        public bool CanShowPassword => CurrentGridViewModel != null;

        /// <summary>
        /// Act on the show password button.
        /// </summary>
        private void ShowPassword()
        {
            // The current flag is copied to the grid and published. This instance's own
            // UpdatePassword subscription receives the published value as well.
            CurrentGridViewModel.IsShowPassword = IsShowPassword;
            _eventAggregator.GetEvent<ShowPasswordEvent>().Publish(IsShowPassword);
            ShowPasswordCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Gets whether the given action may be executed.
        /// </summary>
        public bool CanExport => SelectedUserGroup == null && _resService.UserManagementService.UserGroup.Any(x => x.Users.Count() > 0);

        /// <summary>
        /// Export users and passwords into an encrypted file.
        /// </summary>
        private void Export()
        {
            // Export stops before any dialog opens when validation reports password problems.
            if (RestrictExportOnError())
            {
                return;
            }

            var factory = ioc.Resolve<IFileDialogFactory>();
            var exportDialog = factory.CreateExportDialog();
            // On OK, a password popup is raised and the export runs only if it is confirmed. A
            // dialog that reports IsFailed produces invalid-path feedback instead, and a plain
            // cancel does nothing.
            if (exportDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var confirmation = new UserPasswordDialogNotification
                {
                    Title = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.UserManagementLocalizationAssembly + "TXT_ENCRYPTION_TITLE"),
                    Password = string.Empty,
                    IsImportDialog = false,
                    FilePath = exportDialog.File
                };

                // The callback reads the captured confirmation object rather than its argument,
                // because the popup writes the entered password and the confirmation into that
                // object.
                PopupRequest.Raise(
                    confirmation,
                    returned =>
                    {
                        if (confirmation.Confirmed)
                        {
                            _resService.UserManagementService.Export(confirmation.FilePath, confirmation.Password);
                        }
                    });
            }
            else if (exportDialog.IsFailed)
            {
                _resService.UserManagementService.CreateFeedbackInformation(Infrastructure.Constants.Localization.Message_Invalid_Path);
            }
        }

        /// <summary>
        /// This returns true and shows a warning when any UserFeedbackItem concerns the "Password"
        /// property. A null feedback list compares unequal to true, so it counts as no error.
        /// </summary>
        private bool RestrictExportOnError()
        {
            // Validation runs first so the feedback items reflect the current data.
            _resService.UserManagementService.Validate();
            if (_resService.FeedbackItems?
                    .OfType<UserFeedbackItem>()
                    .Where(x => x.PropertyName.Equals("Password"))
                    .Any() == true)
            {
                var msgBoxService = ioc.Resolve<IMessageBoxService>();
                var title = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.UserManagementLocalizationAssembly + "BTN_EXPORT_LABEL");
                var msg = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.UserManagementLocalizationAssembly + "EXPORT_ERROR_MSG");
                msgBoxService.ShowMessage(msg, title, MessageType.Warn);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets whether the given action may be executed.
        /// </summary>
        public bool CanImport => SelectedUserGroup == null;

        /// <summary>
        /// Open dialog for importing users.
        /// </summary>
        public void Import()
        {
            // CanSearchCancel starts as true. Subscribers of the blocking event can set it to
            // false, which stops the import before any dialog opens.
            var args = new IsSearchCancelEventArgs
            {
                CanSearchCancel = true
            };

            _eventAggregator.GetEvent<CrossReferenceSearchBlockingEvent>().Publish(args);
            if (!args.CanSearchCancel)
            {
                return;
            }

            var factory = ioc.Resolve<IFileDialogFactory>();
            var importDialog = factory.CreateImportDialog();
            // This follows the same flow as export but with no validation step; a confirmed popup
            // hands the path and password to ImportUser.
            if (importDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var confirmation = new UserPasswordDialogNotification
                {
                    Title = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.UserManagementLocalizationAssembly + "TXT_ENCRYPTION_TITLE"),
                    Password = string.Empty,
                    IsImportDialog = true,
                    FilePath = importDialog.File
                };

                PopupRequest.Raise(
                    confirmation,
                    returned =>
                    {
                        if (confirmation.Confirmed)
                        {
                            ImportUser(confirmation.FilePath, confirmation.Password);
                        }
                    });
            }
        }

        /// <summary>
        /// Add new / update user.
        /// </summary>
        /// <param name="dbUserGroup"> Database user group. </param>
        /// <param name="user"> UserGroupGridViewModel user. </param>
        private void AddOrUpdateUser(IUserGroup dbUserGroup, IUser user)
        {
            //// Find duplicate name
            if (_resService.UserManagementService.UserGroup.SelectMany(x => x.Users).FirstOrDefault(x => x.Name.Equals(user.Name)) != null)
            {
                // When the name exists in any group, only a row with that name in the current grid
                // is updated. It gets the imported group's id, timestamp, description and
                // password. If the grid doesn't show that user, nothing changes.
                if (CurrentGridViewModel?.Users?.FirstOrDefault(u => u.Name == user.Name) is UserViewModel userViewModel)
                {
                    userViewModel.GroupId = dbUserGroup.GroupId;
                    userViewModel.LastUpdate = user.LastUpdate;
                    userViewModel.Description = user.Description;
                    // A non-blank imported password is flagged as hashed, while a blank one leaves
                    // the flag false.
                    userViewModel.IsHashedPassword = !string.IsNullOrWhiteSpace(user.Password);
                    // The password is written while IsUserInput is false, and the flag is set back
                    // to true afterwards.
                    userViewModel.IsUserInput = false;
                    userViewModel.Password = user.Password;
                    userViewModel.IsUserInput = true;
                }
            }
            else
            {
                // A new user takes the group id of the matched or newly created group. It is added
                // to the service and to the current grid, if one is shown yet.
                user.GroupId = dbUserGroup.GroupId;
                // The hash flag follows the same non-blank rule as for an existing user.
                user.IsHashedPassword = !string.IsNullOrWhiteSpace(user.Password);
                _resService.UserManagementService.AddUser(user, true);
                CurrentGridViewModel?.Add(user);
            }
        }

        /// <summary>
        /// Close progress bar.
        /// </summary>
        private void CloseProgressBar()
        {
            // A missing progress service is tolerated.
            _progressBarService?.EndProgress();
        }

        /// <summary>
        /// Import user management.
        /// </summary>
        /// <param name="path"> Path origin. </param>
        /// <param name="key"> Encryption key. </param>
        private void ImportDatFile(string path, string key)
        {
            var msgBoxService = ioc.Resolve<IMessageBoxService>();

            // This local function turns a setting flag into the word placed into the mismatch
            // message.
            string BoolToEnableString(bool b)
            {
                return b ? "Enable" : "Disable";
            }

            // Item1 maps each imported group to its users, and Item2 and Item3 are the file's
            // password management and complexity settings. If either setting differs from the
            // current one, nothing is merged and an info message lists each mismatch on its own
            // line. For example, current management true and file false gives one line formatted
            // with "Disable".
            var result = _resService.UserManagementService.Import(path, key);
            if ((bool)_resService.UserManagementService.Settings.Properties["PasswordManagement"] != result.Item2 ||
                (bool)_resService.UserManagementService.Settings.Properties["PasswordComplexity"] != result.Item3)
            {
                CloseProgressBar();
                var explanationHelper = ioc.Resolve<IMessageBoxService>();
                var msg = string.Empty;
                if ((bool)_resService.UserManagementService.Settings.Properties["PasswordManagement"] != result.Item2)
                {
                    msg += string.Format(CultureInfo.CurrentCulture,
                                 _localizationFactory.GetLocalizedValue<string>
                                     ("Bellero.UserManagement.Localization:LocalizedStrings:IMPORT_USERS_MANAGMENT"),
                                 BoolToEnableString(result.Item2));
                }

                if ((bool)_resService.UserManagementService.Settings.Properties["PasswordComplexity"] != result.Item3)
                {
                    // A newline is added only when the management line came first, which separates
                    // the two lines.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        msg += Environment.NewLine;
                    }

                    msg += string.Format(CultureInfo.CurrentCulture,
                        _localizationFactory.GetLocalizedValue<string>
                            ("Bellero.UserManagement.Localization:LocalizedStrings:IMPORT_USERS_COMPLEXITY"),
                        BoolToEnableString(result.Item3));
                }
                explanationHelper.ShowMessage(msg, _localizationFactory.GetLocalizedValue<string>(
                 "Bellero.UserManagement.Localization:LocalizedStrings:TITLE_USER_IMPORT"),
                 MessageType.Info);
                return;
            }

            // With matching settings, the security application limit decides whether the whole
            // result may be imported. If it refuses, it creates its own limit info and no group is
            // touched.
            if (!_resService.UserManagementService.SecurityApplicationLimit.CanImport(result))
            {
                _resService.UserManagementService.SecurityApplicationLimit.CreateImportLimitInfo();
                return;
            }

            // The percentage is computed before the counter increments. For example, 4 groups
            // report 0, 25, 50 and 75, followed by a final 100.
            var total = result.Item1.Count;
            var counter = 0;
            foreach (var usergroup in result.Item1)
            {
                //// Find duplicate name
                var percentage = (double)counter / total * 100;
                counter++;
                // Groups are matched by exact name, and a missing group is created through the
                // service and then named.
                var dbUserGroup = _resService.UserManagementService.UserGroup.FirstOrDefault(x => x.Name.Equals(usergroup.Key.Name));
                if (dbUserGroup == null)
                {
                    //// Add new group
                    dbUserGroup = _resService.UserManagementService.CreateUserGroup();
                    dbUserGroup.Name = usergroup.Key.Name;
                }

                // The imported security level overwrites the level of an existing group with the
                // same name.
                dbUserGroup.SecurityLevel = usergroup.Key.SecurityLevel;
                foreach (var user in usergroup.Value)
                {
                    if (dbUserGroup != null)
                    {
                        AddOrUpdateUser(dbUserGroup, user);
                    }
                }

                OnPercentageUpdated((int)percentage);
            }

            OnPercentageUpdated(100);
        }

        /// <summary>
        /// Import user and password's values.
        /// </summary>
        /// <param name="path"> Path orign user and password's file. </param>
        /// <param name="key">Encryption key.</param>
        private void ImportUser(string path, string key)
        {
            // The progress bar is started and labelled first. The import itself is queued on the
            // dispatcher, so this method returns once the work is posted.
            var dispatcher = ioc.Resolve<IDispatcher>();
            if (_progressBarService != null)
            {
                var content = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.UserManagementLocalizationAssembly +
                    "TXT_USER_IMPORT_PROGRESS_TITLE");
                _progressBarService.StartProgress(content, false);

                var title = _localizationFactory.GetLocalizedValue<string>(Constants.Localization.UserManagementLocalizationAssembly +
                    "TXT_USER_IMPORT_PROGRESS_MESSAGE");
                _progressBarService.ChangeStatusMessage(title);
            }

            dispatcher.InvokeAsync(() =>
            {
                ImportDatFile(path, key);
                // After merging, the module's closed undo stack is cleared and the active stack is
                // set on the undo group controller. The progress bar closes last, so it stays up
                // through the whole import.
                _undoRedoFactory.ClearUndoRedoStack(UndoableModule.UserManagement, UndoRedoStackType.IsClosed);
                var controller = ioc.Resolve<IUndoRedoGroup>();
                controller?.SetActive(UndoRedoStack);
                CloseProgressBar();
            });
        }

        /// <summary>
        /// Event handler for progress percentage change.
        /// </summary>
        /// <param name="eventArgs"> Event argument.
        /// Value represent percentage.</param>
        [CoverageExclude]
        private void OnPercentageUpdated(int eventArgs)
        {
            // Progress updates are marshalled to the dispatcher synchronously through Invoke.
            ioc.Resolve<IDispatcher>().Invoke(() => { _progressBarService?.ChangeProgress(eventArgs); });
        }

        #endregion

        #region IDelete Interface
        /// <summary>
        /// Gets whether the given action may be executed.
        /// </summary>
        public bool CanDelete => CurrentGridViewModel != null && CurrentGridViewModel.CanRemove;
        #endregion
        /// <summary>
        /// Gets a multicast event for confirming a notification.
        /// </summary>
        public InteractionRequest<UserPasswordDialogNotification> PopupRequest { get; private set; }

        #region IDocument Interface

        /// <summary>
        /// Execute copy action.
        /// </summary>
        public void Copy()
        {
            // This goes through the backing field straight to the grid.
            _currentGridViewModel.Copy();
        }

        /// <summary>
        /// Execute cut action.
        /// </summary>
        public void Cut()
        {
        }

        /// <summary>
        /// Execute delete action.
        /// </summary>
        public void Delete()
        {
            // Deleting can change whether the group accepts more users. Add is re-evaluated only
            // when a group is selected, because CanAddUser needs one anyway.
            if (CurrentGridViewModel != null)
            {
                CurrentGridViewModel.Remove();

                // Update the add command
                if (SelectedUserGroup != null)
                {
                    AddUserCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Deregisters for notification when the document data changes.
        /// </summary>
        public void DeregisterFromNotification()
        {
            // A second call finds the token already null and does nothing.
            if (_token != null)
            {
                _resService.EventHandler.Unsubscribe(_token);
                _token.Dispose();
                _token = null;
            }
        }

        public void Dispose()
        {
            // Only the language handler is detached here.
            LocalizeDictionary.Instance.PropertyChanged -= ApplicationLanguageChanged;
        }

        /// <summary>
        /// Gets the Toolbox view-models.
        /// </summary>
        /// <returns> The list of Toolbox view-models. </returns>
        public IList<object> GetToolboxViewModels()
        {
            // A new empty list is returned on each call, because this editor offers no toolboxes.
            var toolboxes = new List<object>();
            return toolboxes;
        }

        /// <summary>
        /// Execute paste action.
        /// </summary>
        public void Paste()
        {
            _currentGridViewModel.Paste();
        }

        /// <summary>
        /// Registers for notification when the document data changes.
        /// </summary>
        public void RegisterForNotification()
        {
            // Every service data-change notification raises DocumentDataChanged with empty
            // arguments.
            _token = _resService.EventHandler.Subscribe<UserManagementServiceDataChangedArgs>(
                args =>
                DocumentDataChanged?.Invoke(this, new EventArgs()));

            // When the project is closing, the grid is cleaned up if one exists.
            _eventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe((x)=>CurrentGridViewModel?.CleanUp()); 
        }

        /// <summary>
        /// Resets all instance data and free up spaceon deactivate.
        /// </summary>
        /// <param name="close"> Indicator to determine whether the item was closed. </param>
        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // The base deactivation runs first. Only an actual close clears the undo stack, cleans
            // up the grid and forces a collection; plain deactivation keeps all state.
            await base.OnDeactivateAsync(close, cancellationToken);
            if (close)
            {
                UndoRedoStack?.Clear();

                CurrentGridViewModel?.CleanUp();

                GC.Collect();
            }
        }
        #endregion IDocument Interface

        /// <summary>
        /// Handle the UserGroup observable object
        /// </summary>
        /// <param name="sender"> The observable object. </param>
        /// <param name="e"> The arguments </param>
        private void OnSelectedUserChanged(object sender, EventArgs e)
        {
            // This handles the grid's SelectedUserChanged, attached when the grid is created.
            deleteGroup?.CanExecuteChanged();
        }

        private void UpdateSelectedUserGroup(IUserGroup userGroup, UserGroupConditionType conditionType)
        {
            SelectedUserGroup = userGroup;
            // Every new selection resets show-password to false. Only a grid created in this call
            // receives that flag; an existing grid keeps its own.
            IsShowPassword = false;

            SelectedConditionType = conditionType;
            if (CurrentGridViewModel == null)
            {
                // The grid is created once, on the first selection; later selections only refresh
                // it with the new group.
                CurrentGridViewModel = _gridViewModelFactory.CreateGridViewModel(_resService, _eventAggregator, _selectedObjectViewModel, _undoRedoFactory);
                CurrentGridViewModel.SelectedUserChanged += OnSelectedUserChanged;
                CurrentGridViewModel.IsShowPassword = IsShowPassword;
            }
            CurrentGridViewModel.Refresh(userGroup);

            // All commands depend on the selected group. For example, selecting a group disables
            // Import and Export, and a null group enables Import again.
            ImportCommand.RaiseCanExecuteChanged();
            ExportCommand.RaiseCanExecuteChanged();
            AddUserCommand.RaiseCanExecuteChanged();
            deleteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// Focus is passed on only when the grid implements IFocusableView.
        /// </summary>
        public void Focus()
        {
            (CurrentGridViewModel as IFocusableView)?.Focus();
        }
    }
}
