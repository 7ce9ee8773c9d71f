/*
 * Dialog result that also records whether pasting should keep bindings.
 */
using Bellero.Core.ApplicationServices;

namespace Bellero.Modules.Variables.ViewModels
{
    public class CopyPasteBindingsDailogContext : DialogContext
    {
        public bool PasteWithBindings { get; set; }
    }
}
