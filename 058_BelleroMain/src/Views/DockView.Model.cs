using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace Bellero.Main.Views
{
    public partial class DockView
    {
        /// <summary>The layout element shown by a document or tool pane control, or null for any other sender.</summary>
        private static LayoutContent GetModel(object sender) => sender switch
        {
            LayoutDocumentControl documentControl => documentControl.Model,
            LayoutAnchorableControl anchorableControl => anchorableControl.Model,
            _ => null
        };
    }
}
