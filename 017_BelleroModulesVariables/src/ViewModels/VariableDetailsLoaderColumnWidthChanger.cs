/*
 * Adds an attached boolean property that, once set on a Button, hooks the button's Click event. On
 * each click the current rendered widths of named columns in the enclosing Xceed DataGridControl
 * are copied onto the matching columns of its first detail configuration. The property-changed
 * callback connects the click handler, DetailsButton_Click finds the grid context of the clicked
 * button, and SetupColumnWidth copies the widths one named column at a time.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using Xceed.Wpf.DataGrid;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// Holds only static members and is used only through the attached property and
    /// SetupColumnWidth.
    /// </summary>
    public sealed class VariableDetailsLoaderColumnWidthChanger
    {
        /// <summary>
        /// This Get/Set pair follows the attached-property naming pattern, which lets XAML set
        /// HandleColumnWidth on any element.
        /// </summary>
        public static bool GetHandleColumnWidth(DependencyObject target)
        {
            return (bool)target.GetValue(VariableDetailsLoaderColumnWidthChanger.handleColumnWidth);
        }

        public static void SetHandleColumnWidth(DependencyObject target, bool value)
        {
            target.SetValue(VariableDetailsLoaderColumnWidthChanger.handleColumnWidth, value);
        }
        
        /// <summary>
        /// The default is false, so setting true from XAML raises the callback, while setting false
        /// on a fresh element causes no change and no callback. The callback subscribes whatever
        /// the new value is.
        /// </summary>
        static DependencyProperty handleColumnWidth = DependencyProperty.RegisterAttached(
                "HandleColumnWidth",
                typeof(bool),
                typeof(VariableDetailsLoaderColumnWidthChanger),
                new FrameworkPropertyMetadata(false, RegisterForButtonEvents));

        /// <summary>
        /// Does nothing unless both the grid and the detail configuration are given.
        /// </summary>
        public static void SetupColumnWidth(DataGridControl variableDataGrid, DetailConfiguration childDetailConfiguration)
        {
            if (variableDataGrid == null || childDetailConfiguration == null)
            {
                return;
            }

            // A detail column is changed only when the lookup by name gives a non-null column. The
            // master grid must then also have a column with that name.
            if (childDetailConfiguration.Columns["Name"] != null)
            {
                // ActualWidth is the rendered width, so a master column sized automatically is
                // copied as its current size.
                childDetailConfiguration.Columns["Name"].Width = variableDataGrid.Columns["Name"].ActualWidth;
            }

            if (childDetailConfiguration.Columns["Type"] != null)
            {
                childDetailConfiguration.Columns["Type"].Width = variableDataGrid.Columns["Type"].ActualWidth;
            }

            if (childDetailConfiguration.Columns["Source"] != null)
            {
                childDetailConfiguration.Columns["Source"].Width = variableDataGrid.Columns["Source"].ActualWidth;
            }

            if (childDetailConfiguration.Columns["Size"] != null)
            {
                childDetailConfiguration.Columns["Size"].Width = variableDataGrid.Columns["Size"].ActualWidth;
            }

            if (childDetailConfiguration.Columns["ArrayEnabled"] != null)
            {
                childDetailConfiguration.Columns["ArrayEnabled"].Width = variableDataGrid.Columns["ArrayEnabled"].ActualWidth;
            }

            if (childDetailConfiguration.Columns["ArrayDimension"] != null)
            {
                childDetailConfiguration.Columns["ArrayDimension"].Width = variableDataGrid.Columns["ArrayDimension"].ActualWidth;
            }
            if (childDetailConfiguration.Columns["InitialValue"] != null)
            {
                childDetailConfiguration.Columns["InitialValue"].Width = variableDataGrid.Columns["InitialValue"].ActualWidth;
            }
            if (childDetailConfiguration.Columns["UpperLowerEditable"] != null)
            {
                childDetailConfiguration.Columns["UpperLowerEditable"].Width = variableDataGrid.Columns["UpperLowerEditable"].ActualWidth;
            }
            if (childDetailConfiguration.Columns["RetentiveEnabled"] != null)
            {
                childDetailConfiguration.Columns["RetentiveEnabled"].Width = variableDataGrid.Columns["RetentiveEnabled"].ActualWidth;
            } 
            if (childDetailConfiguration.Columns["Address"] != null)
            {
                childDetailConfiguration.Columns["Address"].Width = variableDataGrid.Columns["Address"].ActualWidth;
            }
        }

        private static void DetailsButton_Click(object sender, RoutedEventArgs e)
        {
            var dataGridContext = DataGridControl.GetDataGridContext(sender as DependencyObject);
            // Returns without changes when the button is not inside a grid context or that context
            // has no detail configuration.
            if (dataGridContext == null || dataGridContext.DataGridControl == null || dataGridContext.DetailConfigurations == null
                || dataGridContext.DetailConfigurations.Count == 0)
            {
                return;
            }

            // Only the first detail configuration is aligned with the master grid.
            var detailConfiguration = dataGridContext.DetailConfigurations[0];
            if (detailConfiguration == null)
            {
                return;
            }

            SetupColumnWidth(dataGridContext.DataGridControl, detailConfiguration);
        }

        private static void RegisterForButtonEvents(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not Buttons are ignored.
            var button = target as Button;
            if (button != null)
            {
                // Removing the handler first keeps a single subscription when the property changes
                // more than once. Removing a handler that was never added has no effect.
                button.Click -= DetailsButton_Click;
                button.Click += new RoutedEventHandler(DetailsButton_Click);
            }
        }
    }
}
