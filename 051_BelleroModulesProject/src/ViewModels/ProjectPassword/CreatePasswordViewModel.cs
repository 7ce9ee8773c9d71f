using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows;
using Bellero.Infrastructure.Constants;
using Localization = Bellero.Infrastructure.Constants.Localization;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.Project.Constants;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Models.Project;

namespace Bellero.Modules.Project.ViewModels.ProjectPassword
{
    /// <summary>
    /// Dialog for setting a new project password: the password, its confirmation, a hint, and a
    /// choice between the complex and the basic strength rule. OK stays disabled until the user
    /// agrees.
    /// </summary>
    public class CreatePasswordViewModel : BindableBase, IContentDialogViewModel, INotifyDataErrorInfo
    {
        // Strings that need to be checked
        private readonly string _passwordMismatchMessage;
        private readonly string _passwordStrengthMessage;

        //Localization to get resource strings
        private readonly ILocalizationFactory localizationFactory;

        // Dictionary with key validation property. Value validation error text (multiple errors per property possible)
        protected Dictionary<string, List<string>> _errors;
        // The Project Service
        readonly IProjectService projectService;
        // The combo box selected item(at the moment it is to enable the complex strength)
        private string _comboBoxSelectedItem;

        // Enable or not enable complex strength password
        private bool _complexPasswordEnable;

        // Confirm Password
        private SecureString _confirmPassword;

        // Return value the dialog
        private bool? _dialogResult;

        // Error message if the validation fails
        private string _errorMessage;

        // Hint
        private string _hint;

        // checks if enable or disable is clicked
        private bool _isUserAgreed;

        // items to be bound to the dropdown menu
        private ObservableCollection<string> _items;

        // Password
        private SecureString _password;

        public CreatePasswordViewModel(IProjectService projectService, ILocalizationFactory localizationFactory)
        {
            (this.projectService) = (projectService);
            (this.localizationFactory) = (localizationFactory);
            // Fields Initialization
            _comboBoxSelectedItem = Enable;
            _complexPasswordEnable = true;
            // The can-execute predicate reads IsUserAgreed, and that setter raises
            // CanExecuteChanged, so the OK button follows the agreement box.
            OkCommand = new DelegateCommand<object>(OkInteraction, a => IsUserAgreed);
            CancelCommand = new DelegateCommand(CancelInteraction);
            _items = new ObservableCollection<string>()
            {
                Enable,
                Disable
            };

            DialogTitle = GetLocalizedValue(ViewConstants.CreatePasswordTitle);

            // Initialize Localization strings
            _passwordMismatchMessage = GetLocalizedValue(ViewConstants.PasswordMissMatch);
            _passwordStrengthMessage = GetLocalizedValue(ViewConstants.PasswordStrength);
            _errors = new Dictionary<string, List<string>>();

            // User does not agree yet to save the file safely
            _isUserAgreed = false;
        }

        /// <summary>
        ///     <see cref= "Disable" /> has associated
        /// </summary>
        private string Disable
        {
            // Looked up again on every access. The selected item is compared with this text, not
            // with a position in Items.
            get
            {
                return localizationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + "IDS_EQ_WRITECOMMAND_DISABLE");
            }
        }

        /// <summary>
        ///     <see cref= "Enable" /> has associated
        /// </summary>
        private string Enable
        {
            get
            {
                return localizationFactory.GetLocalizedValue<string>(Localization.PropertyInspectorLocalizationAssembly + "PI_ENABLE");
            }
        }

        /// <summary>
        ///     Return the localized string.
        /// </summary>
        /// <param name="key">key in the localization file.</param>
        /// <returns>String values from localization file.</returns>
        protected string GetLocalizedValue(string key)
        {
            return localizationFactory.GetLocalizedValue<string>(Localization.ProjectLocalizationAssembly + key);
        }

        /// <summary>
        ///     <see cref= IContentDialogViewModel.CancelCommand" /> has associated
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        ///     <see cref= IContentDialogViewModel.CloseCommand" /> has associated
        /// </summary>
        public DelegateCommand CloseCommand { get; set; }

        /// <summary>
        ///     <see cref= "_comboBoxSelectedItem" /> has associated
        /// </summary>
        public string ComboBoxSelectedItem
        {
            get => _comboBoxSelectedItem;
            set
            {
                SetProperty(ref _comboBoxSelectedItem, value);
                // The strength rule is derived from the displayed text. Any selection other than
                // the Enable text turns the complex rule off.
                ComplexPasswordEnable = _comboBoxSelectedItem == Enable;
            }
        }

        /// <summary>
        ///     <see cref= "_complexPasswordEnable" /> has associated
        /// </summary>
        public bool ComplexPasswordEnable
        {
            get => _complexPasswordEnable;
            set => SetProperty(ref _complexPasswordEnable, value);
        }

        /// <summary>
        ///     <see cref= "_confirmPassword" /> has associated
        /// </summary>
        public SecureString ConfirmPassword
        {
            get => _confirmPassword;
            private set => SetProperty(ref _confirmPassword, value);
        }

        /// <summary>
        ///     Size of the window
        /// </summary>
        public string ContentWidthHeight { get; set; }

