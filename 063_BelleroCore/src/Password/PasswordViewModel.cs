using System;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Bellero.Core.ApplicationServices;
using Bellero.Shared;
using Bellero.Shared.Extensions;

namespace Bellero.Core.Password
{
    /// <summary>
    /// The password dialog: the current password is checked by the caller's validation, a new password must follow the
    /// rule of the options' <c>PasswordComplexity</c> and be typed twice alike; before a save or download of an unprotected project the user may go on without a password.
    /// </summary>
    public class PasswordViewModel : DialogViewModelBase
    {
        private readonly PasswordDialogOptions _options;
        private readonly PasswordDialogContext _context = new PasswordDialogContext();
        private string _errorMessage;
        private string _passwordHint;
        private bool _executeWithoutPassword;
        private bool _doNotShowAgain;

        public PasswordViewModel(PasswordDialogOptions options)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
            _errorMessage = options.ErrorMessage;
            _passwordHint = options.PasswordHint;
        }

        public override DialogContext DialogContext
        {
            get => _context;
            protected set => throw new NotSupportedException();
        }

        public PasswordDialogType DialogType => _options.DialogType;

        public bool AsksCurrentPassword => DialogType == PasswordDialogType.Verify || DialogType == PasswordDialogType.Change ||
                                           DialogType == PasswordDialogType.Disable || DialogType == PasswordDialogType.File;

        public bool AsksNewPassword => !AsksCurrentPassword || DialogType == PasswordDialogType.Change;

        public bool OffersToGoOnWithout => DialogType == PasswordDialogType.SaveOrTransfer || DialogType == PasswordDialogType.DownloadOnly;

        public bool ShowHint => _options.ShowHint || AsksNewPassword;

        public SecureString CurrentPassword { get; set; }

        public SecureString NewPassword { get; set; }

        public SecureString ConfirmPassword { get; set; }

        public string PasswordHint
        {
            get => _passwordHint;
            set => SetProperty(ref _passwordHint, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public bool ExecuteWithoutPassword
        {
            get => _executeWithoutPassword;
            set => SetProperty(ref _executeWithoutPassword, value);
        }

        public bool DoNotShowAgain
        {
            get => _doNotShowAgain;
            set => SetProperty(ref _doNotShowAgain, value);
        }

        protected override Task<bool> ExecuteOkAsync(object obj)
        {
            ErrorMessage = Check();
            if (ErrorMessage != null)
            {
                return Task.FromResult(false);
            }

            _context.ExecuteWithoutPassword = OffersToGoOnWithout && ExecuteWithoutPassword;
            _context.DoNotShowDialogOnNextSave = DialogType == PasswordDialogType.SaveOrTransfer && DoNotShowAgain;
            _context.DoNotShowDialogOnNextDownload = DialogType == PasswordDialogType.DownloadOnly && DoNotShowAgain;
            _context.Password = _context.ExecuteWithoutPassword ? null : AsksNewPassword ? NewPassword : CurrentPassword;
            _context.PasswordHint = AsksNewPassword && !_context.ExecuteWithoutPassword ? PasswordHint : null;
            _context.DialogResult = true;
            return Task.FromResult(true);
        }

        /// <summary>The message that keeps the dialog open, or null when what was typed may be handed back.</summary>
        private string Check()
        {
            if (AsksCurrentPassword && _options.ValidationCallback != null)
            {
                var result = _options.ValidationCallback(CurrentPassword ?? new SecureString());
                if (result == null || !result.IsSuccess)
                {
                    return result?.ErrorMessage ?? string.Empty;
                }
            }

            if (!AsksNewPassword || (OffersToGoOnWithout && ExecuteWithoutPassword))
            {
                return null;
            }

            if (NewPassword == null || NewPassword.Length == 0 || !FollowsRule(NewPassword.ConvertToUnSecureString(), _options.PasswordComplexity == ComplexPassword))
            {
                return LocalizedText("MSG_PASSWORD_COMPLEXITY");
            }

            return NewPassword.IsEqual(ConfirmPassword) ? null : LocalizedText("MSG_PASSWORD_MISSMATCH");
        }

        /// <summary>The <c>PasswordComplexity</c> value of a password that must be complex.</summary>
        private const int ComplexPassword = 1;

        private const int MaxPasswordLength = 100;

        private static readonly Regex ComplexPasswordStrength = new Regex(@"((?=.*\d)(?=.*[a-z])(?=.*[A-Z])(?=.*['\""!@#\$%\^&\*\?\\/+-,.><=;\]\[\{\}\)\(^~\-_\:\;|`]))");

        /// <summary>
        /// The users' password rule (as the users' export checks it): a simple password has 3 to 100 characters, a complex
        /// one 8 to 100 with a digit, a small and a capital letter and a special character.
        /// </summary>
        private static bool FollowsRule(string password, bool complex) =>
            complex
                ? password.Length > 7 && password.Length <= MaxPasswordLength && ComplexPasswordStrength.IsMatch(password)
                : password.Length > 2 && password.Length <= MaxPasswordLength;

        /// <summary>The password dialog's texts are those of the project's localization.</summary>
        internal static string LocalizedText(string key) =>
            Localization.LocalizationTextProvider.Default.GetLocalizedText("Bellero.Project.Localization", key) ?? key;
    }
}
