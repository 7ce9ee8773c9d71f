/*
 * A rows presenter that registers itself with its owning DataGridEx as the items host. When it has
 * no child rows, it corrects the base panel's private scroll data, read by reflection. The extent
 * is widened to the visible column widths plus a fixed row-header width, so horizontal scrolling
 * still works over an empty grid. A horizontal offset passed to
 * InvalidateMeasureAndStabilizeScrolling is forced into that data until the dispatcher reaches
 * ContextIdle.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Bellero.Shared;
using Bellero.Shared.Helpers;

namespace Bellero.ThemesShared.Controls
{
	public class DataGridRowsPresenterEx : DataGridRowsPresenter
	{
		private object _scrollData;
		private static FieldInfo _scrollDataField;
		private DataGridEx _owner;
		private double? _horizontalOffset;
		private const int DefaultRowHeaderWidth = 28;

		/// <summary>
		/// The previous owner's ItemsHost is cleared before any new owner is set, so a grid never
		/// keeps pointing at a presenter that stopped hosting its items.
		/// </summary>
		protected override void OnIsItemsHostChanged(bool oldIsItemsHost, bool newIsItemsHost)
		{
			if (_owner != null)
				_owner.ItemsHost = null;

			if (newIsItemsHost)
			{
				_owner = ItemsControl.GetItemsOwner(this) as DataGridEx;
				if (_owner != null)
					_owner.ItemsHost = this;
			}
			else
			{
				_owner = null;
			}

			base.OnIsItemsHostChanged(oldIsItemsHost, newIsItemsHost);
		}

		protected override Size MeasureOverride(Size constraint)
		{
			Size data = base.MeasureOverride(constraint);
			// The correction only runs when there are no rows, after the base measure has written
			// its own extent.
			if (Children.Count == 0)
			{
				UpdateScrollData();
			}

			return data;
		}

		/// <summary>
		/// The offset is kept only until ContextIdle; any empty-grid measure before then forces
		/// ComputedOffset.X to it.
		/// </summary>
		public void InvalidateMeasureAndStabilizeScrolling(double horizontalOffset)
		{
			_horizontalOffset = horizontalOffset;
			InvalidateMeasure();
			Dispatcher.InvokeAsync(delegate
			{
				this._horizontalOffset = null;
			}, System.Windows.Threading.DispatcherPriority.ContextIdle);
		}

		private void UpdateScrollData()
		{
			// The scroll data object is fetched once per presenter; if the field or its value is
			// missing, nothing is changed.
			if (this._scrollData == null)
			{
				_scrollData = GetScrollDataField()?.GetValue(this);
			}

			if (this._scrollData == null)
			{
				return;
			}

			ClrPropertyAccessor scrollDataAccessor = ClrPropertyAccessor.CreateAccessor(this._scrollData.GetType());
			object extentSize = scrollDataAccessor.GetValue(this._scrollData, "Extent", false);
			Size extent;
			if (extentSize is Size)
			{
				extent = (Size) extentSize;
			}
			else
			{
				return;
			}

			if (this._owner == null)
			{
				return;
			}

			DataGridHeadersVisibility headersVisibility = this._owner.HeadersVisibility;
			bool shouldIncludeRowHeaderWidth;
			if (headersVisibility == DataGridHeadersVisibility.All || headersVisibility == DataGridHeadersVisibility.Row)
			{
				shouldIncludeRowHeaderWidth = true;
			}
			else
			{
				shouldIncludeRowHeaderWidth = false;
			}

			// Example: visible columns 100 and 150 wide, with headers All, give 100 + 150 + 28 =
			// 278. Columns that are collapsed or have a NaN width are left out.
			int rowHeaderWidth = shouldIncludeRowHeaderWidth ? DataGridRowsPresenterEx.DefaultRowHeaderWidth : 0;
			double expectedWidth = this
				._owner.Columns
				.Where(c => c.Visibility != Visibility.Collapsed && !DoubleUtil.IsNaN(c.ActualWidth))
				.Select(c => c.ActualWidth).Sum() + rowHeaderWidth;

			// The width only grows: an extent of 300 stays 300, while an extent of 0 becomes 278.
			// The height is kept.
			Size newExtent = new Size(Math.Max(extent.Width, expectedWidth), extent.Height);
			bool shouldInvalidateScrollInfo = false;
			if (this._horizontalOffset.HasValue)
			{
				object computedOffsetVector = scrollDataAccessor.GetValue(this._scrollData, "ComputedOffset", false);
				if (computedOffsetVector is Vector)
				{
					Vector newComputedOffset = (Vector) computedOffsetVector;
					if (!DoubleUtil.AreEqual(newComputedOffset.X, this._horizontalOffset.Value))
					{
						shouldInvalidateScrollInfo = true;
						newComputedOffset.X = this._horizontalOffset.Value;
						scrollDataAccessor.SetValue(this._scrollData, "ComputedOffset", newComputedOffset, false);
					}
				}
			}

			if (newExtent != extent)
			{
				shouldInvalidateScrollInfo = true;
				scrollDataAccessor.SetValue(this._scrollData, "Extent", newExtent, false);
			}

			// The scroll owner is told only when the offset or extent was actually written.
			if (shouldInvalidateScrollInfo)
			{
				this.ScrollOwner?.InvalidateScrollInfo();
			}
		}

		/// <summary>
		/// The FieldInfo is cached in a static field and shared by all instances.
		/// </summary>
		private static FieldInfo GetScrollDataField()
		{
			if (_scrollDataField == null)
			{
				_scrollDataField = typeof(VirtualizingStackPanel).GetField("_scrollData",
					BindingFlags.NonPublic | BindingFlags.Instance);
			}

			return _scrollDataField;
		}
	}
}
