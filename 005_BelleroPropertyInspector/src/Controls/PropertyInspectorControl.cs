/*
 * Hosts a templated property grid and keeps its own dependency properties in step with the
 * PropertyInspectorDataGrid found as PART_DataGrid. Column templates, the editor selector and
 * compact mode are pushed onto the grid's four columns by fixed index, both when the template is
 * applied and whenever the matching property changes; until a grid exists those pushes do nothing.
 * CurrentItem and SelectedItem are mirrored both ways, and so are ScrollPosition and the grid's
 * scroll viewer, each pair guarded by a flag so an echoed change does not loop. CommitChanges
 * flushes pending edits from the rows the grid has generated.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Bellero.PropertyInspector.Converters;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace Bellero.PropertyInspector.Controls
{
    /// <summary>
    /// OnApplyTemplate looks up a PropertyInspectorDataGrid by this name. A template without it
    /// leaves every column and scroll method a no-op.
    /// </summary>
    [TemplatePart(Name = "PART_DataGrid", Type = typeof(PropertyInspectorDataGrid))]
    public class PropertyInspectorControl : Control
    {
        /// <summary>
        /// Column positions in PART_DataGrid: favorite, name, value and binding marker.
        /// ApplyCompactMode does nothing unless all four exist, and it casts the name column to
        /// PropertyDataGridTemplateColumn.
        /// </summary>
        const int FavoriteColumnIndex = 0;
        const int NameColumnIndex = 1;
        const int ValueColumnIndex = 2;
        const int BindingMarkerColumnIndex = 3;

        PropertyInspectorDataGrid _dataGrid;
        /// <summary>
        /// Set only while a grid selection change copies SelectedItem into CurrentItem. This stops
        /// OnCurrentItemItemChanged from writing SelectedItem back or scrolling.
        /// </summary>
        bool _currentItemChangedBySelection;
        /// <summary>
        /// Set while the grid reports a scroll into ScrollPosition, so OnScrollPositionChanged does
        /// not scroll the grid to the offset it already has.
        /// </summary>
        bool _isScrollChangeByUser;
        /// <summary>
        /// The default name-column template, built once by GetNameColumnTemplate and shared by
        /// every instance of the control.
        /// </summary>
        static DataTemplate _nameColumnTemplate;

        

        /// <summary>
        /// Reuses ItemsControl's ItemsSource identifier with a null default. This class stores the
        /// value but never reads it.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            ItemsControl.ItemsSourceProperty.AddOwner(typeof(PropertyInspectorControl),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Setting CurrentItem selects that item and scrolls to it, unless the change came from the
        /// grid's own selection.
        /// </summary>
        public static readonly DependencyProperty CurrentItemProperty =
            DependencyProperty.Register(nameof(CurrentItem), typeof(object), typeof(PropertyInspectorControl),
                new FrameworkPropertyMetadata(null, OnCurrentItemItemChanged));

        public new static readonly DependencyProperty SelectedItemProperty =
            Selector.SelectedItemProperty.AddOwner(typeof(PropertyInspectorControl),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// -1 follows the Selector convention for no selection.
        /// </summary>
        public new static readonly DependencyProperty SelectedIndexProperty =
            Selector.SelectedIndexProperty.AddOwner(typeof(PropertyInspectorControl),
                new FrameworkPropertyMetadata(-1));

        /// <summary>
        /// EditorTemplate and EditorTemplateSelector both target the value column. When both are
        /// non-null, WPF content presentation uses the template and ignores the selector.
        /// </summary>
        public static readonly DependencyProperty EditorTemplateProperty
            = DependencyProperty.Register(nameof(EditorTemplate), typeof(DataTemplate), typeof(PropertyInspectorControl),
                new FrameworkPropertyMetadata(OnEditorTemplateChanged));

        public static readonly DependencyProperty EditorTemplateSelectorProperty
            = DependencyProperty.Register(nameof(EditorTemplateSelector), typeof(DataTemplateSelector), typeof(PropertyInspectorControl),
                new FrameworkPropertyMetadata(OnEditorTemplateSelectorChanged));

        public static readonly DependencyProperty FavoriteTemplateProperty =
            DependencyProperty.Register(nameof(FavoriteTemplate), typeof(DataTemplate), typeof(PropertyInspectorControl),
                new FrameworkPropertyMetadata(OnFavoriteTemplateChanged));

        public static readonly DependencyProperty NameTemplateForCompactModeProperty =
            DependencyProperty.Register(nameof(NameTemplateForCompactMode), typeof(DataTemplate), typeof(PropertyInspectorControl),
                new FrameworkPropertyMetadata(OnNameTemplateChanged));

        public static readonly DependencyProperty BindingMarkerTemplateProperty =
            DependencyProperty.Register(nameof(BindingMarkerTemplate), typeof(DataTemplate), typeof(PropertyInspectorControl),
                new FrameworkPropertyMetadata(OnBindingMarkerTemplateChanged));

        public static readonly DependencyProperty ToggleExpansionCommandProperty =
            DependencyProperty.Register(nameof(ToggleExpansionCommand), typeof(ICommand), typeof(PropertyInspectorControl));

        /// <summary>
        /// Compact mode hides the favorite and binding-marker columns; see ApplyCompactMode.
        /// </summary>
        public static readonly DependencyProperty IsCompactModeProperty =
            DependencyProperty.Register(nameof(IsCompactMode), typeof(bool), typeof(PropertyInspectorControl),
                new FrameworkPropertyMetadata(false, OnIsCompactModeChanged));

        /// <summary>
        /// Scroll offsets stored as a point, X horizontal and Y vertical, defaulting to 0,0.
        /// Setting the value from outside the control scrolls the grid.
        /// </summary>
        public static readonly DependencyProperty ScrollPositionProperty =
            DependencyProperty.Register(nameof(ScrollPosition),
                typeof(Point),
                typeof(PropertyInspectorControl),
                new FrameworkPropertyMetadata(OnScrollPositionChanged));

        /// <summary>
        /// Points the default style key at this type, so the theme's style and template for
        /// PropertyInspectorControl are applied.
        /// </summary>
        static PropertyInspectorControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(PropertyInspectorControl),
                new FrameworkPropertyMetadata(typeof(PropertyInspectorControl)));
        }

        public System.Collections.IEnumerable ItemsSource
        {
            get => GetValue(ItemsSourceProperty) as System.Collections.IEnumerable;
            set => SetValue(ItemsSourceProperty, value);
        }

        public object CurrentItem
        {
            get => GetValue(CurrentItemProperty);
            set => SetValue(CurrentItemProperty, value);
        }

        public new object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public new int SelectedIndex
        {
            get => (int) GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public DataTemplate EditorTemplate
        {
            get => (DataTemplate) GetValue(EditorTemplateProperty);
            set => SetValue(EditorTemplateProperty, value);
        }

        public DataTemplateSelector EditorTemplateSelector
        {
            get => (DataTemplateSelector)GetValue(EditorTemplateSelectorProperty);
            set => SetValue(EditorTemplateSelectorProperty, value);
        }

        public DataTemplate FavoriteTemplate
        {
            get => (DataTemplate) GetValue(FavoriteTemplateProperty);
            set => SetValue(FavoriteTemplateProperty, value);
        }

        public DataTemplate NameTemplateForCompactMode
        {
            get => (DataTemplate)GetValue(NameTemplateForCompactModeProperty);
            set => SetValue(NameTemplateForCompactModeProperty, value);
        }

        public DataTemplate BindingMarkerTemplate
        {
            get => (DataTemplate) GetValue(BindingMarkerTemplateProperty);
            set => SetValue(BindingMarkerTemplateProperty, value);
        }

        public ICommand ToggleExpansionCommand
        {
            get => (ICommand) GetValue(ToggleExpansionCommandProperty);
            set => SetValue(ToggleExpansionCommandProperty, value);
        }

        public bool IsCompactMode
        {
            get => (bool) GetValue(IsCompactModeProperty);
            set => SetValue(IsCompactModeProperty, value);
        }

        public Point ScrollPosition
        {
            get => (Point) GetValue(ScrollPositionProperty);
            set => SetValue(ScrollPositionProperty, value);
        }

        static void OnIsCompactModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PropertyInspectorControl) d).ApplyCompactMode();
        }

        /// <summary>
        /// In compact mode a new compact name template takes effect at once; in normal mode
        /// ApplyCompactMode only reassigns the default template.
        /// </summary>
        static void OnNameTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PropertyInspectorControl)d).ApplyCompactMode();
        }

        /// <summary>
        /// Returns unless a grid with at least four columns exists. Compact mode collapses the
        /// favorite and binding-marker columns, turns row virtualization off and shows
        /// NameTemplateForCompactMode, falling back to the default name template when that is null.
        /// Normal mode reverses each of these steps.
        /// </summary>
        void ApplyCompactMode()
        {
            if (_dataGrid == null)
            {
                return;
            }

            if (_dataGrid.Columns.Count <= BindingMarkerColumnIndex)
            {
                return;
            }

            if (IsCompactMode)
            {
                var favorite = _dataGrid.Columns[FavoriteColumnIndex];
                var binding = _dataGrid.Columns[BindingMarkerColumnIndex];
                binding.Visibility = favorite.Visibility = Visibility.Collapsed;
                _dataGrid.EnableRowVirtualization = false;
                ((PropertyDataGridTemplateColumn) _dataGrid.Columns[NameColumnIndex])
                    .CellTemplate = (NameTemplateForCompactMode ?? GetNameColumnTemplate());
            }
            else
            {
                var favorite = _dataGrid.Columns[FavoriteColumnIndex];
                var binding = _dataGrid.Columns[BindingMarkerColumnIndex];
                favorite.Visibility = binding.Visibility = Visibility.Visible;
                _dataGrid.EnableRowVirtualization = true;
                ((PropertyDataGridTemplateColumn) _dataGrid.Columns[NameColumnIndex])
                    .CellTemplate = GetNameColumnTemplate();
            }
        }

        /// <summary>
        /// Builds the name-column template from a factory that creates a
        /// PropertyExpanderAndNamePresenter. Sealing makes the template read-only, which lets one
        /// cached copy serve all instances.
        /// </summary>
        static DataTemplate GetNameColumnTemplate()
        {
            if (_nameColumnTemplate != null)
            {
                return _nameColumnTemplate;
            }

            var nameAndExpanderDataTemplateFactory = new FrameworkElementFactory(typeof(PropertyExpanderAndNamePresenter))
            {
                Name = "NameAndExpanderColumnTemplateFactory",
            };
            var nameAndExpanderColumnTemplate = new DataTemplate
            {
                VisualTree = nameAndExpanderDataTemplateFactory,
            };
            nameAndExpanderColumnTemplate.Seal();
            _nameColumnTemplate = nameAndExpanderColumnTemplate;

            return nameAndExpanderColumnTemplate;
        }

        /// <summary>
        /// Resizes the name column to its content through ReadjustColumns; does nothing when there
        /// is no grid.
        /// </summary>
        public void ApplyColumnSizes()
        {
            _dataGrid?.ReadjustColumns();
        }

        /// <summary>
        /// Pushes pending binding values to their sources. ContainerFromIndex returns null for rows
        /// the grid has not generated, such as rows virtualized out of view, so only generated rows
        /// are committed.
        /// </summary>
        public void CommitChanges()
        {
            if (_dataGrid == null)
            {
                return;
            }

            for (int i = 0; i < _dataGrid.Items.Count; i++)
            {
                var row = _dataGrid.ItemContainerGenerator.ContainerFromIndex(i);
                if (row == null)
                {
                    continue;
                }

                // Collects the bindings under the row, across all its cells, that have a source
                // update pending.
                var cells = BindingOperations.GetSourceUpdatingBindings(row);
                foreach (var cell in cells)
                {
                    cell.UpdateSource();
                }
            }
        }

        /// <summary>
        /// Detaches from any previous grid before looking up the new part, so a re-templated
        /// control stops listening to the old grid. It then replays the templates and compact mode,
        /// because changes made before a grid existed were dropped.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (_dataGrid != null)
            {
                _dataGrid.SelectionChanged -= OnDataGridSelectionChanged;
            }

            _dataGrid = GetTemplateChild("PART_DataGrid") as PropertyInspectorDataGrid;

            if (_dataGrid != null)
            {
                _dataGrid.SelectionChanged += OnDataGridSelectionChanged;
            }


            ApplyColumnTemplates();
            ApplyCompactMode();
        }

        /// <summary>
        /// Copies the control's own SelectedItem, not the grid's, into CurrentItem. The finally
        /// block clears the flag even if a CurrentItem callback throws.
        /// </summary>
        void OnDataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                _currentItemChangedBySelection = true;
                CurrentItem = SelectedItem;
            }
            finally
            {
                _currentItemChangedBySelection = false;
            }
        }

        /// <summary>
        /// Each setter skips its column when the column is missing or is not a
        /// DataGridTemplateColumn.
        /// </summary>
        void ApplyColumnTemplates()
        {
            SetFavoriteTemplate();
            SetEditorTemplate();
            SetEditorTemplateSelector();
            SetBindingMarkerTemplate();
        }

        void SetFavoriteTemplate()
        {
            var favoriteColumn = GetColumn(FavoriteColumnIndex);
            if (favoriteColumn == null)
            {
                return;
            }

            favoriteColumn.CellTemplate = FavoriteTemplate;
        }

        void SetEditorTemplate()
        {
            var editorColumn = GetColumn(ValueColumnIndex);
            if (editorColumn == null)
            {
                return;
            }

            editorColumn.CellTemplate = EditorTemplate;
        }

        void SetEditorTemplateSelector()
        {
            var editorColumn = GetColumn(ValueColumnIndex);
            if (editorColumn == null)
            {
                return;
            }

            editorColumn.CellTemplateSelector = EditorTemplateSelector;
        }

        void SetBindingMarkerTemplate()
        {
            var bindingMarkerColumn = GetColumn(BindingMarkerColumnIndex);
            if (bindingMarkerColumn == null)
            {
                return;
            }

            bindingMarkerColumn.CellTemplate = BindingMarkerTemplate;
        }

        /// <summary>
        /// Returns null when there is no grid, when the index is past the last column, or when the
        /// column is not a DataGridTemplateColumn.
        /// </summary>
        DataGridTemplateColumn GetColumn(int index)
        {
            var columns = _dataGrid?.Columns;
            if (columns == null)
            {
                return null;
            }

            if (columns.Count <= index)
            {
                return null;
            }

            return columns[index] as DataGridTemplateColumn;
        }

        static void OnFavoriteTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PropertyInspectorControl) d).SetFavoriteTemplate();
        }

        static void OnEditorTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PropertyInspectorControl) d).SetEditorTemplate();
        }

        static void OnEditorTemplateSelectorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PropertyInspectorControl) d).SetEditorTemplateSelector();
        }

        static void OnBindingMarkerTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PropertyInspectorControl) d).SetBindingMarkerTemplate();
        }

        static void OnCurrentItemItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PropertyInspectorControl) d).OnCurrentItemItemChanged(e.NewValue);
        }

        /// <summary>
        /// When CurrentItem is set from outside, copies the item into SelectedItem and scrolls its
        /// row into view at the value column. With fewer than three columns, ElementAtOrDefault
        /// gives null and only the row is brought into view. A null item clears SelectedItem but
        /// does not scroll.
        /// </summary>
        void OnCurrentItemItemChanged(object item)
        {
            if (_currentItemChangedBySelection)
            {
                return;
            }

            SelectedItem = item;

            if (_dataGrid == null || item == null)
            {
                return;
            }

            var column = _dataGrid.Columns.ElementAtOrDefault(ValueColumnIndex);
            _dataGrid.ScrollIntoView(item, column);
        }

        static void OnScrollPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PropertyInspectorControl) d).OnScrollPositionChanged((Point) e.NewValue);
        }

        /// <summary>
        /// Skips changes that the grid itself reported. Any other change scrolls the grid, or does
        /// nothing when no grid exists yet.
        /// </summary>
        void OnScrollPositionChanged(Point position)
        {
            if (_isScrollChangeByUser)
            {
                return;
            }

            _dataGrid?.SetScrollPosition(position);
        }

        /// <summary>
        /// Called by the grid on each scroll change. It sets ScrollPosition under the flag so the
        /// change callback does not move the grid back, and it returns early if a report is already
        /// in progress.
        /// </summary>
        public void SetCurrentScrollPositionInternal(Point point)
        {

            if (_isScrollChangeByUser)
            {
                return;
            }

            try
            {
                _isScrollChangeByUser = true;
                ScrollPosition = point;
            }
            finally
            {
                _isScrollChangeByUser = false;
            }

        }
    }
}
