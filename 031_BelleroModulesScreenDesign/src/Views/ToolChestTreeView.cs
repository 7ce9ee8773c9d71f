/*
 * A tree view for the tool chest whose non-category items sit in WrapPanel grids, with arrow keys
 * moving focus through that grid instead of along the default tree order. Top-level containers are
 * marked as root nodes, and items raise the bubbling DragDropBegin event declared here. An arrow
 * press on a non-category item goes to FocusNextItem, which works out rows and columns from the
 * panel and item sizes. It then picks a neighbour in the same panel, or the parent category when
 * leaving the top or left edge, or the next category when leaving the bottom or right edge.
 */
using Bellero.ThemesShared.Controls;
using Bellero.Modules.ScreenDesign.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Bellero.Modules.ScreenDesign.Views
{
    public class ToolChestTreeView : TreeView
    {
        /// <summary>
        /// Bubbling event that ToolChestTreeViewItem raises, so handlers on the tree or its
        /// ancestors receive drags started in any item.
        /// </summary>
        public static readonly RoutedEvent DragDropBeginEvent = EventManager.
            RegisterRoutedEvent(nameof(DragDropBegin), RoutingStrategy.Bubble,
            typeof(DragDropBeginEventHandler), typeof(ToolChestTreeView));

        static ToolChestTreeView()
        {
            // Makes the control pick up the style keyed to its own type rather than TreeView's.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ToolChestTreeView),
                new FrameworkPropertyMetadata(
                    typeof(ToolChestTreeView)));
        }

        public event DragDropBeginEventHandler DragDropBegin
        {
            add => AddHandler(DragDropBeginEvent, value);
            remove => RemoveHandler(DragDropBeginEvent, value);
        }

        /// <summary>
        /// Only top-level containers get IsRootNode; nested containers come from
        /// ToolChestTreeViewItem's own override and keep the false default.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ToolChestTreeViewItem() { IsRootNode = true };
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ToolChestTreeViewItem;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            ToolChestTreeViewItem toolChestTreeViewItem = (e.OriginalSource as DependencyObject).GetVisualParent<ToolChestTreeViewItem>();

            // Outside any item, or on a category header, the normal tree key handling runs.
            if (toolChestTreeViewItem == null || toolChestTreeViewItem.IsCategory)
            {
                base.OnPreviewKeyDown(e);
                return;
            }

            // On a non-category item, keys other than the arrows return without calling the base
            // handler. Arrow keys are marked handled so the tree's own navigation does not also
            // run.
            if (e.Key == Key.Right || e.Key == Key.Left || e.Key == Key.Up || e.Key == Key.Down)
            {
                e.Handled = true;
            }
            else
            {
                return;
            }

            FocusNavigationDirection focusNavigationDirection;
            switch (e.Key)
            {
                case Key.Up:
                    focusNavigationDirection = FocusNavigationDirection.Up;
                    break;
                case Key.Down:
                    focusNavigationDirection = FocusNavigationDirection.Down;
                    break;
                case Key.Right:
                    focusNavigationDirection = FocusNavigationDirection.Right;
                    break;
                case Key.Left:
                    focusNavigationDirection = FocusNavigationDirection.Left;
                    break;
				default:
					focusNavigationDirection = FocusNavigationDirection.Previous;
					break;
            }

            FocusNextItem(focusNavigationDirection, toolChestTreeViewItem);
        }

        private static void FocusNextItem(
            FocusNavigationDirection focusNavigationDirection,
            ToolChestTreeViewItem currentItem)
        {
            // Navigation only works inside a WrapPanel that holds the item; without one, focus
            // stays where it is.
            WrapPanel itemsPanel = currentItem.GetVisualParent<WrapPanel>();
            if (itemsPanel == null)
            {
                return;
            }

            int indexOfCurrentItem = itemsPanel.Children.IndexOf(currentItem);

            ToolChestTreeViewItem toolChestTreeViewItem;
            // Up from the first row, or Left from index 0, leaves the grid for the category that
            // owns the panel.
            if ((IsCurrentItemInFirstRow(indexOfCurrentItem, currentItem, itemsPanel) &&
                focusNavigationDirection == FocusNavigationDirection.Up) ||
                (indexOfCurrentItem == 0 && focusNavigationDirection == FocusNavigationDirection.Left))
            {
                toolChestTreeViewItem = GetParentCategoryOfCurrentItem(itemsPanel);
            }
            else if ((IsCurrentItemInLastRow(indexOfCurrentItem, currentItem, itemsPanel) &&
                    (focusNavigationDirection == FocusNavigationDirection.Down)) ||
                    (indexOfCurrentItem == itemsPanel.Children.Count - 1 && focusNavigationDirection == FocusNavigationDirection.Right))
            {
                // Down from the last row, or Right from the final child, leaves the grid for the
                // following category.
                toolChestTreeViewItem = GetNextCategoryFromCurrentItem(itemsPanel);
            }
            else
            {
                toolChestTreeViewItem = GetNextItemToFocusForIntermediateRow(
                    indexOfCurrentItem, currentItem, itemsPanel, focusNavigationDirection);
            }

            // When no target is found, the current item keeps selection and focus.
            if (toolChestTreeViewItem == null)
            {
                return;
            }

            toolChestTreeViewItem.IsSelected = true;
            toolChestTreeViewItem.Focus();
        }

        private static bool IsCurrentItemInFirstRow(
            int indexOfCurrentItem,
            ToolChestTreeViewItem toolChestTreeViewItem, WrapPanel itemsPanel)
        {
            (int rows, int columns) = GetRowsAndColumnsCount(toolChestTreeViewItem, itemsPanel);

            // With 4 columns, indices 0 to 3 count as the first row.
            return indexOfCurrentItem <= columns - 1;
        }

        private static bool IsCurrentItemInLastRow(
            int indexOfCurrentItem,
            ToolChestTreeViewItem toolChestTreeViewItem,
            WrapPanel itemsPanel)
        {
            (int rows, int columns) = GetRowsAndColumnsCount(toolChestTreeViewItem, itemsPanel);
            // Capacity of the full grid; for example 3 rows by 4 columns gives 12, so indices 8 to
            // 11 count as the last row.
            int totalItems = columns * rows;

            return indexOfCurrentItem >= totalItems - columns && indexOfCurrentItem < totalItems;
        }

        private static ToolChestTreeViewItem GetNextCategoryFromCurrentItem(WrapPanel currentItemsPanel)
        {
            // Climbs from the panel to the category item that owns it, then to the StackPanel that
            // holds the categories.
            ToolChestTreeViewItem currentItem = currentItemsPanel.GetVisualParent<ToolChestTreeViewItem>();
            StackPanel parentStackPanel = currentItem?.GetVisualParent<StackPanel>();

            if (parentStackPanel == null)
            {
                return null;
            }

            int indexOfCurrentItem = parentStackPanel.Children.IndexOf(currentItem);
            // -1 means the category is not a direct child of that StackPanel. In that case, or
            // when it is the last child, there is no next category.
            bool isMoreItemsAvailable = indexOfCurrentItem != -1 && indexOfCurrentItem != parentStackPanel.Children.Count - 1;

            if (!isMoreItemsAvailable)
            {
                return null;
            }

            return parentStackPanel.Children[indexOfCurrentItem + 1] as ToolChestTreeViewItem;
        }

        private static ToolChestTreeViewItem GetNextItemToFocusForIntermediateRow(
            int indexOfCurrentItem,
            ToolChestTreeViewItem currentItem,
            WrapPanel itemsPanel,
            FocusNavigationDirection navigationDirection)
        {
            // Stays -1 for directions other than the four arrows.
            int indexOfNextItem = -1;

            switch (navigationDirection)
            {
                case FocusNavigationDirection.Left:
                    indexOfNextItem = indexOfCurrentItem - 1;
                    break;

                case FocusNavigationDirection.Right:
                    indexOfNextItem = indexOfCurrentItem + 1;
                    break;

                case FocusNavigationDirection.Up:
                case FocusNavigationDirection.Down:
                    indexOfNextItem = GetIndexOfNextItemForUpDownNavigation(indexOfCurrentItem, currentItem, itemsPanel, navigationDirection);
                    break;
            }

            // A negative index means Up went above the first row or Down went past the item count,
            // so focus moves to the parent or the next category instead.
            if (indexOfNextItem < 0)
            {
                if (navigationDirection == FocusNavigationDirection.Up)
                {
                    return GetParentCategoryOfCurrentItem(itemsPanel);
                }
                else if (navigationDirection == FocusNavigationDirection.Down)
                {
                    return GetNextCategoryFromCurrentItem(itemsPanel);
                }
            }

            return itemsPanel.Children[indexOfNextItem] as ToolChestTreeViewItem;
        }

        private static int GetIndexOfNextItemForUpDownNavigation(
            int indexOfCurrentItem,
            ToolChestTreeViewItem currentItem,
            WrapPanel itemsPanel,
            FocusNavigationDirection navigationDirection)
        {
            (int rows, int columns) = GetRowsAndColumnsCount(currentItem, itemsPanel);
            // Up and Down move by a whole row. For example, with 4 columns index 6 goes to 2 or
            // 10, and with 9 children Down to 10 is reported as -1.
            int indexOfNextItem = navigationDirection == FocusNavigationDirection.Up ?
                indexOfCurrentItem - columns : indexOfCurrentItem + columns;

            return indexOfNextItem >= itemsPanel.Children.Count ? -1 : indexOfNextItem;
        }

        private static (int Rows, int Columns) GetRowsAndColumnsCount(ToolChestTreeViewItem currentItem, WrapPanel itemsPanel)
        {
            // Assumes every item has the current item's size. For example, a 200-wide panel with
            // 48-wide items gives 4.16, truncated to 4 columns; rows come from the heights in the
            // same way.
            var currentItemHeight = currentItem.ActualHeight;
            var currentItemWidth = currentItem.ActualWidth;
            var rows = itemsPanel.ActualHeight / currentItemHeight;
            var columns = itemsPanel.ActualWidth / currentItemWidth;

            return ((int)System.Math.Truncate(rows), (int)System.Math.Truncate(columns));
        }

        private static ToolChestTreeViewItem GetParentCategoryOfCurrentItem(WrapPanel itemsPanel)
        {
            // The category is the ToolChestTreeViewItem that GetVisualParent finds above the
            // panel.
            return itemsPanel.GetVisualParent<ToolChestTreeViewItem>();
        }
    }
}
