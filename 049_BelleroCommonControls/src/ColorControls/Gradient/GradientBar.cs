/*
 * Lets the user edit a horizontal colour gradient by placing and dragging thumbs, each carrying an
 * offset from 0 to 1 and a BrushElement. ThumbItems holds the thumbs and is kept sorted by offset,
 * and ThumbGrid's children are rebuilt in the same order. After each change,
 * UpdateColorBarGradient turns the thumbs' solid Foreground colours into a LinearGradientBrush on
 * ColorBar. The selected thumb is the one whose BorderBrush is the selectThumbBrush instance.
 * Changes are reported through the ValueChanged event and through handler delegates held in
 * dependency properties. ThumbItems must be set before thumbs are added, moved or removed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Bellero.CommonControls.ColorControls.Gradient
{
	public delegate void GradientClearedHandler(object sender);

	public delegate void SelectedThumbChangedHandler(object sender, int index);

	public delegate void ThumbDraggedHandler(object sender, GradientBarThumb thumb);

	public delegate void ThumbDraggingHandler(object sender, GradientBarThumb thumb);

	public partial class GradientBar : UserControl, IDisposable
	{
		/// <summary>
		/// Setting this recolours the currently selected thumb through OnColorChanged; with no
		/// thumb selected the value is stored but nothing changes.
		/// </summary>
		public static readonly DependencyProperty ColorElementProperty =
			DependencyProperty.Register("ColorElement", typeof(ColorElement), typeof(GradientBar),
				new FrameworkPropertyMetadata(OnColorChanged));

		public static readonly DependencyProperty GradientClearedHandlerProperty =
			DependencyProperty.Register("GradientClearedHandler", typeof(GradientClearedHandler), typeof(GradientBar));

		/// <summary>
		/// The value is in ten-thousandths of the bar width: setting 2500 moves the selected thumb
		/// to offset 0.25.
		/// </summary>
		public static readonly DependencyProperty OffsetProperty =
			DependencyProperty.Register("Offset", typeof(int), typeof(GradientBar),
				new FrameworkPropertyMetadata(OnOffsetChanged));

		public static readonly DependencyProperty SelectedThumbChangedHandlerProperty =
			DependencyProperty.Register("SelectedThumbChangedHandler", typeof(SelectedThumbChangedHandler),
				typeof(GradientBar));

		public static readonly DependencyProperty ThumbDraggedHandlerProperty =
			DependencyProperty.Register("ThumbDraggedHandler", typeof(ThumbDraggedHandler), typeof(GradientBar));

		public static readonly DependencyProperty ThumbDraggingHandlerProperty =
			DependencyProperty.Register("ThumbDraggingHandler", typeof(ThumbDraggingHandler), typeof(GradientBar));

		public static readonly DependencyProperty ThumbItemsProperty =
			DependencyProperty.Register("ThumbItems", typeof(IList<GradientBarThumb>), typeof(GradientBar),
				new FrameworkPropertyMetadata(OnThumbItemsChanged));

		/// <summary>
		/// Bar brush captured when a drag starts, so that the drag-completed notification can
		/// report the change over the whole drag.
		/// </summary>
		private Brush dragStartBrush;
		private bool disposedValue = false;

		private Brush normalThumbBrush = Brushes.DimGray;
		/// <summary>
		/// Selection is found by comparing BorderBrush against this exact instance, so the field
		/// must keep the same brush object for GetSelectedThumb to work.
		/// </summary>
		private Brush selectThumbBrush = Brushes.Red;

		public GradientBar()
		{
			InitializeComponent();
		}

		public GradientClearedHandler GradientClearedHandler
		{
			get => (GradientClearedHandler)GetValue(GradientClearedHandlerProperty);
			set => SetValue(GradientClearedHandlerProperty, value);
		}

		public SelectedThumbChangedHandler SelectedThumbChangedHandler
		{
			get => (SelectedThumbChangedHandler)GetValue(SelectedThumbChangedHandlerProperty);
			set => SetValue(SelectedThumbChangedHandlerProperty, value);
		}

		public ThumbDraggedHandler ThumbDraggedHandler
		{
			get => (ThumbDraggedHandler)GetValue(ThumbDraggedHandlerProperty);
			set => SetValue(ThumbDraggedHandlerProperty, value);
		}

		public ThumbDraggingHandler ThumbDraggingHandler
		{
			get => (ThumbDraggingHandler)GetValue(ThumbDraggingHandlerProperty);
			set => SetValue(ThumbDraggingHandlerProperty, value);
		}

		public event EventHandler<RoutedPropertyChangedEventArgs<Brush>> ValueChanged;

		public IList<GradientBarThumb> ThumbItems
		{
			get => (IList<GradientBarThumb>)GetValue(ThumbItemsProperty);
			set => SetValue(ThumbItemsProperty, value);
		}

		/// <summary>
		/// Returns -1 when no thumb carries the selection border.
		/// </summary>
		public int GetSelectThumbIndex()
		{
			var index = -1;

			var thumb = GetSelectedThumb();
			if (thumb != null)
				index = ThumbItems.IndexOf(thumb);
			return index;
		}

		/// <summary>
		/// An index of -1, as returned by GetSelectThumbIndex when nothing is selected, is ignored.
		/// Removing the selected thumb leaves no thumb selected, because the selection mark goes
		/// with the removed thumb.
		/// </summary>
		public void RemoveThumb(int index)
		{
			if (index == -1)
				return;

			var thumb = ThumbItems[index];
			if (thumb != null)
			{
				ThumbItems.Remove(thumb);
				ThumbGrid.Children.Remove(thumb);
			}

			UpdateColorBarGradient();
		}

		/// <summary>
		/// Rewires drag handlers and tooltips, sorts, rebuilds the gradient and selects the last
		/// thumb. On an empty list LastOrDefault yields null, which clears the selection.
		/// </summary>
		public void UpdateControl()
		{
			if (ThumbItems != null)
			{
				foreach (var thumb in ThumbItems)
					InitializeThumbCtrl(thumb);
				SortThumbControl();
				UpdateColorBarGradient();
				SelectThumbControl(ThumbItems.LastOrDefault());
			}
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			// When no handler has been supplied, the bar hooks its own, so invoking
			// GradientClearedHandler from outside leads to UpdateControl.
			if (GradientClearedHandler == null)
				GradientClearedHandler += OnGradientCleared;
		}

		private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var gradientBar = (GradientBar)d;
			var newColorElement = gradientBar.ColorElement;

			var thumb = gradientBar.GetSelectedThumb();
			if (thumb != null)
			{
				// The new BrushElement keeps the thumb's current offset. When UseColorId is set,
				// the colour index is stored as well, and SetToolTip then shows the index instead
				// of hex.
				var newBrushElement = newColorElement.UseColorId
					? new BrushElement(new SolidColorBrush(newColorElement.Color), BrushElement.CreateColorElementList(newColorElement.Color, newColorElement.ColorIndex, thumb.Offset))
					: new BrushElement(new SolidColorBrush(newColorElement.Color), BrushElement.CreateColorElementList(newColorElement.Color, thumb.Offset));
				thumb.BrushElement = newBrushElement;
				gradientBar.UpdateColorBarGradient();
			}
		}

		private static void OnOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var gradientBar = (GradientBar)d;
			var newOffset = (int)e.NewValue;

			var thumb = gradientBar.GetSelectedThumb();
			if (thumb != null)
			{
				// Converts from ten-thousandths to the 0..1 range, e.g. 7500 becomes 0.75.
				thumb.Offset = newOffset / 10000.0;
				gradientBar.SetThumbPosition(thumb);
				gradientBar.UpdateColorBarGradient();
			}
		}

		private void OnGradientCleared(object sender)
		{
			UpdateControl();
		}

		/// <summary>
		/// Only the first thumb is checked. If it still belongs to a panel other than ThumbGrid,
		/// that panel is emptied so the thumbs can be added to ThumbGrid, since a WPF element can
		/// have only one parent.
		/// </summary>
		private void ResetThumbLogicaltree()
		{
			var thumb = ThumbItems?.FirstOrDefault();
			if (thumb?.Parent != null)
				if (thumb?.Parent != ThumbGrid
				)
					((Panel)thumb.Parent).Children.Clear();
		}

		/// <summary>
		/// The thumb is placed in ThumbGrid before it joins ThumbItems. The private overload then
		/// sorts, which rebuilds ThumbGrid, and returns the index after sorting.
		/// </summary>
		public int AddThumb(double offset, BrushElement brushElement)
		{
			var thumb = CreateThumb(offset, brushElement);
			SetThumbPosition(thumb);

			ThumbGrid.Children.Add(thumb);
			return AddThumb(thumb);
		}

		/// <summary>
		/// Puts the new thumb in the widest empty stretch: at 0 when the list is empty or the gap
		/// before the first thumb wins, at 1 when the gap after the last wins, otherwise at the
		/// midpoint of the two neighbours. With thumbs at 0.2 and 0.6, the inner gap is 0.4, which
		/// beats the leading 0.2 and ties the trailing 0.4, so the new thumb goes to 0.4.
		/// </summary>
		public int AddThumb(BrushElement brushElement)
		{
			GradientBarThumb minThumb = null;
			GradientBarThumb maxThumb = null;
			GetMaxSpaceArea(ref minThumb, ref maxThumb);

			if (minThumb == null && maxThumb == null)
			{
				return AddThumb(0, brushElement);
			}

			if (minThumb == null && maxThumb != null)
			{
				return AddThumb(0, brushElement);
			}

			if (minThumb != null && maxThumb == null)
			{
				return AddThumb(1, brushElement);
			}

			var offset = (maxThumb.Offset + minThumb.Offset) / 2.0;
			return AddThumb(offset, brushElement);
		}

		/// <summary>
		/// Uses the same placement as the BrushElement overload but picks the colour itself. An
		/// empty bar gets a transparent thumb at 0. At an end, the colour is copied from the
		/// nearest thumb. Between two thumbs, the colour is interpolated at the midpoint.
		/// Color.FromRgb makes every picked colour fully opaque.
		/// </summary>
		public int AddThumb()
		{
			var index = -1;
			GradientBarThumb minThumb = null;
			GradientBarThumb maxThumb = null;
			GetMaxSpaceArea(ref minThumb, ref maxThumb);

			if (minThumb == null && maxThumb == null)
			{
				index = AddThumb(0, new BrushElement(new SolidColorBrush(Colors.Transparent), BrushElement.CreateColorElementList(Colors.Transparent)));
			}
			else
			{
				double newOffset = 0;
				var c = Colors.Transparent;

				if (minThumb == null && maxThumb != null)
				{
					newOffset = 0;
					var brush = maxThumb.Foreground as SolidColorBrush;
					if (brush != null)
						c = Color.FromRgb(brush.Color.R, brush.Color.G, brush.Color.B);
				}
				else if (minThumb != null && maxThumb == null)
				{
					newOffset = 1;
					var brush = (SolidColorBrush)minThumb.Foreground;
					c = Color.FromRgb(brush.Color.R, brush.Color.G, brush.Color.B);
				}
				else
				{
					newOffset = (maxThumb.Offset + minThumb.Offset) / 2.0;
					c = GetOffsetPositionColor(newOffset);
					c = Color.FromRgb(c.R, c.G, c.B);
				}

				index = AddThumb(newOffset, new BrushElement(new SolidColorBrush(c), BrushElement.CreateColorElementList(c)));
			}

			UpdateColorBarGradient();
			return index;
		}


		/// <summary>
		/// Replacing the list only redraws the gradient. Drag handlers and ThumbGrid children are
		/// set up later, by UpdateControl or ColorBarLoaded.
		/// </summary>
		private static void OnThumbItemsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			if (obj is GradientBar bar)
				bar.UpdateColorBarGradient();
		}

		public ColorElement ColorElement
		{
			get => (ColorElement)GetValue(ColorElementProperty);
			set => SetValue(ColorElementProperty, value);
		}

		public int Offset
		{
			get => (int)GetValue(OffsetProperty);
			set => SetValue(OffsetProperty, value);
		}


		public GradientBarThumb GetSelectedThumb()
		{
			if (ThumbItems != null)
				foreach (var thumb in ThumbItems)
					if (thumb.BorderBrush == selectThumbBrush)
						return thumb;
			return null;
		}

		/// <summary>
		/// At most one thumb is marked at a time. Passing null clears the selection. The handler
		/// fires only when the list index of the selection differs from before, so reselecting the
		/// same thumb stays silent.
		/// </summary>
		public void SelectThumbControl(GradientBarThumb selectThumb)
		{
			var oldIndex = -1;
			var newIndex = -1;
			var oldThumb = GetSelectedThumb();
			if (oldThumb != null)
			{
				oldIndex = ThumbItems.IndexOf(oldThumb);
				oldThumb.BorderBrush = normalThumbBrush;
			}

			if (selectThumb != null)
			{
				newIndex = ThumbItems.IndexOf(selectThumb);
				selectThumb.BorderBrush = selectThumbBrush;
			}

			if (newIndex != oldIndex && SelectedThumbChangedHandler != null)
				SelectedThumbChangedHandler.Invoke(this, GetSelectThumbIndex());
		}

		private int AddThumb(GradientBarThumb thumb)
		{
			ThumbItems.Add(thumb);
			SortThumbControl();
			UpdateColorBarGradient();
			return ThumbItems.IndexOf(thumb);
		}

		/// <summary>
		/// Thumb margins are pixel values derived from ColorBar.ActualWidth, so every thumb has to
		/// be repositioned whenever the bar is resized.
		/// </summary>
		private void ColorBarSizeChanged(object sender, SizeChangedEventArgs e)
		{
			ResetThumbLogicaltree();
			if (ThumbItems != null)
			{
				foreach (var thumb in ThumbItems)
					SetThumbPosition(thumb);
				SortThumbControl();
			}

			UpdateColorBarGradient();
		}

		/// <summary>
		/// Unloading detaches all thumbs and disposes the bar. Because disposedValue stays true,
		/// later Dispose calls do nothing.
		/// </summary>
		private void ColorBarUnloaded(object sender, RoutedEventArgs e)
		{
			ThumbGrid.Children.Clear();
			Dispose();
		}

		private void InitializeThumbCtrl(GradientBarThumb thumb)
		{
			// Removing the handlers first means repeated calls, e.g. from UpdateControl and
			// ColorBarLoaded, leave each handler attached only once.
			thumb.DragDelta -= ThumbDrag;
			thumb.DragStarted -= ThumbDragStarted;
			thumb.DragCompleted -= ThumbDragCompleted;

			thumb.DragDelta += ThumbDrag;
			thumb.DragStarted += ThumbDragStarted;
			thumb.DragCompleted += ThumbDragCompleted;

			SetToolTip(thumb);
		}

		private void SetThumbPosition(GradientBarThumb thumb)
		{
			var pos = OffsetToPosition(thumb.Offset);

			thumb.Margin = new Thickness(pos, 0, 0, 0);
			SetToolTip(thumb);
		}

		/// <summary>
		/// Width minus one lets offset 1 land on the last pixel. On a 201-pixel bar, offset 0.5
		/// gives a left margin of 100.
		/// </summary>
		private double OffsetToPosition(double offset)
		{
			return (ColorBar.ActualWidth - 1) * offset;
		}

		/// <summary>
		/// Inverse of OffsetToPosition: a margin of 50 on a 201-pixel bar gives 0.25.
		/// </summary>
		private double PositionToOffset(double pos)
		{
			return pos / (ColorBar.ActualWidth - 1);
		}

		private void SetToolTip(GradientBarThumb thumb)
		{
			var sp = new StackPanel();
			sp.Orientation = Orientation.Vertical;
			sp.HorizontalAlignment = HorizontalAlignment.Center;

			var offsetText = new TextBlock();
			// The offset is shown as a whole percentage, so 0.256 reads "26%".
			offsetText.Text = string.Format("{0}%", (thumb.Offset * 100).ToString("F0", CultureInfo.InvariantCulture),
				CultureInfo.InvariantCulture);
			sp.Children.Add(offsetText);

			string colorString;
			var colorElement = thumb.BrushElement.ColorList.FirstOrDefault();
			// A positive colour index is shown as "ID:n". Otherwise the colour is shown as six hex
			// digits without alpha, e.g. "#FF8000".
			if (colorElement.ColorIndex > 0)
				colorString = string.Format("ID:" + colorElement.ColorIndex.ToString(CultureInfo.InvariantCulture));
			else
			{
				var c = colorElement.Color;
				colorString = string.Format("#" + c.R.ToString("X2", CultureInfo.InvariantCulture) + c.G.ToString("X2", CultureInfo.InvariantCulture) + c.B.ToString("X2", CultureInfo.InvariantCulture));
			}

			var colorText = new TextBlock();
			colorText.Text = colorString;
			sp.Children.Add(colorText);

			thumb.ToolTip = sp;
		}

		/// <summary>
		/// Rebuilds ThumbItems and ThumbGrid in ascending offset order, so list index order matches
		/// left-to-right order. GetMaxSpaceArea and GetOffsetPositionColor rely on this. List.Sort
		/// is not stable, so thumbs with equal offsets may swap places.
		/// </summary>
		private void SortThumbControl()
		{
			if (ThumbItems != null)
			{
				var sortedThumbs = new List<IThumbCompObject>();
				foreach (var thumb in ThumbItems)
					sortedThumbs.Add(new IThumbCompObject(thumb));

				sortedThumbs.Sort();

				ThumbGrid.Children.Clear();
				ThumbItems.Clear();
				foreach (var sortedThumb in sortedThumbs)
				{
					SetThumbPosition(sortedThumb.ThumbCtrl);
					ThumbGrid.Children.Add(sortedThumb.ThumbCtrl);
					ThumbItems.Add(sortedThumb.ThumbCtrl);
				}
			}
		}

		/// <summary>
		/// Only thumbs with a SolidColorBrush Foreground contribute a stop. The brush runs from
		/// (0,0) to (1,0) in relative coordinates, so it is horizontal. ValueChanged fires on every
		/// call, even when the colours are unchanged.
		/// </summary>
		public void UpdateColorBarGradient()
		{
			if (ThumbItems == null)
				return;

			var oldColor = ColorBar.Foreground;

			var stops = new GradientStopCollection();
			foreach (var thumb in ThumbItems)
			{
				var brush = thumb.Foreground as SolidColorBrush;
				if (brush != null)
					stops.Add(new GradientStop(brush.Color, thumb.Offset));

				SetToolTip(thumb);
			}

			ColorBar.Foreground = new LinearGradientBrush(stops, new Point(0, 0), new Point(1, 0));

			if (ValueChanged != null)
				ValueChanged(this, new RoutedPropertyChangedEventArgs<Brush>(oldColor, ColorBar.Foreground));
		}
		#region Thumb Drag Event

		private void ThumbDrag(object sender, DragDeltaEventArgs e)
		{
			var oldColor = ColorBar.Foreground;
			var thumbCtrl = sender as GradientBarThumb;
			if (thumbCtrl != null)
			{
				// Works in pixels: the new margin is clamped to 0 through ActualWidth minus 1 and
				// then converted back to an offset.
				var newLeft = thumbCtrl.Margin.Left + e.HorizontalChange;

				// Fit in ColorBar Rect
				if (newLeft < 0)
					newLeft = 0;
				else if (newLeft > ColorBar.ActualWidth - 1)
					newLeft = ColorBar.ActualWidth - 1;

				var oldOffset = thumbCtrl.Offset;

				var newOffset = PositionToOffset(newLeft);

				// Offset, position and sort order are updated only when the thumb actually moved.
				// The gradient is rebuilt and the dragging handler is called on every drag step
				// regardless.
				if (!newOffset.Equals(oldOffset))
				{
					thumbCtrl.Offset = newOffset;
					SetThumbPosition(thumbCtrl);
					SortThumbControl();
				}

				UpdateColorBarGradient();

				if (ValueChanged != null)
				{
					var newColor = ColorBar.Foreground;
					if (newColor != oldColor)
						ValueChanged(this, new RoutedPropertyChangedEventArgs<Brush>(oldColor, newColor));
				}

				ThumbDraggingHandler?.Invoke(this, thumbCtrl);
			}
		}

		/// <summary>
		/// Reports the change over the whole drag, from the brush captured at drag start to the
		/// current one, then passes the thumb to ThumbDraggedHandler.
		/// </summary>
		private void ThumbDragCompleted(object sender, DragCompletedEventArgs e)
		{
			var thumb = e.Source as GradientBarThumb;
			if (ValueChanged != null)
				ValueChanged(this, new RoutedPropertyChangedEventArgs<Brush>(dragStartBrush, ColorBar.Foreground));

			ThumbDraggedHandler?.Invoke(this, thumb);
		}

		/// <summary>
		/// Starting a drag also selects the dragged thumb, so SelectedThumbChangedHandler can fire
		/// before any movement.
		/// </summary>
		private void ThumbDragStarted(object sender, DragStartedEventArgs e)
		{
			dragStartBrush = ColorBar.Foreground;
			var thumb = e.Source as GradientBarThumb;
			if (thumb != null)
				SelectThumbControl(thumb);
		}

		#endregion

		#region ColorBox Event

		/// <summary>
		/// Moves every thumb into ThumbGrid, places it, wires its drag handlers, and then selects
		/// the last thumb.
		/// </summary>
		private void ColorBarLoaded(object sender, RoutedEventArgs e)
		{
			ResetThumbLogicaltree();
			if (ThumbItems != null)
			{
				ThumbGrid.Children.Clear();
				foreach (var thumb in ThumbItems)
				{
					SetThumbPosition(thumb);
					ThumbGrid.Children.Add(thumb);
					InitializeThumbCtrl(thumb);
				}

				if (ThumbItems.Count != 0)
				{
					var thumb = ThumbItems.Last();
					if (thumb != null)
						SelectThumbControl(thumb);
				}
			}
		}
		#endregion

		/// <summary>
		/// Expects ThumbItems sorted by offset. Offsets at or beyond either end take that end
		/// thumb's colour. Between two thumbs, each ARGB channel is interpolated linearly and
		/// truncated by the byte cast: halfway between black and white, R is 0 + 255 * 0.5 = 127.5,
		/// which becomes 127. A neighbour whose brush is not solid yields Black.
		/// </summary>
		private Color GetOffsetPositionColor(double offset)
		{
			var c = Colors.White;
			if (ThumbItems == null)
				c = Colors.Transparent;
			else if (ThumbItems.Count == 0)
				c = Colors.Transparent;
			else if (offset <= ThumbItems[0].Offset)
			{
				var brush = ThumbItems[0].Foreground as SolidColorBrush;
				if (brush == null)
					return Colors.Black;

				c = brush.Color;
			}
			else if (offset >= ThumbItems[ThumbItems.Count - 1].Offset)
			{
				var brush = ThumbItems[ThumbItems.Count - 1].Foreground as SolidColorBrush;
				if (brush == null)
					return Colors.Black;

				c = brush.Color;
			}
			else
			{
				GradientBarThumb left = null;

				foreach (var thumb in ThumbItems)
				{
					if (left != null && left.Offset <= offset && offset <= thumb.Offset)
					{
						var brushL = left.Foreground as SolidColorBrush;
						if (brushL == null)
							return Colors.Black;
						var al = brushL.Color.A;
						var rl = brushL.Color.R;
						var gl = brushL.Color.G;
						var bl = brushL.Color.B;

						var brushR = thumb.Foreground as SolidColorBrush;
						if (brushR == null)
							return Colors.Black;
						var ar = brushR.Color.A;
						var rr = brushR.Color.R;
						var gr = brushR.Color.G;
						var br = brushR.Color.B;

						var v = (offset - left.Offset) / (thumb.Offset - left.Offset);
						var a = (byte)(al + (ar - al) * v);
						var r = (byte)(rl + (rr - rl) * v);
						var g = (byte)(gl + (gr - gl) * v);
						var b = (byte)(bl + (br - bl) * v);

						c = Color.FromArgb(a, r, g, b);
						break;
					}

					left = thumb;
				}
			}

			return c;
		}

		/// <summary>
		/// BrushElement has to be assigned before Offset, because the Offset setter rebuilds the
		/// element from the existing colour list.
		/// </summary>
		private GradientBarThumb CreateThumb(double offset, BrushElement brushElement)
		{
			var thumb = new GradientBarThumb();
			thumb.BrushElement = brushElement;
			thumb.Offset = offset;
			InitializeThumbCtrl(thumb);
			SetThumbPosition(thumb);
			return thumb;
		}

		/// <summary>
		/// Both results stay null for a missing or empty list. A single thumb above 0.5 is returned
		/// as maxThumb only, so a new thumb goes to 0; otherwise it is returned as minThumb only,
		/// so a new thumb goes to 1. With more thumbs, the leading gap (the first offset) is
		/// compared with each gap between neighbours using a strict greater-than. The trailing gap
		/// (1 minus the last offset) wins only when it is strictly larger.
		/// </summary>
		private void GetMaxSpaceArea(ref GradientBarThumb minThumb, ref GradientBarThumb maxThumb)
		{
			minThumb = null;
			maxThumb = null;

			double maxGap = -1;
			if (ThumbItems != null)
			{
				if (ThumbItems.Count == 0)
					return;

				if (ThumbItems.Count == 1)
				{
					if (ThumbItems[0].Offset > 0.5)
						maxThumb = ThumbItems[0];
					else
						minThumb = ThumbItems[0];
					return;
				}

				GradientBarThumb prevThumb = null;
				foreach (var thumb in ThumbItems)
				{
					if (prevThumb == null)
					{
						minThumb = null;
						maxThumb = thumb;
						maxGap = thumb.Offset;
					}
					else
					{
						var newGap = thumb.Offset - prevThumb.Offset;
						if (newGap > maxGap)
						{
							minThumb = prevThumb;
							maxThumb = thumb;
							maxGap = newGap;
						}
					}

					prevThumb = thumb;
				}

				if (maxGap < 1 - ThumbItems[ThumbItems.Count - 1].Offset)
				{
					minThumb = ThumbItems[ThumbItems.Count - 1];
					maxThumb = null;
				}
			}
		}

		/// <summary>
		/// Acts only on a focused thumb. PageDown, Left and Down move it left; PageUp, Up and Right
		/// move it right. The page keys step by 0.1 and the others by 0.01, and the result is
		/// clamped to 0..1. Home and End are left unhandled, and Space only selects the thumb.
		/// </summary>
		private void UserControl_KeyDown(object sender, KeyEventArgs e)
		{
			var selectIndex = -1;
			foreach (var thumb in ThumbItems)
				if (thumb.IsFocused)
				{
					selectIndex = ThumbItems.IndexOf(thumb);
					break;
				}

			if (selectIndex != -1)
				switch (e.Key)
				{
					case Key.Next:
					case Key.Left:
					case Key.Down:
						e.Handled = true;
						if (!ThumbItems[selectIndex].Offset.Equals(0))
						{
							var step = e.Key == Key.Next ? 0.1 : 0.01;

							ThumbItems[selectIndex].Offset -= step;
							if (ThumbItems[selectIndex].Offset < 0)
								ThumbItems[selectIndex].Offset = 0;
							SetThumbPosition(ThumbItems[selectIndex]);
							SelectThumbControl(ThumbItems[selectIndex]);

							UpdateColorBarGradient();
						}

						break;

					case Key.Prior:
					case Key.Up:
					case Key.Right:
						e.Handled = true;
						if (!ThumbItems[selectIndex].Offset.Equals(1))
						{
							var step = e.Key == Key.Prior ? 0.1 : 0.01;
							ThumbItems[selectIndex].Offset += step;
							if (ThumbItems[selectIndex].Offset > 1)
								ThumbItems[selectIndex].Offset = 1;
							SetThumbPosition(ThumbItems[selectIndex]);
							SelectThumbControl(ThumbItems[selectIndex]);

							UpdateColorBarGradient();
						}

						break;

					case Key.Home:
					case Key.End:
						break;
					case Key.Space:
						e.Handled = true;
						SelectThumbControl(ThumbItems[selectIndex]);
						break;
				}
		}

		#region IDisposable Support
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Detaches the drag handlers and clears the delegate properties. Only this bar's own
		/// OnGradientCleared is removed from GradientClearedHandler.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					if (ThumbItems != null)
						foreach (var thumb in ThumbItems)
						{
							thumb.DragDelta -= ThumbDrag;
							thumb.DragStarted -= ThumbDragStarted;
							thumb.DragCompleted -= ThumbDragCompleted;
						}

					ThumbGrid.Children.Clear();
					SelectedThumbChangedHandler = null;
					ThumbDraggingHandler = null;
					ThumbDraggedHandler = null;
					GradientClearedHandler -= OnGradientCleared;
				}

				disposedValue = true;
			}
		}
		#endregion

		#region IThumbCompObject Class

		/// <summary>
		/// Sorts thumb wrappers by offset. Comparing with any other type of object throws
		/// ArgumentException.
		/// </summary>
		private class IThumbCompObject : IComparable
		{
			public IThumbCompObject(GradientBarThumb thumb)
			{
				ThumbCtrl = thumb;
			}

			public GradientBarThumb ThumbCtrl { get; set; }

			int IComparable.CompareTo(object obj)
			{
				var o = obj as IThumbCompObject;
				if (o != null)
				{
					if (ThumbCtrl.Offset.Equals(o.ThumbCtrl.Offset))
						return 0;

					if (ThumbCtrl.Offset < o.ThumbCtrl.Offset)
						return -1;
					return 1;
				}

				throw new ArgumentException();
			}
		}

		#endregion
	}
}
