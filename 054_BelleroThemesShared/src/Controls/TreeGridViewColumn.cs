/*
 * Defines a tree-grid column that adds its own sizing, visibility, sorting and filtering rules to
 * the WPF GridViewColumn. The GridLength-typed Width, MinWidth and MaxWidth, and IsVisible, push
 * each change into the inherited double width by re-running its coercion, CoerceWidth. That
 * coercion yields 0 when hidden, a share of the leftover space for star widths, and a clamped
 * value otherwise. EffectiveSort and EffectiveFilter are read-only flags recomputed whenever
 * AllowSort, AllowFilter, FieldName or Binding changes. Cells use one shared template hosting a
 * TreeGridCellEditor, and the owning collection is told when visibility or actual width changes so
 * it can reorder columns or let the grid readjust.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Bellero.Shared;

namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// Replaces DisplayMemberBinding with its own Binding property and hides the inherited Width
    /// family behind GridLength versions; the inherited double width remains the value the grid
    /// lays out, and it is fed through CoerceWidth.
    /// </summary>
    public class TreeGridViewColumn : GridViewColumn
    {
        #region Persistent properties

        public static readonly DependencyProperty EditorTemplateProperty =
            DependencyProperty.Register(nameof(EditorTemplate), typeof(DataTemplate), typeof(TreeGridViewColumn),
                new FrameworkPropertyMetadata(null));

        public DataTemplate EditorTemplate
        {
            get => (DataTemplate) GetValue(EditorTemplateProperty);
            set => SetValue(EditorTemplateProperty, value);
        }

        public static readonly DependencyProperty DisplayTemplateProperty =
            DependencyProperty.Register(nameof(DisplayTemplate), typeof(DataTemplate), typeof(TreeGridViewColumn));

        public DataTemplate DisplayTemplate
        {
            get => (DataTemplate) GetValue(DisplayTemplateProperty);
            set => SetValue(DisplayTemplateProperty, value);
        }

        /// <summary>
        /// The default is true; changing it recomputes EffectiveSort.
        /// </summary>
        public static readonly DependencyProperty AllowSortProperty = DependencyProperty.Register(nameof(AllowSort),
            typeof(bool), typeof(TreeGridViewColumn), new FrameworkPropertyMetadata(BoxedValues.True, OnAllowSortChanged));

        public bool AllowSort
        {
            get => (bool) GetValue(AllowSortProperty);
            set => SetValue(AllowSortProperty, BoxedValues.Box(value));
        }

        /// <summary>
        /// Defaults to visible; a change saves or restores the pixel width and moves the column
        /// within the owning collection.
        /// </summary>
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register(nameof(IsVisible),
            typeof(bool), typeof(TreeGridViewColumn),
            new FrameworkPropertyMetadata(BoxedValues.True, OnIsVisibleChanged));

        public bool IsVisible
        {
            get => (bool) GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, BoxedValues.Box(value));
        }

        /// <summary>
        /// Pixel width remembered while the column is hidden so it can be written back when shown;
        /// it is NaN until the first hide, which GridViewColumn treats as auto width.
        /// </summary>
        private double _width = double.NaN;

        /// <summary>
        /// Shares ColumnDefinition's GridLength width so callers can use Auto, pixel or star sizes;
        /// the default Auto maps to a NaN inherited width.
        /// </summary>
        public static readonly new DependencyProperty WidthProperty = ColumnDefinition.WidthProperty.AddOwner(
            typeof(TreeGridViewColumn),
            new FrameworkPropertyMetadata(GridLength.Auto, OnWidthChanged));

        public new GridLength Width
        {
            get => (GridLength) GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        /// <summary>
        /// MinWidth and MaxWidth only bound the inherited width inside CoerceWidth, so a change
        /// just re-runs that coercion.
        /// </summary>
        public static readonly new DependencyProperty MinWidthProperty = ColumnDefinition.MinWidthProperty.AddOwner(
            typeof(TreeGridViewColumn),
            new FrameworkPropertyMetadata(0.0, OnMinOrMaxWidthChanged));

        public new double MinWidth
        {
            get => (double) GetValue(MinWidthProperty);
            set => SetValue(MinWidthProperty, value);
        }

        public static readonly new DependencyProperty MaxWidthProperty = ColumnDefinition.MaxWidthProperty.AddOwner(
            typeof(TreeGridViewColumn),
            new FrameworkPropertyMetadata(double.PositiveInfinity, OnMinOrMaxWidthChanged));

        public new double MaxWidth
        {
            get => (double) GetValue(MaxWidthProperty);
            set => SetValue(MaxWidthProperty, value);
        }

        #endregion

        #region Non-persistent properties (read-only)

        /// <summary>
        /// The coercion callback is the only source of the value, and it runs only when AllowSort,
        /// FieldName or Binding changes; until then the default false stands.
        /// </summary>
        private static readonly DependencyPropertyKey EffectiveSortPropertyKey =
            DependencyProperty.RegisterReadOnly("EffectiveSort", typeof(bool), typeof(TreeGridViewColumn),
                new FrameworkPropertyMetadata(BoxedValues.False, null, OnEffectiveSortCoerceValue));

        public static readonly DependencyProperty EffectiveSortProperty = EffectiveSortPropertyKey.DependencyProperty;

        public bool EffectiveSort => (bool) GetValue(EffectiveSortProperty);

        /// <summary>
        /// True only when sorting is allowed and a field name exists, e.g. AllowSort true with a
        /// binding path Name gives true, while an empty FieldName gives false.
        /// </summary>
        private static object OnEffectiveSortCoerceValue(DependencyObject d, object baseValue)
        {
            var column = (TreeGridViewColumn) d;
            return BoxedValues.Box(column.AllowSort && !string.IsNullOrEmpty(column.FieldName));
        }

        #endregion

        #region Non-persistent properties (read-write)

        public static readonly DependencyProperty AllowFilterProperty = DependencyProperty.Register(nameof(AllowFilter),
            typeof(bool), typeof(TreeGridViewColumn),
            new FrameworkPropertyMetadata(BoxedValues.True, OnAllowFilterChanged));

        public bool AllowFilter
        {
            get => (bool) GetValue(AllowFilterProperty);
            set => SetValue(AllowFilterProperty, BoxedValues.Box(value));
        }

        public static readonly DependencyProperty AllowResizeProperty = DependencyProperty.Register(nameof(AllowResize),
            typeof(bool), typeof(TreeGridViewColumn), new FrameworkPropertyMetadata(BoxedValues.True));

        public bool AllowResize
        {
            get => (bool) GetValue(AllowResizeProperty);
            set => SetValue(AllowResizeProperty, BoxedValues.Box(value));
        }

        /// <summary>
        /// Computed like EffectiveSort, from AllowFilter and FieldName, and recomputed when either
        /// changes.
        /// </summary>
        private static readonly DependencyPropertyKey EffectiveFilterPropertyKey =
            DependencyProperty.RegisterReadOnly("EffectiveFilter", typeof(bool), typeof(TreeGridViewColumn),
                new FrameworkPropertyMetadata(BoxedValues.False, null, OnEffectiveFilterCoerceValue));

        public static readonly DependencyProperty EffectiveFilterProperty = EffectiveFilterPropertyKey.DependencyProperty;

        public bool EffectiveFilter => (bool) GetValue(EffectiveFilterProperty);

        /// <summary>
        /// Nullable so that null can mean unsorted; only code in this assembly can set it, through
        /// the key.
        /// </summary>
        private static readonly DependencyPropertyKey SortDirectionPropertyKey = DependencyProperty.RegisterReadOnly(
            "SortDirection", typeof(ListSortDirection?), typeof(TreeGridViewColumn), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty SortDirectionProperty = SortDirectionPropertyKey.DependencyProperty;

        public ListSortDirection? SortDirection
        {
            get => (ListSortDirection?) GetValue(SortDirectionProperty);
            internal set => SetValue(SortDirectionPropertyKey, value);
        }

        /// <summary>
        /// Translates the GridLength into the inherited double width: Auto becomes NaN, a pixel
        /// length of 120 becomes 120.0, and a star length leaves the stored value alone because the
        /// star share is computed in CoerceWidth. The cast to GridViewColumn makes column.Width
        /// reach the inherited property, not the GridLength one. The final coercion applies star,
        /// visibility and min/max rules even when no stored value changed.
        /// </summary>
        private static void OnWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = (GridViewColumn) d;
            if (e.NewValue is GridLength length)
            {
                if (length.IsAuto)
                {
                    column.Width = double.NaN;
                }
                else if (!length.IsStar)
                {
                    column.Width = length.Value;
                }
            }

            column.CoerceValue(GridViewColumn.WidthProperty);
        }

        /// <summary>
        /// Min or max changes store nothing in the inherited width, so only its coercion is re-run.
        /// </summary>
        private static void OnMinOrMaxWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((GridViewColumn) d).CoerceValue(GridViewColumn.WidthProperty);
        }

        private static void OnAllowSortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TreeGridViewColumn) d).CoerceValue(EffectiveSortProperty);
        }

        private static void OnAllowFilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TreeGridViewColumn) d).CoerceValue(EffectiveFilterProperty);
        }

        private static object OnEffectiveFilterCoerceValue(DependencyObject d, object baseValue)
        {
            var column = (TreeGridViewColumn) d;
            return BoxedValues.Box(column.AllowFilter && !string.IsNullOrEmpty(column.FieldName));
        }

        /// <summary>
        /// Coercion for the inherited width. A hidden column is 0 regardless of limits; a star
        /// column takes GetStarSize and any other column the requested base value. The result is
        /// clamped, e.g. MinWidth 50, MaxWidth 200 and a base of 300 give 200. A NaN base, meaning
        /// auto, stays NaN because Math.Max and Math.Min return NaN when either argument is NaN.
        /// </summary>
        private static object CoerceWidth(DependencyObject d, object baseValue)
        {
            var column = ((TreeGridViewColumn) d);
            if (!column.IsVisible)
            {
                return 0.0;
            }

            var width = column.IsVisible
                ? column.Width.IsStar
                    ? column.GetStarSize()
                    : (double) baseValue
                : 0.0;
            width = Math.Min(column.MaxWidth, Math.Max(column.MinWidth, width));
            return width;
        }

        /// <summary>
        /// Computes a star column's width as the space the other columns leave. Returns 0 when the
        /// column is in no collection or the collection has no owner grid.
        /// </summary>
        private double GetStarSize()
        {
            var collection = OwnerCollection;
            var gridview = collection?.Owner;
            if (gridview == null)
            {
                return 0.0;
            }

            // Uses the scroll container width, or the grid's ActualWidth when the grid has no
            // ScrollViewer.
            var availableWidth = gridview.ScrollViewer?.GetScrollContainerWidth() ?? gridview.ActualWidth;
            availableWidth -= 2.0; // 2 pixels of border

            var requiredWidth = 0.0;

            // Total the required widths of all columns except the star column and
            // those columns after it.
            var afterThis = false;
            // Columns before this one count at their ActualWidth. Columns after it also count at
            // ActualWidth, except star columns, which count only their MinWidth. Example: 502
            // available becomes 500; a 100-wide column before and a star column with MinWidth 40
            // after leave 360, which is then clamped to this column's limits.
            foreach (var column in collection)
            {
                if (Equals(column, this))
                {
                    afterThis = true;
                }
                else
                {
                    requiredWidth += GetRequiredSize(column, afterThis);
                }
            }

            return Math.Min(MaxWidth, Math.Max(MinWidth, availableWidth - requiredWidth));
        }

        private double GetRequiredSize(TreeGridViewColumn column, bool afterThis)
        {
            return afterThis && column.Width.IsStar
                ? column.MinWidth
                : column.ActualWidth;
        }

        #endregion

        #region Non-dependency properties

        /// <summary>Gets or sets the underlying data field to display in this column.</summary>
        /// <returns>The name of the data field to display in this column, or <see langword="null" /> if this column is completely templated.</returns>
        public string FieldName
        {
            // An explicit name wins; otherwise the path of a plain Binding is used, e.g. {Binding
            // Name} yields Name. Other BindingBase kinds, such as MultiBinding, give null.
            get
            {
                if (!string.IsNullOrEmpty(_fieldName))
                {
                    return _fieldName;
                }

                return Binding is Binding binding ? binding.Path?.Path : null;
            }
            // Both effective flags depend on the field name, so both are recomputed. Setting null
            // or empty makes the next read fall back to the binding path.
            set
            {
                _fieldName = value;
                this.CoerceValue(EffectiveSortProperty);
                this.CoerceValue(EffectiveFilterProperty);
            }
        }

        private string _fieldName;

        /// <summary>
        /// Gets or sets the binding that associates the column with data.
        /// </summary>
        public BindingBase Binding
        {
            get => _binding;
            // Only a different binding raises PropertyChanged and recomputes the flags, because
            // FieldName may derive from the binding.
            set
            {
                if (!Equals(_binding, value))
                {
                    _binding = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Binding)));
                    this.CoerceValue(EffectiveSortProperty);
                    this.CoerceValue(EffectiveFilterProperty);
                }
            }
        }

        private BindingBase _binding;

        /// <summary>
        /// Set by the collection on insert or replace and cleared on removal; while it is null,
        /// visibility and width changes reach no grid.
        /// </summary>
        internal TreeGridViewColumnCollection OwnerCollection { get; set; }

        internal PropertyInfo PropertyInfo { get; set; }

        /// <summary>
        /// ActualIndex and Index are both reset to the collection position on insert, remove and
        /// replace; afterwards only Index follows moves.
        /// </summary>
        internal int ActualIndex { get; set; }

        internal int Index { get; set; }

        #endregion

        #region CellTemplate override

        /// <summary>
        /// Registers overrides once for the type: a default and a coercion for CellTemplate, and
        /// CoerceWidth for the inherited width.
        /// </summary>
        static TreeGridViewColumn()
        {
            CellTemplateProperty.OverrideMetadata(typeof(TreeGridViewColumn),
                new FrameworkPropertyMetadata(GetCellTemplate(), OnCellTemplateChanged, OnCellTemplateCoerce));
            GridViewColumn.WidthProperty.OverrideMetadata(typeof(TreeGridViewColumn),
                new FrameworkPropertyMetadata(null, CoerceWidth));
        }

        /// <summary>
        /// Returns the shared template whatever value was assigned, so a CellTemplate set on a
        /// column never takes effect.
        /// </summary>
        private static object OnCellTemplateCoerce(DependencyObject d, object baseValue)
        {
            return GetCellTemplate();
        }

        private static void OnCellTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Built on first use, then reused by every column.
        /// </summary>
        static DataTemplate _defaultCellTemplate;
        private static DataTemplate GetCellTemplate()
        {
            if (_defaultCellTemplate != null)
            {
                return _defaultCellTemplate;
            }

            var template = new DataTemplate();
            var factory = new FrameworkElementFactory(typeof(TreeGridCellEditor))
            {
                Name = "TreeGridCellEditorFactory"
            };
            template.VisualTree = factory;

            _defaultCellTemplate = template;
            return _defaultCellTemplate;
        }

        #endregion

        #region Overrides

        /// <inheritdoc />
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // DisplayMemberBinding is cleared before the exception so the column is not left
            // holding it; that reset re-enters this method with null and passes through.
            if (e.PropertyName == nameof(DisplayMemberBinding))
            {
                if (DisplayMemberBinding != null)
                {
                    DisplayMemberBinding = null;
                    throw new NotSupportedException("DisplayMemberBinding not supported. Use Binding instead.");
                }
            }
            else if (e.PropertyName == nameof(ActualWidth))
            {
                // A change in actual width asks the owning grid to adjust its columns.
                OwnerCollection?.Owner.AdjustColumns();
            }

            base.OnPropertyChanged(e);
        }

        private static void OnIsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TreeGridViewColumn) d).OnIsVisibleChanged();
        }

        /// <summary>
        /// Hiding saves the effective width before coercion turns it to 0, and showing writes the
        /// saved value back. Coercion then applies the new visibility, and the collection moves the
        /// column to the end or back to its remembered slot.
        /// </summary>
        private void OnIsVisibleChanged()
        {
            if (!IsVisible)
            {
                _width = base.Width;
            }
            else
            {
                base.Width = _width;
            }

            this.CoerceValue(GridViewColumn.WidthProperty);

            OwnerCollection?.UpdateVisibilityIndex(this);
        }
        #endregion
    }
}
