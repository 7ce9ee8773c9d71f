/*
 * Prism confirmation that also carries the import flag, the file path and the entered password for
 * the password dialog.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Bellero.Modules.UserManagement.ViewModels
{
    public class UserPasswordDialogNotification : Confirmation
    {
        public bool IsImportDialog { get; set; }
        public string Password { get; set; }
        public string FilePath { get; set; }
    }
}
