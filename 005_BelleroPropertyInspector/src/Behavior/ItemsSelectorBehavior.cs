/*
 * Lets users reorder ItemsSelectorItem entries within a list, or move them between lists, by
 * dragging with the left mouse button. A left-button press stores the selected items, the list
 * itself and the pointer's screen position. A move past the system drag threshold passes that
 * payload to DragDropHelper.DoDragDrop, and a release or the end of the drag clears the stored
 * state. While a drag is over a list, its ScrollViewer scrolls near the edges and the Move effect
 * is offered. On drop, the items move within or between the ObservableCollections that serve as
 * each list's DataContext, and a Move in a list's items scrolls the moved item into view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels;
using Bellero.Utilities;

namespace Bellero.PropertyInspector.Behavior
{
    /// <summary>
    /// Attaches to any FrameworkElement, but the drop and scroll-into-view steps act only when it
    /// is a ListBox whose DataContext is an ObservableCollection of ItemsSelectorItem.
    /// </summary>
    [CoverageExclude]
    internal sealed class ItemsSelectorBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Payload built on mouse down, holding the selected-items query and this behavior's
        /// ListBox; null when no press is pending.
        /// </summary>
        private DataObject _dataObject;
        /// <summary>
        /// Screen position of the last left-button press; a value here marks a possible drag start,
        /// and Terminate clears it.
        /// </summary>
        private Point? _mouseDownPos;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
            AssociatedObject.PreviewDrop += OnPreviewDrop;
            AssociatedObject.PreviewDragEnter += OnPreviewDragEnter;
            AssociatedObject.PreviewDragOver += OnPreviewDragOver;
            // ItemCollection raises CollectionChanged when the bound collection moves an item,
            // which OnCollectionChanged uses to keep that item visible.
            if ((AssociatedObject as ListBox)?.Items is INotifyCollectionChanged items)
            {
                items.CollectionChanged += OnCollectionChanged;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
            AssociatedObject.PreviewDrop -= OnPreviewDrop;
            AssociatedObject.PreviewDragEnter -= OnPreviewDragEnter;
            AssociatedObject.PreviewDragOver -= OnPreviewDragOver;
            if ((AssociatedObject as ListBox)?.Items is INotifyCollectionChanged items)
            {
                items.CollectionChanged -= OnCollectionChanged;
            }
        }

        /// <summary>
        /// The drop target's collection is the ListBox's DataContext, not its ItemsSource; null for
        /// any other sender or context.
        /// </summary>
        private static ObservableCollection<ItemsSelectorItem> DestItems(object obj)
        {
            return (obj as ListBox)?.DataContext as ObservableCollection<ItemsSelectorItem>;
        }

        /// <summary>
        /// Shared by DragEnter and DragOver: it auto-scrolls the first ScrollViewer inside the
        /// element when the pointer is within 20 units of the top or bottom edge, then offers Move
        /// only if the data carries a non-empty item sequence. Without a ScrollViewer the event is
        /// left unhandled.
        /// </summary>
        private static void Dragging(object sender, DragEventArgs e)
        {
            if (!(sender is FrameworkElement element))
            {
                return;
            }

            var scrollViewer = GetFirstVisualChild<ScrollViewer>(element);
            if (scrollViewer == null)
            {
                return;
            }

            const double hotSpot = 20;
            var posY = e.GetPosition(element).Y;
            const double delta = 10;
            // With ActualHeight 300, a pointer at y 290 is past 280 and scrolls down by 10; at y 5
            // it scrolls up by 10, and each further DragOver repeats the step.
            if (posY < hotSpot)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - delta);
            }
            else if (posY > element.ActualHeight - hotSpot)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + delta);
            }
            var movedItems = MovedItems(e);
            // Any() runs the deferred selection query, so the effect reflects what is selected at
            // this moment.
            e.Effects = (movedItems != null) && movedItems.Any() ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// Maps the element under the pointer to its item container, then to that container's
        /// DataContext, then to the item's index in ItemsSource; -1 when the drop is not over an
        /// item or ItemsSource is not an IList.
        /// </summary>
        private static int DropIndexOf(object sender, DragEventArgs e)
        {
            if (!(sender is ItemsControl itemsControl) || !(e.OriginalSource is DependencyObject source))
            {
                return -1;
            }
            return GetItemIndex(itemsControl, GetItemData(itemsControl, source));
        }

        /// <summary>
        /// Depth-first: each child is tested, then its subtree is searched before the next sibling,
        /// so the first match in that order is returned.
        /// </summary>
        private static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null)
            {
                return null;
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if ((child != null) && (child is T))
                {
                    return (T)child;
                }
                var childItem = GetFirstVisualChild<T>(child);
                if (childItem != null)
                {
                    return childItem;
                }
            }
            return null;
        }

        private static FrameworkElement GetItemContainer(ItemsControl itemsControl, DependencyObject item)
        {
            return (item == null) || (itemsControl == null) ? null : itemsControl.ContainerFromElement(item) as FrameworkElement;
        }

        private static object GetItemData(ItemsControl itemsControl, DependencyObject item)
        {
            return GetItemContainer(itemsControl, item)?.DataContext;
        }

        private static int GetItemIndex(ItemsControl itemsControl, object data)
        {
            if (data == null)
            {
                return -1;
            }
            if (!(itemsControl.ItemsSource is IList items))
            {
                return -1;
            }
            return items.IndexOf(data);
        }

        /// <summary>
        /// True only when the move exceeds the system minimum drag distance on either axis; an
        /// exactly equal distance does not count.
        /// </summary>
        private static bool IsDragStartable(Vector delta)
        {
            return (SystemParameters.MinimumHorizontalDragDistance < Math.Abs(delta.X)) ||
                (SystemParameters.MinimumVerticalDragDistance < Math.Abs(delta.Y));
        }

        private static IEnumerable<ItemsSelectorItem> ItemsData(ItemsControl itemsControl)
        {
            // Deferred query: the IsSelected filter runs each time the sequence is enumerated, not
            // at the moment of the press.
            return itemsControl.ItemsSource.OfType<ItemsSelectorItem>().Where(v => v.IsSelected);
        }

        private static IEnumerable<ItemsSelectorItem> MovedItems(DragEventArgs e)
        {
            return e.Data.GetData(typeof(IEnumerable<ItemsSelectorItem>)) as IEnumerable<ItemsSelectorItem>;
        }

        private static ObservableCollection<ItemsSelectorItem> SourceItems(DragEventArgs e)
        {
            return (e.Data.GetData(typeof(ListBox)) as ListBox)?.DataContext as ObservableCollection<ItemsSelectorItem>;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!(AssociatedObject is ListBox listbox))
            {
                return;
            }
            // For a Move action, NewItems holds the moved item, and scrolling to it keeps a
            // reordered entry visible.
            if ((e.Action.Equals(NotifyCollectionChangedAction.Move)) && (e.NewItems.Count > 0))
            {
                listbox.ScrollIntoView(e.NewItems.OfType<object>().First());
            }
        }

        private void OnPreviewDragEnter(object sender, DragEventArgs e)
        {
            Dragging(sender, e);
        }

        private void OnPreviewDragOver(object sender, DragEventArgs e)
        {
            Dragging(sender, e);
        }

        /// <summary>
        /// Needs both lists' collections and the item payload; if any of them is missing, the drop
        /// ends without a change.
        /// </summary>
        private void OnPreviewDrop(object sender, DragEventArgs e)
        {
            var dest = DestItems(sender);
            if (dest == null)
            {
                return;
            }
            var source = SourceItems(e);
            if (source == null)
            {
                return;
            }
            var movedItems = MovedItems(e);
            if (movedItems == null)
            {
                return;
            }
            var index = DropIndexOf(sender, e);
            // The same collection, compared by reference, means a reorder; a drop outside any item
            // gives no target index, so nothing moves.
            if (dest == source)
            {
                if (index < 0)
                {
                    return;
                }
                // ToList takes a snapshot first, because the selection query would otherwise lose
                // items as IsSelected is cleared inside the loop.
                foreach (var movedItem in movedItems.ToList())
                {
                    movedItem.IsSelected = false;
                    // Each item goes to the same target index in turn: for [x, a, b, y] with a and
                    // b moved to 3, Move(1,3) gives [x, b, y, a], then Move(1,3) gives [x, y, a,
                    // b].
                    dest.Move(dest.IndexOf(movedItem), index);
                }
            }
            else
            {
                // Across lists, each item leaves the source and is appended, or is inserted at the
                // target index; inserting each at the same index places later items before earlier
                // ones.
                foreach (var movedItem in movedItems.ToList())
                {
                    movedItem.IsSelected = false;
                    source.Remove(movedItem);
                    if (index < 0)
                    {
                        dest.Add(movedItem);
                    }
                    else
                    {
                        dest.Insert(index, movedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every left press and leaves the event unhandled, so the list still updates its
        /// selection; the stored query later yields whatever is selected when the drag and the drop
        /// read it.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ItemsControl itemsControl))
            {
                return;
            }
            var selectedItems = ItemsData(itemsControl);
            if (selectedItems == null)
            {
                return;
            }
            _dataObject = new DataObject();
            _dataObject.SetData(typeof(IEnumerable<ItemsSelectorItem>), selectedItems);
            _dataObject.SetData(typeof(ListBox), AssociatedObject);
            var posZero = e.GetPosition(itemsControl);
            // This point and later mouse positions are both converted to screen coordinates before
            // they are compared.
            _mouseDownPos = itemsControl.PointToScreen(posZero);
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Terminate();
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Moves that come from a Thumb, such as a scrollbar thumb, never start a drag, and
            // nothing happens until a press has been recorded.
            if (!(sender is ItemsControl itemsControl) || !_mouseDownPos.HasValue || (e.OriginalSource is Thumb))
            {
                return;
            }
            var pos = itemsControl.PointToScreen(e.GetPosition(itemsControl));
            var delta = pos - _mouseDownPos;
            if (IsDragStartable(delta.Value))
            {
                // Terminate follows this call so that later moves start no further drag until the
                // next press.
                DragDropHelper.DoDragDrop(itemsControl, _dataObject, DragDropEffects.Move);
                Terminate();
            }
        }

        /// <summary>
        /// Called on button release and after a drag; with both fields null, OnPreviewMouseMove
        /// ignores movement.
        /// </summary>
        private void Terminate()
        {
            _dataObject = null;
            _mouseDownPos = null;
        }
    }
}
