using System.Windows;
using System.Windows.Controls;

namespace JaldeMex.BrandIdentity.Controls
{
    /// <summary>
    /// A button with a primary function and a drop-down list of further items. Its look (the primary button or item and
    /// the items presenter) comes from the template of the theme.
    /// </summary>
    public class MenuSplitButton : ItemsControl
    {
        static MenuSplitButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MenuSplitButton), new FrameworkPropertyMetadata(typeof(MenuSplitButton)));
        }
    }
}
