using Bellero.Modules.DataLogging.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.DataLogging.Views
{
    /// <summary>
    /// Helper class to select the correct <see cref="DataTemplate"/> for <see cref="AllDataLoggingGroupGridViewModel"/> and <see cref="DataLoggingGridViewModel"/>.
    /// </summary>
    /// <see cref="DataTemplateSelector" />
    public class DataLoggingGridTypeSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets and Sets <see cref="DataTemplate"/> for All Data logging group list.
        /// </summary>
        public DataTemplate AllGroupsTemplate { get; set; }

        /// <summary>
        /// Gets and Sets <see cref="DataTemplate"/> for Group list data.
        /// </summary>
        public DataTemplate GroupRecordTemplate { get; set; }

        /// <summary>
        /// Select the template to use from a set of templates to display a particular
        ///                     <see cref="T:System.Windows.Controls.ItemsControl" />
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The host object.</param>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Each type test returns at once, so an item matching both types would get the first
            // template.
            if (item is AllDataLoggingGroupGridViewModel)
            {
                // This is null if the property was never set.
                return AllGroupsTemplate;
            }
            if (item is DataLoggingGridViewModel)
            {
                return GroupRecordTemplate;
            }
            // Items of any other type, or null, fall back to the default selector.
            return base.SelectTemplate(item, container);
        }
    }
}
