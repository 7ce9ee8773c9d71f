/*
 * Edits a project's EnablePassword setting through password dialogs instead of writing the toggled
 * value directly. Setting the value queues an Enable or Disable dialog, and the displayed value is
 * reverted unless the dialog succeeds and the settings patch is submitted. A separate command
 * opens the Change dialog. A successful dialog produces a ProjectSettings patch that sets or
 * clears the password, hint and related flags, and the patch is applied through SetValueAsync.
 * Every path needs exactly one ProjectSettings object in the editor context.
 */
using System.Security;
using System.Threading.Tasks;
using System.Windows.Input;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Bellero.Core.Password;
using Bellero.Core.PropertyInspector;
using Bellero.Shared;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.ProjectManagement;

namespace Bellero.Modules.Project.ViewModels
{
    public class ProjectPasswordPropertyItem : SingleValuePropertyEditorItem
    {
        #region Fields

        /// <summary>
        /// The two values the editor offers, off then on. They are wrapped read-only so the shared
        /// static list cannot be changed.
        /// </summary>
        public static readonly System.Collections.Generic.IList<bool> PasswordItems = System.Array.AsReadOnly(new[]
            {
                false,
                true
            });

        #endregion

        public ProjectPasswordPropertyItem(PropertyEditorItemContext editorContext) : base(editorContext)
        {
            ShowChangePasswordDialogCommand = new DelegateCommand(_ =>
            {
                ShowChangePasswordDialog();
            });
        }

        #region Properties

        /// <summary>
        /// True only when a single ProjectSettings is being edited and it already has a password
        /// enabled. RefreshValue re-raises it so the change button follows the setting.
        /// </summary>
        public bool CanChangePassword
        {
            get
            {
                var projectSetting = GetProjectSettings();

                // The property pattern is false for null too, so a missing or multiple selection
                // yields false.
                return projectSetting is { EnablePassword: true };
            }
        }

        public ICommand ShowChangePasswordDialogCommand { get; }

        private static IDialogService DialogService => UIServiceProvider.Instance.Resolve<IDialogService>();

        #endregion

        #region Override Methods

        /// <summary>
        /// Both reset options and the marker are hidden, leaving the password dialogs as the only
        /// way to change the value.
        /// </summary>
        public override bool CanShowResetToConstant => false;

        public override bool CanShowResetToDefault => false;

        public override bool IsMarkerVisible => false;

        #endregion

        #region Methods

        private Task ShowChangePasswordDialog()
        {
            return ShowDialogAndSetPasswordAsync(PasswordDialogType.Change);
        }

        /// <summary>
        /// Nothing is written here. The dialog is queued at ContextIdle priority so it opens once
        /// pending dispatcher work is done, and the method returns an already-completed task. Only
        /// a bool true picks the Enable dialog; any other value picks Disable.
        /// </summary>
        protected override Task SetValueOverrideAsync(object value)
        {
            System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                if (!await ShowDialogAndSetPasswordAsync(value is bool enable && enable ? PasswordDialogType.Enable : PasswordDialogType.Disable).ConfigureAwait(true))
                {
                    // Restores the displayed toggle when the dialog was not shown, was cancelled,
                    // or produced no patch.
                    RevertValue();
                }
            }, System.Windows.Threading.DispatcherPriority.ContextIdle);

            return Task.CompletedTask;
        }

        private async Task<bool> ShowDialogAndSetPasswordAsync(PasswordDialogType dialogType)
        {
            var context = ShowDialog(dialogType);

            // Short-circuits: the patch is built only when the dialog returned true, and a null
            // context (no dialog shown) yields false.
            return context?.DialogResult == true && await SetPasswordSettingValuesAsync(context, dialogType).ConfigureAwait(true);
        }

        private PasswordDialogContext ShowDialog(PasswordDialogType dialogType)
        {
            var currentProjectSettings = GetProjectSettings();

            if (currentProjectSettings == null)
            {
                return null;
            }

            // Change and Disable need a password that is already enabled; otherwise no dialog is
            // shown and the caller reverts.
            if (dialogType != PasswordDialogType.Enable && !currentProjectSettings.EnablePassword)
            {
                return null;
            }

            var options = new PasswordDialogOptions(currentProjectSettings.PasswordHint)
            {
                DialogType = dialogType,
                DialogTitle = PasswordDialogHelper.GetDialogTitle(dialogType),
                ShowOkButton = true,
                ShowCancelButton = true,
                ResizeMode = System.Windows.ResizeMode.NoResize,
                ValidationCallback = ValidatePassword,
                ShowHint = true
            };

            return DialogService.ShowPasswordDialog(options);
        }

        private ProjectSettings GetProjectSettings()
        {
            return Context.PropertyObjects.Count == 1 ? Context.PropertyObjects[0] as ProjectSettings : null;
        }

        /// <summary>
        /// Used as the dialog's validation callback. An empty entry, or one that differs from the
        /// stored password, fails with the invalid-old-password message. Unlike the other helpers,
        /// it throws when no single ProjectSettings is available.
        /// </summary>
        private PasswordValidationResult ValidatePassword(SecureString password)
        {
            var currentProjectSettings = GetProjectSettings();

            if (currentProjectSettings == null)
            {
                throw new System.InvalidOperationException("Invalid project setting type");
            }

            var result = new PasswordValidationResult
            {
                IsSuccess = true
            };

            if (password.IsNullOrEmpty() || !password.IsEqual(currentProjectSettings.Password))
            {
                result = new PasswordValidationResult
                {
                    IsSuccess = false,
                    ErrorMessage = PasswordDialogHelper.GetLocalizedString("MSG_INVALID_OLD_PASSWORD")
                };
            }

            return result;
        }

        /// <summary>
        /// Enable and Change write the flag as true along with the new password and hint. Disable,
        /// the default case, clears the password, empties the hint and turns both missing-password
        /// prompts back on.
        /// </summary>
        private async Task<bool> SetPasswordSettingValuesAsync(PasswordDialogContext passwordContext, PasswordDialogType dialogType)
        {
            var currentProjectSettings = GetProjectSettings();

            if (currentProjectSettings == null)
            {
                return false;
            }

            var patch = UIServiceProvider.Instance.Resolve<IDomainServiceProvider>().GetService<IPatchFactory>().CreatePatch<ProjectSettings>(currentProjectSettings.UniqueId);

            switch (dialogType)
            {
                case PasswordDialogType.Enable:
                case PasswordDialogType.Change:
                    patch.Replace(s => s.EnablePassword, true)
                        .Replace(s => s.Password, passwordContext.Password)
                        .Replace(s => s.PasswordHint, passwordContext.PasswordHint);
                    break;

                default:
                    patch.Replace(s => s.EnablePassword, false)
                        .Replace(s => s.Password, null)
                        .Replace(s => s.PasswordHint, string.Empty)
                        .Replace(nameof(ProjectSettings.ShowMissingPasswordDialogOnSave), true)
                        .Replace(nameof(ProjectSettings.ShowMissingPasswordDialogOnDownload), true);
                    break;
            }

            // The patch itself is submitted as the property value. True is returned once this
            // completes without throwing.
            await this.SetValueAsync(patch).ConfigureAwait(true);

            return true;
        }

        public override void RefreshValue()
        {
            base.RefreshValue();
            this.OnPropertyChanged(nameof(CanChangePassword));
        }

        #endregion
    }
}
