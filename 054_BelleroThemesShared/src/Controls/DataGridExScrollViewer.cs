/*
 * A scroll viewer that switches deferred scrolling on for the length of a scrollbar thumb drag, as
 * allowed by the enclosing DataGridEx's ScrollingDeferMode. Class handlers catch the thumb's
 * DragStarted and DragCompleted events as they bubble up. Each handler works out the drag
 * direction from the nearest ScrollBar. After a vertical drag completes, the grid is refreshed and
 * given focus. The owning grid is found once by walking up the visual tree and is then cached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Bellero.ThemesShared.Controls
{
	public class DataGridExScrollViewer : ScrollViewer
	{
		static DataGridExScrollViewer()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGridExScrollViewer),
				new FrameworkPropertyMetadata(typeof(DataGridExScrollViewer)));

			EventManager.RegisterClassHandler(typeof(DataGridExScrollViewer),
				Thumb.DragStartedEvent,
				new DragStartedEventHandler(OnThumbDragStarted));
			EventManager.RegisterClassHandler(typeof(DataGridExScrollViewer), 
				Thumb.DragCompletedEvent, 
				new DragCompletedEventHandler(OnThumbDragCompleted));
		}

		private static void OnThumbDragStarted(object sender, DragStartedEventArgs e)
		{
			if (!(sender is DataGridExScrollViewer scrollViewer))
				return;

			// Thumbs belonging to a nested ScrollViewer of another type, such as one inside a
			// cell, are ignored, so only this viewer's own scrollbars are handled.
			if (e.OriginalSource is DependencyObject depObj)
			{
				var ownerScrollViewer = depObj.GetVisualParent<ScrollViewer>();
				if (ownerScrollViewer != null && !(ownerScrollViewer is DataGridExScrollViewer))
					return;
			}

			var orientation = GetOrientation(e.OriginalSource);
			if (orientation != null)
				scrollViewer.OnDragStarted(orientation.Value);
		}

		private static void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
		{
			if (!(sender is DataGridExScrollViewer scrollViewer))
				return;

			if (e.OriginalSource is DependencyObject depObj)
			{
				var ownerScrollViewer = depObj.GetVisualParent<ScrollViewer>();
				if (ownerScrollViewer != null && !(ownerScrollViewer is DataGridExScrollViewer))
					return;
			}

			var orientation = GetOrientation(e.OriginalSource);
			if (orientation != null)
				scrollViewer.OnDragCompleted(orientation.Value);
		}

		private void OnDragStarted(Orientation orientation)
		{
			if (!DeferScrolling(orientation))
				return;

			// While this is true, the content does not move until the drag ends.
			IsDeferredScrollingEnabled = true;
		}

		private void OnDragCompleted(Orientation orientation)
		{
			if (!DeferScrolling(orientation))
				return;

			IsDeferredScrollingEnabled = false;

			// only update vertically
			if (orientation != Orientation.Vertical)
				return;

			// DeferScrolling only returned true because DataGridEx was found, so the cached field
			// is set at this point.
			_dataGridEx.Refresh();
			_dataGridEx.Focus();
		}

		/// <summary>
		/// For example, Horizontal mode with a vertical drag returns false, while the same mode
		/// with a horizontal drag returns true. A mode not matched below defers in both directions.
		/// No owning grid means no deferral.
		/// </summary>
		private bool DeferScrolling(Orientation orientation)
		{
			var scrollingDeferMode = DataGridEx?.ScrollingDeferMode;
			if (scrollingDeferMode != null)
			{
				switch (scrollingDeferMode.GetValueOrDefault())
				{
					case ScrollingDeferMode.None:
						return false;
					case ScrollingDeferMode.Horizontal when orientation == Orientation.Vertical:
						return false;
					case ScrollingDeferMode.Vertical when orientation == Orientation.Horizontal:
						return false;
				}

				return true;
			}

			return false;
		}

		private static Orientation? GetOrientation(object source)
		{
			var dependencyObject = source as DependencyObject;
			// Sources that are not in the visual tree yield null, and no scrollbar ancestor also
			// yields null; either way the callers do nothing.
			if (!(source is DependencyObject))
				return null;

			var scrollBar = dependencyObject.GetVisualParent<ScrollBar>();

			return scrollBar?.Orientation;
		}

		private DataGridEx _dataGridEx;

		/// <summary>
		/// The lookup runs again on each access until a grid is found, and after that the cached
		/// grid is kept.
		/// </summary>
		public DataGridEx DataGridEx => _dataGridEx ?? (_dataGridEx = this.GetVisualParent<DataGridEx>());

	}
}
