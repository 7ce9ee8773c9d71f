/*
 * Extends the WPF DataGrid with its own row selection, hover and keyboard cell editing,
 * last-column stretching and per-column value filtering. The base grid is held to single full-row
 * selection, and the real selection is kept as index ranges in SelectedRanges. Each selection
 * change runs inside a SelectionMonitor scope, and realized rows are repainted and
 * SelectionRangeChanged is raised once, when the outermost scope closes. The editing cell and the
 * hovered cell are weak references in static fields, so all instances share them. Filter values
 * are fetched through GetFilterValuesAsync and applied later on the dispatcher through
 * IFilterableControl.ApplyFilterToColumn, which then restores the focus recorded beforehand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Bellero.ThemesShared.Controls;

public class DataGridEx : DataGrid, IFilterableControl
{
    /// <summary>
    /// Bubbling routed event raised by OnIsExpanded with the row whose expansion changed.
    /// </summary>
    public static readonly RoutedEvent DataGridRowExpansionChangedEvent;
    /// <summary>
    /// The new SelectionMode property hides the base one, which coercion keeps at Single. This
    /// property alone decides whether Ctrl, Shift and select-all behave as multi-select.
    /// </summary>
    public static readonly DependencyProperty ScrollingDeferModeProperty;

    public static readonly DependencyProperty SelectionModeProperty;
    /// <summary>
    /// Read-only key, so only this class can replace the RangeCollection. The constructor sets it
    /// once and subscribes to its RangeChanged event.
    /// </summary>
    private static readonly DependencyPropertyKey SelectedRangesPropertyKey;
    public static readonly DependencyProperty SelectedRangesProperty;

    public static readonly DependencyProperty IsHierarchyEnabledProperty = DependencyProperty.RegisterAttached(
        "IsHierarchyEnabled",
        typeof(bool),
        typeof(DataGridEx),
        new FrameworkPropertyMetadata(false, OnIsHierarchyEnabledChanged));

    public static readonly DependencyProperty ErrorBorderStyleProperty = DependencyProperty.RegisterAttached("ErrorBorderStyle", typeof(Style), typeof(DataGridEx));
    /// <summary>
    /// Row and column index captured by GetFilterValuesAsync, so focus can return to that cell
    /// after the filter is applied. After use they are reset to -1, and FocusCellImpl ignores a
    /// negative row.
    /// </summary>
    private int _rowToFocusAfterFilter;
    private int _columnToFocusAfterFilter;
    /// <summary>
    /// Pending ContextIdle stretch pass, kept so a newer request can abort it and only the latest
    /// one runs.
    /// </summary>
    private DispatcherOperation _columnResizeOperation;
    /// <summary>
    /// Static and weak, so one editing cell is tracked across every DataGridEx instance without
    /// keeping a removed cell alive.
    /// </summary>
    private static WeakReference<DataGridCell> _editingCellRef;
    private static WeakReference<DataGridCell> _mouseHoverCellRef;
    private readonly SelectionMonitor _selectionMonitor;
    /// <summary>
    /// Anchor row index for Shift-extended selection. It is set by ClearAndSelectRow, and -1 means
    /// there is no anchor yet.
    /// </summary>
    private int _singleSelectionIndex = -1;

    public event EventHandler SelectionRangeChanged;
    public event EventHandler<RequestFilterValuesEventArgs> RequestFilterValues;
    public event EventHandler<FiltersChangedEventArgs> FiltersChanged;
    public event EventHandler IsHierarchyEnabledChanged;

    public event DataGridRowExpansionChangedEventHandler DataGridRowExpansionChanged
    {
        add => AddHandler(DataGridRowExpansionChangedEvent, value);
        remove => RemoveHandler(DataGridRowExpansionChangedEvent, value);
    }

    public RangeCollection SelectedRanges
    {
        get => (RangeCollection)GetValue(SelectedRangesProperty);
        private set => SetValue(SelectedRangesPropertyKey, value);
    }

    /// <summary>
    /// Total of all range counts, which is the number of selected rows even when most of them have
    /// no realized container.
    /// </summary>
    public int SelectedItemsCount
    {
        get
        {
            var selected = SelectedRanges;
            return selected == null ? 0 : selected.Sum(x => x.Count);
        }
    }

    public ScrollingDeferMode ScrollingDeferMode
    {
        get => (ScrollingDeferMode)GetValue(ScrollingDeferModeProperty);
        set => SetValue(ScrollingDeferModeProperty, value);
    }

    public DataGridSelectionMode SelectionMode
    {
        get => (DataGridSelectionMode)GetValue(SelectionModeProperty);
        set => SetValue(SelectionModeProperty, value);
    }

    public Func<object, bool> IsPlaceHolderItemCallback { get; set; }

    public DataGridExScrollViewer ScrollViewer { get; private set; }

    public bool StretchLastColumn { get; set; }
    /// <summary>
    /// Rows presenter created from the ItemsPanel template. UpdateUISelection and column changes
    /// act on it only when it is set.
    /// </summary>
    internal DataGridRowsPresenterEx ItemsHost { get; set; }


    static DataGridEx()
    {
        DataGridRowExpansionChangedEvent = EventManager.RegisterRoutedEvent("DataGridRowExpansionChanged", RoutingStrategy.Bubble,
            typeof(DataGridRowExpansionChangedEventHandler), typeof(DataGridEx));
        ScrollingDeferModeProperty = DependencyProperty.Register("ScrollingDeferMode", typeof(ScrollingDeferMode), typeof(DataGridEx),
            new FrameworkPropertyMetadata(ScrollingDeferMode.Vertical));

        SelectionModeProperty = DependencyProperty.Register(
            nameof(SelectionMode),
            typeof(DataGridSelectionMode),
            typeof(DataGridEx),
            new FrameworkPropertyMetadata(DataGridSelectionMode.Extended, OnSelectionModeChanged));

        SelectedRangesPropertyKey = DependencyProperty.RegisterReadOnly("SelectedRanges", typeof(RangeCollection), typeof(DataGridEx), new FrameworkPropertyMetadata());
        SelectedRangesProperty = SelectedRangesPropertyKey.DependencyProperty;


        var type = typeof(DataGridEx);
        DefaultStyleKeyProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(type));

        // Replaces the items panel with a DataGridRowsPresenterEx named PART_RowsPresenter.
        var spanFactory = new FrameworkElementFactory(typeof(DataGridRowsPresenterEx));
        spanFactory.SetValue(NameProperty, "PART_RowsPresenter");
        ItemsPanelProperty.OverrideMetadata(type, 
            new FrameworkPropertyMetadata(new ItemsPanelTemplate(spanFactory)));
        // The base SelectionMode and SelectionUnit are coerced to fixed values whatever is set, so
        // the built-in selection never selects more than one row. Multi-row selection exists only
        // in SelectedRanges.
        DataGrid.SelectionModeProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(DataGridSelectionMode.Single, null, OnCoerceBaseSelectionMode));
        SelectionUnitProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(DataGridSelectionUnit.FullRow, null, OnCoerceSelectionUnit));
        // Row resizing is always coerced to false. AutoGenerateColumns, CanUserAddRows and
        // CanUserDeleteRows only change their defaults and can still be set.
        CanUserResizeRowsProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(false, null, OnCoerceCanResizeRow));
        AutoGenerateColumnsProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(false));
        CanUserAddRowsProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(false));
        CanUserDeleteRowsProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(false));
    }

    public DataGridEx()
    {
        SelectedRanges = new RangeCollection();
        CommandBindings.Add(new CommandBinding(SelectAllCommand, OnExecuteSelectAll, OnCanExecuteSelectAll));
        // Forces the coercion callbacks to run now, so this instance starts with the coerced base
        // values.
        CoerceValue(DataGrid.SelectionModeProperty);
        CoerceValue(SelectionUnitProperty);

        CanSelectMultipleItems = false;

        SelectedRanges.RangeChanged += OnSelectedRangesChanged;

        // handledEventsToo lets clicks that a cell or an editor already handled still update the
        // custom selection.
        AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnLeftButtonDown), handledEventsToo: true);

        Columns.CollectionChanged += OnColumnsCollectionChanged;
        SizeChanged += OnSizeChanged;
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
        ColumnReordered += OnColumnReordered;
        // Created last, and its Dispose calls back into OnSelectedRangesChanged on this instance.
        _selectionMonitor = new SelectionMonitor(this);
    }
    
    public static bool GetIsHierarchyEnabled(DependencyObject dependencyObject)
    {
        if (dependencyObject == null)
        {
            throw new ArgumentNullException(nameof(dependencyObject));
        }

        return (bool)dependencyObject.GetValue(IsHierarchyEnabledProperty);
    }

    public static void SetIsHierarchyEnabled(DependencyObject dependencyObject, bool value)
    {
        if (dependencyObject == null)
        {
            throw new ArgumentNullException(nameof(dependencyObject));
        }

        dependencyObject.SetValue(IsHierarchyEnabledProperty, value);
    }

    public static Style GetErrorBorderStyle(DependencyObject dependencyObject)
    {
        if (dependencyObject == null)
        {
            throw new ArgumentNullException(nameof(dependencyObject));
        }

        return (Style)dependencyObject.GetValue(ErrorBorderStyleProperty);
    }

    public static void SetErrorBorderStyle(DependencyObject dependencyObject, Style value)
    {
        if (dependencyObject == null)
        {
            throw new ArgumentNullException(nameof(dependencyObject));
        }

        dependencyObject.SetValue(ErrorBorderStyleProperty, value);
    }

    public override void OnApplyTemplate()
    {
        ScrollViewer = GetTemplateChild("DG_ScrollViewer") as DataGridExScrollViewer;
        base.OnApplyTemplate();
    }

    /// <summary>
    /// Puts the cell under the mouse into edit mode when it can be edited, and takes the previous
    /// hover cell out of edit mode unless it is also the tracked editing cell. Read-only cells,
    /// columns or grids clear the hover reference. Otherwise BeginningEdit is raised through the
    /// owning grid, so a handler that sets Cancel stops the edit. Passing null ends the hover edit.
    /// </summary>
    public static void SetMouseHoverCell(DataGridCell cell)
    {
        var previousCell = GetMouseOverCell();
        if (previousCell == cell)
        {
            return;
        }

        var dataGridRow = cell?.GetVisualParent<DataGridRowEx>();
        if (previousCell != null && previousCell != GetEditingCell())
        {
            previousCell.IsEditing = false;
        }

        if (cell == null || cell.IsReadOnly == true || (cell.Column?.IsReadOnly == true) || dataGridRow?.DataGrid?.IsReadOnly == true)
        {
            SetMouseOverCellRef(null);
            return;
        }

        // A cell not inside a DataGridRowEx with a grid leaves the previous hover reference
        // unchanged.
        if (dataGridRow?.DataGrid == null)
        {
            return;
        }

        var beginningEditEventArgs = new DataGridBeginningEditEventArgs(cell.Column, cell.GetVisualParent<DataGridRow>(), null);
        dataGridRow.DataGrid.OnBeginningEdit(beginningEditEventArgs);

        if (beginningEditEventArgs.Cancel)
        {
            SetMouseOverCellRef(null);
            return;
        }

        cell.IsEditing = true;
        SetMouseOverCellRef(cell);
    }

    public static DataGridCell GetMouseOverCell()
    {
        return _mouseHoverCellRef?.TryGetTarget(out var cell) == true ? cell : null;
    }

    /// <summary>
    /// Reuses one WeakReference instance and retargets it, so clearing sets the target to null and
    /// leaves the reference object in place.
    /// </summary>
    private static void SetMouseOverCellRef(DataGridCell cell)
    {
        if (cell == null)
        {
            _mouseHoverCellRef?.SetTarget(null);
            return;
        }

        if (_mouseHoverCellRef == null)
        {
            _mouseHoverCellRef = new WeakReference<DataGridCell>(cell);
        }
        else
        {
            _mouseHoverCellRef.SetTarget(cell);
        }
    }
    public static DataGridCell GetEditingCell()
    {
        return _editingCellRef?.TryGetTarget(out var cell) == true ? cell : null;
    }

    private static void SetEditingCellRef(DataGridCell cell)
    {
        if (cell == null)
        {
            _editingCellRef?.SetTarget(null);
            return;
        }

        if (_editingCellRef == null)
        {
            _editingCellRef = new WeakReference<DataGridCell>(cell);
        }
        else
        {
            _editingCellRef.SetTarget(cell);
        }
    }

    /// <summary>
    /// Before the base handler moves the current cell, editing on the previously tracked cell is
    /// ended. The current cell is cleared only when that cell belonged to a different grid or no
    /// longer has a DataGridEx parent, so this grid keeps its new current cell. The new cell is
    /// then only recorded as the editing cell if the cell, its column and the grid are all
    /// writable. IsEditing is not set here.
    /// </summary>
    protected override void OnCurrentCellChanged(EventArgs e)
    {
        var dataGridEx = GetEditingCell()?.GetVisualParent<DataGridEx>();
        var isEditingCellBelonggToAnotherGrid = dataGridEx != this;
        EndEditCell(isEditingCellBelonggToAnotherGrid);

        if (!CurrentCell.IsValid)
        {
            base.OnCurrentCellChanged(e);
            return;
        }


        var content = CurrentCell.Column.GetCellContent(CurrentCell.Item)?.Parent;
        if (content is DataGridCell cell)
        {
            if (!cell.IsReadOnly)
            {
                var column = cell.Column;
                if (column is {IsReadOnly: false} && IsReadOnly == false)
                {
                    SetEditingCellRef(cell);
                }
            }
        }

        base.OnCurrentCellChanged(e);
    }
    
    /// <summary>
    /// In Single mode, a base selection change is mirrored into SelectedRanges. The ranges are
    /// cleared and the added item's index is stored, and focus moves to that row if the current
    /// cell is on another row while keeping the column. Other modes pass straight to the base
    /// handler.
    /// </summary>
    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        if (SelectionMode == DataGridSelectionMode.Single)
        {
            ClearSelection();
            if (e.AddedItems.Count == 1)
            {
                // The scope makes the clear and the add produce a single UI update when it closes.
                using var _ = BeginSelectionChange();
                var index = Items.IndexOf(e.AddedItems[0]);
                if (index != -1)
                { 
                    SelectedRanges.Add(index);

                    var current = GetCurrentCellInfo();
                    if (current.Row != index)
                    {
                        FocusCell(index, current.Column);
                    }
                }
            }
        }

        base.OnSelectionChanged(e);
    }

    /// <summary>
    /// Static, so it ends editing on whichever grid owns the tracked cell. With clearCurrentCell it
    /// also resets that grid's focused cell and CurrentCell to the default value.
    /// </summary>
    public static void EndEditCell(bool clearCurrentCell = true)
    {
        var cell = GetEditingCell();
        if (cell == null)
        {
            return;
        }

        cell.IsEditing = false;
        SetEditingCellRef(null);

        if (clearCurrentCell)
        {
            var grid = cell.GetVisualParent<DataGridEx>();
            if (grid != null)
            {
                grid.ClearCurrentCell();
                grid.SetCurrentValue(CurrentCellProperty, CurrentCellProperty.DefaultMetadata.DefaultValue);
            }
        }
    }

    /// <summary>
    /// Sets the base DataGrid's non-public FocusedCell property through reflection. If the property
    /// is not found, the null-conditional call does nothing.
    /// </summary>
    public void ClearCurrentCell()
    {
        var property = typeof(DataGrid).GetProperty("FocusedCell", BindingFlags.NonPublic | BindingFlags.Instance);
        property?.SetValue(this, null);
    }

    /// <summary>
    /// Applies GridColumnStyles default styling to every newly added column. With no items, the
    /// rows presenter is asked to measure again.
    /// </summary>
    private void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.NewItems == null)
        {
            return;
        }

        foreach (var column in e.NewItems.OfType<DataGridColumn>())
        {
            GridColumnStyles.OverrideDefaultStyle(this, column);
        }

        if (Items.Count == 0)
        {
            ItemsHost?.InvalidateMeasure();
        }
    }

    private void OnColumnReordered(object sender, DataGridColumnEventArgs e)
    {
        if (sender is not DataGrid)
        {
            return;
        }

        ApplyColumnStretch();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ApplyColumnStretch();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        EndEditCell();
        SetMouseHoverCell(null);
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        if (sender is not DataGrid)
        {
            return;
        }
        if (e?.WidthChanged != true)
        {
            return;
        }

        ApplyColumnStretch();
    }

    /// <summary>
    /// Does nothing unless StretchLastColumn is set. Repeated triggers from load, resize and
    /// reorder collapse into one pass: a pending operation is aborted and a new one is queued at
    /// ContextIdle, after layout has settled.
    /// </summary>
    public void ApplyColumnStretch()
    {
        if (StretchLastColumn == false)
        {
            return;
        }

        if (_columnResizeOperation?.Status == DispatcherOperationStatus.Pending)
        {
            _columnResizeOperation.Abort();
        }

        _columnResizeOperation = Dispatcher.InvokeAsync(ApplyColumnStretchCore, DispatcherPriority.ContextIdle);
    }

    private void ApplyColumnStretchCore()
    {
        if (StretchLastColumn == false)
        {
            return;
        }

        // Available width minus the row header offset and a fixed 5-pixel margin. For example,
        // ActualWidth 500 and offset 20 give 475, and below 1 nothing is changed.
        var viewPortWidth = ActualWidth - CellsPanelHorizontalOffset - 5;
        if (viewPortWidth < 1)
        {
            return;
        }

        var visibleColumns = new List<DataGridColumn>(Columns.Count);
        // Columns are walked in display order, not collection order, so the last column is the one
        // shown at the right. Hidden columns lose the last-column flag.
        foreach (var column in Columns.OrderBy(x => x.DisplayIndex))
        {
            if (column.Visibility == Visibility.Visible)
            {
                visibleColumns.Add(column);
            }
            else
            {
                column.SetValue(DataGridColumnWidthInfo.IsLastColumnProperty, false);
            }
        }

        UpdateVisibleColumns(visibleColumns, viewPortWidth);
    }

    /// <summary>
    /// Sums the actual widths of every visible column before the last, then gives the last one the
    /// remaining whitespace, rounded down. With 475 available and earlier widths 100 and 150, the
    /// last column becomes 225 pixels, provided 475 exceeds 250 plus its MinWidth. If not, its
    /// width is left as it is.
    /// </summary>
    private static void UpdateVisibleColumns(IList<DataGridColumn> visibleColumns, double viewPortWidth)
    {
        double prevColWidth = 0;
        int index = 1;
        foreach (var column in visibleColumns)
        {
            if (index == visibleColumns.Count)
            {
                DataGridColumnWidthInfo.SetIsLastColumn(column, true);
                if (viewPortWidth > prevColWidth + column.MinWidth)
                {
                    var width = Math.Floor(viewPortWidth - prevColWidth);
                    column.Width = new DataGridLength(width, DataGridLengthUnitType.Pixel);
                    return;
                }
            }
            else if (DataGridColumnWidthInfo.GetIsLastColumn(column))
            {
                UpdateMovedColumnFromLast(column);
            }

            prevColWidth += column.ActualWidth;
            index++;
        }
    }

    /// <summary>
    /// Clears the last-column flag and restores the stored default width. If no default was
    /// recorded, the stretched width stays.
    /// </summary>
    private static void UpdateMovedColumnFromLast(DataGridColumn column)
    {
        DataGridColumnWidthInfo.SetIsLastColumn(column, false);
        var defaultWidth = DataGridColumnWidthInfo.GetDefaultColumnWidth(column);
        if (defaultWidth.HasValue)
        {
            column.Width = new DataGridLength(defaultWidth.Value, DataGridLengthUnitType.Pixel);
        }
    }

    private static object OnCoerceBaseSelectionMode(System.Windows.DependencyObject d, object baseValue)
    {
        return DataGridSelectionMode.Single;
    }

    private static object OnCoerceSelectionUnit(System.Windows.DependencyObject d, object baseValue)
    {
        return DataGridSelectionUnit.FullRow;
    }

    private static object OnCoerceCanResizeRow(DependencyObject d, object baseValue)
    {
        return false;
    }

    /// <summary>
    /// Changing the mode in either direction drops the whole current selection.
    /// </summary>
    private static void OnSelectionModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((DataGridEx)d).OnSelectionModeChanged();
    }

    private void OnSelectionModeChanged()
    {
        ClearSelection();
    }

    /// <summary>
    /// Refuses to start an edit on a null current item, on items the placeholder callback flags, on
    /// ExpandoObject rows and on types whose name contains EmptyDataItem. The command is marked
    /// handled so it does not route further.
    /// </summary>
    protected override void OnExecutedBeginEdit(ExecutedRoutedEventArgs e)
    {
        var item = CurrentItem;
        var type = CurrentItem?.GetType();
        if (type == null || (IsPlaceHolderItemCallback?.Invoke(item) ?? false) || type == typeof(ExpandoObject) ||
            type.Name.Contains("EmptyDataItem"))
        {
            if (e != null)
            {
                e.Handled = true;
            }

            return;
        }
        
        base.OnExecutedBeginEdit(e);
    }

    /// <summary>
    /// Row containers are DataGridRowEx built with a reference to this grid, and only such rows
    /// count as their own container.
    /// </summary>
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is DataGridRowEx;
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
        return new DataGridRowEx(this);
    }

    /// <summary>
    /// Select-all is offered only in Extended mode, so Ctrl+A does nothing in Single mode.
    /// </summary>
    private void OnCanExecuteSelectAll(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = SelectionMode == DataGridSelectionMode.Extended;
    }

    private void OnExecuteSelectAll(object sender, ExecutedRoutedEventArgs e)
    {
        if (SelectionMode == DataGridSelectionMode.Extended)
        {
            SelectAll();
        }
    }

    private void OnSelectedRangesChanged(object sender, EventArgs e)
    {
        OnSelectedRangesChanged();
    }

    /// <summary>
    /// Ignores range changes while a selection scope is open. SelectionMonitor.Dispose calls this
    /// again when the outermost scope closes, and then realized rows are updated and
    /// SelectionRangeChanged is raised.
    /// </summary>
    private void OnSelectedRangesChanged()
    {
        if (_selectionMonitor.IsBusy)
        {
            return;
        }

        UpdateUISelection();
        SelectionRangeChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Only realized row containers are updated, since virtualized rows have none. When one range
    /// covers index 0 to Items.Count, every row is marked selected without a lookup. Otherwise each
    /// row's index is checked against the ranges, and rows with a negative index are skipped.
    /// </summary>
    private void UpdateUISelection()
    {
        if (ItemsHost == null)
        {
            return;
        }

        var selected = SelectedRanges;

        var isFullSelected = false;
        if (selected.Count == 1)
        {
            var range = selected.First();
            isFullSelected = range.StartIndex == 0 && range.Count == Items.Count;
        }

        foreach (var row in ItemsHost.Children.OfType<DataGridRowEx>())
        {
            if (isFullSelected)
            {
                row.IsSelectedEx = true;
            }
            else
            {
                var idx = row.GetIndex();
                if (idx >= 0)
                {
                    row.IsSelectedEx = selected.Contains(idx);
                }
            }
        }
    }

    /// <summary>
    /// Delete and copy are disabled here. ContinueRouting lets an ancestor's command binding still
    /// handle them.
    /// </summary>
    protected override void OnCanExecuteDelete(CanExecuteRoutedEventArgs e)
    {
        e.ContinueRouting = true;
        e.CanExecute = false;
    }

    protected override void OnCanExecuteCopy(CanExecuteRoutedEventArgs e)
    {
        e.ContinueRouting = true;
        e.CanExecute = false;
    }

    /// <summary>
    /// The base handler runs first so CurrentCell already points at the row the key moved to. The
    /// custom selection is then synced: vertical navigation keys select that row or extend to it
    /// with Shift, Enter reselects it, and Left and Right keep the selection.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        var currentItem = CurrentCell.IsValid ? CurrentCell.Item : null;
        if (currentItem == null)
        {
            return;
        }

        switch (e.Key)
        {
            case Key.PageUp or Key.PageDown or Key.End or Key.Home or Key.Up or Key.Down:
                HandleNavigationKey(currentItem);
                break;
            case Key.Enter:
                HandleEnterKey(currentItem);
                break;
            case Key.Left or Key.Right:
                break;
        }
    }

    private void HandleEnterKey(object currentItem)
    {
        if (ItemContainerGenerator.ContainerFromItem(currentItem) is DataGridRowEx row)
        {
            ClearAndSelectRow(row);
        }
    }

    private void HandleNavigationKey(object currentItem)
    {
        var row = ItemContainerGenerator.ContainerFromItem(currentItem) as DataGridRowEx;
        if (row == null)
        {
            return;
        }

        // Shift extends from the anchor only in Extended mode. Otherwise navigation collapses the
        // selection to the new row and moves the anchor there.
        if (SelectionMode == DataGridSelectionMode.Extended && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
        {
            SelectMultipleWithShift(row);
        }
        else
        {
            ClearAndSelectRow(row);
        }
    }

    /// <summary>
    /// Takes focus on any click inside the grid so later key handling works. Clicks outside any
    /// DataGridRowEx do not change the selection.
    /// </summary>
    private void OnLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (IsKeyboardFocusWithin == false)
        {
            Focus();
        }

        var row = GetDataGridRow(e.OriginalSource as DependencyObject);
        if (row == null)
        {
            return;
        }

        PerformSelection(row);
    }

    /// <summary>
    /// Returns the shared monitor after raising its nesting count. Disposing it lowers the count,
    /// so scopes nest. For example, ClearAndSelectRow opens one scope, and ClearSelection and
    /// SelectRow each open and close an inner one, so only the outer close triggers the UI update.
    /// </summary>
    private IDisposable BeginSelectionChange()
    {
        _selectionMonitor.Enter();
        return _selectionMonitor;
    }

    /// <summary>
    /// Rows without a valid index are ignored. In Extended mode, Ctrl toggles the clicked row
    /// without moving the anchor. Shift selects from the anchor to the row and keeps the current
    /// column, and needs a valid current cell. A plain click selects only the row, unless it is
    /// already the single selected row, in which case nothing changes.
    /// </summary>
    private void PerformSelection(DataGridRowEx row)
    {
        if (row.GetIndex() < 0)
        {
            return;
        }

        using var _ = BeginSelectionChange();

        if (SelectionMode == DataGridSelectionMode.Extended)
        {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                if (!row.IsSelectedEx)
                {
                    SelectRow(row);
                }
                else
                {
                    RemoveFromSelected(row);
                }

                return;
            }

            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                var info = CurrentCell;
                if (!info.IsValid)
                {
                    return;
                }

                var column = info.Column;
                SelectMultipleWithShift(row);
                CurrentCell = new DataGridCellInfo(row.Item, column);
                return;
            }
        }

        if (row.IsSelectedEx == false || SelectionCount > 1)
        {
            ClearAndSelectRow(row);
        }
    }

    private int SelectionCount
    {
        get
        {
            var selected = SelectedRanges;
            return selected == null ? 0 : selected.Sum(x => x.Count);
        }
    }

    /// <summary>
    /// Without an anchor, Shift behaves like a plain click and sets one. Otherwise the selection
    /// becomes exactly the rows between the anchor and the target, in either order, and the current
    /// cell moves to the target row in the current column.
    /// </summary>
    private void SelectMultipleWithShift(DataGridRowEx row)
    {
        using var _ = BeginSelectionChange();

        if (_singleSelectionIndex < 0)
        {
            ClearAndSelectRow(row);
        }
        else
        {
            var newIndex = row.GetIndex();
            SelectRange(Math.Min(_singleSelectionIndex, newIndex), Math.Max(_singleSelectionIndex, newIndex));
            CurrentCell = new DataGridCellInfo(row.Item, CurrentColumn);
        }
    }

    /// <summary>
    /// Makes the selection exactly the inclusive span from startIndex to endIndex. Indexes outside
    /// it are removed before the span is added. For example, with 20 items, a span of 3 to 7
    /// removes 0 to 2 and 8 to 19, then adds 3 to 7. The anchor is saved and written back around
    /// these changes.
    /// </summary>
    private void SelectRange(int startIndex, int endIndex)
    {
        using var _ = BeginSelectionChange();

        var currentSelectionPivot = _singleSelectionIndex;
        if (startIndex > 0)
        {
            SelectedRanges.Remove(new Range(0, startIndex - 1));
        }

        if (endIndex < Items.Count - 1)
        {
            SelectedRanges.Remove(new Range(endIndex + 1, Items.Count - 1));
        }

        SelectedRanges.Add(startIndex, endIndex);
        _singleSelectionIndex = currentSelectionPivot;
    }

    private void RemoveFromSelected(DataGridRowEx row)
    {
        using var _ = BeginSelectionChange();
        SelectedRanges.Remove(row.GetIndex());
    }

    /// <summary>
    /// Sets the anchor to this row's index before clearing, so later Shift selections extend from
    /// it.
    /// </summary>
    private void ClearAndSelectRow(DataGridRowEx row)
    {
        using (BeginSelectionChange())
        {
            _singleSelectionIndex = row.GetIndex();
            ClearSelection();
            SelectRow(row);
        }
    }

    private void SelectRow(DataGridRowEx row)
    {
        using var _ = BeginSelectionChange();
        var index = row.GetIndex();
        SelectedRanges.Add(index);
    }

    /// <summary>
    /// Selects every index from 0 to Items.Count - 1 as one range, which UpdateUISelection treats
    /// as a full selection. An empty list leaves the selection unchanged.
    /// </summary>
    public void SelectAll()
    {
        using var _ = BeginSelectionChange();
        if (Items.Count > 0)
        {
            SelectedRanges.Add(0, Items.Count - 1);
        }
    }

    public void ClearSelection()
    {
        using var _ = BeginSelectionChange();
        SelectedRanges.Clear();
    }

    private static DataGridRowEx GetDataGridRow(DependencyObject source)
    {
        return source.GetVisualParent<DataGridRowEx>();
    }

    /// <summary>
    /// Regenerates the row containers on the dispatcher at ContextIdle. The returned operation
    /// completes after that.
    /// </summary>
    public DispatcherOperation Refresh()
    {
        return RefreshInternal(null, null);
    }

    /// <summary>
    /// Before the template supplies a scroll viewer, only the completion callback is queued and no
    /// regeneration is done. Otherwise the generator's non-public Refresh method is invoked through
    /// reflection between the two callbacks.
    /// </summary>
    internal DispatcherOperation RefreshInternal(System.Action beforeCallback, System.Action completedCallback)
    {
        if (ScrollViewer == null)
        {
            return Dispatcher.InvokeAsync(() => { completedCallback?.Invoke(); });
        }

        return Dispatcher.InvokeAsync(() =>
        {
            beforeCallback?.Invoke();
            ItemContainerGenerator.GetType().GetMethod("Refresh", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(ItemContainerGenerator, null);
            completedCallback?.Invoke();
        }, DispatcherPriority.ContextIdle);
    }

    /// <summary>
    /// Stores the chosen values on the column, where null means no values, then collects every
    /// column with at least one filter value. FiltersChanged handlers can set Handled to keep the
    /// view's filter unchanged. Otherwise the view filter requires an item to match every filtered
    /// column, or is removed when none is left. The finally block restores the focus recorded by
    /// GetFilterValuesAsync on every path.
    /// </summary>
    internal void ApplyFilterImpl(DependencyObject dataGridColumn, ICollection<object> selectedItems)
    {
        try
        {
            var filterItems = new FilterItems();
            if (selectedItems != null)
            {
                filterItems.AddRange(selectedItems);
            }

            FilterControl.SetFilterItems(dataGridColumn, filterItems);

            var columnsWithFilters = Columns.Where(c => FilterControl.GetFilterItems(c)?.Count > 0).ToList();

            var handler = FiltersChanged;
            if (handler != null)
            {
                var args = new FiltersChangedEventArgs();
                handler.Invoke(this, args);
                if (args.Handled == true)
                {
                    return;
                }
            }
            
            if (columnsWithFilters.Count == 0)
            {
                if (Items.Filter == null)
                {
                    return;
                }

                Items.Filter = null;
            }
            else
            {
                Items.Filter = i => Matches(i, columnsWithFilters);
            }
        }
        finally
        {
            FocusCellImpl(_rowToFocusAfterFilter, _columnToFocusAfterFilter);
            _rowToFocusAfterFilter = -1;
            _columnToFocusAfterFilter = -1;
        }

    }

    /// <summary>
    /// Returns row -1 when the current item has no realized container, and column 0 when there is
    /// an item but no current column. Both are -1 when there is no current item.
    /// </summary>
    public (int Row, int Column) GetCurrentCellInfo()
    {
        int row;
        int column;

        if (CurrentCell.Item != null)
        {
            var container = ItemContainerGenerator.ContainerFromItem(CurrentCell.Item);
            row = container == null ? -1 : ItemContainerGenerator.IndexFromContainer(container);
            column = CurrentColumn == null ? 0 : Columns.IndexOf(CurrentColumn);
        }
        else
        {
            row = -1;
            column = -1;
        }

        return (row, column);
    }

    private static bool Matches(object value, List<DataGridColumn> columnsWithFilters)
    {
        return columnsWithFilters.All(col => ContainsInFilter(col, value));
    }
    
    /// <summary>
    /// The property is found on each item's runtime type by the column's field name. An item
    /// without that property passes this column's filter, and an item with it passes only if its
    /// value is among the column's filter items.
    /// </summary>
    private static bool ContainsInFilter(DataGridColumn column, object item)
    {
        var fieldName = FilterControl.GetFieldName(column);
        var propertyInfo = item.GetType().GetProperty(fieldName);
        if (propertyInfo == null)
        {
            return true;
        }

        var compareValue = propertyInfo.GetValue(item);
        return FilterControl.GetFilterItems(column)?.Contains(compareValue) == true;
    }

    /// <summary>
    /// Applying is queued on the dispatcher, so it runs after the current input handling instead of
    /// inside the caller.
    /// </summary>
    void IFilterableControl.ApplyFilterToColumn(DependencyObject column, IList<object> selectedItems)
    {
        if (column == null)
        {
            throw new ArgumentNullException(nameof(column));
        }

        Dispatcher.InvokeAsync(() => { ApplyFilterImpl(column, selectedItems); });
    }

    public void ResetFocusAfterFilter()
    {
        FocusCellImpl(_rowToFocusAfterFilter, _columnToFocusAfterFilter);
        _rowToFocusAfterFilter = -1;
        _columnToFocusAfterFilter = -1;
    }
    
    /// <summary>
    /// Row and column indexes past the end are ignored. A negative row falls back to the current
    /// row, or row 0 when there is none. For example, a current row of -1 gives 0. A negative
    /// column only scrolls to the row.
    /// </summary>
    public void FocusCell(int row = -1, int column = -1, bool editable = false)
    {
        if (row >= Items.Count)
        {
            return;
        }

        if (column >= Columns.Count)
        {
            return;
        }

        if (row < 0)
        {
            var celinfo = GetCurrentCellInfo();

            row = Math.Max(row, Math.Max(0, celinfo.Row));
        }
        
        FocusCellImpl(row, column, editable);
    }

    /// <summary>
    /// Scrolls first, then focuses the cell at Loaded priority, because a row brought into view may
    /// have no container until layout has run. If no container exists even then, the cell is not
    /// focused.
    /// </summary>
    private void FocusCellImpl(int row, int column, bool editable = true)
    {
        if (row < 0)
        {
            return;
        }
        Focus();

        ScrollIntoView(row);

        if (column < 0)
        {
            return;
        }

        Dispatcher.InvokeAsync(() =>
        {

            if (ItemContainerGenerator.ContainerFromIndex(row) is not DataGridRowEx newRow)
            {
                return;
            }

            newRow.FocusCell(column, editable);
        }, DispatcherPriority.Loaded);
    }

    /// <summary>
    /// Records the current row and the column's index for restoring focus after the filter. A
    /// column without a field name yields null. A RequestFilterValues handler can supply the values
    /// as a task. Otherwise the values are read from the source collection: on the dispatcher when
    /// the collection is a DispatcherObject, else on a thread-pool task.
    /// </summary>
    public async Task<ICollection<object>> GetFilterValuesAsync(object column)
    {
        var celinfo = GetCurrentCellInfo();
        _rowToFocusAfterFilter = celinfo.Row;
        _columnToFocusAfterFilter = column is DataGridColumn dataGridColumn ? Columns.IndexOf(dataGridColumn) : -1;

        var fieldName = FilterControl.GetFieldName(column);
        if (string.IsNullOrEmpty(fieldName))
        {
            return null;
        }

        var args = new RequestFilterValuesEventArgs(fieldName);
        RequestFilterValues?.Invoke(this, args);

        if (args.FilterValues != null)
        {
            return await args.FilterValues.ConfigureAwait(false);
        }

        if (Items.SourceCollection is DispatcherObject)
        {
            return await Dispatcher
                .InvokeAsync(() => ToFilterList(EnumerateFilterValues(fieldName)), DispatcherPriority.ContextIdle);
        }

        return await Task.Run(() => ToFilterList(EnumerateFilterValues(fieldName))).ConfigureAwait(true);
    }

    /// <summary>
    /// Duplicate values collapse into a HashSet unless the sequence already is a set, so the filter
    /// list holds each distinct value once.
    /// </summary>
    private static ICollection<object> ToFilterList(IEnumerable<object> values)
    {
        if (values is ISet<object> set)
        {
            return set;
        }

        return new HashSet<object>(values);
    }

    /// <summary>
    /// The property is looked up once, from the first item's type, and reused for every later item.
    /// If that type lacks the property, nothing is yielded at all.
    /// </summary>
    private IEnumerable<object> EnumerateFilterValues(string fieldName)
    {
        PropertyInfo propertyInfo = null;
        foreach (var item in Items.SourceCollection)
        {
            if (propertyInfo == null)
            {
                propertyInfo = item.GetType().GetProperty(fieldName);
            }

            if (propertyInfo == null)
            {
                yield break;
            }

            yield return propertyInfo.GetValue(item);
        }
    }

    public void ScrollIntoView(int index)
    {
        ScrollIntoViewPrivate(index);
    }

    /// <summary>
    /// Commits any pending edit, then scrolls only when the index falls outside the rows between
    /// offset + 1 and offset + viewport - 1, treating the offset as a row count. For example,
    /// offset 10 and viewport 20 leave rows 11 to 29 alone, while index 35 scrolls to 34, keeping
    /// one row visible above. The virtualizing panel then brings the exact index into view.
    /// </summary>
    private void ScrollIntoViewPrivate(int index)
    {
        if (index < 0 || ScrollViewer == null)
        {
            return;
        }

        if (index >= Items.Count)
        {
            return;
        }

        CommitEdit();

        if (!(index >= ScrollViewer.VerticalOffset + 1) || !(index <= ScrollViewer.VerticalOffset + ScrollViewer.ViewportHeight - 1))
        {
            ScrollViewer.ScrollToVerticalOffset(Math.Max(0, index - 1));
        }

        this.GetVisualChild<VirtualizingStackPanel>().BringIndexIntoViewPublic(index);
    }

    internal void OnIsExpanded(DataGridRowEx dataGridRow)
    {
        if (dataGridRow == null)
        {
            throw new ArgumentNullException(nameof(dataGridRow));
        }

        OnIsExpanded(new DataGridRowExpansionChangedEventArgs(dataGridRow, DataGridRowExpansionChangedEvent, this));
    }

    protected virtual void OnIsExpanded(DataGridRowExpansionChangedEventArgs e)
    {
        if (e == null)
        {
            throw new ArgumentNullException(nameof(e));
        }

        RaiseEvent(e);
    }

    private static void OnIsHierarchyEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        (d as DataGridEx)?.OnIsHierarchyEnabledChanged();
    }

    private void OnIsHierarchyEnabledChanged()
    {
        IsHierarchyEnabledChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Nesting counter behind BeginSelectionChange. One instance serves every scope of its grid,
    /// and closing the last open scope triggers a single selection refresh.
    /// </summary>
    private sealed class SelectionMonitor : IDisposable
    {
        private readonly DataGridEx _dataGridEx;
        private int _selectionCount;

        public bool IsBusy => _selectionCount > 0;

        public SelectionMonitor(DataGridEx dataGridEx)
        {
            _dataGridEx = dataGridEx;
        }

        public void Enter()
        {
            _selectionCount++;
        }

        public void Dispose()
        {
            _selectionCount--;
            if (_selectionCount == 0)
            {
                _dataGridEx.OnSelectedRangesChanged();
            }
        }

    }
}
