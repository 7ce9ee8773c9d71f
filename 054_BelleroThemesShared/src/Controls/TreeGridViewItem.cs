/*
 * Acts as a tree row container that keeps its own selection flag and forces the built-in
 * TreeViewItem selection back to false. If the data item implements ISelectable or IExpandable,
 * selection and expansion are bound two-way to the data. Otherwise, on load, a top-level row reads
 * its selection from the owner's SelectedRanges using its index. A left click that does not land
 * on a ToggleButton updates the owner's SelectedItems and then raises DirectLeftMouseDown.
 * Expanding the row, or adding child items, queues a column auto-size on the owner, and child
 * containers take this item's OwnerTreeGridView.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Bellero.ThemesShared.Helpers;
using Microsoft.Xaml.Behaviors;

namespace Bellero.ThemesShared.Controls
{
    public class TreeGridViewItem : TreeViewItem
    {
        public static readonly DependencyProperty IconTemplateProperty = DependencyProperty.Register("IconTemplate", typeof(DataTemplate), typeof(TreeGridViewItem), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// This is separate from TreeViewItem.IsSelectedProperty. The IsSelected property below
        /// hides the base one, and OnPropertyChanged keeps the base value at false.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(TreeGridViewItem), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Direct routing means only this item's own handlers receive it. OnLeftMouseDown raises it
        /// after the selection has been updated.
        /// </summary>
        public static readonly RoutedEvent DirectLeftMouseDownEvent = EventManager.RegisterRoutedEvent("DirectLeftMouseDown", RoutingStrategy.Direct, typeof(MouseButtonEventHandler), typeof(TreeGridViewItem));
        private TreeGridViewRowPresenter _rowPresenter;

        public DataTemplate IconTemplate
        {
            get
            {
                return (DataTemplate)GetValue(IconTemplateProperty);
            }
            set
            {
                SetValue(IconTemplateProperty, value);
            }
        }

        public event MouseButtonEventHandler DirectLeftMouseDown
        {
            add { AddHandler(DirectLeftMouseDownEvent, value); }
            remove { RemoveHandler(DirectLeftMouseDownEvent, value); }
        }

        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        /// <summary>
        /// -1 means the level has not been computed yet. A row whose parent container is not a
        /// TreeGridViewItem gets 0, and each nested row gets its parent's level plus one. The
        /// result is cached after the first read.
        /// </summary>
        private int _level = -1;
        public int Level
        {
            get
            {
                if (this._level == -1)
                {
                    TreeGridViewItem parent = ItemsControl.ItemsControlFromItemContainer(this) as TreeGridViewItem;
                    this._level = (parent != null) ? parent.Level + 1 : 0;
                }
                return this._level;
            }
        }

        /// <summary>
        /// This is cached like _level. OnLoaded resets it to -1 so each load computes it again. If
        /// the generator cannot find this container, -1 is stored, so the next read tries again.
        /// </summary>
        private int _index = -1;

        public int Index
        {
            get
            {
                if (_index != -1)
                {
                    return _index;
                }
                ItemsControl parent = ItemsControlFromItemContainer(this);
                _index = parent.ItemContainerGenerator.IndexFromContainer(this);
                return _index;
            }
        }

        /// <summary>
        /// Set when a parent item creates or adopts this container. Handlers use null-conditional
        /// access because it may still be unset.
        /// </summary>
        public TreeGridView OwnerTreeGridView { get; internal set; }

        static TreeGridViewItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeGridViewItem), new FrameworkPropertyMetadata(typeof(TreeGridViewItem)));
        }

        public TreeGridViewItem()
        {
            RequestBringIntoView += this.TreeViewItemRequestBringIntoView;
            // Passing true for handledEventsToo lets the row see the click even after a child
            // element has marked it handled.
            this.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnLeftMouseDown), true);
            DataContextChanged += OnDataContextChanged;
            Loaded += OnLoaded;
            (Items as INotifyCollectionChanged).CollectionChanged += OnItemsCollectionChanged;
        }

        /// <summary>
        /// Only additions trigger this; removals do not. Loaded priority runs after pending layout
        /// and render work, so new rows are measured before the columns are sized.
        /// </summary>
        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                Dispatcher.InvokeAsync(() => OwnerTreeGridView?.AutoSizeAllAutoSizedColumns(), DispatcherPriority.Loaded);
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {

            // Only expanding queues an auto-size; collapsing does not.
            if (e.Property == TreeViewItem.IsExpandedProperty)
            {
                if (IsExpanded)
                {
                    Dispatcher.InvokeAsync(() => OwnerTreeGridView?.AutoSizeAllAutoSizedColumns(), DispatcherPriority.Loaded);
                }
            }
            else if (e.Property == TreeViewItem.IsSelectedProperty && base.IsSelected)
            {
                // The built-in selection is cleared whenever it turns true, so TreeView's own
                // single selection never sticks. The visible selection state lives in
                // IsSelectedProperty.
                base.IsSelected = false;
            }
            base.OnPropertyChanged(e);
        }

        public override void OnApplyTemplate()
        {
            // If PART_Header is missing or is not a TreeGridViewRowPresenter, _rowPresenter stays
            // null and FocusCell does nothing.
            _rowPresenter = this.GetTemplateChild("PART_Header") as TreeGridViewRowPresenter;
            base.OnApplyTemplate();
        }

        /// <summary>
        /// index is a visual-child position in the row presenter, and an out-of-range value is
        /// ignored. The first TreeGridCellEditor found depth-first under that child gets focus.
        /// </summary>
        internal void FocusCell(int index)
        {
            if (_rowPresenter == null)
            {
                return;
            }
            if (VisualTreeHelper.GetChildrenCount(_rowPresenter) <= index)
            {
                return;
            }

            var visual = VisualTreeHelper.GetChild(_rowPresenter, index) as UIElement;
            var child = visual?.GetVisualChild<TreeGridCellEditor>();
            child?.Focus();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is ISelectable))
            {
                _index = -1;
                // Only level-0 rows take their selection from SelectedRanges, using their index in
                // the parent's generator. For example, a root row at index 3 is selected when the
                // ranges contain 3, while a nested row at index 3 is set to false.
                IsSelected = Level == 0 && OwnerTreeGridView?.SelectedRanges.Contains(Index) == true;
            }
        }

        /// <summary>
        /// Bindings are switched each time the data context changes, so a data item that does not
        /// implement the interfaces leaves no stale binding behind.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ISelectable)
            {
                SetBinding(IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay });
            }
            else
            {
                BindingOperations.ClearBinding(this, IsSelectedProperty);
            }

            if (e.NewValue is IExpandable)
            {
                SetBinding(TreeViewItem.IsExpandedProperty, new Binding("IsExpanded") { Mode = BindingMode.TwoWay });
            }
            else
            {
                BindingOperations.ClearBinding(this, TreeViewItem.IsExpandedProperty);
            }
        }

        /// <summary>
        /// Before a bring-into-view scroll, this stores the current horizontal offset on the owner
        /// and sets ResetHorizontalScroll. The request itself is not cancelled.
        /// </summary>
        private void TreeViewItemRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (OwnerTreeGridView?.ScrollViewer != null)
            {
                OwnerTreeGridView.ResetHorizontalScroll = true;
                OwnerTreeGridView.HorizontalScrollPosition = OwnerTreeGridView.ScrollViewer.HorizontalOffset;
            }
        }

        private void OnLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is DependencyObject source)
            {
                // Finds the nearest self-or-ancestor that is a TreeGridViewItem or a ToggleButton.
                // Clicks on the expander toggle are ignored. Clicks inside a nested row resolve to
                // that nested row, so ancestor rows that also receive the bubbling event leave it
                // alone.
                var target = source.GetVisualParent(i => i is TreeGridViewItem || i is ToggleButton);
                if (target is ToggleButton)
                {
                    return;
                }

                if (target == this)
                {
                    UpdateSelection();
                    var args = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton, e.StylusDevice)
                    {
                        RoutedEvent = DirectLeftMouseDownEvent,
                        Source = this
                    };
                    RaiseEvent(args);
                }
            }
        }

        /// <summary>
        /// Without Ctrl, the whole selection is cleared first; with Ctrl, it is kept. The item is
        /// then added if its IsSelected is false, otherwise its DataContext is removed.
        /// </summary>
        private void UpdateSelection()
        {
            var selectedItems = (SelectedItemsCollection)OwnerTreeGridView?.SelectedItems;
            if (selectedItems == null)
            {
                return;
            }

            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                selectedItems.Clear();
            }

            if (!IsSelected)
            {
                selectedItems.Select(this);
                return;
            }

            selectedItems.Remove(DataContext);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // The owner's CustomViewItemProvider is used when it returns a container. Otherwise a
            // plain TreeGridViewItem is created and given this item's owner.
            var item = OwnerTreeGridView.CustomViewItemProvider?.Invoke();
            if (item == null)
            {
                item = new TreeGridViewItem();
                item.OwnerTreeGridView = OwnerTreeGridView;
            }
            return item;
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that already are TreeGridViewItems are used as their own containers and adopt
            // this item's owner.
            if (item is TreeGridViewItem treeGridViewItem)
            {
                treeGridViewItem.OwnerTreeGridView = OwnerTreeGridView;
                return true;
            }
            return false;
        }
    }
}
