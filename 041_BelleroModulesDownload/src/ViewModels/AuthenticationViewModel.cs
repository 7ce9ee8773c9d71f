/*
 * View model for a dialog that collects a user name and a SecureString password: OnLoad resets
 * both fields, Cancel sets DialogResult to false, and OK publishes the entered values in a new
 * AuthenticationDialogContext.
 */
using System.Security;
using System.Threading.Tasks;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using Bellero.UI.Shared.Defines;
using Prism.Commands;

namespace Bellero.Modules.Download.ViewModels
{
    public sealed class AuthenticationViewModel : DialogViewModelBase
    {
        public AuthenticationViewModel()
        {
            DialogContext = new AuthenticationDialogContext();
            CancelCommand = new DelegateCommand(OnCancel);
            LoadCommand = new DelegateCommand(OnLoad);
            UserName = string.Empty;
            Password = new SecureString();
        }

        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public string ContentWidthHeight { get; set; } = SizeToContent.WidthAndHeight.ToString();
        public bool? DialogResult { get; set; }
        public string DialogTitle { get; set; } = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Download.Localization", "DOWNLOAD_MANAGER");
        public bool IsUserNameRequired { get; set; }
        public DelegateCommand LoadCommand { get; set; }

        public override DialogContext DialogContext
        {
            get; protected set;
        }

        public SecureString Password { get; set; }
        public string UserName { get; set; }

        private void OnCancel()
        {
            DialogResult = false;
            OnPropertyChanged(nameof(DialogResult));
        }

        private void OnLoad()
        {
            UserName = string.Empty;
            // Clears the existing SecureString in place rather than replacing it, so any context
            // built from it earlier is cleared too.
            Password.Clear();
            OnPropertyChanged(nameof(UserName));
            OnPropertyChanged(nameof(Password));
            // Raised so bindings re-read IsUserNameRequired, which this class never changes
            // itself.
            OnPropertyChanged(nameof(IsUserNameRequired));
        }

        protected override Task<bool> ExecuteOkAsync(object obj)
        {
            // The context holds the same SecureString reference, not a copy, so its password stays
            // set only until the next OnLoad clears it.
            DialogContext = new AuthenticationDialogContext()
            {
                Password = Password, UserName = UserName
            };
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// Carries the credentials produced by ExecuteOkAsync.
    /// </summary>
    public class AuthenticationDialogContext : DialogContext
    {
        public SecureString Password { get; set; }
        public string UserName { get; set; }
    }
}
