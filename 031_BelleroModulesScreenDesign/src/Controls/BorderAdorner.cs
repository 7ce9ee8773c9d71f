/*
 * An adorner that adds one invisible thumb centred on the right edge of the adorned element;
 * dragging it changes the element's Width. The thumb is held in a VisualCollection, which
 * VisualChildrenCount and GetVisualChild expose so WPF can render and hit-test it. ArrangeOverride
 * positions the thumb on each layout pass, and RightMiddle_DragDelta turns a horizontal drag into
 * a new width.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Controls
{
	public class BorderAdorner : Adorner
	{
		private readonly Thumb _rightMiddle;

		private readonly VisualCollection _visualChildren;

		public BorderAdorner(UIElement element)
			: base(element)
		{
			this._visualChildren = new VisualCollection(this);
			this.BuildAdornerCorners(ref this._rightMiddle, Cursors.SizeWE);
			this._rightMiddle.DragDelta += this.RightMiddle_DragDelta;
		}

		protected override int VisualChildrenCount
		{
			get { return this._visualChildren.Count; }
		}

		/// <summary>
		/// Walks up the visual tree one parent at a time and returns the nearest ancestor of type
		/// T, or null once the root is passed.
		/// </summary>
		public static T FindParent<T>(DependencyObject child) where T : DependencyObject
		{
			// Get the parent of the current doc
			var parentObject = VisualTreeHelper.GetParent(child);
			// If we've reached the end of the tree, return null
			if (parentObject == null)
				return null;

			// Check if this is the object we're looking for, if so return it
			var parent = parentObject as T;
			if (parent != null)
				return parent;

			// Not found and tree still available, keep going
			return FindParent<T>(parentObject);
		}

		/// <summary>
		/// The thumb is passed by ref so the constructor can assign the readonly field; a thumb
		/// that already exists is left as it is. Opacity 0 keeps the 10 by 90 thumb hidden but
		/// still able to take the mouse.
		/// </summary>
		public void BuildAdornerCorners(ref Thumb cornerThumb, Cursor customizedCursors)
		{
			if (cornerThumb != null)
				return;

			cornerThumb = new Thumb
			{
				Cursor = customizedCursors,
				Height = 90,
				Width = 10,
				Opacity = 0.0d,
				Background = new SolidColorBrush(Colors.Red)
			};

			this._visualChildren.Add(cornerThumb);
		}

		/// <summary>
		/// An Auto size is NaN, and NaN == NaN is false, so Equals is used here; the desired size
		/// replaces NaN so that later width arithmetic has a real number.
		/// </summary>
		public void EnforceSize(FrameworkElement element)
		{
			if (element.Width.Equals(double.NaN))
				element.Width = element.DesiredSize.Width;
			if (element.Height.Equals(double.NaN))
				element.Height = element.DesiredSize.Height;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			base.ArrangeOverride(finalSize);

			var adornedElementWidth = this.AdornedElement.DesiredSize.Width;
			var adornedElementHeight = this.AdornedElement.DesiredSize.Height;

			var thumbWidth = this.DesiredSize.Width;
			var thumbHeight = this.DesiredSize.Height;

			// The thumb's centre sits on the right edge (x = width minus half the thumb) and
			// halfway down the element.
			this._rightMiddle.Arrange(new Rect(adornedElementWidth - thumbWidth / 2, adornedElementHeight / 2 - thumbHeight / 2, thumbWidth, thumbHeight));

			return finalSize;
		}

		protected override Visual GetVisualChild(int index)
		{
			return this._visualChildren[index];
		}

		private void RightMiddle_DragDelta(object sender, DragDeltaEventArgs e)
		{
			if (this.AdornedElement is FrameworkElement element)
			{
				if (sender is Thumb thumb)
				{
					this.EnforceSize(element);

					// The width never drops below the thumb's own width; for example, width 100
					// with a change of -95 and a 10 wide thumb gives 10.
					var newWidth = System.Math.Max(element.Width + e.HorizontalChange, thumb.DesiredSize.Width);

					element.Width = newWidth;
				}
			}
		}
	}
}
