/*
 * Chooses a header template from a HeaderPropertyKeyValue's Key. "Name" and "Description" get
 * their own templates, and any other key gets DefaultTemplate. Items of any other type get null,
 * which leaves WPF's default presentation.
 */
using System.Windows;
using System.Windows.Controls;

using Bellero.PropertyInspector.ViewModels;

namespace Bellero.PropertyInspector.Controls
{
    public class HeaderPropertyTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }

        public DataTemplate DescriptionTemplate { get; set; }

        public DataTemplate NameTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            HeaderPropertyKeyValue property = item as HeaderPropertyKeyValue;

            if (property == null)
            {
                return null;
            }

            // Keys are matched exactly and are case-sensitive.
            switch (property.Key)
            {
                case "Name":
                    return NameTemplate;
                case "Description":
                    return DescriptionTemplate;
                default:
                    return DefaultTemplate;
            }
        }
    }
}
