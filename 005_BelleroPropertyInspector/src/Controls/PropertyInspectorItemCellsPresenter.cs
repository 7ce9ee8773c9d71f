/*
 * Generates a PropertyInspectorItemCell for each cell of a row and uses items that are already
 * that cell type as they are. Its default style is keyed on its own type.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Bellero.PropertyInspector.Controls
{
    public sealed class PropertyInspectorItemCellsPresenter : DataGridCellsPresenter
    {
        static PropertyInspectorItemCellsPresenter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(PropertyInspectorItemCellsPresenter),
                new FrameworkPropertyMetadata(typeof(PropertyInspectorItemCellsPresenter)));
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is PropertyInspectorItemCell;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new PropertyInspectorItemCell();
        }
    }
}
