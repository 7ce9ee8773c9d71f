/*
 * Lets the user drag a selected, draggable item inside a tree view hosted in a list box item and
 * drop it onto another tree item, with the list item's view model deciding and carrying out the
 * move. A preview mouse-down records the start point, and a move of more than 10 units starts a
 * drag whose data holds only the shared DragDropInformation marker. Drag-over and drop accept only
 * data that matches that marker. Drag-over also scrolls the list near its edges and shows an
 * insertion adorner, and drop passes the dragged items and the target to the view model. The view
 * model captured from the data context registers the toolbar region on load, unregisters it on
 * unload, and receives list selection changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using Bellero.Infrastructure.Universe;
using Bellero.Infrastructure.Helpers;
using System.Windows.Input;
using Bellero.Infrastructure.Adorners;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface;
using Bellero.Modules.Project.ViewModels;
using Bellero.Utilities;

namespace Bellero.Modules.Project.Views
{
    //<belleroExcludeFromCodeCoverage>
    /// <summary>
    /// Interaction logic for UniverseView.xaml
    /// </summary>
    [CoverageExclude]
    public partial class UniverseView : UserControl
    {
        /// <summary>
        /// Null when the data context is not a UniverseViewModel.
        /// </summary>
        UniverseViewModel localDataContext;

        #region Fields
        /// <summary>
        /// One marker instance that every drag started here places in its data object; drag-over
        /// and drop compare incoming data with it through Equals and reject anything that does not
        /// match.
        /// </summary>
        private DragDropInformation mDragDropInformation;
        /// <summary>
        /// Filled with exactly one item by the mouse-move handler and cleared after a matching
        /// drop.
        /// </summary>
        private IList<IDragDropUniverseItem> mDraggedItem;
        /// <summary>
        /// Insertion marker over the current drop target; it is replaced on each allowed drag-over
        /// and removed on drop or drag leave.
        /// </summary>
        private DropTargetInsertionAdorner mDropTargetInsertionAdorner;
        /// <summary>
        /// Press point relative to the clicked tree view, used as the origin of the 10-unit drag
        /// threshold.
        /// </summary>
        private Point mLastMouseDown;
        /// <summary>
        /// Tree view the current drag began in; drag-over hit-tests against it and does nothing
        /// while it is null.
        /// </summary>
        private TreeView mTreeView;
        #endregion

	    /// <summary>
	    /// Written by ViewLoaded; it stays false if the setting is missing or does not parse as a
	    /// boolean.
	    /// </summary>
	    private bool experimentalFeatureEnabled;

	    public UniverseView()
        {
            InitializeComponent();
            mDraggedItem = new List<IDragDropUniverseItem>();
            mDragDropInformation = new DragDropInformation();

            // Removing each handler before adding it keeps every handler attached at most once.
            this.DataContextChanged -= UniverseView_DataContextChanged;
            this.Unloaded -= UniverseView_Unloaded;
            this.Loaded -= UniverseView_Loaded;

            this.DataContextChanged += UniverseView_DataContextChanged;
            this.Unloaded += UniverseView_Unloaded;
            this.Loaded += UniverseView_Loaded;
        }

        void UniverseView_Loaded(object sender, RoutedEventArgs e)
        {
            // Remove-then-add keeps a single subscription even if Loaded fires twice without an
            // unload in between.
            this.Unloaded -= UniverseView_Unloaded;
            this.Unloaded += UniverseView_Unloaded;
            if (localDataContext != null)
            {
                // Skipped when the data context was not a UniverseViewModel, so no region is
                // registered.
                localDataContext.RegisterRegion(UniverseToolbar, "UniverseToolbarRegion");
            }
        }

        #region eventHandlers
        /// <summary>
        /// Accepts the drag as a move only when the data carries this view's marker, the pointer is
        /// over a tree item, and the list item's view model allows dropping the dragged items
        /// there; in every other case it sets no effect and marks the event handled.
        /// </summary>
        public void TreeViewItem_DragOver(object sender, DragEventArgs args)
        {
            var dragDropInformation = GetDragDropInformationFromDataObject(args.Data);

            if (mTreeView != null && dragDropInformation != null && mDragDropInformation.Equals(dragDropInformation))
            {
                var source = args.OriginalSource as DependencyObject;
                var targetItem = source == null ? null : VisualHelpers.FindVisualParent<ListBoxItem>(source);
                var lb = VisualHelpers.FindVisualParent<ListBox>(targetItem);
                var scrollViewer = VisualHelpers.FindVisualChild<ScrollViewer>(lb);

                // Within 10 units of the list's top or bottom edge, each drag-over event scrolls
                // by 10 units. Example: list height 300 and pointer y 295, which is above 290, so
                // the offset grows by 10.
                var minDistance = 10d;
                var y = args.GetPosition(lb).Y;
                var deltaScroll = 10d;
                if (y < minDistance) // hovering top list
                {
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - deltaScroll);
                }
                else if (y > lb.ActualHeight - minDistance) // hovering bottom list
                {
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + deltaScroll);
                }

                // The list item's view model judges the drop, and the tree item under the pointer
                // is the target it is asked about.
                var dropTarget = targetItem?.DataContext as IDragDropUniverseItemViewModel;
                if (dropTarget != null)
                {
                    var targetTreeViewItem = GetTreeViewItemAtLocation(args.GetPosition(mTreeView), mTreeView);
                    var target = targetTreeViewItem == null ? null : targetTreeViewItem.DataContext as IDragDropUniverseItem;
                    IDragDropUniverseItem target2 = target;
                    if (target != null && dropTarget.IsDropAllowed(mDraggedItem, target2))
                    {
                        args.Effects = DragDropEffects.Move;
                        // The previous adorner is removed before a new one is created, so only one
                        // insertion marker shows at a time.
                        mDropTargetInsertionAdorner?.Remove();
                        mDropTargetInsertionAdorner = new DropTargetInsertionAdorner(targetTreeViewItem, mTreeView);
                        // Returning here leaves the effect at Move and the event unhandled.
                        return;
                    }
                }
            }

            args.Effects = DragDropEffects.None;
            args.Handled = true;
        }

        /// <summary>
        /// Acts only on data that matches this view's marker. It hit-tests the tree under the
        /// pointer for the target, removes the adorner, and lets the enclosing list item's view
        /// model check and perform the move. The effect is always None and the event is always
        /// handled.
        /// </summary>
        public void TreeViewItem_Drop(object sender, DragEventArgs args)
        {
            var dragDropInformation = GetDragDropInformationFromDataObject(args.Data);

            if (dragDropInformation != null && mDragDropInformation.Equals(dragDropInformation))
            {
                args.Effects = DragDropEffects.None;
                args.Handled = true;
                var source = args.OriginalSource as DependencyObject;
                var tv = source == null ? null : VisualHelpers.FindVisualParent<TreeView>(source);
                if (tv != null)
                {
                    // Get the node the item was dropped in
                    var target = GetItemAtLocation(args.GetPosition(tv), tv);

                    if (mDraggedItem != null && target != null)
                    {
                        if (mDropTargetInsertionAdorner != null)
                        {
                            mDropTargetInsertionAdorner.Remove();
                            mDropTargetInsertionAdorner = null;
                        }

                        // The list item that hosts the tree owns the view model that decides and
                        // performs drops.
                        var dropTarget = VisualHelpers.FindVisualParent<ListBoxItem>(tv)?.DataContext as IDragDropUniverseItemViewModel;

                        if (dropTarget != null)
                        {
                            var dropItem = target as IDragDropUniverseItem;
                            if (dropTarget.IsDropAllowed(mDraggedItem, dropItem))
                            {
                                if (dropItem != null)
                                {
                                    dropTarget.DragDrop(mDraggedItem, dropItem);
                                }
                            }
                        }
                    }
                }

                // The list is cleared whenever the marker matched, so a rejected drop leaves no
                // items behind for the next drag.
                mDraggedItem?.Clear();
            }
        }

        /// <summary>
        /// Starts a drag while the left button is held over a selected, draggable tree item once
        /// the pointer has moved more than 10 units on either axis from the last press. Example:
        /// press at (100,50), move to (105,62); Y changed by 12, which is more than 10, so the drag
        /// begins.
        /// </summary>
        public void TreeViewItem_MouseMove(object sender, MouseEventArgs args)
        {
            if (args.LeftButton == MouseButtonState.Pressed)
            {
                var source = args.OriginalSource as DependencyObject;
                var draggedItem = source == null ? null : VisualHelpers.FindVisualParent<TreeViewItem>(source);

                if (draggedItem != null && CheckIfItemAllowedTobeDragged(draggedItem))
                {
                    mTreeView = VisualHelpers.FindVisualParent<TreeView>(draggedItem);
                    var currentPosition = args.GetPosition(mTreeView);

                    if ((Math.Abs(currentPosition.X - mLastMouseDown.X) > 10.0) ||
                        (Math.Abs(currentPosition.Y - mLastMouseDown.Y) > 10.0))
                    {
                        // The list is reset and holds only the item under the pointer.
                        mDraggedItem.Clear();
                        mDraggedItem.Add(draggedItem.DataContext as IDragDropUniverseItem);

                        // The drag starts only when the tree has a selected value; the data object
                        // is keyed by IProcessInformation and holds the marker, not the items.
                        if (mTreeView?.SelectedValue != null)
                        {
                            var draggedData = new DataObject();
                            draggedData.SetData(typeof(IProcessInformation), mDragDropInformation);
                            Bellero.Infrastructure.Helpers.DragDropHelper.DoDragDrop(mTreeView, draggedData, DragDropEffects.Move);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An item is draggable only when its data context is an IDragDropUniverseItem that reports
        /// DragAllowed and is selected.
        /// </summary>
        bool CheckIfItemAllowedTobeDragged(TreeViewItem draggedItem)
        {
            var item = draggedItem.DataContext as IDragDropUniverseItem;
            if (item != null)
            {
                return item.DragAllowed && (item as IUniverseItem).IsSelected;
            }

            return false;
        }

        /// <summary>
        /// Returns null when the data has no IProcessInformation entry, holds another type, or
        /// GetData throws, so callers treat such a drag as a mismatch.
        /// </summary>
        private DragDropInformation GetDragDropInformationFromDataObject(IDataObject dataObject)
        {
            try
            {
                var dragDropInformation = dataObject.GetData(typeof(IProcessInformation)) as DragDropInformation;

                return dragDropInformation;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the data context of the visual hit at the point if it is a drag-drop item; it
        /// returns null when nothing is hit or the hit is not a FrameworkElement.
        /// </summary>
        private IDragDropUniverseItem GetItemAtLocation(Point location, TreeView treeView)
        {
            IDragDropUniverseItem target = null;
            FrameworkElement element = VisualTreeHelper.HitTest(treeView, location)?.VisualHit as FrameworkElement;
            if (element != null)
            {
                target = element.DataContext as IDragDropUniverseItem;
            }

            return target;
        }

        /// <summary>
        /// Walks up from the visual hit to its enclosing TreeViewItem, which is the element the
        /// insertion adorner is placed on.
        /// </summary>
        private TreeViewItem GetTreeViewItemAtLocation(Point location, TreeView treeView)
        {
            var target = VisualTreeHelper.HitTest(treeView, location)?.VisualHit;
            if (target == null)
            {
                return null;
            }

            return VisualHelpers.FindVisualParent<TreeViewItem>(target);
        }

        /// <summary>
        /// Forwards a change only when one non-null IUniverseItemViewModel replaces another; a
        /// first selection or a cleared selection is ignored.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0 && e.AddedItems.Count > 0 && e.RemovedItems[0] != null && e.AddedItems[0] != null)
            {
                var oldSelectedItem = e.RemovedItems[0] as IUniverseItemViewModel;
                if (oldSelectedItem != null)
                {
                    var newSelectedItem = e.AddedItems[0] as IUniverseItemViewModel;
                    if (newSelectedItem != null)
                    {
                        this.localDataContext.OnUniverseTreeHeaderChanged(oldSelectedItem, newSelectedItem);
                    }
                }
            }
        }

        private void TreeViewItem_DragLeave(object sender, DragEventArgs e)
        {
            //remove the adorner
            if (mDropTargetInsertionAdorner != null)
            {
                mDropTargetInsertionAdorner.Remove();
            }
        }

        /// <summary>
        /// As a preview event, this runs before the tree handles the press. It selects the hosting
        /// list item and records the press point that the mouse-move threshold measures from.
        /// </summary>
        void TreeViewListBoxItemPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var treeView = sender as TreeView;

            if (treeView != null)
            {
                var parent = VisualHelpers.FindVisualParent<ListBoxItem>(treeView);

                if (parent != null)
                {
                    parent.IsSelected = true;
                }

                mLastMouseDown = e.GetPosition(treeView);

            }
        }
        #endregion

        /// <summary>
        /// Only the first data context change is captured, because the handler then detaches; later
        /// changes do not update the stored view model.
        /// </summary>
        void UniverseView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            localDataContext = e.NewValue as UniverseViewModel;
            this.DataContextChanged -= UniverseView_DataContextChanged;
        }

        void UniverseView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (localDataContext != null)
            {
                // Runs only if a view model was captured.
                localDataContext.UnregisterRegion(UniverseToolbar);
            }
            // Detached on each unload and attached again on load, so each load is paired with a
            // single unregister of the toolbar.
            this.Unloaded -= UniverseView_Unloaded;
        }

		void ViewLoaded(object sender, RoutedEventArgs e)
		{
			// Boolean.TryParse ignores case, so "True" or "true" shows the search grid; any other
			// value leaves its XAML visibility unchanged.
			if (Boolean.TryParse(System.Configuration.ConfigurationManager.AppSettings["EnableExperimentalFeatures"], out experimentalFeatureEnabled) && experimentalFeatureEnabled)
			{
				SearchGrid.Visibility = Visibility.Visible;
			}
		}
    }
    //</belleroExcludeFromCodeCoverage>
}
