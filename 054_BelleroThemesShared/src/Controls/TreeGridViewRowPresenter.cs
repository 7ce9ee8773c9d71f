/*
 * Presents the cells of one tree row. It exposes the columns as a TreeGridViewColumnCollection and
 * finds its owner through the templated TreeGridViewItem. When a column move changes which column
 * is first, it moves the master-cell flag to the new first column. It also maps a cell editor back
 * to its column and sets a fixed margin on each added cell. While the owner's scroll viewer
 * suspends arrange, measure and arrange skip the cells and report extent width by ItemHeight.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Bellero.ThemesShared.Controls
{
    public class TreeGridViewRowPresenter : GridViewRowPresenter
    {
        public new TreeGridViewColumnCollection Columns
        {
            get
            {
                return (TreeGridViewColumnCollection)base.Columns;
            }

            set
            {
                base.Columns = value;
            }
        }

        public TreeGridView OwnerTreeGridView
        {
            get { return OwnerTreeGridViewItem.OwnerTreeGridView; }
        }

        public TreeGridViewItem OwnerTreeGridViewItem
        {
            get { return TemplatedParent as TreeGridViewItem; }
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old column collection to the new one,
        /// so only the current columns notify this row.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == GridViewRowPresenterBase.ColumnsProperty)
            {
                if (e.OldValue is GridViewColumnCollection oldColumns)
                    oldColumns.CollectionChanged -= OnColumnsCollectionChanged;

                if (e.NewValue is GridViewColumnCollection newColumns)
                    newColumns.CollectionChanged += OnColumnsCollectionChanged;
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Only moves are handled, and only those that change which column is first. For example,
        /// moving column 0 to position 2 clears the flag on the column now at 2 and sets it on the
        /// column now at 0. Moving a column into position 0 clears the flag on the one pushed to
        /// position 1.
        /// </summary>
        private void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Move)
            {
                return;
            }

            if (e.OldStartingIndex == 0)
            {
                SetMasterCell(e.NewStartingIndex, false);
                SetMasterCell(0, true);
            }
            else if (e.NewStartingIndex == 0)
            {
                SetMasterCell(1, false);
                SetMasterCell(0, true);
            }
        }

        /// <summary>
        /// colIndex is a display position. ActualIndex gives the matching visual-child index. Only
        /// editors whose Column is set are changed, and a missing child or editor is skipped.
        /// </summary>
        private void SetMasterCell(int colIndex, bool isMasterCell)
        {
            var actualIndex = Columns[colIndex].ActualIndex;
            var visual = GetVisualChild(actualIndex);
            var cell = visual?.GetVisualChild<TreeGridCellEditor>();
            if (cell?.Column != null)
            {
                cell.IsMasterCell = isMasterCell;
            }
        }

        /// <summary>
        /// Returns null when there are no columns. Otherwise it scans visual children, up to the
        /// smaller of the child count and the column count, for the element stored in the editor's
        /// ContainerProperty. The matching position is mapped back to a column through
        /// GetColumnByActualIndex, and null is returned if nothing matches.
        /// </summary>
        internal TreeGridViewColumn GetColumn(TreeGridCellEditor cell)
        {
            if (Columns == null || Columns.Count == 0)
            {
                return null;
            }

            var container = cell.GetValue(TreeGridCellEditor.ContainerProperty);
            for (int i = 0, c = VisualChildrenCount; i < c && i < Columns.Count; i++)
            {
                if (GetVisualChild(i) == container)
                {
                    return Columns.GetColumnByActualIndex(i);
                }
            }

            return null;
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            if (visualAdded is FrameworkElement fe)
            {
                // Every cell added to the row gets the same margin: -3 on the left and 1 on the
                // right.
                fe.Margin = new Thickness(-3, 0, 1, 0);
            }
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
        }

        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            // SuspendArrange is set by the scroll viewer while a vertical drag is in progress. In
            // that state the cells are not measured, and the row reports the scroll extent width
            // by the owner's ItemHeight.
            if (OwnerTreeGridView?.ScrollViewer?.SuspendArrange is true)
            {
                return new System.Windows.Size(OwnerTreeGridView.ScrollViewer.ExtentWidth, OwnerTreeGridView.ItemHeight);
            }

            return base.MeasureOverride(constraint);
        }

        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeSize)
        {
            if (OwnerTreeGridView?.ScrollViewer?.SuspendArrange is true)
            {
                // Uses the same suspended size as MeasureOverride, so the cells are not arranged
                // until SuspendArrange clears.
                return new System.Windows.Size(OwnerTreeGridView.ScrollViewer.ExtentWidth, OwnerTreeGridView.ItemHeight);
            }

            return base.ArrangeOverride(arrangeSize);
        }
    }
}
