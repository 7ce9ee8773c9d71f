/*
 * Turns the WPF tree view into a multi-column grid whose rows are TreeGridViewItem containers and
 * whose columns sit in a collection created on first use, with a generated header menu that shows
 * or hides columns. A sort command moves a column through ascending, descending and unsorted.
 * Column filters store the chosen values on each column and combine them into one Items.Filter
 * predicate. ApplySort and FiltersChanged let handlers take over sorting or filtering. Editing is
 * tracked through one editing cell that BeginEdit and EndEdit switch; key handling, outside clicks
 * and several scroll paths end the current edit first. Scroll requests by index or by nested path
 * go through the panel's index-based bring-into-view, or through a computed offset and a queued
 * container refresh when the source is data-virtualized.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// Hosts rows as TreeGridViewItem containers and implements IFilterableControl, so a filter
    /// control can ask for the distinct values of a column and send back the values the user
    /// selected.
    /// </summary>
    public class TreeGridView : TreeView, IFilterableControl
    {
        /// <summary>
        /// Controls whether the column header menu is rebuilt when it opens. It starts true, so the
        /// first opening builds the menu. Once the flag is clear, any column collection change
        /// other than Move sets it again.
        /// </summary>
        private bool _isMenuItemsDirty = true;

        static TreeGridView()
        {
            // Points default style lookup at this type, so a theme's TreeGridView style applies
            // instead of the plain TreeView style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeGridView), new FrameworkPropertyMetadata(typeof(TreeGridView)));
        }

        public TreeGridView()
        {
            // Both read-only selection properties are set only here, through their private keys,
            // so each instance gets its collections exactly once.
            SelectedItems = new SelectedItemsCollection(this);
            SelectedRanges = new RangeCollection();

            // The SortColumn command carries the column as its parameter; OnExecuteSort ignores
            // any parameter that is not a TreeGridViewColumn.
            CommandBindings.Add(new CommandBinding(TreeGridViewCommands.SortColumn,
                (_, e) => OnExecuteSort(e.Parameter)));
            SelectedRanges.RangeChanged += OnSelectedRangesChanged;
            // Building the menu also reads Columns, which creates the column collection and
            // subscribes to its changes before any column is added.
            ColumnHeaderContextMenu = CreateColumnHeaderContextMenu();
            ((System.Collections.Specialized.INotifyCollectionChanged)Items).CollectionChanged += OnItemsCollectionChanged;
        }

        private void OnItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Queued at Loaded priority so added or removed rows are laid out before auto-width
            // columns are measured again; every change to Items queues its own pass.
            Dispatcher.InvokeAsync(AutoSizeAllAutoSizedColumns, DispatcherPriority.Loaded);
        }

        private System.Windows.Controls.ContextMenu CreateColumnHeaderContextMenu()
        {
            _columnHeaderContextMenu = new ContextMenu();
            _columnHeaderContextMenu.Opened += OnColumnHeaderContextMenuOpening;
            Columns.CollectionChanged += OnColumnsCollectionChanged;

            return _columnHeaderContextMenu;
        }

        /// <summary>
        /// Rebuilds the menu from scratch: one checkable item per TreeGridViewColumn in ActualIndex
        /// order, each bound to that column's IsVisible, so checking or unchecking an item acts on
        /// the column itself.
        /// </summary>
        private void OnColumnHeaderContextMenuOpening(object sender, RoutedEventArgs e)
        {
            if (!_isMenuItemsDirty)
            {
                return;
            }
            _columnHeaderContextMenu.Items.Clear();

            int amountOfVisibleColumns = 0;
            MenuItem lastVisibleItem = null;
            // Columns that are not TreeGridViewColumn are dropped by OfType and get no menu entry.
            foreach (var column in Columns.OfType<TreeGridViewColumn>().OrderBy(c => c.ActualIndex))
            {
                MenuItem item = new MenuItem { IsCheckable = true, Header = column.Header };
                item.SetBinding(MenuItem.IsCheckedProperty, new Binding("IsVisible") { Source = column });
                _columnHeaderContextMenu.Items.Add(item);

                if (column.IsVisible)
                {
                    amountOfVisibleColumns++;

                    // Keep reference to the first visible item
                    lastVisibleItem ??= item;
                }
            }

            // Disable last column menu item if visible (at least one column needs to be visible)
            if (lastVisibleItem != null && amountOfVisibleColumns == 1)
            {
                // With exactly one visible column, that column's item is disabled so it cannot be
                // unchecked. Example: A hidden, B visible, C hidden gives a count of 1 with B's
                // item held, so B is greyed out. With B and C visible the count is 2 and every
                // item stays enabled. Items are new on each rebuild, so none stay disabled from an
                // earlier opening.
                lastVisibleItem.IsEnabled = false;
            }
        }

        private void OnColumnsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (!_isMenuItemsDirty)
            {
                // Only a Move leaves the flag clear, because a Move keeps the same set of columns.
                // Add, Remove, Replace and Reset all mark the menu for rebuilding.
                _isMenuItemsDirty = !(e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move);
            }
        }

        private void OnSelectedRangesChanged(object sender, EventArgs e)
        {
            if (IsItemSelectable())
            {
                return;
            }
        }

        /// <summary>
        /// Caches whether the first item implements ISelectable, the first time a call finds Items
        /// non-empty. While Items is empty the cache stays null and the answer is false, so a later
        /// call checks again.
        /// </summary>
        private bool IsItemSelectable()
        {
            if ((_isSelectableItem) == null)
            {
                if (Items.Count > 0)
                {
                    _isSelectableItem = Items[0] is ISelectable;
                }
            }
            return _isSelectableItem == true;
        }

        private void UpdateSelection(System.Collections.IEnumerable items, bool select)
        {
            if (items == null)
            {
                return;
            }
            foreach (Range range in items.OfType<Range>())
            {
                for (int row = range.StartIndex; row <= range.EndIndex; row++)
                {
                    if (ItemContainerGenerator.ContainerFromIndex(row) is TreeGridViewItem rowItem)
                    {
                        rowItem.IsSelected = select;
                    }
                }
            }
        }

        #region Sorting
        /// <summary>
        /// Raised when the user requests sorting on a column. To prevent the default implementation
        /// setting the method should set the Handled property on the ApplySortEventArgs.
        /// </summary>
        public event EventHandler<ApplySortEventArgs> ApplySort;

        /// <summary>
        /// Cycles the column's sort state: none goes to Ascending, Ascending to Descending, and
        /// Descending back to none. Example: three sort requests on one column give ascending, then
        /// descending, then unsorted, and the third clears SortDescriptions without adding a new
        /// one.
        /// </summary>
        private void OnExecuteSort(object obj)
        {
            if (!(obj is TreeGridViewColumn column))
            {
                return;
            }

            string sortField = column.FieldName;
            // A column with no FieldName cannot be sorted, so the request does nothing and the
            // column's current direction is left as it is.
            if (string.IsNullOrEmpty(sortField))
            {
                return;
            }

            // Get the opposite direction of the current.
            // First sort = ascending.
            ListSortDirection? sortDirection = column.SortDirection is not null
                ? (column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : null)
                : ListSortDirection.Ascending;

            var eventArgs = new ApplySortEventArgs(sortField, sortDirection);
            // Handlers get the field and the proposed direction before any sorting happens. If a
            // handler sets Handled, the SortDescriptions update is skipped, but the column's
            // SortDirection and the last-sorted tracking below are still updated.
            ApplySort?.Invoke(this, eventArgs);

            if (!eventArgs.Handled)
            {
                // Clearing first keeps a single sort key, so sorting one column replaces any
                // earlier column's sort rather than adding a secondary key.
                Items.SortDescriptions.Clear();
                if (sortDirection is not null)
                {
                    Items.SortDescriptions.Add(new SortDescription(sortField, sortDirection.Value));
                }
            }
            column.SortDirection = sortDirection;

            // Clears the previous column's direction so only one column shows a sort indicator;
            // sorting the same column again leaves it alone.
            if (_lastSortedColumn != null && column != _lastSortedColumn)
            {
                _lastSortedColumn.SortDirection = null;
            }

            _lastSortedColumn = column;
        }

        #endregion
        protected override DependencyObject GetContainerForItemOverride()
        {
            // A provider may supply its own container. OwnerTreeGridView is set here only on the
            // fallback container, not on one the provider returns.
            TreeGridViewItem container = CustomViewItemProvider?.Invoke();
            if (container == null)
            {
                container = new TreeGridViewItem();
                container.OwnerTreeGridView = this;
            }
            return container;
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that already are TreeGridViewItem act as their own containers and never pass
            // through GetContainerForItemOverride, so they are attached to this grid here instead.
            if (item is TreeGridViewItem v)
            {
                v.OwnerTreeGridView = this;
                return true;
            }
            return false;
        }

        public override void OnApplyTemplate()
        {
            // Looked up before base.OnApplyTemplate runs. It stays null when the template has no
            // matching part, and the key, scroll and refresh code all allow for that.
            ScrollViewer = GetTemplateChild("PART_MainScroll") as TreeGridViewScrollViewer;
            base.OnApplyTemplate();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // A click whose source is not inside a TreeGridCellEditor ends the current edit before
            // normal mouse handling runs.
            if (!IsClickedOnCell(e))
                EndEdit();

            base.OnMouseDown(e);
        }

        private bool IsClickedOnCell(MouseButtonEventArgs e)
        {
            return (e.OriginalSource as DependencyObject)?.GetVisualParent<TreeGridCellEditor>() != null;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Preview and bubbling key events share one argument object, so marking a key handled
            // here also stops the paired KeyDown for keys used by edit navigation.
            e.Handled = HandleKeyDown(e);
            base.OnPreviewKeyDown(e);
        }

        #region Keyboard

        /// <summary>
        /// Handles keys only while a cell is being edited; otherwise it returns false and the tree
        /// view's own key handling runs. A return of true means the key was consumed.
        /// </summary>
        private bool HandleKeyDown(KeyEventArgs e)
        {
            if (EditingCell == null)
            {
                return false;
            }

            switch (e.Key)
            {
                case Key.Escape:
                    OnEscape();
                    return true;

                case Key.Tab:
                    // Plain Tab breaks out and returns false, leaving forward movement to the
                    // default focus handling; only Shift+Tab is taken over.
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        MoveFocus(FocusNavigationDirection.Previous);
                        return true;
                    }
                    break;

                case Key.Enter:
                    // Enter ends the edit and moves focus down, and Shift+Enter moves it up.
                    MoveFocus(Keyboard.Modifiers == ModifierKeys.Shift ? FocusNavigationDirection.Up : FocusNavigationDirection.Down);
                    return true;

                case Key.Home:
                    // Ctrl+Home and Ctrl+End jump to the first and last top-level row. With no
                    // items they fall through and return false.
                    if (Keyboard.Modifiers == ModifierKeys.Control && Items.Count > 0)
                    {
                        FocusAndScrollToCell(0);
                        return true;
                    }
                    break;

                case Key.End:
                    if (Keyboard.Modifiers == ModifierKeys.Control && Items.Count > 0)
                    {
                        FocusAndScrollToCell(Items.Count - 1);
                        return true;
                    }
                    break;

                case Key.PageDown:
                    // Page keys are consumed even when ScrollViewer is null, in which case nothing
                    // scrolls.
                    ScrollViewer?.PageDown();
                    return true;

                case Key.PageUp:
                    ScrollViewer?.PageUp();
                    return true;

            }

            return false;
        }

        public void ResetFocusAfterFilter()
        {
        }

        /// <summary>
        /// Ends the edit, scrolls the top-level row into view, and focuses the cell only in the
        /// completion callback, after the scroll has been applied. Example:
        /// FocusAndScrollToCell(50, 2) scrolls row 50 and then asks its TreeGridViewItem to focus
        /// column 2. If no container was generated for row 50, nothing gets focus.
        /// </summary>
        public void FocusAndScrollToCell(int rowIndex, int columnIndex = 0)
        {
            EndEdit();
            ScrollIntoViewPrivate(rowIndex, () =>
            {
                // Focus on the control after it's actually been scrolled into view.
                Dispatcher.Invoke(() =>
                {
                    (ItemContainerGenerator.ContainerFromIndex(rowIndex) as TreeGridViewItem)?.FocusCell(columnIndex);
                }, DispatcherPriority.Loaded);
            });
        }

        private void MoveFocus(FocusNavigationDirection direction)
        {
            // EditingCell is captured before EndEdit because EndEdit sets it to null. This method
            // is reached only from HandleKeyDown, which has already checked that a cell is
            // editing.
            var currentCell = EditingCell;
            EndEdit();

            // make sure that currentElement is not executed with currentFocus is there
            var currentFocus = currentCell.CurrentElement;
            currentCell.CurrentElement = null;
            // Traversal starts from the cell itself. The held CurrentElement is put back right
            // after the request, whether or not a target was found.
            var result = currentCell.MoveFocus(new TraversalRequest(direction));
            currentCell.CurrentElement = currentFocus;

            // if nothing found to focus, set focus back to the cell
            if (!result)
            {
                Keyboard.Focus(currentCell);
            }
        }

        private void OnEscape()
        {
            EndEdit();
        }

        /// <summary>
        /// Set from the template's PART_MainScroll part; it is null until a template with that part
        /// is applied.
        /// </summary>
        internal TreeGridViewScrollViewer ScrollViewer { get; private set; }
        internal double HorizontalScrollPosition { get; set; }
        internal bool ResetHorizontalScroll { get; set; }

        #endregion

        #region Editing

        /// <summary>
        /// Makes editingCell the one editing cell. It returns false if that cell is already
        /// editing. Otherwise it ends any other cell's edit first, then focuses and brings the new
        /// cell into view and returns true.
        /// </summary>
        internal bool BeginEdit(TreeGridCellEditor editingCell)
        {
            if (editingCell == null)
            {
                throw new ArgumentNullException("editingCell");
            }

            if (IsInEditMode)
            {
                // If we're already editing the supplid cell: exit.
                if (editingCell == EditingCell)
                {
                    return false;
                }
                EndEdit();
            }

            EditingCell = editingCell;
            // EditingCell is assigned before Focus, and IsInEditMode only after Focus. While Focus
            // runs, the grid already names the new cell but does not yet report edit mode.
            EditingCell.Focus();
            IsInEditMode = true;

            editingCell.BringIntoView();

            return true;
        }

        /// <summary>
        /// Does nothing when no edit is active, so callers call it without checking first.
        /// Otherwise the cell finishes its own edit before the grid's edit state is cleared.
        /// </summary>
        internal void EndEdit()
        {
            if (!IsInEditMode)
            {
                return;
            }

            EditingCell.EndEdit();
            EditingCell = null;
            IsInEditMode = false;
        }

        public bool IsInEditMode { get; private set; }

        #endregion

        #region Filtering

        /// <summary>
        /// Converts the input list into list with unique values
        /// </summary>
        private ICollection<object> ToFilterList(IEnumerable<object> values)
        {
            // An ISet is returned as it is; any other sequence is copied into a HashSet, which
            // removes duplicates. Example: values 1, 1, 2 become the set {1, 2}.
            return values as ISet<object> ?? new HashSet<object>(values);
        }

        /// <summary>
        /// Lazily reads the named property from every item of the unfiltered source collection. The
        /// PropertyInfo comes from the first item's runtime type and is reused for the later items.
        /// If that type has no such property, the sequence ends without any values.
        /// </summary>
        private IEnumerable<object> EnumerateFilterValues(string fieldName)
        {
            PropertyInfo pi = null;
            foreach (object item in Items.SourceCollection)
            {
                // We create the property only on the first item per filter
                pi ??= item.GetType().GetProperty(fieldName);
                if (pi == null)
                {
                    yield break;
                }
                yield return pi.GetValue(item);
            }
        }

        /// <summary>
        /// Stores the selection on the column, works out which columns now have filters, and lets
        /// FiltersChanged handlers take over. Otherwise it installs or removes a single
        /// Items.Filter predicate covering all filtered columns.
        /// </summary>
        internal void ApplyFilterImpl(DependencyObject column, ICollection<object> selectedItems)
        {
            FilterItems filterItems = new FilterItems();
            if (selectedItems != null)
            {
                // A null selection leaves FilterItems empty, which drops this column from the
                // filtered set built below.
                filterItems.AddRange(selectedItems);
            }
            // The selection is stored before FiltersChanged is raised, so
            // FilterControl.GetFilterItems reports it even when a handler does the filtering
            // itself.
            FilterControl.SetFilterItems(column, filterItems);

            List<TreeGridViewColumn> columnsWithFilters = new List<TreeGridViewColumn>();
            foreach (TreeGridViewColumn c in Columns)
            {
                // A column counts as filtered only if at least one value is selected; an empty
                // selection means no filter on that column, not that nothing matches.
                if (FilterControl.GetFilterItems(c)?.Count > 0)
                {
                    columnsWithFilters.Add(c);
                }
            }

            var handler = FiltersChanged;
            if (handler != null)
            {
                FiltersChangedEventArgs args = new FiltersChangedEventArgs();
                handler(this, args);
                // A handler that sets Handled does its own filtering, and Items.Filter is left
                // unchanged.
                if (args.Handled)
                {
                    return;
                }
            }

            if (columnsWithFilters.Count == 0)
            {
                // Returning when the view is already unfiltered avoids assigning Filter again,
                // because assigning it refreshes the view.
                if (Items.Filter == null)
                {
                    return;
                }
                Items.Filter = null;
            }
            else
            {
                // The lambda keeps this call's list of filtered columns. Each column's selected
                // values are still read fresh through FilterControl every time an item is tested.
                Items.Filter = i => Matches(i, columnsWithFilters);
            }

        }

        /// <summary>
        /// An item passes only if it matches every filtered column: all columns must match, and
        /// within one column any selected value is enough. Example: with Status {Open, Pending} and
        /// Priority {1}, an item is kept only if its Status is one of those two values and its
        /// Priority is 1.
        /// </summary>
        private bool Matches(object value, List<TreeGridViewColumn> columnsWithFilters)
        {
            return columnsWithFilters.All(col => ContainsInFilter(col, value));
        }

        private bool ContainsInFilter(TreeGridViewColumn column, object item)
        {
            // The PropertyInfo is cached on the column from the first item tested and reused for
            // later items. If the property does not exist, this column lets every item through.
            column.PropertyInfo ??= item.GetType().GetProperty(column.FieldName);
            if (column.PropertyInfo == null)
            {
                return true;
            }
            object s = column.PropertyInfo.GetValue(item);
            // Membership is decided by FilterItems.Contains on the value read from the item. A
            // column with no stored items returns false here.
            return FilterControl.GetFilterItems(column)?.Contains(s) == true;
        }
        #endregion

        #region VisibleIndex Property
        public int VisibleIndex
        {
            get => (int)GetValue(VisibleIndexProperty);
            set => SetValue(VisibleIndexProperty, value);
        }

        /// <summary>
        /// Defaults to -1. Setting it to a positive value scrolls that top-level row into view.
        /// </summary>
        public static readonly DependencyProperty VisibleIndexProperty =
            DependencyProperty.Register("VisibleIndex", typeof(int), typeof(TreeGridView),
                new FrameworkPropertyMetadata(-1, OnVisibleIndexChanged));

        private static void OnVisibleIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            int index = (int)e.NewValue;
            // Zero and negative values are ignored, so setting 0 does not scroll to the first row.
            // Setting the value it already holds does not fire this callback either.
            if (index <= 0)
            {
                return;
            }
            TreeGridView gv = (TreeGridView)d;
            gv.ScrollIntoView(index);
        }
        #endregion

        #region ScrollIntoView

        /// <summary>
        /// Searches only the top-level Items; an item not found there, including a nested child, is
        /// ignored. The list overloads take a path for nested items.
        /// </summary>
        public void ScrollIntoView(object item)
        {
            int index = Items.IndexOf(item);
            if (index >= 0)
            {
                ScrollIntoView(index);
            }
        }

        public void ScrollIntoView(IList<object> nestedItems)
        {
            if (nestedItems == null)
            {
                throw new ArgumentNullException("nestedItems");
            }

            if (nestedItems.Count == 0)
            {
                return;
            }

            // The path is copied because the recursive walk removes one element per level, so the
            // caller's list is left as it was.
            ScrollIntoViewPrivate(nestedItems.ToList(), this);
        }

        /// <summary>
        /// Walks a path of items from the root down. At each level it takes the first item, finds
        /// it in the parent's Items, brings it into view, expands its container and goes on with
        /// the rest of the path inside that container. Example: [A, B] finds A among the roots,
        /// expands it, then finds B among A's children. An item missing from its parent ends the
        /// walk.
        /// </summary>
        private void ScrollIntoViewPrivate(List<object> nestedItems, ItemsControl parent)
        {
            object item = nestedItems[0];
            nestedItems.RemoveAt(0);
            int index = parent.Items.IndexOf(item);
            if (index < 0)
            {
                return;
            }

            ScrollToIndexNonDataVirtualized(index, parent);

            // The walk stops when the container was not generated, or when this item was the last
            // one in the path.
            if (parent.ItemContainerGenerator.ContainerFromIndex(index) is not TreeGridViewItem container ||
                nestedItems.Count == 0)
            {
                return;
            }

            // Expanding lets the container generate its children. The next level is queued at
            // Loaded priority so their containers can exist before ContainerFromIndex is called on
            // them.
            container.IsExpanded = true;
            Dispatcher.InvokeAsync(() =>
            {
                ScrollIntoViewPrivate(nestedItems, container);
            }, DispatcherPriority.Loaded);
        }

        public void ScrollIntoView(int index)
        {
            EndEdit();

            ScrollIntoViewPrivate(index, null);
        }

        public void ScrollIntoView(IList<int> nestedIndices)
        {
            if (nestedIndices == null)
            {
                throw new ArgumentNullException("nestedIndices");
            }

            if (nestedIndices.Count == 0)
            {
                return;
            }

            EndEdit();

            // Copied for the same reason as the item path: each level consumes one index.
            ScrollIntoViewPrivate(nestedIndices.ToList(), this);
        }

        /// <summary>
        /// Same walk as the item path, but each level gives the child index directly. Example: [3,
        /// 0] brings root row 3 into view, expands it, then after layout brings its first child
        /// into view.
        /// </summary>
        private void ScrollIntoViewPrivate(List<int> nestedIndices, ItemsControl parent)
        {
            int index = nestedIndices[0];
            nestedIndices.RemoveAt(0);

            ScrollToIndexNonDataVirtualized(index, parent);

            if (parent.ItemContainerGenerator.ContainerFromIndex(index) is not TreeGridViewItem container ||
                nestedIndices.Count == 0)
            {
                return;
            }

            container.IsExpanded = true;
            Dispatcher.InvokeAsync(() =>
            {
                ScrollIntoViewPrivate(nestedIndices, container);
            }, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// An index of -1, or a missing ScrollViewer, completes at once without scrolling.
        /// Otherwise the row is brought into view by a computed offset for data-virtualized
        /// sources, or by the panel's index-based bring-into-view.
        /// </summary>
        private void ScrollIntoViewPrivate(int index, Action completedCallback)
        {
            if (index == -1 || ScrollViewer == null)
            {
                completedCallback?.Invoke();
                return;
            }

            EndEdit();

            if (IsDataVirtualized())
            {
                // Example: index 10 with the default ItemHeight of 34 gives offset 340. With
                // VerticalOffset 300 and ViewportHeight 200, the accepted range is 300 to 472, so
                // 340 counts as visible and no scroll happens. An index of 20 gives 680, which is
                // outside that range, so the view scrolls there.
                double desiredOffSet = index * ItemHeight;
                if (desiredOffSet >= ScrollViewer.VerticalOffset &&
                    desiredOffSet <= ScrollViewer.VerticalOffset + ScrollViewer.ViewportHeight - 28d)
                {
                    completedCallback?.Invoke();
                    return;
                }

                ScrollViewer.ScrollToVerticalOffset(desiredOffSet);
                // After the offset moves, the containers are refreshed at ContextIdle and the
                // callback runs only after that. This way a caller such as FocusAndScrollToCell
                // finds the regenerated row.
                RefreshInternal(null, completedCallback);
            }
            else
            {
                ScrollToIndexNonDataVirtualized(index, this);
                // The non-virtualized path scrolls synchronously, so the callback runs
                // immediately.
                completedCallback?.Invoke();
            }
        }


        //NOTE: ScrollIntoView doesn't work when bound items implement ICollectionView (i.e. being filtered).
        //It calls BringIndexIntoViewCore to adjust the scroll, but then calls CleanupItems, which constrains
        //the scroll and negates the BringIntoView effect.
        //So, we can't rely on ItemsControl.ContainerFromItem or FrameworkElement.BringIntoView.
        private void ScrollToIndexNonDataVirtualized(int index, ItemsControl owner)
        {
            // Uses the VirtualizingPanel that UiExtensions.GetVisualChild returns for owner. The
            // panel can bring an index into view even when no container exists yet for it.
            VirtualizingPanel panel = UiExtensions.GetVisualChild<VirtualizingPanel>(owner);
            if (panel != null)
            {
                panel.BringIndexIntoViewPublic(index);
                return;
            }

            (owner.ItemContainerGenerator.ContainerFromIndex(index) as FrameworkElement)?.BringIntoView();
        }

        #endregion

        #region Columns

        /// <summary>
        /// Created on first access and kept for the control's lifetime; the constructor's menu
        /// setup makes that first access.
        /// </summary>
        public TreeGridViewColumnCollection Columns => _columns ?? (_columns = new TreeGridViewColumnCollection(this));

        #endregion

        #region Refresh logic

        public DispatcherOperation Refresh()
        {
            // Returns the queued operation, so callers can wait for the containers to be
            // regenerated.
            return RefreshInternal(null, null);
        }

        /// <summary>
        /// Without a ScrollViewer the refresh is skipped and beforeCallback never runs, but
        /// completedCallback is still queued so waiting callers continue. Otherwise, at
        /// ContextIdle, beforeCallback runs, then the generator's non-public Refresh method is
        /// called through reflection, then completedCallback runs. If that method is not found,
        /// both callbacks still run.
        /// </summary>
        internal DispatcherOperation RefreshInternal(Action beforeCallback, Action completedCallback)
        {
            if (ScrollViewer == null)
            {
                return Dispatcher.InvokeAsync(() => 
                {
                    completedCallback?.Invoke();
                });
            }
            return Dispatcher.InvokeAsync(() =>
            {
                beforeCallback?.Invoke();

                var refreshMethod = ItemContainerGenerator.GetType().GetMethod("Refresh",
                    BindingFlags.NonPublic | BindingFlags.Instance);
                refreshMethod?.Invoke(ItemContainerGenerator, null);
                completedCallback?.Invoke();
            }, DispatcherPriority.ContextIdle);
        }
        #endregion

        #region FilterableControl

        void IFilterableControl.ApplyFilterToColumn(DependencyObject column, IList<object> selectedItems)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }

            // The column is checked immediately, but the filter is applied later on the
            // dispatcher, so this call returns before the selection is stored and Items.Filter
            // changes.
            Dispatcher.InvokeAsync(delegate
            {
                ApplyFilterImpl(column, selectedItems);
            });
        }

        /// <summary>
        /// Gets distinct values for a column's field from the first available source: a task
        /// supplied by a RequestFilterValues handler, then the UI thread when the source collection
        /// is a DispatcherObject, otherwise a thread-pool task. Returns null when the column has no
        /// FieldName. An argument that is not a TreeGridViewColumn throws InvalidCastException at
        /// the cast.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<object>> GetFilterValuesAsync(object column)
        {
            string fieldName = ((TreeGridViewColumn)column).FieldName;

            if (string.IsNullOrEmpty(fieldName))
            {
                return null;
            }

            RequestFilterValuesEventArgs args = new RequestFilterValuesEventArgs(fieldName);
            RequestFilterValues?.Invoke(this, args);

            if (args.FilterValues != null)
            {
                // A handler's task takes priority and skips local enumeration;
                // ConfigureAwait(false) lets the method continue on any thread.
                return await args.FilterValues.ConfigureAwait(false);
            }

            if (Items.SourceCollection is DispatcherObject)
            {
                // Collections tied to a dispatcher are enumerated on the UI thread at ContextIdle,
                // so the scan waits behind pending input and layout work.
                return await Dispatcher.InvokeAsync(() =>
                {
                    return ToFilterList(EnumerateFilterValues(fieldName));
                }, DispatcherPriority.ContextIdle);
            }

            // If source collection doesn't have a dispatcher it means that it can enumerate in any thread.

            return await System.Threading.Tasks.Task.Run(() =>
            {
                return ToFilterList(EnumerateFilterValues(fieldName));
            }).ConfigureAwait(true);
        }

        /// <summary>
        /// Raised when the filter control needs to know what the available values to filter are. 
        /// The setter of the FilterValues proeprty is to be called once the values are available.
        /// </summary>
        public event EventHandler<RequestFilterValuesEventArgs> RequestFilterValues;

        /// <summary>
        /// Raised when the fitlers have changed so the filter control can display a cue.
        /// </summary>
        /// <remarks>The user can optionally handle the FiltersChanged event in order to do the filtering task by his own implementations.
        /// In this case the user will need to remove all items that doesnt apply to column.PropertyInfo.GetValue(item) contained in FilterControl.GetFilterItems(column)?.Contains(s).
        /// It could be achived for example, by handling a List.  The amount of changes in the List should be notified properly (best with BulkCollection) so the System couldnt
        /// suffer a performance problem (due to the amount of notification) when changes are proccesed. 
        /// </remarks>
        public event EventHandler<FiltersChangedEventArgs> FiltersChanged;

        #endregion

        #region AutoSize Columns
        public void FocusCell(int row = -1, int column = 1, bool editable = false)
        {
        }

        /// <summary>
        /// Measures again only the columns whose Width is NaN, meaning auto-sized; fixed-width
        /// columns keep their size. OnItemsCollectionChanged queues this after every change to
        /// Items.
        /// </summary>
        public void AutoSizeAllAutoSizedColumns()
        {
            foreach (GridViewColumn column in Columns)
            {
                if (double.IsNaN(column.Width))
                {
                    AutoSizeColumn(column);
                }
            }
        }

        /// <summary>
        /// Sets every column to Auto, including columns that had a fixed width.
        /// </summary>
        public void AutoSizeColumns()
        {
            foreach (TreeGridViewColumn c in Columns)
            {
                AutoSizeColumn(c);
            }
        }

        /// <summary>
        /// Switching Width from a fixed value to Auto makes the column size to its content again.
        /// When the column is already auto (NaN), its current ActualWidth is pinned first, so the
        /// later Auto assignment is a real change of value. Example: an auto column showing 120
        /// wide gets Width 120, then Auto, and is measured again.
        /// </summary>
        public void AutoSizeColumn(GridViewColumn column)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }

            // A GridViewColumn that is not a TreeGridViewColumn throws InvalidCastException here.
            TreeGridViewColumn tgvc = (TreeGridViewColumn)column;

            if (double.IsNaN(column.Width))
            {
                tgvc.Width = new GridLength(column.ActualWidth);
            }

            tgvc.Width = GridLength.Auto;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Columns are coerced again before the base handling, so any width coercion takes the
            // new control size into account.
            AdjustColumns();
            base.OnRenderSizeChanged(sizeInfo);
        }

        internal void AdjustColumns()
        {
            foreach (TreeGridViewColumn c in Columns)
            {
                // CoerceValue runs the Width coercion again on the current value, letting the
                // column's width rules respond to the new size.
                c.CoerceValue(GridViewColumn.WidthProperty);
            }
        }
        #endregion

        #region Custom Dependency Propeties (Brushes)

        public Brush SelectionBrush
        {
            get => (Brush)GetValue(SelectionBrushProperty);
            set => SetValue(SelectionBrushProperty, value);
        }

        public Brush SelectionForegroundBrush
        {
            get => (Brush)GetValue(SelectionForegroundBrushProperty);
            set => SetValue(SelectionForegroundBrushProperty, value);
        }

        public Brush SelectionInactiveBrush
        {
            get => (Brush)GetValue(SelectionInactiveBrushProperty);
            set => SetValue(SelectionInactiveBrushProperty, value);
        }

        public Brush HighlightBrush
        {
            get => (Brush)GetValue(HighlightBrushProperty);
            set => SetValue(HighlightBrushProperty, value);
        }

        /// <summary>
        /// No change callbacks: these brushes are only stored, and any visible effect comes from
        /// bindings to them.
        /// </summary>
        public static readonly DependencyProperty SelectionBrushProperty =
            DependencyProperty.Register("SelectionBrush", typeof(Brush), typeof(TreeGridView),
            new FrameworkPropertyMetadata(propertyChangedCallback: null));

        public static readonly DependencyProperty SelectionForegroundBrushProperty =
            DependencyProperty.Register("SelectionForegroundBrush", typeof(Brush), typeof(TreeGridView),
            new FrameworkPropertyMetadata(propertyChangedCallback: null));

        public static readonly DependencyProperty SelectionInactiveBrushProperty =
            DependencyProperty.Register("SelectionInactiveBrush", typeof(Brush), typeof(TreeGridView),
            new FrameworkPropertyMetadata(propertyChangedCallback: null));

        public static readonly DependencyProperty HighlightBrushProperty =
            DependencyProperty.Register("HighlightBrush", typeof(Brush), typeof(TreeGridView),
            new FrameworkPropertyMetadata(propertyChangedCallback: null));
        #endregion

        #region Custom Dependency Properties (DataTemplate/Style)

        public DataTemplate RowPrefixTemplate
        {
            get => (DataTemplate)GetValue(RowPrefixTemplateProperty);
            set => SetValue(RowPrefixTemplateProperty, value);
        }

        public Style ToggleButtonStyle
        {
            get => (Style)GetValue(ToggleButtonStyleProperty);
            set => SetValue(ToggleButtonStyleProperty, value);
        }

        /// <summary>
        /// Changes invalidate measure, arrange and render, so replacing the template or the toggle
        /// style lays the control out again.
        /// </summary>
        public static readonly DependencyProperty RowPrefixTemplateProperty =
            DependencyProperty.Register("RowPrefixTemplate",
            typeof(DataTemplate),
            typeof(TreeGridView),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ToggleButtonStyleProperty =
            DependencyProperty.Register("ToggleButtonStyle", typeof(Style), typeof(TreeGridView),
            new FrameworkPropertyMetadata(null,
                FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion

        #region Custom Dependency Properties (Bool/Int/Enum)

        public int AllowReorderFromIndex
        {
            get => (int)GetValue(AllowReorderFromIndexProperty);
            set => SetValue(AllowReorderFromIndexProperty, value);
        }

        public bool EnableHierarchy
        {
            get => (bool)GetValue(EnableHierarchyProperty);
            set => SetValue(EnableHierarchyProperty, BoxedValues.Box(value));
        }

        public ScrollingDeferMode ScrollingDeferMode
        {
            get => (ScrollingDeferMode)GetValue(ScrollingDeferModeProperty);
            set => SetValue(ScrollingDeferModeProperty, value);
        }

        public bool ShowColumnsHeader
        {
            get => (bool)GetValue(ShowColumnsHeaderProperty);
            set => SetValue(ShowColumnsHeaderProperty, BoxedValues.Box(value));
        }

        public bool ShowResizeThumbInCell
        {
            get => (bool)GetValue(ShowResizeThumbInCellProperty);
            set => SetValue(ShowResizeThumbInCellProperty, BoxedValues.Box(value));
        }

        public double ItemHeight
        {
            get => (double)GetValue(ItemHeightProperty);
            set => SetValue(ItemHeightProperty, value);
        }

        public static readonly DependencyProperty AllowReorderFromIndexProperty =
            DependencyProperty.Register("AllowReorderFromIndex", typeof(int), typeof(TreeGridView),
            new FrameworkPropertyMetadata(0));

        public static readonly DependencyProperty EnableHierarchyProperty =
            DependencyProperty.Register(
            "EnableHierarchy",
            typeof(bool),
            typeof(TreeGridView),
            new FrameworkPropertyMetadata(BoxedValues.True));

        public static readonly DependencyProperty ScrollingDeferModeProperty =
            DependencyProperty.Register("ScrollingDeferMode",
            typeof(ScrollingDeferMode),
            typeof(TreeGridView),
            new FrameworkPropertyMetadata(ScrollingDeferMode.None));

        public static readonly DependencyProperty ShowColumnsHeaderProperty =
            DependencyProperty.Register("ShowColumnsHeader", typeof(bool), typeof(TreeGridView),
            new FrameworkPropertyMetadata(BoxedValues.True));

        public static readonly DependencyProperty ShowResizeThumbInCellProperty =
            DependencyProperty.Register("ShowResizeThumbInCell", typeof(bool), typeof(TreeGridView),
            new FrameworkPropertyMetadata(BoxedValues.False));

        /// <summary>
        /// Row height used to turn an index into a scroll offset for data-virtualized sources;
        /// defaults to 34.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty =
            DependencyProperty.Register("ItemHeight", typeof(double), typeof(TreeGridView),
            new FrameworkPropertyMetadata(34d));
        #endregion

        #region Copy GridView Dependency Properties
        /// <summary>
        /// AddOwner shares GridView's own properties and their default metadata, so this control
        /// uses the same property identities and defaults as GridView.
        /// </summary>
        public static readonly DependencyProperty ColumnHeaderContainerStyleProperty =
            GridView.ColumnHeaderContainerStyleProperty.AddOwner(typeof(TreeGridView));

        public static readonly DependencyProperty ColumnHeaderTemplateProperty =
            GridView.ColumnHeaderTemplateProperty.AddOwner(typeof(TreeGridView));

        public static readonly DependencyProperty ColumnHeaderStringFormatProperty =
            GridView.ColumnHeaderStringFormatProperty.AddOwner(typeof(TreeGridView));

        public static readonly DependencyProperty ColumnHeaderTemplateSelectorProperty =
            GridView.ColumnHeaderTemplateSelectorProperty.AddOwner(typeof(TreeGridView));

        public static readonly DependencyProperty ColumnHeaderContextMenuProperty =
            GridView.ColumnHeaderContextMenuProperty.AddOwner(typeof(TreeGridView));
        #endregion

        #region Copy GridView Properties
        public Style ColumnHeaderContainerStyle
        {
            get => (Style)GetValue(ColumnHeaderContainerStyleProperty);
            set => SetValue(ColumnHeaderContainerStyleProperty, value);
        }

        public DataTemplate ColumnHeaderTemplate
        {
            get => (DataTemplate)GetValue(ColumnHeaderTemplateProperty);
            set => SetValue(ColumnHeaderTemplateProperty, value);
        }

        public string ColumnHeaderStringFormat
        {
            get => (string)GetValue(ColumnHeaderStringFormatProperty);
            set => SetValue(ColumnHeaderStringFormatProperty, value);
        }

        public DataTemplateSelector ColumnHeaderTemplateSelector
        {
            get => (DataTemplateSelector)GetValue(ColumnHeaderTemplateSelectorProperty);
            set => SetValue(ColumnHeaderTemplateSelectorProperty, value);
        }

        /// <summary>
        /// The constructor assigns the generated column-visibility menu here; setting another menu
        /// replaces it.
        /// </summary>
        public ContextMenu ColumnHeaderContextMenu
        {
            get => (ContextMenu)GetValue(ColumnHeaderContextMenuProperty);
            set => SetValue(ColumnHeaderContextMenuProperty, value);
        }
        #endregion

        #region Selections
        /// <summary>
        /// Registered read-only, so only this class can assign the collection, through the key.
        /// Outside code can still change the contents through the IList.
        /// </summary>
        private static readonly DependencyPropertyKey SelectedItemsPropertyKey =
            DependencyProperty.RegisterReadOnly("SelectedItems", typeof(IList), typeof(TreeGridView),
            new FrameworkPropertyMetadata());

        public static readonly DependencyProperty SelectedItemsProperty =
            SelectedItemsPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey SelectedRangesPropertyKey =
            DependencyProperty.RegisterReadOnly("SelectedRanges", typeof(RangeCollection), typeof(TreeGridView),
            new FrameworkPropertyMetadata());

        public static readonly DependencyProperty SelectedRangesProperty =
            SelectedRangesPropertyKey.DependencyProperty;

        public IList SelectedItems
        {
            get => (IList)GetValue(SelectedItemsProperty);
            private set => SetValue(SelectedItemsPropertyKey, value);
        }

        public RangeCollection SelectedRanges
        {
            get => (RangeCollection)GetValue(SelectedRangesProperty);
            private set => SetValue(SelectedRangesPropertyKey, value);
        }
        #endregion

        #region Code-behind only Properties
        /// <summary>
        /// Called for each new container. Leaving it unset, or returning null, falls back to a
        /// default TreeGridViewItem.
        /// </summary>
        public Func<TreeGridViewItem> CustomViewItemProvider { get; set; }

        #endregion
        #region Private members
        /// <summary>
        /// Set only by BeginEdit and cleared by EndEdit; it is non-null whenever IsInEditMode is
        /// true.
        /// </summary>
        internal TreeGridCellEditor EditingCell { get; private set; }
        internal TreeGridCellEditor ActiveCell { get; set; }

        // Virtualization is controlled by TreeView.VirtualizationModeInternal, but the value of this is not visible to the everybody.
        // Rather than reinvent the wheel by doing something like implementing an IItemScrollingDeferProvider, we can achive the same by
        // simply checking the mode from VirtualizingPanel.GetIsVirtualization, together with ItemsSource being a ICollectionView.
        // That should only leave an inderined scenario where somebody has created a collectionview-based implementation of the it that doesnt have virtualization; in that case we
        // risk calling ScrollIntoViewPrivate always, and we know that to break the ScrollIntoView functionallity.
        internal bool IsDataVirtualized() => VirtualizingPanel.GetIsVirtualizing(this) &&
                                                    ItemsSource is ICollectionView &&
                                                    ItemsSource.GetType().Name.Contains("Virtual");

        /// <summary>
        /// The generated header menu, kept so its Opened handler can rebuild the items.
        /// </summary>
        ContextMenu _columnHeaderContextMenu;
        private TreeGridViewColumnCollection _columns;
        /// <summary>
        /// Remembers the last sorted column so its direction can be cleared when a different column
        /// is sorted.
        /// </summary>
        private TreeGridViewColumn _lastSortedColumn;

        internal bool SelectionByUser;
        /// <summary>
        /// Null until IsItemSelectable sees a non-empty Items; after that it stays fixed for this
        /// instance.
        /// </summary>
        bool? _isSelectableItem = null;
        #endregion
    }
}
