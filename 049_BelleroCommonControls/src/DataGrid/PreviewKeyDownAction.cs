/*
 * Handles key presses on a grid control through a trigger action. Home, End, Page Up and Page Down
 * are swallowed, and an Enter from inside an open PopupTextBox is left alone. Other keys go to
 * DataGridOperation. There, Enter moves the selection down one row, and Tab moves to the next
 * column and opens the new cell for editing when its binding can write back.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using Bellero.CommonControls.Texts;
using Bellero.CommonControls.Helper;
using Bellero.Utilities;
using Xceed.Wpf.DataGrid;

namespace Bellero.CommonControls.DataGrid
{
    public class PreviewKeyDownAction : TargetedTriggerAction<DataGridControl>
    {
        /// <summary>
        /// This is used to Invoke the Keyboard Operations
        /// </summary>
        /// <param name="parameter"></param>
        [CoverageExclude]
        protected override void Invoke(object parameter)
        {
            // The trigger parameter must be the key event's KeyEventArgs; anything else is
            // ignored.
            if (!(parameter is KeyEventArgs args))
                return;

            // Keyboard.IsKeyDown reads the live key state rather than args.Key, so these checks
            // fire whenever such a key is held, even if another key raised this event.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                if (Keyboard.IsKeyDown(Key.Home) ||
                    Keyboard.IsKeyDown(Key.End))
                {
                    args.Handled = true;
                    return;
                }
            }

            // Marking the event handled stops the grid's own Home, End, Page Up (Prior) and Page
            // Down (Next) navigation.
            if (Keyboard.IsKeyDown(Key.Home) ||
                Keyboard.IsKeyDown(Key.End) ||
                Keyboard.IsKeyDown(Key.Prior) ||
                Keyboard.IsKeyDown(Key.Next)
            )
            {
                args.Handled = true;
                return;
            }

            if (args.Key == Key.Return)
            {
                // An Enter pressed inside an open popup text box stays with the popup: it is not
                // handled here and the selection does not move.
                if (args.OriginalSource is DependencyObject originalSource)
                {
                    PopupTextBox popupTextBox = null;
                    popupTextBox = CommonControlsHelper.FindParent<PopupTextBox>(originalSource);
                    if (popupTextBox != null && popupTextBox.IsPopupOpen)
                        return;
                }
            }

            // Only events whose Source is the grid itself reach the row and column logic.
            var dataGrid = args.Source as DataGridControl;

            if (dataGrid == null)
                return;

            DataGridOperation(dataGrid, args);
        }

        /// <summary>
        /// This is used to navigate to the data on tab and enter press
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="entArgs"></param>
        private void DataGridOperation(DataGridControl dataGrid, KeyEventArgs entArgs)
        {
            if (entArgs.Key == Key.Return)
            {
                if (dataGrid.Items == null || dataGrid.SelectedItem == null)
                    return;

                // Enter moves only from a realized row that is not being edited, so an Enter
                // during editing is left to the grid.
                var row = dataGrid.GetContainerFromIndex(dataGrid.SelectedIndex) as DataRow;

                if (row == null || row.IsBeingEdited)
                    return;


                // The new index is clamped to the last row: with 5 items, index 2 moves to 3 and
                // index 4 stays at 4. Enter is never marked handled here.
                int nextIndex = dataGrid.SelectedIndex + 1 < dataGrid.Items.Count ?
                    dataGrid.SelectedIndex + 1 : dataGrid.Items.Count - 1;
                var item_ = dataGrid.Items[nextIndex];
                dataGrid.SelectedItem = item_;
            }

            // Tab is taken over only when it starts on a cell, inside a cell, or on a StackPanel.
            if (entArgs.Key == Key.Tab && ((entArgs.OriginalSource.GetType() == typeof(DataCell) ||
                CommonControlsHelper.FindParent<DataCell>(entArgs.OriginalSource as DependencyObject) != null)
                || (entArgs.OriginalSource.GetType() == typeof(StackPanel))))
            {
                int index = dataGrid.Columns.IndexOf(dataGrid.CurrentColumn);

                // Columns wrap around: with 4 columns, index 3 goes to 0. A CurrentColumn not
                // found in Columns gives -1, which also yields 0.
                int nextIndex = index + 1 < dataGrid.Columns.Count ?
                    index + 1 : 0;
                ColumnBase nextColumn = dataGrid.Columns[nextIndex];
                object selectedItem = dataGrid.SelectedItem;

                if (nextColumn != null)
                {
                    dataGrid.CurrentColumn = nextColumn;
                    // The selected item is read before the column changes and written back
                    // afterwards, so the row stays selected.
                    dataGrid.SelectedItem = selectedItem;
                    var row = dataGrid.GetContainerFromItem(dataGrid.SelectedItem) as DataRow;
                    if (row != null && row.IsBeingEdited)
                    {
                        // An edit still open on the row is ended before the next cell is
                        // considered.
                        row.EndEdit();
                    }

                    var cell = row?.Cells.FirstOrDefault(x => x.FieldName == nextColumn.FieldName);

                    if (cell != null && !cell.ReadOnly)
                    {
                        var binding = BindingOperations.GetBinding(cell, ContentControl.ContentProperty);
                        // Editing starts only on a writable cell whose content binding is TwoWay,
                        // so cells that cannot push a value back stay in view mode.
                        if (binding != null && binding.Mode == BindingMode.TwoWay)
                        {
                            cell.BeginEdit();
                        }
                    }

                    // Handling the Tab keeps the default focus move from running after the column
                    // was changed here.
                    entArgs.Handled = true;
                }
            }
        }
    }
}
