/*
 * Extends the create-password dialog so that changing the password also requires the current one.
 * The overridden Validate first runs the base checks on the new password and its confirmation,
 * then compares the view's current password with the stored one. The base OK handler calls
 * Validate virtually and tests HasErrors on the shared _errors dictionary. So a wrong current
 * password alone keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Bellero.Modules.Project.Constants;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.Modules.Project.ViewModels.ProjectPassword
{
    public class ChangePasswordViewModel : CreatePasswordViewModel
    {
        private readonly IProjectService _projectService;
        private readonly string _invalidCurrentPasswordString;

        // Hint
        private string _hint;

        // Property to set if the current Password is invalid or not.
        private bool _invalidCurrentPassword;

        public ChangePasswordViewModel(IProjectService projectService, ILocalizationFactory localizationFactory)
            : base(projectService: projectService, localizationFactory: localizationFactory)
        {
            _projectService = projectService;
            // CurrentHint starts from the saved hint. The inherited Hint property, which
            // EnablePasswordViewModel copies back into the settings, is a separate field.
            _hint = ProjectSettings.Hint;
            DialogTitle = GetLocalizedValue(ViewConstants.ChangePasswordTitle);
            _invalidCurrentPasswordString = GetLocalizedValue(ViewConstants.InvalidCurrentPassword);
            _invalidCurrentPassword = false;
        }

        /// <summary>
        /// <see cref="Hint"/> associated
        /// </summary>
        public string CurrentHint
        {
            get => _hint;
            set => SetProperty(ref _hint, value);
        }

        /// <summary>
        /// <see cref= "InvalidCurrentPassword" /> has associated
        /// </summary>
        public bool InvalidCurrentPassword
        {
            get => _invalidCurrentPassword;
            private set => SetProperty(ref _invalidCurrentPassword, value);
        }

        protected override string Validate(object view)
        {
            // Reset first so the flag reflects only this validation run.
            InvalidCurrentPassword = false;
            string errorMessage;
            errorMessage = base.Validate(view);
            if (view == null)
            {
                throw new ArgumentNullException("View  is null");
            }

            if (view is not IChangePasswordView changePasswordView)
            {
                throw new ArgumentException("View Code Behind is null");
            }

            if (!SecureStringHelper.IsEqual(changePasswordView.CurrentPassword, _projectService.ProjectSettings.Password))
            {
                // The base Validate has just cleared _errors and never writes this key, so the
                // entry is added whenever the current password does not match.
                if (!_errors.TryGetValue(nameof(changePasswordView.CurrentPassword), out var validationErrors))
                {
                    _errors[nameof(changePasswordView.CurrentPassword)] = new List<string>() { _invalidCurrentPasswordString };
                }
                // The current-password message is put first. For example, a wrong current password
                // plus a mismatched confirmation gives the invalid-current text, a newline, then
                // the mismatch line from the base.
                errorMessage = _invalidCurrentPasswordString + Environment.NewLine + errorMessage; 
                InvalidCurrentPassword = true;
            }

            return errorMessage;
        }
    }
}
