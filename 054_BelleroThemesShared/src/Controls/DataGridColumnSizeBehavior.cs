/*
 * Keeps the column layout of an enclosing DataGridEx in step with the host element. Width changes
 * ask the grid to re-stretch its columns. When the grid has no items, a drag or double-click on a
 * column header gripper re-measures the grid's items host, passing a horizontal scroll offset.
 * OnDragStarted records that offset in a field that OnDragCompleted later reads, so the two events
 * are expected in that order.
 */
using Microsoft.Xaml.Behaviors;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace Bellero.ThemesShared.Controls
{
    public class DataGridColumnSizeBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Set by OnDragStarted and read by OnDragCompleted. It is zero after attach and detach,
        /// and also when the drag start did not qualify.
        /// </summary>
        private double _horizontalOffset;

        #region Overrides of Behavior<FrameworkElement>

        protected override void OnAttached()
        {
            _horizontalOffset = 0d;
            AssociatedObject.SizeChanged += OnSizeChanged;
            // Passing true means drags and clicks that the thumb or grid already marked as handled
            // still reach this behavior.
            AssociatedObject.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(OnDragStarted), true);
            AssociatedObject.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(OnDragCompleted), true);
            AssociatedObject.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseDown), true);
            AssociatedObject.AddHandler(UIElement.MouseRightButtonDownEvent, new MouseButtonEventHandler(OnMouseDown), true);
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            _horizontalOffset = 0d;
            AssociatedObject.SizeChanged -= OnSizeChanged;
            // RemoveHandler matches handlers by target and method, so these new delegate instances
            // remove the ones added in OnAttached.
            AssociatedObject.RemoveHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(OnDragCompleted));
            AssociatedObject.RemoveHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(OnDragStarted));
            AssociatedObject.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnMouseDown));
            AssociatedObject.RemoveHandler(UIElement.MouseRightButtonDownEvent, new MouseButtonEventHandler(OnMouseDown));
            base.OnDetaching();
        }

        #endregion

        #region Private methods

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Height-only changes and null arguments return early.
            if (e?.WidthChanged != true)
                return;
            AssociatedObject.GetVisualParent<DataGridEx>()?.ApplyColumnStretch();
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only double-clicks continue.
            if (e.ClickCount != 2)
                return;
            // All ancestor uielements will treat mouse down event even if handled == true.
            var source = e.OriginalSource as DependencyObject;
            if (source == null)
                return;

            Thumb thumb = null;
            DataGridEx grid = null;
            // The walk stops at the first DataGridEx. If several Thumbs lie below it, the one
            // nearest the grid is kept, because later matches overwrite earlier ones.
            foreach (var element in source.EnumerateSelfAndAncestors())
            {
                if (element is Thumb t)
                    thumb = t;
                if (element is DataGridEx dataGridEx)
                {
                    grid = dataGridEx;
                    break;
                }
            }
            // A null grid makes the comparison null != 0, which is true, so this returns. It
            // continues only for a gripper thumb inside an empty grid.
            if (thumb == null || grid?.Items.Count != 0 || !IsSourceThumb(thumb))
                return;
            // ContextIdle defers the work until after layout and input processing. The offset is
            // read at that moment, not at the click.
            grid.Dispatcher.InvokeAsync(() =>
            {
                AdjustScrollViewerForZeroColumns(grid, grid.ScrollViewer.HorizontalOffset);
            }, DispatcherPriority.ContextIdle);
        }

        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            var dataGridEx = GetDataGridExForEmptyDataGridAndResizeThumb(e.OriginalSource);
            // A drag that does not qualify stores 0.
            _horizontalOffset = dataGridEx?.ScrollViewer?.HorizontalOffset ?? 0;
        }

        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            var dataGridEx = GetDataGridExForEmptyDataGridAndResizeThumb(e.OriginalSource);
            if (dataGridEx != null)
                AdjustScrollViewerForZeroColumns(dataGridEx, _horizontalOffset);
        }

        private DataGridEx GetDataGridExForEmptyDataGridAndResizeThumb(object source)
        {
            if (!IsSourceThumb(source))
                return null;

            // The grid is found from the host element, not from the event source.
            var dataGridEx = AssociatedObject.GetVisualParent<DataGridEx>();
            if (dataGridEx == null)
                return null;

            if (dataGridEx.Items.Count != 0 || dataGridEx.ScrollViewer == null)
                return null;

            return dataGridEx;
        }

        private static void AdjustScrollViewerForZeroColumns(DataGridEx dataGrid, double horizontalOffset)
        {
            // Checked again because items may be added between the drag start or dispatch and this
            // call.
            if (dataGrid.Items.Count != 0 || dataGrid.ItemsHost == null)
                return;
            dataGrid.ItemsHost.InvalidateMeasureAndStabilizeScrolling(horizontalOffset);
        }

        private static bool IsSourceThumb(object sender)
        {
            // Only the two column-header gripper names count; any other Thumb is ignored.
            return sender is Thumb thumb && (thumb.Name == "PART_LeftHeaderGripper" || thumb.Name == "PART_RightHeaderGripper");
        }

        #endregion
    }
}
