/*
 * Picks the plain-text password template for a UserItem whose ShowPassword is true, and the masked
 * template for every other item, including null and objects that are not a UserItem.
 */
using Bellero.Modules.UserManagement.Models;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.Modules.UserManagement.Views
{
    public class PasswordTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ShowPasswordTemplate { get; set; }

        public DataTemplate MaskTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return item is UserItem content && content.ShowPassword
                ? ShowPasswordTemplate
                : MaskTemplate;
        }
    }
}
