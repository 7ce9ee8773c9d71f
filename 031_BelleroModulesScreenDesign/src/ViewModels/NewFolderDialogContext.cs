using Bellero.Core.ApplicationServices;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    ///     Represents a context which can be returned by a new folder dialog.
    /// </summary>
    public class NewFolderDialogContext : DialogContext
    {
        /// <summary>
        ///     Gets or sets the selected <see cref="NavigationType" /> for the new screen design navigation folder.
        /// </summary>
        public NavigationType NavigationType { get; set; }
    }
}
