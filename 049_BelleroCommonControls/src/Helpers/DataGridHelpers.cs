/*
 * Lets a view model drive a grid control through two attached properties. Setting SelectChild
 * expands a parent row's details and selects one child item in them. Setting HighlightItem selects
 * an item, makes it current and scrolls it into view. Both callbacks defer the work through the
 * grid's dispatcher at Loaded priority, so pending layout and binding finish before the items are
 * searched.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Bellero.Utilities;
using Xceed.Wpf.DataGrid;

namespace Bellero.CommonControls.Helpers
{
    /// <summary>
    /// Parent is a top-level item of the grid; Child is the item to select inside that parent's
    /// details.
    /// </summary>
    public class ExpandDataGridArgs
    {
        public object Parent { get; set; }

        public object Child { get; set; }
    }

    public static class DataGridHelpers
    {
        #region Expand Child Items

        public static readonly DependencyProperty SelectChildProperty =
            DependencyProperty.RegisterAttached("SelectChild", typeof(ExpandDataGridArgs), typeof(DataGridHelpers),
                new PropertyMetadata(OnSelectChild_ValueChanged));

        public static ExpandDataGridArgs GetSelectChild(DependencyObject obj) =>
            (ExpandDataGridArgs) obj.GetValue(SelectChildProperty);

        public static void SetSelectChild(DependencyObject obj, ExpandDataGridArgs value) =>
            obj.SetValue(SelectChildProperty, value);

        [CoverageExclude]
        private static void OnSelectChild_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = d as DataGridControl;

            // Targets that are not grid controls are ignored.
            dataGrid?.Dispatcher.BeginInvoke(new Action(() => { SelectChild(e, dataGrid); }), DispatcherPriority.Loaded);
        }

        [CoverageExclude]
        private static void SelectChild(DependencyPropertyChangedEventArgs e, DataGridControl dataGrid)
        {
            // The check compares references, so setting the same args instance again is skipped,
            // but a new instance with equal Parent and Child runs again.
            if (!dataGrid.HasDetails || e.NewValue == null ||
                e.NewValue == e.OldValue)
                return;

            if (!(e.NewValue is ExpandDataGridArgs param))
                return;

            dataGrid.BringItemIntoView(param.Parent);

            // The master selection is cleared first, so the child ends up as the only selection.
            dataGrid.SelectedItem = null;
            dataGrid.SelectedIndex = -1;

            // A Parent missing from Items stops here, after the grid has already been asked to
            // bring it into view and its selection has been cleared.
            if (dataGrid.Items.Contains(param.Parent))
                dataGrid.ExpandDetails(param.Parent);
            else
                return;

            // Only the first detail configuration is searched for the child.
            var configuration = dataGrid.DetailConfigurations[0];

            if (configuration == null)
                return;

            // The child context for the parent's expanded details; when it is null, nothing gets
            // selected.
            var dataGridContext = dataGrid.GetChildContext(param.Parent, configuration);

            if (dataGridContext == null)
                return;

            // Clearing then adding makes Child the only selected item in that detail context.
            dataGridContext.SelectedItems.Clear();
            dataGridContext.SelectedItems.Add(param.Child);
        }

        #endregion

        #region Highlight selected item

        public static readonly DependencyProperty HighlightItemProperty =
            DependencyProperty.RegisterAttached("HighlightItem", typeof(object), typeof(DataGridHelpers),
                new PropertyMetadata(OnValidatedChanged));

        public static object GetHighlightItem(DependencyObject obj)
        {
            return obj.GetValue(HighlightItemProperty);
        }

        public static void SetHighlightItem(DependencyObject obj, object value)
        {
            obj.SetValue(HighlightItemProperty, value);
        }

        [CoverageExclude]
        private static void OnValidatedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = d as DataGridControl;

            if (dataGrid == null)
                return;

            // The deferred call reads the item set on this grid, so each grid highlights its own
            // item.
            dataGrid.Dispatcher.BeginInvoke(new Action(() => { SelectAndHighlightItem(dataGrid); }), DispatcherPriority.Loaded);
        }

        private static void SelectAndHighlightItem(DataGridControl dataGrid)
        {
            // The value is read when the deferred call runs, so a later set before then wins.
            var highlightItem = GetHighlightItem(dataGrid);
            int index = dataGrid.Items.IndexOf(highlightItem);


            dataGrid.SelectedItem = highlightItem;
            dataGrid.CurrentItem = highlightItem;


            // A null highlight item is still assigned to SelectedItem and CurrentItem above; only
            // the scroll is skipped.
            if (highlightItem != null)
                dataGrid.BringItemIntoView(highlightItem);
        }

        #endregion
    }
}
