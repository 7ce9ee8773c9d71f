using System.Security;
using System.Threading.Tasks;
using Bellero.Core.ApplicationServices;

namespace Bellero.Modules.Variables.ViewModels.Symbol
{
    /// <summary>The dialog that asks for the password of an encrypted symbol file.</summary>
    public class SymbolPasswordViewModel : DialogViewModelBase
    {
        public override DialogContext DialogContext { get; protected set; } = new SymbolPasswordDialogContext();

        /// <summary>The password typed, as the password box keeps it.</summary>
        public SecureString Password { get; set; }

        protected override bool CanExecuteOkCommand(object obj) => Password != null && Password.Length > 0;

        protected override Task<bool> ExecuteOkAsync(object obj)
        {
            DialogContext = new SymbolPasswordDialogContext { Password = Password, DialogResult = true };
            return base.ExecuteOkAsync(obj);
        }
    }
}
