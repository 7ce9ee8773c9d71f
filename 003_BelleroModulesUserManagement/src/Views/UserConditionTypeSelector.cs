/*
 * Returns UsersTemplate for every item and container, so all items share one template; null if
 * none is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.UserManagement.Views
{
    public class UserConditionTypeSelector : DataTemplateSelector
    {
        public DataTemplate UsersTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return UsersTemplate;
        }
    }
}
