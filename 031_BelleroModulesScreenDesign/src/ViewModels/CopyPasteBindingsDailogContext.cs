using Bellero.Core.ApplicationServices;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    /// Copy paste bindings dialog context
    /// </summary>
    /// <seealso cref="Bellero.Core.ApplicationServices.DialogContext" />
    public class CopyPasteBindingsDailogContext : DialogContext
    {
        /// <summary>
        /// Gets or sets a value indicating whether [paste with bindings].
        /// </summary>
        public bool PasteWithBindings { get; set; }
    }
}
