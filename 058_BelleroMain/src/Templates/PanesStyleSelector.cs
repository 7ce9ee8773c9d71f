/*
 * Chooses the style for an AvalonDock pane item from the kind of view model inside its ViewInfo:
 * tools get ToolStyle and documents get DocumentStyle. Any other item falls back to the base
 * selector.
 */
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Main.Templates
{
    public class PanesStyleSelector : StyleSelector
    {
        public Style DocumentStyle { get; set; }
        public Style ToolStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (!(item is ViewInfo viewInfo))
            {
                return base.SelectStyle(item, container);
            }

            Style result;

            // ITool is checked first, so a view model that implements both interfaces gets
            // ToolStyle.
            switch (viewInfo.ViewModel)
            {
                case ITool _:
                    result = ToolStyle;
                    break;

                case IDocument _:
                    result = DocumentStyle;
                    break;

                default:
                    result = base.SelectStyle(item, container);
                    break;
            }

            return result;
        }
    }
}
