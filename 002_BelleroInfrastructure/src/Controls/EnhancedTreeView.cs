/*
 * Gives a WPF tree view multi-selection kept in each container's IsItemSelected flag instead of
 * the built-in single selection. Mouse and key handlers find the clicked or focused
 * EnhancedTreeViewItem by walking up the visual tree and change the flags through the Select and
 * DeSelect helpers. OnIsItemSelectedPropertyChanged then rebuilds SelectedObject from the headers
 * of the flagged containers. Values arriving through a binding run the other way:
 * SelectedObjectChangedCallback clears the flags and sets them again for each item in the new
 * collection. StartTreeViewItem is the anchor that Ctrl and Shift clicks extend from. Only
 * generated containers are visited, so items in branches that were never realized are neither read
 * nor selected.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Bellero.Infrastructure.Interfaces.Screens;
using BRASANO.MiviTia.Helpers;

namespace Bellero.Infrastructure.Controls
{
    public class EnhancedTreeView : TreeView
    {
        #region Properties

        /// <summary>
        /// True only while the control itself assigns SelectedObject from its flags. It binds
        /// two-way by default.
        /// </summary>
        public static readonly DependencyProperty PreviewSelectedChangedProperty =
            DependencyProperty.Register("PreviewSelectedChanged",
                typeof(bool),
                typeof(EnhancedTreeView),
                new FrameworkPropertyMetadata(
                    false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault
                )
            );

        [Bindable(true)]
        public bool PreviewSelectedChanged
        {
            get { return (bool)GetValue(PreviewSelectedChangedProperty); }
            set { SetValue(PreviewSelectedChangedProperty, value); }
        }

        /// <summary>
        /// Holds the headers of flagged containers in depth-first tree order. The control assigns a
        /// fresh collection on each change, and a collection set from outside reselects the
        /// matching items.
        /// </summary>
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register("SelectedObject",
                typeof(ObservableCollection<IPropertyObjectWithState>),
                typeof(EnhancedTreeView),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    SelectedObjectChangedCallback
                )
            );

        [Bindable(true)]
        public ObservableCollection<IPropertyObjectWithState> SelectedObject
        {
            get { return (ObservableCollection<IPropertyObjectWithState>)GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        /// <summary>
        /// Anchor for Shift-range and Ctrl-toggle clicks; every single selection replaces it.
        /// </summary>
        public static readonly DependencyProperty StartTreeViewItemProperty =
            DependencyProperty.Register("StartTreeViewItem",
                typeof(EnhancedTreeViewItem),
                typeof(EnhancedTreeView),
                new PropertyMetadata()
            );

        [CoverageExcludeAttribute]
        public EnhancedTreeViewItem StartTreeViewItem
        {
            [CoverageExcludeAttribute]
            get { return (EnhancedTreeViewItem)GetValue(StartTreeViewItemProperty); }
            [CoverageExcludeAttribute]
            set { SetValue(StartTreeViewItemProperty, value); }
        }

        #endregion

        #region Constructors and Destructors

        public EnhancedTreeView()
        {
            // The final argument true makes these handlers run even after a TreeViewItem has
            // marked the mouse or key event handled; otherwise clicks on items could never reach
            // the tree view.
            AddHandler(
                MouseLeftButtonDownEvent, 
                new MouseButtonEventHandler(OnTreeViewItemClicked),
                true
            );

            AddHandler(
                MouseRightButtonDownEvent,
                new MouseButtonEventHandler(OnTreeViewItemClicked),
                true
            );

            AddHandler(
                KeyDownEvent,
                new KeyEventHandler(OnKeyDown),
                true
            );
        }

        [CoverageExcludeAttribute]
        ~EnhancedTreeView()
        {
            RemoveHandler(
                MouseLeftButtonDownEvent,
                new MouseButtonEventHandler(OnTreeViewItemClicked)
            );

            RemoveHandler(
                MouseRightButtonDownEvent,
                new MouseButtonEventHandler(OnTreeViewItemClicked)
            );

            RemoveHandler(
                KeyDownEvent,
                new KeyEventHandler(OnKeyDown)
            );
        }

        #endregion

        /// <summary>
        /// Generated top-level containers are EnhancedTreeViewItem, so each carries IsItemSelected;
        /// the item class does the same for deeper levels.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new EnhancedTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is EnhancedTreeViewItem;
        }

        /// <summary>
        /// Clears IsItemSelected on every generated container below the tree view (pass the tree
        /// view) or below one item (pass null and the item), recursing depth-first. When treeView
        /// is non-null, the item argument is ignored.
        /// </summary>
        [CoverageExcludeAttribute]
        private static void DeSelectAllItems(EnhancedTreeView treeView, EnhancedTreeViewItem treeViewItem)
        {
            if (treeView != null)
            {
                for (var i = 0; i < treeView.Items.Count; i++)
                {
                    var item = treeView.ItemContainerGenerator.ContainerFromIndex(i) as EnhancedTreeViewItem;

                    if (item != null)
                    {
                        item.IsItemSelected = false;
                        DeSelectAllItems(null, item);
                    }
                }
                return;
            }
            if (treeViewItem != null)
            {
                var items = treeViewItem.Items;

                for (var i = 0; i < items.Count; i++)
                {
                    var item = treeViewItem.ItemContainerGenerator.ContainerFromIndex(i) as EnhancedTreeViewItem;

                    if (item != null)
                    {
                        item.IsItemSelected = false;
                        DeSelectAllItems(null, item);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first EnhancedTreeViewItem found by walking up from any element, such as the
        /// glyph that took a click, counting the element itself. Returns null when the walk reaches
        /// the top without one.
        /// </summary>
        [CoverageExcludeAttribute]
        private static EnhancedTreeViewItem FindTreeViewItem(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
            {
                return null;
            }

            var item = dependencyObject as EnhancedTreeViewItem;

            if (item != null)
            {
                return item;
            }

            return FindTreeViewItem(VisualTreeHelper.GetParent(dependencyObject));
        }

        /// <summary>
        /// One depth-first pre-order walk fills either or both optional collections. selectedItems
        /// gets the header of each flagged container cast to IPropertyObjectWithState, which is
        /// null for headers of another type. allTreeItems gets every generated container. A parent
        /// comes before its children, so for Root &gt; A &gt; A1 plus B the order is Root, A, A1,
        /// B.
        /// </summary>
        [CoverageExcludeAttribute]
        private static void GetAllItems(EnhancedTreeView treeView, EnhancedTreeViewItem treeViewItem,
            ObservableCollection<IPropertyObjectWithState> selectedItems = null,
            ObservableCollection<EnhancedTreeViewItem> allTreeItems = null)
        {
            if (treeView != null)
            {
                for (var i = 0; i < treeView.Items.Count; i++)
                {
                    var item = treeView.ItemContainerGenerator.ContainerFromIndex(i) as EnhancedTreeViewItem;

                    if (null != item)
                    {
                        if (null != selectedItems && item.IsItemSelected)
                        {
                            selectedItems.Add(item.Header as IPropertyObjectWithState);
                        }
                        if (allTreeItems != null)
                        {
                            allTreeItems.Add(item);
                        }
                        GetAllItems(null, item, selectedItems, allTreeItems);
                    }
                }
                return;
            }

            if (treeViewItem != null)
            {
                var items = treeViewItem.Items;

                for (var i = 0; i < items.Count; i++)
                {
                    var item = treeViewItem.ItemContainerGenerator.ContainerFromIndex(i) as EnhancedTreeViewItem;

                    if (null != item)
                    {
                        if (null != selectedItems && item.IsItemSelected)
                        {
                            selectedItems.Add(item.Header as IPropertyObjectWithState);
                        }
                        if (null != allTreeItems)
                        {
                            allTreeItems.Add(item);
                        }
                        GetAllItems(null, item, selectedItems, allTreeItems);
                    }
                }
            }
        }

        /// <summary>
        /// Ctrl+A selects the focused item's siblings, except at the top two levels, where it
        /// selects the focused item's children. For Root &gt; Project &gt; Folder &gt; File,
        /// pressing it on File selects Folder's children, while on Project or Root it selects that
        /// item's own children.
        /// </summary>
        [CoverageExcludeAttribute]
        private static void OnControlAPressed(EnhancedTreeView treeView, EnhancedTreeViewItem treeViewItem)
        {
            DeSelectAllItems(treeView, null);

            var parentTreeViewItem = 
                FindTreeViewItem(VisualTreeHelper.GetParent(treeViewItem));

            var parent = 
                parentTreeViewItem == null || FindTreeViewItem(VisualTreeHelper.GetParent(parentTreeViewItem)) == null
                    ? treeViewItem.Items as IEnumerable
                    : parentTreeViewItem.Items;

            if (parent != null)
            {
                // Each entry is a data item. SelectItem resolves it to a container by searching
                // down from the tree view; entries without a generated container stay unselected.
                foreach (var selectedItem in parent)
                {
                    SelectItem(treeView, selectedItem);
                }
            }

            // Runs after all flags are set, so SelectedObject gets the whole new selection in one
            // assignment.
            OnIsItemSelectedPropertyChanged(treeView);
        }

        /// <summary>
        /// Escape selects only the first child of the first top-level container, unless focus is on
        /// that top-level container itself. Nothing happens if that child has no generated
        /// container.
        /// </summary>
        [CoverageExcludeAttribute]
        private static void OnEscapeKeyPressed(EnhancedTreeView treeView, EnhancedTreeViewItem treeViewItem)
        {
            var treeViewRootItem 
                = treeView?.ItemContainerGenerator.ContainerFromIndex(0) as EnhancedTreeViewItem;

            var treeViewProjectItem 
                = treeViewRootItem?.ItemContainerGenerator.ContainerFromIndex(0) as EnhancedTreeViewItem;

            if (treeViewItem != treeViewRootItem && treeViewProjectItem != null)
            {
                SelectSingleItem(treeView, treeViewProjectItem);
            }
        }

        [CoverageExcludeAttribute]
        private static void OnIsItemSelectedPropertyChanged(EnhancedTreeView treeView)
        {
            if ((treeView != null))
            {
                var selectedItems = new ObservableCollection<IPropertyObjectWithState>();
                GetAllItems(treeView, null, selectedItems);
                // SequenceEqual compares in order, so the same items in a different order still
                // count as a change.
                if (treeView.SelectedObject == null || !selectedItems.SequenceEqual(treeView.SelectedObject))
                {
                    // Bound code sees PreviewSelectedChanged true while the assignment runs. The
                    // SelectedObject callback it triggers finds the flags already matching and
                    // does nothing.
                    treeView.PreviewSelectedChanged = true;
                    treeView.SelectedObject = selectedItems;
                    treeView.PreviewSelectedChanged = false;
                }
            }
        }

        [CoverageExcludeAttribute]
        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+A is ignored. Escape is acted on
            // whatever modifiers are held.
            if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
            {
                var treeViewItem = FindTreeViewItem(e.OriginalSource as DependencyObject);
                var treeView = sender as EnhancedTreeView;

                if (treeViewItem != null && treeView != null)
                {
                    OnControlAPressed(treeView, treeViewItem);
                }
            }
            else if (e.Key == Key.Escape)
            {
                var treeViewItem = FindTreeViewItem(e.OriginalSource as DependencyObject);
                OnEscapeKeyPressed(sender as EnhancedTreeView, treeViewItem);
            }
        }

        [CoverageExcludeAttribute]
        private static void OnTreeViewItemClicked(object sender, MouseButtonEventArgs e)
        {
            var treeViewItem = FindTreeViewItem(e.OriginalSource as DependencyObject);
            var treeView = sender as EnhancedTreeView;

            if (treeViewItem != null && treeView != null)
            {
                // Ctrl alone or Shift alone extends from the anchor, but only when the clicked
                // item has the same parent item as the anchor; otherwise the modified click does
                // nothing. Any other click, including Ctrl+Shift or a modified click with no
                // anchor, selects the item alone. Right-clicks follow the same rules.
                if ((Keyboard.Modifiers == ModifierKeys.Control ||
                     Keyboard.Modifiers == ModifierKeys.Shift) &&
                    treeView.StartTreeViewItem != null)
                {
                    var startParent = FindTreeViewItem(VisualTreeHelper.GetParent(treeView.StartTreeViewItem));
                    var parent = FindTreeViewItem(VisualTreeHelper.GetParent(treeViewItem));

                    if (Equals(startParent, parent))
                    {
                        if (Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            SelectMultipleItemsRandomly(treeView, treeViewItem);
                        }
                        else if (Keyboard.Modifiers == ModifierKeys.Shift)
                        {
                            SelectMultipleItemsContinuously(treeView, treeViewItem);
                        }
                    }
                }
                else
                {
                    SelectSingleItem(treeView, treeViewItem);
                }
            }
        }

        /// <summary>
        /// Runs on every SelectedObject change and compares the new collection with the flags
        /// currently set. If they already match, as after OnIsItemSelectedPropertyChanged, nothing
        /// is touched, which keeps the two methods from reselecting each other. Otherwise all flags
        /// are cleared and each item of the new collection is flagged; a null value just clears
        /// everything.
        /// </summary>
        private static void SelectedObjectChangedCallback(
            DependencyObject obj, DependencyPropertyChangedEventArgs eventArgs)
        {
            var treeView = obj as EnhancedTreeView;

            if (null != treeView)
            {
                var selectedItems = new ObservableCollection<IPropertyObjectWithState>();
                GetAllItems(treeView, null, selectedItems);
                if (eventArgs.NewValue == null ||
                    !selectedItems.SequenceEqual((eventArgs.NewValue as ObservableCollection<IPropertyObjectWithState>)))
                {
                    DeSelectAllItems(treeView, null);

                    var newSelectedItems = eventArgs.NewValue as ObservableCollection<IPropertyObjectWithState>;

                    if (newSelectedItems != null)
                    {
                        foreach (var selectedItem in newSelectedItems)
                        {
                            SelectItem(treeView, selectedItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks this control's generator for the item's container first, then recurses through the
        /// child controls that ToItemsControlCollection yields. The first match is scrolled into
        /// view, flagged, and ends the search. Returns false when no generated container holds the
        /// item.
        /// </summary>
        [CoverageExcludeAttribute]
        private static bool SelectItem(ItemsControl parent, object itemsToSelect)
        {
            var itemToSelect = parent.ItemContainerGenerator.ContainerFromItem(itemsToSelect) as EnhancedTreeViewItem;

            if (itemToSelect != null)
            {
                itemToSelect.BringIntoView();
                // The assignment expression evaluates to true, which is what gets returned.
                return itemToSelect.IsItemSelected = true;
            }

            //Recur through children
            if (parent.Items.Count > 0)
            {
                foreach (ItemsControl childControl in parent.Items.ToItemsControlCollection(parent))
                    if (SelectItem(childControl, itemsToSelect))
                        return true;
            }

            return false;
        }

        /// <summary>
        /// Shift-click selects the anchor, the clicked item and every generated container between
        /// them in pre-order, tracked by flipping foundItems at each endpoint. With order A, B, B1,
        /// C and anchor A, clicking C selects A, B, B1 and C, so expanded descendants of siblings
        /// in between are included. The anchor stays put, and clicking the anchor itself reduces
        /// the selection to it.
        /// </summary>
        [CoverageExcludeAttribute]
        private static void SelectMultipleItemsContinuously(EnhancedTreeView treeView, EnhancedTreeViewItem treeViewItem)
        {
            var startItem = treeView.StartTreeViewItem;

            if (startItem != null)
            {
                if (startItem == treeViewItem)
                {
                    SelectSingleItem(treeView, treeViewItem);
                    return;
                }

                var allTreeItems = new ObservableCollection<EnhancedTreeViewItem>();
                GetAllItems(treeView, null, null, allTreeItems);

                DeSelectAllItems(treeView, null);
                var foundItems = false;

                foreach (var item in allTreeItems)
                {
                    if (item == treeViewItem || item == startItem)
                    {
                        foundItems = !foundItems;
                        item.IsItemSelected = true;
                    }
                    else
                    {
                        if (foundItems)
                        {
                            item.IsItemSelected = true;
                        }
                    }
                }

                OnIsItemSelectedPropertyChanged(treeView);
            }
        }

        /// <summary>
        /// Ctrl-click toggles the clicked item and leaves the others alone. Afterwards, the item
        /// becomes the anchor if there was none and it is now selected; if there was an anchor and
        /// the selection is now empty, the anchor is cleared.
        /// </summary>
        [CoverageExcludeAttribute]
        private static void SelectMultipleItemsRandomly(EnhancedTreeView treeView, EnhancedTreeViewItem treeViewItem)
        {
            treeViewItem.IsItemSelected = !treeViewItem.IsItemSelected;
            OnIsItemSelectedPropertyChanged(treeView);

            if (treeView.StartTreeViewItem == null)
            {
                if (treeViewItem.IsItemSelected)
                {
                    treeView.StartTreeViewItem = treeViewItem;
                }
            }
            else if (treeView.SelectedObject.Count == 0)
            {
                treeView.StartTreeViewItem = null;
            }
        }

        /// <summary>
        /// Clears every flag, flags only this item, publishes the change, then makes the item the
        /// new anchor.
        /// </summary>
        [CoverageExcludeAttribute]
        private static void SelectSingleItem(EnhancedTreeView treeView, EnhancedTreeViewItem treeViewItem)
        {
            DeSelectAllItems(treeView, null);
            treeViewItem.IsItemSelected = true;
            OnIsItemSelectedPropertyChanged(treeView);
            treeView.StartTreeViewItem = treeViewItem;
        }
    }
}
