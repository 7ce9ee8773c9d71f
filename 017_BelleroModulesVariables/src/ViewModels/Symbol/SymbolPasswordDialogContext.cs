using System.Security;
using Bellero.Core.ApplicationServices;

namespace Bellero.Modules.Variables.ViewModels.Symbol
{
    /// <summary>What the password dialog of an encrypted symbol file returns.</summary>
    public class SymbolPasswordDialogContext : DialogContext
    {
        public SecureString Password { get; set; }
    }
}
