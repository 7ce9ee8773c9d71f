using System;
using System.Security;
using Bellero.Core.ApplicationServices;

namespace Bellero.Core.Password
{
    /// <summary>What the password dialog asks for.</summary>
    public enum PasswordDialogType
    {
        /// <summary>A new password, typed twice, with a hint.</summary>
        Create,

        /// <summary>The current password, checked by the caller's validation.</summary>
        Verify,

        /// <summary>The current password, then a new one typed twice.</summary>
        Change,

        /// <summary>Turns protection on: a new password typed twice.</summary>
        Enable,

        /// <summary>Turns protection off: the current password.</summary>
        Disable,

        /// <summary>Before a download of an unprotected project: set a password or go on without one.</summary>
        DownloadOnly,

        /// <summary>Before a save or transfer of an unprotected project: set a password or go on without one.</summary>
        SaveOrTransfer,

        /// <summary>The password of a protected file.</summary>
        File
    }

    public class PasswordValidationResult
    {
        public bool IsSuccess { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class PasswordDialogOptions : DialogOptions
    {
        public PasswordDialogOptions(string passwordHint)
        {
            PasswordHint = passwordHint;
        }

        public string PasswordHint { get; }

        public PasswordDialogType DialogType { get; set; }

        /// <summary>Checks the current password the user typed; without it any password passes.</summary>
        public Func<SecureString, PasswordValidationResult> ValidationCallback { get; set; }

        /// <summary>A message shown when the dialog opens.</summary>
        public string ErrorMessage { get; set; }

        /// <summary>Whether the OK button runs the validation (otherwise it runs as the user types).</summary>
        public bool IsValidateThroughOkButton { get; set; }

        public bool ShowHint { get; set; }

        /// <summary>Whether the user may choose between a simple and a complex password.</summary>
        public bool IsComboBoxComplexPasswordEnabled { get; set; } = true;

        /// <summary>The rule a new password must follow (a <c>PasswordComplexity</c> value).</summary>
        public int PasswordComplexity { get; set; }
    }

    /// <summary>What the password dialog hands back.</summary>
    public class PasswordDialogContext : DialogContext
    {
        public SecureString Password { get; set; }

        public string PasswordHint { get; set; }

        /// <summary>The user chose to go on without setting a password.</summary>
        public bool ExecuteWithoutPassword { get; set; }

        public bool DoNotShowDialogOnNextSave { get; set; }

        public bool DoNotShowDialogOnNextDownload { get; set; }
    }
}
