/*
 * Chooses the data template for a pane item the same way as the style selector: ToolTemplate for
 * ITool view models, DocumentTemplate for IDocument view models, and the base selector otherwise.
 */
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Main.Templates
{
    public class PanesTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DocumentTemplate { get; set; }

        public DataTemplate ToolTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (!(item is ViewInfo viewInfo))
            {
                return base.SelectTemplate(item, container);
            }

            // ITool is checked first, so a view model implementing both interfaces gets
            // ToolTemplate.
            switch (viewInfo.ViewModel)
            {
                case ITool _:
                    return ToolTemplate;

                case IDocument _:
                    return DocumentTemplate;

                default:
                    return base.SelectTemplate(item, container);
            }
        }
    }
}
