/*
 * Attached properties that let bindings drive actions on an Xceed DataGridControl: selecting items
 * by object or by row index, focusing and editing a column chosen by title or field name,
 * cancelling the current cell edit, expanding or collapsing every detail row, and copying master
 * column widths into the first detail configuration when a button is clicked. Each action runs
 * from the property's change callback, so it fires only when the stored value changes, and setting
 * the same value again does nothing. The selection and column callbacks do not act inside the
 * callback; they queue their work on the current dispatcher at Background or Loaded priority. The
 * width action is attached to a Button rather than the grid, and it reaches the grid through the
 * DataGridContext of the button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Bellero.Logging.Services;
using Xceed.Wpf.DataGrid;

namespace Bellero.CommonControls.DataGrid
{
    public sealed class DataGridControlActionExtension
    {
        #region Dependency Properties Definition

        /// <summary>
        /// Has no change callback, so setting it only stores the string for whoever reads it
        /// through GetClearFilterText.
        /// </summary>
        public static readonly DependencyProperty ClearFilterTextProperty = DependencyProperty.RegisterAttached(
            "ClearFilterText",
            typeof(string),
            typeof(DataGridControlActionExtension),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// The default is a fresh object, so the first non-empty string set always counts as a
        /// change and reaches the callback, which matches it against column titles and field names.
        /// </summary>
        public static readonly DependencyProperty DataGridSelectedColumnProperty =
            DependencyProperty.RegisterAttached(
                "DataGridSelectedColumn",
                typeof(object),
                typeof(DataGridControlActionExtension),
                new FrameworkPropertyMetadata(
                    new object(),
                    OnSelectedColumnUpdated));

        /// <summary>
        /// The callback selects only the last entry of each newly assigned list. It runs only when
        /// a different list instance is assigned, so adding to or removing from the same list does
        /// not trigger it.
        /// </summary>
        public static readonly DependencyProperty DataGridSelectedItemsProperty =
            DependencyProperty.RegisterAttached(
                "DataGridSelectedItems",
                typeof(IList),
                typeof(DataGridControlActionExtension),
                new FrameworkPropertyMetadata(
                    new List<object>(),
                    OnSelectedItemsUpdated));

        /// <summary>
        /// Only a change fires the callback, so a binding has to toggle the value for each cancel.
        /// Setting true, then false, then true cancels twice. Setting true twice in a row cancels
        /// once.
        /// </summary>
        public static readonly DependencyProperty DataRowCancelEditProperty =
            DependencyProperty.RegisterAttached(
                "DataRowCancelEdit",
                typeof(bool),
                typeof(DataGridControlActionExtension),
                new FrameworkPropertyMetadata(
                    false,
                    OnDataRowCancelEdit));

        /// <summary>
        /// Holds row indexes rather than item objects. Because List&lt;int&gt; compares by
        /// reference, only assigning a new list re-runs the callback; changing the contents of the
        /// current list does not.
        /// </summary>
        private static readonly DependencyProperty dataGridVirtualizingSelectedItemsProperty =
            DependencyProperty.RegisterAttached(
                "DataGridVirtualizingSelectedItems",
                typeof(List<int>),
                typeof(DataGridControlActionExtension),
                new FrameworkPropertyMetadata(
                    new List<int>(),
                    OnVirtualizationSelectedItemsUpdated));

        /// <summary>
        /// The callback ignores the new value. Any change of this property on a Button leaves
        /// exactly one OnDetailsButtonClick handler subscribed to its Click.
        /// </summary>
        private static DependencyProperty enableDetailsColumWidthSync =
            DependencyProperty.RegisterAttached(
                "EnableDetailsColumWidthSync",
                typeof(bool),
                typeof(DataGridControlActionExtension),
                new FrameworkPropertyMetadata(
                    false,
                    OnRegisterForButtonEvents));

        /// <summary>
        /// Nullable so that null can mean no request. Null is the default and the callback ignores
        /// it; true expands every detail row and false collapses them.
        /// </summary>
        private static DependencyProperty isExpandAll =
            DependencyProperty.RegisterAttached(
                "IsExpandAll",
                typeof(bool?),
                typeof(DataGridControlActionExtension),
                new FrameworkPropertyMetadata(
                    null,
                    OnIsExpandAll));

        #endregion Dependency Properties Definition

        #region Dependency Properties CLR Accessors

        /// <summary>
        /// Exposes the private identifier publicly; the get and set accessors below use this
        /// property rather than the field.
        /// </summary>
        public static DependencyProperty DataGridVirtualizingSelectedItemsProperty => dataGridVirtualizingSelectedItemsProperty;

        /// <summary>
        ///  Retrieves the ClearFilterText property value.
        /// </summary>
        public static string GetClearFilterText(DependencyObject control)
        {
            return (string)control.GetValue(ClearFilterTextProperty);
        }

        public static List<int> GetDataGridVirtualizingSelectedItems(DependencyObject obj)
        {
            return (List<int>)obj.GetValue(DataGridVirtualizingSelectedItemsProperty);
        }

        /// <summary>
        ///  Sets the ClearFilterText property value.
        /// </summary>
        public static void SetClearFilterText(DependencyObject control, string value)
        {
            control.SetValue(ClearFilterTextProperty, value);
        }

        public static void SetDataGridVirtualizingSelectedItems(DependencyObject obj, List<int> value)
        {
            obj.SetValue(DataGridVirtualizingSelectedItemsProperty, value);
        }

        public static object GetDataGridSelectedColumn(DependencyObject obj)
        {
            return obj.GetValue(DataGridSelectedColumnProperty);
        }

        public static IList GetDataGridSelectedItems(DependencyObject obj)
        {
            return (IList)obj.GetValue(DataGridSelectedItemsProperty);
        }

        public static bool GetDataRowCancelEdit(DependencyObject target)
        {
            return (bool)target.GetValue(DataRowCancelEditProperty);
        }

        public static bool GetEnableDetailsColumWidthSync(DependencyObject target)
        {
            return (bool)target.GetValue(enableDetailsColumWidthSync);
        }

        public static bool GetIsExpandAll(DependencyObject target)
        {
            // Null, which is the default when nothing was set, reads as false.
            return (bool?)target.GetValue(isExpandAll) ?? false;
        }

        public static void SetDataGridSelectedColumn(DependencyObject obj, object value)
        {
            obj.SetValue(DataGridSelectedColumnProperty, value);
        }

        public static void SetDataGridSelectedItems(DependencyObject obj, IList value)
        {
            obj.SetValue(DataGridSelectedItemsProperty, value);
        }

        public static void SetDataRowCancelEdit(DependencyObject target, bool value)
        {
            target.SetValue(DataRowCancelEditProperty, value);
        }

        public static void SetEnableDetailsColumWidthSync(DependencyObject target, bool value)
        {
            target.SetValue(enableDetailsColumWidthSync, value);
        }

        public static void SetIsExpandAll(DependencyObject target, bool value)
        {
            // Always stores true or false. Only ClearValue brings back the null default, and that
            // change is skipped by OnIsExpandAll.
            target.SetValue(isExpandAll, value);
        }

        #endregion Dependency Properties CLR Accessors

        #region Event Handlers

        /// <summary>
        /// Works only when the row is in edit mode and the cell at the current column's index is
        /// also in edit mode. For example, with column index 3 and a row of 5 cells, cell 3 is
        /// cancelled; if the row has only 2 cells, nothing happens.
        /// </summary>
        private static void CancelCellEdit(DataRow row, ColumnBase currentColumn)
        {
            if (row is null || !row.IsBeingEdited || currentColumn is null || currentColumn.Index < 0)
            {
                return;
            }

            var currentColumnIndex = currentColumn.Index;
            // If Cells is null, the lifted comparison null > index is false, so nothing is
            // cancelled.
            if (row.Cells?.Count > currentColumnIndex && row.Cells[currentColumnIndex].IsBeingEdited)
            {
                row.Cells[currentColumnIndex].CancelEdit();
                // If the row is still in edit mode after the cell is cancelled, the row edit is
                // ended with EndEdit, not cancelled, so other edits on that row are kept.
                if (row.IsBeingEdited)
                {
                    row.EndEdit();
                }
            }
        }

        /// <summary>
        /// Does nothing for a null grid, for a grid whose HasDetails is false, or for a grid with
        /// no items.
        /// </summary>
        private static void CollapseAll(DataGridControl dataGridControl)
        {
            if (dataGridControl is not null && dataGridControl.HasDetails && dataGridControl.HasItems)
            {
                foreach (var dataRow in dataGridControl.Items)
                {
                    dataGridControl.CollapseDetails(dataRow);
                }
            }
        }

        /// <summary>
        /// Same guards as CollapseAll. ExpandDetails is called on every item without first checking
        /// whether the item is already expanded.
        /// </summary>
        private static void ExpandAll(DataGridControl dataGridControl)
        {
            if (dataGridControl is not null && dataGridControl.HasDetails && dataGridControl.HasItems)
            {
                foreach (var dataRow in dataGridControl.Items)
                {
                    dataGridControl.ExpandDetails(dataRow);
                }
            }
        }

        /// <summary>
        /// Checks first so that a row that is already expanded is not expanded again.
        /// </summary>
        private static void ExpandDetails(DataGridControl dataGridControl, object dataRow)
        {
            if (!dataGridControl.AreDetailsExpanded(dataRow))
            {
                dataGridControl.ExpandDetails(dataRow);
            }
        }

        /// <summary>
        /// Prefers the grid's own CurrentItem and CurrentColumn. It falls back to CurrentContext
        /// only when the grid has no current item, and then only if that context has items. Any
        /// exception is logged and swallowed, so it never escapes the property change.
        /// </summary>
        private static void OnDataRowCancelEdit(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                DataRow dataRow = null;
                ColumnBase currentColumn = null;
                var dataGridControl = target as DataGridControl;
                // When the target is not a DataGridControl, both the row and the column stay null,
                // and CancelCellEdit returns at its null check.
                var currentContext = dataGridControl?.CurrentContext;
                if (dataGridControl is not null && dataGridControl.CurrentItem is not null)
                {
                    dataRow = dataGridControl.GetContainerFromItem(dataGridControl.CurrentItem) as DataRow;
                    currentColumn = dataGridControl.CurrentColumn;
                }
                else if (currentContext is not null)
                {
                    if (currentContext.Items?.Count > 0)
                    {
                        dataRow = currentContext.GetContainerFromItem(currentContext.CurrentItem) as DataRow;
                        currentColumn = currentContext.CurrentColumn;
                    }
                }

                CancelCellEdit(dataRow, currentColumn);
            }
            catch (Exception ex)
            {
                LogService.LogError(ex);
            }
        }

        /// <summary>
        /// Takes the DataGridContext from the clicked button itself. If there is no context, grid
        /// or detail configuration, it returns; otherwise only the first detail configuration gets
        /// the widths.
        /// </summary>
        private static void OnDetailsButtonClick(object sender, RoutedEventArgs e)
        {
            DataGridContext dataGridContext = DataGridControl.GetDataGridContext(sender as DependencyObject);
            if (dataGridContext is null || dataGridContext.DataGridControl is null || dataGridContext.DetailConfigurations is null || dataGridContext.DetailConfigurations.Count == 0)
            {
                return;
            }

            DetailConfiguration firstChildDetailConfiguration = dataGridContext.DetailConfigurations[0];
            if (firstChildDetailConfiguration is null)
            {
                return;
            }

            SetupColumnWidth(dataGridContext.DataGridControl, firstChildDetailConfiguration);
        }

        private static void OnIsExpandAll(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is null)
            {
                return;
            }

            // The new value here is a boxed bool, so its text "True" or "False" parses back to the
            // same bool. Any text that fails to parse counts as false and collapses the rows.
            if (!bool.TryParse(e.NewValue?.ToString(), out var isExpandAllButton))
            {
                isExpandAllButton = false;
            }
            // A target that is not a grid becomes null, which ExpandAll and CollapseAll treat as a
            // no-op.
            var dataGridControl = target as DataGridControl;
            if (isExpandAllButton)
            {
                ExpandAll(dataGridControl);
            }
            else
            {
                CollapseAll(dataGridControl);
            }
        }

        private static void OnRegisterForButtonEvents(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var button = target as Button;
            if (button is not null)
            {
                //Since we may set the accordingly attached property several times, we need to remove the event register exsisted and then add it.
                button.Click -= OnDetailsButtonClick;
                button.Click += OnDetailsButtonClick;
            }
        }

        /// <summary>
        /// Compares the new value's text with each column's title text and field name, ignoring
        /// case; for example "price" matches a column titled "Price". The first match becomes
        /// CurrentColumn. If the selected item has a DataRow container, that row's cell in the
        /// column is made focusable, put into edit mode and focused.
        /// </summary>
        private static void OnSelectedColumnUpdated(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var dataGridControl = target as DataGridControl;
            var columnName = e.NewValue?.ToString();
            if (dataGridControl is not null && !string.IsNullOrEmpty(columnName))
            {
                // Queued at Background priority, so the matching runs after the callback returns
                // and after work of higher priority on this dispatcher.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    foreach (var column in dataGridControl.Columns)
                    {
                        if (string.Equals(column.Title?.ToString(), columnName, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(column.FieldName, columnName, StringComparison.OrdinalIgnoreCase))
                        {
                            dataGridControl.CurrentColumn = column;
                            var currentItemContainer = dataGridControl.GetContainerFromItem(dataGridControl.SelectedItem) as DataRow;
                            if (currentItemContainer is null)
                            {
                                // If the selected item has no DataRow container, the search stops
                                // here with CurrentColumn already set but no cell edited.
                                break;
                            }
                            var cell = currentItemContainer.Cells[column];
                            cell.Focusable = true;
                            cell.ForceCursor = true;
                            cell.BeginEdit();
                            cell.Focus();
                            break;//Only support single column selects.
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Clears the grid's selection, then selects only the last object of the new list; for
        /// example [a, b, c] selects c alone. A null or empty list, or a null last entry, leaves
        /// the selection empty.
        /// </summary>
        private static void OnSelectedItemsUpdated(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var dataGridControl = target as DataGridControl;
            if (dataGridControl is not null)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    dataGridControl.SelectedItems.Clear();
                    if (e.NewValue is IList objects && objects.Count > 0)
                    {
                        var selectedObject = objects[objects.Count - 1];
                        if (selectedObject is null)
                        {
                            return;
                        }
                        dataGridControl.SelectedItem = selectedObject;
                        dataGridControl.SelectedItems.Add(selectedObject);
                        // An object that is not in the grid's Items is not expanded; it is only
                        // assigned as CurrentItem.
                        if (dataGridControl.Items.Contains(selectedObject))
                        {
                            ExpandDetails(dataGridControl, selectedObject);
                        }
                        else
                        {
                            dataGridControl.CurrentItem = selectedObject;
                        }
                    }
                }));
            }
        }
#pragma warning disable CC0091 // Use static method
        /// <summary>
        /// The index-based counterpart of OnSelectedItemsUpdated. It clears the selection and adds
        /// the item at each listed index, skipping any index outside 0 to Count-1. For example,
        /// with 4 items and indexes [1, 7, -1, 3], items 1 and 3 are selected. Unlike the
        /// object-based version, it does not set SelectedItem or CurrentItem.
        /// </summary>
        private static void OnVirtualizationSelectedItemsUpdated(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var dataGridControl = target as DataGridControl;
            if (dataGridControl is not null)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    dataGridControl.SelectedItems.Clear();
                    if (e.NewValue is List<int> selectIndexes && selectIndexes.Count > 0)
                    {
                        foreach (var selectedIndex in selectIndexes)
                        {
                            if (dataGridControl.Items.Count > 0 && selectedIndex < dataGridControl.Items.Count && selectedIndex >= 0)
                            {
                                var selectedObject = dataGridControl.Items[selectedIndex];
                                dataGridControl.SelectedItems.Add(selectedObject);
                            }
                        }
                    }
                }));
            }
        }
#pragma warning restore CC0091 // Use static method
        /// <summary>
        /// Copies each master column's rendered ActualWidth to the detail column at the same
        /// position, pairing columns by index, not by name. Columns beyond the shorter list are
        /// left alone; for example, with 5 master and 3 detail columns, only detail columns 0 to 2
        /// change.
        /// </summary>
        private static void SetupColumnWidth(DataGridControl variableDataGrid, DetailConfiguration childDetailConfiguration)
        {
            if (variableDataGrid is null || childDetailConfiguration is null)
            {
                return;
            }
            int tlcDataGridColumnCount = variableDataGrid.Columns.Count;
            for (int i = 0; i < tlcDataGridColumnCount; i++)
            {
                if (childDetailConfiguration.Columns.Count > i && variableDataGrid.Columns.Count > i)
                {
                    childDetailConfiguration.Columns[i].Width = variableDataGrid.Columns[i].ActualWidth;
                }
            }
        }
        #endregion Event Handlers
    }
}
