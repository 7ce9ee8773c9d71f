/*
 * When its trigger fires, this action highlights a ListBox's items from the first one down to the
 * one under the mouse, forming a selection shown only by colors. The number of highlighted items
 * is stored in an attached property. When the mouse is over no item, the highlight is cleared and
 * the count is set to zero.
 */
using Bellero.Infrastructure.DependencyProperties;
using Bellero.Infrastructure.Helpers;
using Bellero.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Threading;

namespace Bellero.Infrastructure.TriggerActions
{
    [CoverageExclude]
    public class ListBoxVirtualSelection : TargetedTriggerAction<ListBox>
    {
        protected override void Invoke(object parameter)
        {
            ListBox lb = AssociatedObject as ListBox;
            // Only mouse events carry a position, so with any other parameter the action does
            // nothing.
            MouseEventArgs args = parameter as MouseEventArgs;

            if (lb != null && args != null)
            {
                bool isItemSelected = false;

                for (int i = 0; i < lb.Items.Count; i++)
                {
                    // Items without a generated container, such as virtualized rows off screen,
                    // yield null and are skipped.
                    DependencyObject container = lb.ItemContainerGenerator.ContainerFromIndex(i);
                    if (container != null)
                    {
                        //IInputElement - interface for input comp
                        if (container is IInputElement inputElement)
                        {
                            //check it is a visual element and mouse is over it
                            //Visual is base class that support visual rendering
                            if (IsMouseOverItem(container as Visual, args.GetPosition(inputElement)))
                            {

                                // The previous highlight is cleared before repainting, so moving
                                // back up shrinks the selection. For example, with the mouse over
                                // index 2, items 0, 1 and 2 are painted and a count of 3 is
                                // stored.
                                ListBoxHelper.ClearVirtualSelection(lb);
                                //setting properties
                                for (int j = 0; j <= i; j++)
                                {
                                    //ListBoxItem represent item in list box
                                    ListBoxItem item = lb.ItemContainerGenerator.ContainerFromItem(lb.Items[j]) as ListBoxItem;

                                    if (item != null)
                                    {
                                        // If a resource is not found, null is assigned as the
                                        // brush.
                                        item.Background = Application.Current.TryFindResource("DarkHighlight") as Brush;
                                        item.Foreground = Application.Current.TryFindResource("White") as Brush;
                                    }
                                }

                                isItemSelected = true;
                                AttachedProperties.SetVirtualSelectionItemsCount(lb, i + 1);
                                break;
                            }
                        }
                    }
                }

                // Reached when the list is empty or the mouse is over no generated item.
                if (!isItemSelected)
                {
                    ListBoxHelper.ClearVirtualSelection(lb);
                    AttachedProperties.SetVirtualSelectionItemsCount(lb, 0);
                }
            }
        }

        /// <summary>
        /// The mouse point is taken relative to the item itself, so it shares a coordinate space
        /// with the item's descendant bounds.
        /// </summary>
        private bool IsMouseOverItem(Visual item, Point mouseOverPoint)
        {
            // This is the bound of the item relative to its parent
            return VisualTreeHelper.GetDescendantBounds(item).Contains(mouseOverPoint);
        }
    }
}
