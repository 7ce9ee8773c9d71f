/*
 * A grid row with a minimum height of 29 that makes any mouse press on it select its data item in
 * the owning PropertyInspectorDataGrid, found by walking up the tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bellero.PropertyInspector.Controls
{
    public sealed class PropertyInspectorControlItem : DataGridRow
    {
        static PropertyInspectorControlItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(PropertyInspectorControlItem),
                new FrameworkPropertyMetadata(typeof(PropertyInspectorControlItem)));

            MinHeightProperty.OverrideMetadata(
                typeof(PropertyInspectorControlItem),
                new FrameworkPropertyMetadata(29.0));
        }

        public PropertyInspectorControlItem()
        {
            // Passing true also receives presses that a control inside a cell has already handled,
            // so clicking an editor still selects the row.
            AddHandler(MouseDownEvent, new MouseButtonEventHandler(HandleMouseDown), true);
        }

        void HandleMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Rows with no data item, and rows with no owning grid found above them, ignore the
            // press.
            var item = Item;
            if (item == null)
            {
                return;
            }

            var grid = GetOwner();
            if (grid != null)
            {
                grid.SelectedItem = item;
            }
        }

        PropertyInspectorDataGrid GetOwner()
        {
            return this.GetVisualParent<PropertyInspectorDataGrid>();
        }
    }
}
