using Bellero.Core.ApplicationServices;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    ///     Represents a context which can be returned by a new panel dialog.
    /// </summary>
    public class NewPanelDialogContext : DialogContext
    {
        /// <summary>
        ///     Gets or sets the panel id associated with screen design object. Unique for a screen design object.
        /// </summary>
        public int PanelId { get; set; }

        /// <summary>
        ///     Gets or sets the <see cref="LayoutType" /> for the new screen design panel.
        /// </summary>
        public LayoutType LayoutType { get; set; }
    }
}
