/*
 * A grid cell that is a tab stop only when its column is at display index 2, the value column, so
 * Tab moves between editors. Reordering is disabled on the grid, so that index stays fixed.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Controls
{
    public sealed class PropertyInspectorItemCell : DataGridCell
    {
        static PropertyInspectorItemCell()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(PropertyInspectorItemCell),
                new FrameworkPropertyMetadata(typeof(PropertyInspectorItemCell)));
        }

        protected override void OnColumnChanged(DataGridColumn oldColumn, DataGridColumn newColumn)
        {
            // A null new column makes the comparison false.
            IsTabStop = newColumn?.DisplayIndex == 2;

            base.OnColumnChanged(oldColumn, newColumn);
        }
    }
}
