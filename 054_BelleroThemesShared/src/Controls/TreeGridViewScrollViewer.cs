/*
 * Handles scroll bar thumb drags through class handlers and takes the drag's orientation from the
 * ScrollBar ancestor of the thumb. When the owner's ScrollingDeferMode covers that orientation,
 * the drag uses deferred scrolling, and vertical drags also set SuspendArrange, which row
 * presenters read to skip layout. When such a drag ends on a data-virtualized tree, a refresh
 * follows. A vertical drag that is not deferred on a data-virtualized tree instead suspends
 * arrange on each delta and starts a refresh whose callback clears SuspendArrange. The size of
 * PART_ScrollContainer drives column adjustment on the owner.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Bellero.Shared.Extensions;

namespace Bellero.ThemesShared.Controls
{
    public class TreeGridViewScrollViewer : ScrollViewer
    {
        /// <summary>
        /// Holds the refresh started by the last live drag delta, so a refresh still pending can be
        /// aborted when the next delta arrives.
        /// </summary>
        private DispatcherOperation _refreshOperation;
        private TreeGridView _treeGridView;
        private FrameworkElement _scrollContainer;

        public bool SuspendArrange { get; private set; }

        /// <summary>
        /// Found lazily by walking visual ancestors, and cached once a non-null owner is found.
        /// </summary>
        public TreeGridView TreeGridView => _treeGridView ?? (_treeGridView = this.GetVisualParent<TreeGridView>());

        static TreeGridViewScrollViewer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeGridViewScrollViewer), new FrameworkPropertyMetadata(typeof(TreeGridViewScrollViewer)));

            // These handlers also see drags from thumbs that are not inside a ScrollBar.
            // GetOrientation returns null for those, and the handlers ignore them.
            EventManager.RegisterClassHandler(typeof(TreeGridViewScrollViewer), Thumb.DragStartedEvent, new DragStartedEventHandler(TreeGridViewScrollViewer.OnThumbDragStarted));
            EventManager.RegisterClassHandler(typeof(TreeGridViewScrollViewer), Thumb.DragDeltaEvent, new DragDeltaEventHandler(TreeGridViewScrollViewer.OnThumbDragging));
            EventManager.RegisterClassHandler(typeof(TreeGridViewScrollViewer), Thumb.DragCompletedEvent, new DragCompletedEventHandler(TreeGridViewScrollViewer.OnThumbDragCompleted));
        }

        /// <summary>
        /// Returns 0 when the part is missing or not visible, so a hidden container contributes no
        /// width.
        /// </summary>
        internal double GetScrollContainerWidth()
        {
            if (_scrollContainer == null)
            {
                return 0D;
            }

            if (!_scrollContainer.IsVisible)
            {
                return 0D;
            }

            return _scrollContainer.ActualWidth;
        }

        private static void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            if (sender is TreeGridViewScrollViewer treeGridViewScrollViewer)
            {
                var orientation = GetOrientation(e.OriginalSource);
                if (orientation.HasValue)
                {
                    treeGridViewScrollViewer.OnDragStarted(orientation.Value);
                }
            }
        }

        private static void OnThumbDragging(object sender, DragDeltaEventArgs e)
        {
            if (sender is TreeGridViewScrollViewer treeGridViewScrollViewer)
            {
                var orientation = GetOrientation(e.OriginalSource);
                if (orientation.HasValue)
                {
                    treeGridViewScrollViewer.OnDragging(orientation.Value);
                }
            }
        }

        private static void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (sender is TreeGridViewScrollViewer treeGridViewScrollViewer)
            {
                var orientation = GetOrientation(e.OriginalSource);
                if (orientation.HasValue)
                {
                    treeGridViewScrollViewer.OnDragCompleted(orientation.Value);
                }
            }
        }

        private void OnDragStarted(Orientation orientation)
        {
            if (!DeferScrolling(orientation))
            {
                return;
            }

            // Only vertical deferred drags suspend arrange; a horizontal deferred drag just defers
            // scrolling.
            SuspendArrange = orientation == Orientation.Vertical;
            IsDeferredScrollingEnabled = true;
        }

        private void OnDragging(Orientation orientation)
        {
            // This is the live path: a vertical drag that is not deferred on a data-virtualized
            // tree. Each delta keeps rows from laying out while a new refresh is queued.
            if (orientation == Orientation.Vertical && TreeGridView?.IsDataVirtualized() == true && !DeferScrolling(orientation))
            {
                SuspendArrange = true;

                // Aborting a pending operation stops a queued refresh from running, so only the
                // latest delta's refresh proceeds.
                if (_refreshOperation?.Status == DispatcherOperationStatus.Pending)
                {
                    _refreshOperation.Abort();
                    _refreshOperation = null;
                }

                _refreshOperation = TreeGridView.RefreshInternal(null, () =>
                {
                    SuspendArrange = false;
                });
            }
        }

        private void OnDragCompleted(Orientation orientation)
        {
            // A drag that was not deferred is not handled here. Any SuspendArrange set during live
            // dragging is cleared only by the refresh callback.
            if (!DeferScrolling(orientation))
            {
                return;
            }

            SuspendArrange = false;
            IsDeferredScrollingEnabled = false;

            if (orientation == Orientation.Vertical && TreeGridView.IsDataVirtualized())
            {
                TreeGridView.Refresh();
            }
        }

        /// <summary>
        /// Returns false when there is no owner or the mode is None. Horizontal defers only
        /// horizontal drags and Vertical defers only vertical ones. Any other mode value defers
        /// both orientations.
        /// </summary>
        private bool DeferScrolling(Orientation orientation)
        {
            var mode = TreeGridView?.ScrollingDeferMode;
            if (!mode.HasValue ||
                mode == ScrollingDeferMode.None ||
                (mode == ScrollingDeferMode.Horizontal && orientation == Orientation.Vertical) ||
                (mode == ScrollingDeferMode.Vertical && orientation == Orientation.Horizontal))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when the source is not a DependencyObject or has no ScrollBar ancestor.
        /// </summary>
        private static Orientation? GetOrientation(object source)
        {
            return (source as DependencyObject)?.GetVisualParent<ScrollBar>()?.Orientation;
        }

        public override void OnApplyTemplate()
        {
            // Detaching from the previous part before re-templating keeps an old container from
            // driving AdjustColumns.
            if (_scrollContainer != null)
            {
                _scrollContainer.SizeChanged -= OnScrollContainerSizeChanged;
            }

            _scrollContainer = GetTemplateChild("PART_ScrollContainer") as FrameworkElement;

            if (_scrollContainer != null)
            {
                _scrollContainer.SizeChanged += OnScrollContainerSizeChanged;
            }

            base.OnApplyTemplate();
        }

        private void OnScrollContainerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            TreeGridView?.AdjustColumns();
        }
    }
}