        /// <summary>
        ///     <see cref= "_dialogResult" /> has associated
        /// </summary>
        public bool? DialogResult
        {
            get => _dialogResult;
            set => SetProperty(ref _dialogResult, value);
        }

        /// <summary>
        ///     Title of the dialog window
        /// </summary>
        public string DialogTitle { get; set; }

        /// <summary>
        ///     <see cref= "_errorMessage" /> has associated
        /// </summary>
        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        /// <summary>
        ///     <see cref= "_hint" /> has associated
        /// </summary>
        public string Hint
        {
            get => _hint;
            set => SetProperty(ref _hint, value);
        }

        /// <summary>
        ///     <see cref= "_items" /> has associated
        /// </summary>
        public ObservableCollection<string> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        /// <summary>
        ///     <see cref= IContentDialogViewModel.LoadCommand" /> has associated
        /// </summary>
        public DelegateCommand LoadCommand { get; set; }

        /// <summary>
        ///     <see cref= IContentDialogViewModel.OkCommand" /> has associated
        /// </summary>
        public DelegateCommand<object> OkCommand { get; set; }

        /// <summary>
        ///     <see cref= "_password" /> has associated
        /// </summary>
        public SecureString Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        /// <summary>
        ///     Gets the project settings.
        /// </summary>
        /// <value>
        ///     The project settings.
        /// </value>
        protected IProjectSettings ProjectSettings
        {
            // Throws instead of returning null, so a dialog fails at once when the settings are
            // missing.
            get => projectService.ProjectSettings ?? throw new InvalidOperationException("ProjectSettings is not initialized");
        }

        /// <summary>
        ///     <see cref= "_isUserAgreed" /> has associated
        /// </summary>
        public bool IsUserAgreed
        {
            get => _isUserAgreed;
            set
            {
                SetProperty(ref _isUserAgreed, value);
                // OkCommand's can-execute depends on this value, so the button state is refreshed
                // on every change.
                OkCommand.RaiseCanExecuteChanged();
                CancelCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        ///     Validates the specified view.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <exception cref="ArgumentNullException">view</exception>
        /// <exception cref="ArgumentException">view</exception>
        protected virtual string Validate(object view)
        {
            _errors.Clear();
            string errorMessage;
            if (view == null)
            {
                throw new ArgumentNullException("View  is null");
            }

            if (view is not ICreatePasswordView ipv)
            {
                throw new ArgumentException("View Code Behind is null");
            }

            // Copies are taken so the view model holds its own SecureStrings, apart from the
            // view's.
            Password = ipv.Password.Copy();
            ConfirmPassword = ipv.ConfirmPassword.Copy();

            var message = new StringBuilder();
            // An empty password is reported as a mismatch, not as a strength failure.
            if (SecureStringHelper.IsNullOrEmpty(ipv.Password) || !SecureStringHelper.IsEqual(Password, ConfirmPassword))
            {
                message.AppendLine(_passwordMismatchMessage);
                _errors[nameof(ConfirmPassword)] = new List<string>() { _passwordMismatchMessage };
                _errors[nameof(Password)] = new List<string>() { _passwordMismatchMessage };
            }

            // Runs only on a non-empty password. If both rules fail, this entry replaces the
            // mismatch entry for each field, while the returned text keeps both lines. Example: a
            // weak "abc" confirmed as "abd" shows two lines, but GetErrors(Password) holds only
            // the strength message.
            if (!SecureStringHelper.IsNullOrEmpty(ipv.Password) && !ValidationHelper.IsValidPassword(SecureStringHelper.ConvertToUnsecureString(Password), ComplexPasswordEnable))
            {
                message.AppendLine(_passwordStrengthMessage);
                _errors[nameof(ConfirmPassword)] = new List<string>() { _passwordStrengthMessage };
                _errors[nameof(Password)] = new List<string>() { _passwordStrengthMessage };
            }

            // Raised for both fields even when there is no error, so stale markers clear.
            OnErrorsChanged(nameof(ConfirmPassword));
            OnErrorsChanged(nameof(Password));
            OnPropertyChanged(nameof(HasErrors));
            errorMessage = message.ToString();
            return errorMessage;
        }

        /// <summary>
        ///     Cancel command execution.
        /// </summary>
        private void CancelInteraction()
        {
            DialogResult = false;
        }

        /// <summary>
        ///     Ok command execution.
        /// </summary>
        /// <param name="view">View which called the command</param>
        /// <exception cref="ArgumentNullException">view</exception>
        /// <exception cref="ArgumentException">view</exception>
        private void OkInteraction(object view)
        {
            // Validate logic
            ErrorMessage = Validate(view);
            // If no errors, save value and close the window
            if (!HasErrors)
            {
                DialogResult = true;
            }
        }

        // Notifies that errors have changed
        public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

        // Specifies whether the ViewModel has validation errors or not
        public bool HasErrors => _errors.Any();

        // Returns the validation errors of the given property
        public IEnumerable GetErrors(string propertyName)
        {
            // Returns null for an empty property name or when there are no errors.
            if (string.IsNullOrEmpty(propertyName) || !HasErrors)
            {
                return null!;
            }

            if (_errors.TryGetValue(propertyName, out List<string>? validationErrors))
            {
                return validationErrors;
            }

            return null!;
        }

        // Raises ErrorsChanged for the given property
        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }
}
