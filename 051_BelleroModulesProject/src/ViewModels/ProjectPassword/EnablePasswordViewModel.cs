/*
 * Drives a boolean property-inspector entry that turns project password protection on and off. It
 * opens the create, change and authenticate dialogs built by the factory and writes the outcome
 * into the shared ProjectSettings. OnSelectionChanged routes true to EnablePassword and false to
 * DisablePassword, and returns the state the entry should show. A cancelled dialog therefore
 * leaves the previous state in place. The Notified command opens the change dialog only while a
 * password is set.
 */
using Bellero.PropertyInspector.ViewModels;
using Bellero.PropertyInspector.Views;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Dialogs;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Shared;

namespace Bellero.Modules.Project.ViewModels.ProjectPassword
{
    public class EnablePasswordViewModel : BoolToEnumViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly IProjectService _projectService;
        private readonly IProjectViewViewModelFactory _viewViewModelFactory;

        public EnablePasswordViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // Services are resolved from the container here. The string keys used with the factory
            // below must match those in ViewViewModelFactory.
            this._viewViewModelFactory = unityContainer.Resolve<IProjectViewViewModelFactory>();
            this._projectService = unityContainer.Resolve<IProjectService>();
            this._dialogService = unityContainer.Resolve<IDialogService>();
            Notified = new DelegateCommand(() =>
            {
                if (!_projectService.ProjectSettings.Password.IsNullOrEmpty())
                {
                    ChangePassword();
                }
            });
        }

        public System.Windows.Input.ICommand Notified { get; private set; }

        protected override bool OnSelectionChanged(bool baseValue)
        {
            if (baseValue == true)
            {
                return EnablePassword();
            }
            else
            {
                return DisablePassword();
            }
        }

        // change existing Password
        private void ChangePassword()
        {
            // The cast depends on the factory returning ChangePasswordViewModel for "Change".
            // Because that class derives from CreatePasswordViewModel, one
            // SetNewProjectSettingsValue serves both the change and create dialogs.
            var viewModel = (ChangePasswordViewModel)_viewViewModelFactory.GetViewModel("Change");
            var view = _viewViewModelFactory.GetView("Change");
            if (_dialogService.ShowDialogWindow(view, viewModel))
            {
                SetNewProjectSettingsValue(viewModel);
            }
        }

        //create Password
        private bool CreatePassWord()
        {
            var viewModel = (CreatePasswordViewModel)_viewViewModelFactory.GetViewModel("Create");
            var view = _viewViewModelFactory.GetView("Create");
            if (_dialogService.ShowDialogWindow(view, viewModel))
            {
                SetNewProjectSettingsValue(viewModel);
                // Creating a password clears both flags; DisablePassword sets them back to true.
                _projectService.ProjectSettings.CanShowOnSave = false;
                _projectService.ProjectSettings.CanShowOnDownload = false;
                return true;
            }

            return false;
        }

        // Delete Password from project settings.
        private bool DisablePassword()
        {
            // if user has a project password, then we need to prompt for password
            if (!this._projectService.ProjectSettings.Password.IsNullOrEmpty())
            {
                if (!this.ValidatePassword())
                {
                    // If authentication is cancelled or fails, the password is kept and true is
                    // returned, so the entry still shows protection as on.
                    return true;
                }

                // dispose of the secure password and set it to null
                _projectService.ProjectSettings.Password.Dispose();
                // The old SecureString is disposed just above, before the reference is dropped.
                // The hint and complexity flag are reset together with it.
                _projectService.ProjectSettings.Password = null;
                _projectService.ProjectSettings.Hint = string.Empty;
                _projectService.ProjectSettings.ComplexPasswordEnable = false;

                _projectService.ProjectSettings.CanShowOnDownload = true;
                _projectService.ProjectSettings.CanShowOnSave = true;
                return false;
            }

            // With no password stored there is nothing to remove or authenticate, so the result is
            // simply off.
            return false;
        }

        /// <summary>
        /// Create a password for the project Settings if it doesn't have any.
        /// </summary>
        /// <returns>The new login state.</returns>
        private bool EnablePassword()
        {
            // Check if the project has a password
            if (this._projectService.ProjectSettings.Password.IsNullOrEmpty() && !this.CreatePassWord())
            {
                // With no password stored, a cancelled create dialog returns false and the entry
                // stays off. A project that already has a password returns true without opening
                // any dialog.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the new project settings.
        /// </summary>
        /// <param name="viewModel">The viewModel.</param>
        private void SetNewProjectSettingsValue(CreatePasswordViewModel viewModel)
        {
            // Copy gives the settings their own SecureString, independent of the instance held by
            // the dialog's view model.
            _projectService.ProjectSettings.Password = viewModel.Password.Copy();
            _projectService.ProjectSettings.ComplexPasswordEnable = viewModel.ComplexPasswordEnable;
            _projectService.ProjectSettings.Hint = viewModel.Hint;
        }

        //validate Password
        private bool ValidatePassword()
        {
            // The dialog service's result decides; AuthenticatedViewModel sets DialogResult to
            // true only after its Validate finds no errors.
            var viewModel = (AuthenticatedViewModel)_viewViewModelFactory.GetViewModel("Authenticate");
            var view = _viewViewModelFactory.GetView("Authenticate");
            return _dialogService.ShowDialogWindow(view, viewModel);
        }
    }
}
