/*
 * Backs the password prompt that a Prism interaction request shows, using a
 * UserPasswordDialogNotification to carry the file path and import flag in and the typed password
 * back out. Each password edit is copied into the notification, clears any warning, and re-checks
 * whether OK may run. OK is allowed only for a non-blank password. On an import dialog, OK first
 * asks the user management service to check the file with that password and shows a localized
 * warning on failure. Otherwise OK sets Confirmed and DialogResult to true, and Cancel sets both
 * to false.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Dialogs;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using System;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public class PasswordDialogContentViewModel : BindableBase, IInteractionRequestAware, IDialogViewModel, IDefaultWindow
    {
        private bool _hasError;
        /// <summary>
        /// Typed view of the notification; the cast leaves it null when any other notification type
        /// is passed in.
        /// </summary>
        private UserPasswordDialogNotification _notification;
        private string _password;
        private readonly ILocalizationFactory _localizationFactory;
        private readonly IUserManagementService _service;
        private bool? _dialogResult;
        private string _warning;

        public bool HasError
        {
            get { return _hasError; }
            set { SetProperty(ref _hasError, value); }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                SetProperty(ref _password, value);
                // The password travels back to the caller inside the notification, so Notification
                // must already hold a UserPasswordDialogNotification before Password is assigned.
                _notification.Password = _password;
                // Any edit drops an earlier validation warning, and through the Warning setter
                // this also clears HasError.
                Warning = string.Empty;
            }
        }

        public string Warning
        {
            get { return _warning; }
            set
            {
                // HasError is updated only when the warning text actually changes; an empty or
                // whitespace-only warning counts as no error.
                if (SetProperty(ref _warning, value))
                    HasError = !string.IsNullOrWhiteSpace(_warning);
            }
        }

        public PasswordDialogContentViewModel(IUserManagementService service, ILocalizationFactory localizationFactory)
        {
            _service = service;
            _localizationFactory = localizationFactory;

            OkCommand = new DelegateCommand(OkInteraction, CanExecuteOkCommand);
            CancelCommand = new DelegateCommand(CancelInteraction);

            // Every property change, including each password edit, makes OkCommand query
            // CanExecuteOkCommand again, so OK stays disabled while the password is blank.
            PropertyChanged += (s, r) =>
            {
                OkCommand?.RaiseCanExecuteChanged();
            };

            // Stores the enum member's name as text, here "WidthAndHeight".
            ContentWidthHeight = SizeToContent.WidthAndHeight.ToString();
        }

        private bool CanExecuteOkCommand()
        {
            return !string.IsNullOrWhiteSpace(Password);
        }

        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public string ContentWidthHeight { get; set; }


        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                // Raises a change notification on every assignment, even when the value is
                // unchanged, unlike the properties that go through SetProperty.
                OnPropertyChanged(() => DialogResult);
            }
        }
        public string DialogTitle { get; set; }
        public Action FinishInteraction { get; set; }
        public DelegateCommand LoadCommand { get; set; }

        public INotification Notification
        {
            get { return _notification; }
            set
            {
                _notification = value as UserPasswordDialogNotification;

                // A newly assigned notification starts with an empty password. The explicit
                // notification below still fires when the password was already empty, a case where
                // SetProperty alone raises nothing.
                Password = string.Empty;
                OnPropertyChanged(() => Password);
                OnPropertyChanged(() => Notification);
            }
        }

        public DelegateCommand OkCommand { get; set; }

        private void CancelInteraction()
        {
            _notification.Confirmed = false;
            DialogResult = false;
        }

        private void OkInteraction()
        {
            // Only import dialogs validate; for any other dialog OK confirms straight away.
            if (_notification.IsImportDialog)
            {
                // Each listed failure sets a warning and returns, leaving Confirmed and
                // DialogResult unset. Any other result falls through and confirms.
                switch (_service.IsValid(_notification.FilePath, Password))
                {
                    case EncryptionErrorType.InvalidKey:
                        // Resource keys are formed by joining the user management localization
                        // prefix with the text key.
                        Warning = _localizationFactory.GetLocalizedValue<string>(Localization.UserManagementLocalizationAssembly + "TXT_PASSWORD_WARNING");
                        return;

                    case EncryptionErrorType.InvalidFile:
                        Warning = _localizationFactory.GetLocalizedValue<string>(Localization.UserManagementLocalizationAssembly + "TXT_INVALIDFILE_WARNING");
                        return;

                    case EncryptionErrorType.InvalidImport:
                        Warning = _localizationFactory.GetLocalizedValue<string>(Localization.UserManagementLocalizationAssembly + "TXT_INVALIDIMPORTFILE_WARNING");
                        return;
                }
            }

            _notification.Confirmed = true;
            DialogResult = true;
        }
    }
}
