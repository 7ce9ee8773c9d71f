/*
 * Backs the dialog that asks for the project password before a protected action. The OK command
 * runs Validate on the view's password and records failures in the errors dictionary, which feeds
 * HasErrors, GetErrors and ErrorMessage. DialogResult becomes true only after an error-free run.
 * When a project path is set but no password is held yet, the typed password is checked by opening
 * the package; otherwise it is compared with the stored password.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.Project.Constants;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.Modules.Project.ViewModels.ProjectPassword
{
    public class AuthenticatedViewModel : BindableBase, IContentDialogViewModel, INotifyDataErrorInfo
    {
        private readonly ILocalizationFactory _localizationFactory;
        private readonly IProjectService _service;
        private readonly string invalidOldPassword;

        /// <summary>
        /// Keyed by property name, each value is a message list. Validate writes at most one entry,
        /// always under Password.
        /// </summary>
        private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        public AuthenticatedViewModel(IProjectService service, ILocalizationFactory localizationFactory)
        {
            _localizationFactory = localizationFactory;
            _service = service;
            OkCommand = new DelegateCommand<object>(OkInteraction);
            CancelCommand = new DelegateCommand(CancelInteraction);
            // The hint is read once here, so later changes to the settings do not update this
            // dialog.
            _hint = service.ProjectSettings.Hint;

            DialogTitle = localizationFactory.GetLocalizedValue<string>($"{Localization.ProjectLocalizationAssembly}{ViewConstants.EnterPasswordTitle}");
            invalidOldPassword = localizationFactory.GetLocalizedValue<string>($"{Localization.ProjectLocalizationAssembly}{ViewConstants.InvalidCurrentPassword}");
        }

        public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;
        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public string ContentWidthHeight { get; set; } = null!;

        private bool? _dialogResult;
        public bool? DialogResult
        {
            get => _dialogResult;
            set => SetProperty(ref _dialogResult, value);
        }
        public string DialogTitle { get; set; }
        private string errorMessage;
        public string ErrorMessage
        {
            get => errorMessage;
            set => SetProperty(ref errorMessage, value);
        }

        public bool HasErrors => errors.Any();

        private string _hint;
        public string Hint
        {
            get => _hint;
            set => SetProperty(ref _hint, value);
        }

        public DelegateCommand LoadCommand { get; set; }
        public DelegateCommand<object> OkCommand { get; set; }

        private string _password;
        public string Password { get => _password; set => SetProperty(ref _password, value); }
        public string ProjectPath { get; set; } = null!;

        /// <summary>
        /// Returns null for an empty name, for a view model with no errors, and for a property
        /// without an entry.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || !HasErrors)
            {
                return null!;
            }

            if (errors.TryGetValue(propertyName, out List<string>? validationErrors))
            {
                return validationErrors;
            }

            return null!;
        }

        private void CancelInteraction()
        {
            DialogResult = false;
        }

        private void OkInteraction(object view)
        {
            Validate(view);
            if (!HasErrors)
            {
                DialogResult = true;
            }
        }

        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Wrong passwords and unreadable packages share one localized message, stored both as the
        /// Password error and as ErrorMessage.
        /// </summary>
        private void UpdateMessage()
        {
            string message = _localizationFactory.GetLocalizedValue<string>($"{Localization.ProjectLocalizationAssembly}MSG_ERROR_INVALID_PROJECT_CORRUPT");
            errors[nameof(Password)] = new List<string>() { message };
            ErrorMessage = message;
        }

        private void Validate(object view)
        {
            // The password comes from the view's code-behind through IPasswordView, not from the
            // bound Password property, so any other view type is rejected.
            if (view is not IPasswordView ipv)
            {
                throw new ArgumentException("View Code Behind is null");
            }

            // Clearing first stops an earlier failure from blocking a retry with the correct
            // password.
            errors.Clear();
            ErrorMessage = string.Empty;
            if (!string.IsNullOrWhiteSpace(ProjectPath) && SecureStringHelper.IsNullOrEmpty(_service.ProjectSettings.Password))
            {
                try
                {
                    if (_service.PackageService.IsValidProject(ipv.Password))
                    {
                        // A successful package check adopts the typed password as the project
                        // password, so later checks take the comparison branch below.
                        _service.ProjectSettings.Password = ipv.Password;
                    }
                    else
                    {
                        UpdateMessage();
                    }
                }
                catch (CryptographicException)
                {
                    UpdateMessage();
                }
                catch (FormatException)
                {
                    UpdateMessage();
                }
                catch (System.IO.InvalidDataException)
                {
                    UpdateMessage();
                }
                catch (InvalidOperationException ex) when (ex.Message == "Corrupted file")
                {
                    UpdateMessage();
                }
            }
            else
            {
                if (!SecureStringHelper.IsEqual(ipv.Password, _service.ProjectSettings.Password))
                {
                    errors[nameof(Password)] = new List<string>() { invalidOldPassword };
                    ErrorMessage = invalidOldPassword;
                }
            }

            // Both notifications are raised after every run, including successful ones, so the
            // view drops error marks left from the previous attempt.
            OnErrorsChanged(nameof(Password));
            OnPropertyChanged(nameof(HasErrors));
        }
    }
}
