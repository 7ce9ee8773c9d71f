using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Controls
{
    /// <summary>
    /// A template column of the property inspector grid. When its width changes, the owning
    /// <see cref="PropertyInspectorDataGrid"/> gives the value column the width that is left.
    /// </summary>
    public class PropertyDataGridTemplateColumn : DataGridTemplateColumn
    {
        static PropertyDataGridTemplateColumn()
        {
            WidthProperty.OverrideMetadata(typeof(PropertyDataGridTemplateColumn),
                new FrameworkPropertyMetadata(DataGridLength.Auto, OnWidthChanged));
        }

        static void OnWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = (PropertyDataGridTemplateColumn)d;
            (column.DataGridOwner as PropertyInspectorDataGrid)?.ApplyColumnSizes(column);
        }
    }
}
