/*
 * A DataGrid locked to a fixed property-grid setup. It uses PropertyInspectorControlItem rows,
 * reports its scroll offsets to the enclosing PropertyInspectorControl and accepts offsets back.
 * It also keeps the value column sized to fill whatever width the other visible columns leave.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Controls
{
    public class PropertyInspectorDataGrid : DataGrid
    {
        /// <summary>
        /// Matches the value column index used by PropertyInspectorControl.
        /// </summary>
        public const int ValueColumnIndex = 2;

        /// <summary>
        /// ApplyColumnSizes waits until all four columns exist.
        /// </summary>
        const int TotalColumnsCount = 4;

        ScrollViewer _scrollViewer;
        /// <summary>
        /// Blocks nested ApplyColumnSizes calls while column widths are being assigned.
        /// </summary>
        bool _isColumnSizeAdjusting;

        static PropertyInspectorDataGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(typeof(PropertyInspectorDataGrid)));

            // Each override below pairs a default with a coerce callback that returns a constant,
            // so the effective value stays fixed whatever is set locally or by style. For
            // IsReadOnly that constant is false, even though the default given is true.
            IsReadOnlyProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(true,
                    null,
                    (_, __) => false));

            // Adding, deleting, reordering, resizing, sorting and column auto-generation are all
            // pinned off.
            CanUserAddRowsProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(false,
                    null,
                    (_, __) => false));

            CanUserDeleteRowsProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(false,
                    null,
                    (_, __) => false));

            CanUserReorderColumnsProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(false,
                    null,
                    (_, __) => false));

            CanUserResizeColumnsProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(false,
                    null,
                    (_, __) => false));

            CanUserResizeRowsProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(false,
                    null,
                    (_, __) => false));

            CanUserSortColumnsProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(false,
                    null,
                    (_, __) => false));

            AutoGenerateColumnsProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(false,
                    null,
                    (_, __) => false));

            // Headers, row details and grid lines stay hidden, and selection is always one full
            // row.
            HeadersVisibilityProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(DataGridHeadersVisibility.None,
                    null,
                    (_, __) => DataGridHeadersVisibility.None));

            RowDetailsVisibilityModeProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(DataGridRowDetailsVisibilityMode.Collapsed,
                    null,
                    (_, __) => DataGridRowDetailsVisibilityMode.Collapsed));

            GridLinesVisibilityProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(DataGridGridLinesVisibility.None,
                    null,
                    (_, __) => DataGridGridLinesVisibility.None));

            SelectionModeProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(DataGridSelectionMode.Single,
                    null,
                    (_, __) => DataGridSelectionMode.Single));

            SelectionUnitProperty.OverrideMetadata(typeof(PropertyInspectorDataGrid),
                new FrameworkPropertyMetadata(DataGridSelectionUnit.FullRow,
                    null,
                    (_, __) => DataGridSelectionUnit.FullRow));
        }

        /// <summary>
        /// Recomputes the name column's width before the base class handles the item change.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            ReadjustColumns();

            base.OnItemsChanged(e);
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is PropertyInspectorControlItem;
        }

        /// <summary>
        /// After each measure, clears DataGrid's non-public default binding group by reflection and
        /// sets ItemBindingGroup to null, so row containers get no item binding group from the
        /// grid. If the field is not found, GetField returns null and only ItemBindingGroup is
        /// cleared. SetCurrentValue leaves any binding on that property in place.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var result = base.MeasureOverride(availableSize);

            var bindingGroupField = typeof(DataGrid).GetField("_defaultBindingGroup",
                BindingFlags.Instance | BindingFlags.NonPublic);
            bindingGroupField?.SetValue(this, null);
            SetCurrentValue(ItemBindingGroupProperty, null);

            return result;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new PropertyInspectorControlItem();
        }

        /// <summary>
        /// DG_ScrollViewer is the scroll viewer's name in the standard DataGrid template. If a
        /// template lacks it, the grid reports no scroll changes and SetScrollPosition does
        /// nothing.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged -= OnScrollChanged;
            }

            _scrollViewer = GetTemplateChild("DG_ScrollViewer") as ScrollViewer;

            if (_scrollViewer != null)
            {
                _scrollViewer.ScrollChanged += OnScrollChanged;
            }

            base.OnApplyTemplate();
        }

        /// <summary>
        /// Passes the new offsets to the nearest PropertyInspectorControl above this grid, if there
        /// is one.
        /// </summary>
        void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var owner = this.GetVisualParent<PropertyInspectorControl>();
            owner?.SetCurrentScrollPositionInternal(new Point(e.HorizontalOffset, e.VerticalOffset));
        }

        /// <summary>
        /// Does nothing until the template has supplied a scroll viewer.
        /// </summary>
        public void SetScrollPosition(Point point)
        {
            if (_scrollViewer == null)
            {
                return;
            }

            _scrollViewer.ScrollToVerticalOffset(point.Y);
            _scrollViewer.ScrollToHorizontalOffset(point.X);
        }

        /// <summary>
        /// Resizes the value column on every change in render size.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            ApplyColumnSizes(null);

            base.OnRenderSizeChanged(sizeInfo);
        }

        /// <summary>
        /// Subtracts the actual width of every visible non-value column from the grid's width,
        /// takes 8 more off, and keeps the result at or above the value column's MinWidth. Example:
        /// width 400 and columns of 30, 120 and 24 give 400-30-120-24-8 = 218. In compact mode only
        /// the 120 column counts, giving 272.
        /// </summary>
        internal void ApplyColumnSizes(PropertyDataGridTemplateColumn changedColumn)
        {
            if (_isColumnSizeAdjusting)
            {
                return;
            }
            try
            {
                _isColumnSizeAdjusting = true;
                if (Columns.Count < TotalColumnsCount)
                {
                    return;
                }

                var viewportWidth = ActualWidth;

                var allColumnsAvailableWidth = Columns
                    .Where((_, idx) => _.Visibility != Visibility.Collapsed && idx != ValueColumnIndex)
                    .Aggregate(viewportWidth, (current, _) => current - _.ActualWidth);

                var valueColumn = Columns[ValueColumnIndex];
                valueColumn.Width = Math.Max(allColumnsAvailableWidth - 8, valueColumn.MinWidth);              
            }
            finally
            {
                _isColumnSizeAdjusting = false;
            }
        }

        /// <summary>
        /// Pins the name column at its current actual width and then switches it back to Auto.
        /// Going through a fixed width makes the grid size the column to its content afresh. The
        /// guard stays raised only while the fixed width is set.
        /// </summary>
        public void ReadjustColumns()
        {
            var nameColumn = Columns.ElementAtOrDefault(1);
            if (nameColumn == null)
            {
                return;
            }

            try
            {
                _isColumnSizeAdjusting = true;
                nameColumn.Width = nameColumn.ActualWidth;
            }
            finally
            {
                _isColumnSizeAdjusting = false;
            }

            nameColumn.Width = DataGridLength.Auto;
        }
    }
}
