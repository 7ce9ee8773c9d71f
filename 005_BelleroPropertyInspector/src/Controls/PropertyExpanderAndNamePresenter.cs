using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Controls
{
    /// <summary>
    /// The cell content of the name column: the expander of a property that has children and the
    /// property name. Its look comes from the control's default style.
    /// </summary>
    public sealed class PropertyExpanderAndNamePresenter : Control
    {
        static PropertyExpanderAndNamePresenter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(PropertyExpanderAndNamePresenter),
                new FrameworkPropertyMetadata(typeof(PropertyExpanderAndNamePresenter)));
        }
    }
}
