using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Xaml.Behaviors;

namespace Bellero.UI.Shared.Behaviors
{
    /// <summary>
    /// Brings the item a tree view selects into view: the rows above it are expanded (those a filter allows), after
    /// <see cref="Delay"/>, so that the tree has made the rows of a new selection first.
    /// </summary>
    public class TreeViewSelectionExpansionBehavior : Behavior<TreeView>
    {
        /// <summary>How long after a selection change its row is brought into view.</summary>
        public TimeSpan Delay { get; set; } = TimeSpan.FromMilliseconds(100);

        protected override void OnAttached()
        {
            AssociatedObject.SelectedItemChanged += OnSelectedItemChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SelectedItemChanged -= OnSelectedItemChanged;
        }

        protected virtual void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (sender is TreeView treeView)
            {
                BringToViewCoreDelayed(treeView, e.NewValue, parent => true, Delay);
            }
        }

        /// <summary>Brings <paramref name="item"/> into view after <paramref name="delay"/>, expanding only the rows <paramref name="canExpand"/> allows.</summary>
        protected static void BringToViewCoreDelayed(TreeView treeView, object item, Func<TreeViewItem, bool> canExpand, TimeSpan delay)
        {
            var timer = new DispatcherTimer(DispatcherPriority.Background, treeView.Dispatcher) { Interval = delay };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                BringToView(treeView, item, canExpand);
            };
            timer.Start();
        }

        /// <summary>
        /// Expands the rows above <paramref name="item"/> (those <paramref name="canExpand"/> allows; the others are searched
        /// no further) and brings its row into view; false when no row shows it.
        /// </summary>
        public static bool BringToView(TreeView treeView, object item, Func<TreeViewItem, bool> canExpand)
        {
            if (treeView == null || item == null)
            {
                return false;
            }

            var container = FindContainer(treeView, item, canExpand);
            container?.BringIntoView();
            return container != null;
        }

        private static TreeViewItem FindContainer(ItemsControl parent, object item, Func<TreeViewItem, bool> canExpand)
        {
            if (parent.ItemContainerGenerator.ContainerFromItem(item) is TreeViewItem itemContainer)
            {
                return itemContainer;
            }

            foreach (var child in parent.Items)
            {
                if (!(parent.ItemContainerGenerator.ContainerFromItem(child) is TreeViewItem childContainer) || !canExpand(childContainer))
                {
                    continue;
                }

                var wasExpanded = childContainer.IsExpanded;
                childContainer.IsExpanded = true;
                childContainer.UpdateLayout();
                var found = FindContainer(childContainer, item, canExpand);
                if (found != null)
                {
                    return found;
                }

                childContainer.IsExpanded = wasExpanded;
            }

            return null;
        }
    }
}
