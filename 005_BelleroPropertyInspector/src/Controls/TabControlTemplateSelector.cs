/*
 * Picks a tab content template: a FirstLevelTabInfo with non-null UIProperties gets the
 * second-level template, and every other item gets the first-level one.
 */
using System.Windows;
using System.Windows.Controls;
using Bellero.PropertyInspector.ViewModels.TabInfo;

namespace Bellero.PropertyInspector.Controls
{
    public class TabControlTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FirstLevelTabContentTemplate { get; set; }

        public DataTemplate SecondLevelTabContentTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var firstLevelTabContent = item as FirstLevelTabInfo;
            
            // A non-FirstLevelTabInfo item or a null item makes the null-conditional yield null,
            // so it gets FirstLevelTabContentTemplate.
            return firstLevelTabContent?.UIProperties == null ? 
                FirstLevelTabContentTemplate : SecondLevelTabContentTemplate;
        }
    }
}
