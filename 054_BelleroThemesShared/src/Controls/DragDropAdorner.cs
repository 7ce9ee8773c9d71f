/*
 * Draws a drop-position marker over an ItemsControl during drag and drop. A caller passes the
 * hovered item container to SetCurrentItem, with a flag for whether the drop lands below it.
 * SetCurrentItem stores both and requests a repaint. OnRender then draws a thin horizontal bar
 * across the control's width, with an inward-pointing triangle at each end, at the top or bottom
 * edge of that item. Clipping is forced on, so a marker pushed past the control's edge is cut off.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Bellero.ThemesShared.Controls
{
    public class DragDropAdorner : Adorner
    {
        #region IndicatorBrush
        /// <summary>
        /// Changing the brush repaints the marker because the metadata sets AffectsRender; the
        /// default is gray.
        /// </summary>
        public static readonly DependencyProperty IndicatorBrushProperty = DependencyProperty.Register(
            nameof(IndicatorBrush),
            typeof(Brush),
            typeof(DragDropAdorner),
            new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

        public Brush IndicatorBrush
        {
            get { return GetValue(IndicatorBrushProperty) as Brush; }
            set { SetValue(IndicatorBrushProperty, value); }
        }
        #endregion

        /// <summary>
        /// Height of the marker and width of each end triangle; halfIndicatorSize below equals half
        /// of this value.
        /// </summary>
        private const double IndicatorSize = 7;

        static DragDropAdorner()
        {
            ClipToBoundsProperty.OverrideMetadata(typeof(DragDropAdorner), new FrameworkPropertyMetadata(true));
        }

        public DragDropAdorner(ItemsControl adornedElement)
            : base(adornedElement)
        {
        }

        public FrameworkElement CurrentItem { get; private set; }

        public bool DropAtBottom { get; private set; }

        public void SetCurrentItem(FrameworkElement containerItem, bool dropAtBottom)
        {
            // Skips the repaint when neither the item nor the side changed; passing null clears
            // the marker on the next render, since OnRender draws only for a non-null item.
            if (Equals(containerItem, this.CurrentItem) && dropAtBottom == this.DropAtBottom)
                return;
                    
            this.CurrentItem = containerItem;
            this.DropAtBottom = dropAtBottom;

            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.CurrentItem != null)
            {
                DrawIndicator(drawingContext);
            }

            base.OnRender(drawingContext);
        }

        private void DrawIndicator(DrawingContext drawingContext)
        {
            var currentIndicatorBrush = IndicatorBrush;

            if (currentIndicatorBrush == null)
                return;

            var renderSize = this.CurrentItem.RenderSize;
            if (renderSize.Height < 1 || renderSize.Width < 1)
                return;

            const double halfIndicatorSize = 3.5;

            // Maps the item's top or bottom edge into the adorned control's coordinates, which
            // requires CurrentItem to be a visual descendant of the adorned element; X is then
            // replaced with a 2-unit left inset.
            var drawPosition = this.CurrentItem.TransformToAncestor(AdornedElement).Transform(new Point(0, this.DropAtBottom ? this.CurrentItem.ActualHeight: 0));
            drawPosition.X = 2;

            // The rect is centred vertically on that edge and spans the control's width minus 2
            // units on each side. The clamp lets at most half of it leave the control: with a
            // 100-high control and an edge at 100, Y is 96.5 and Bottom 103.5, which passes, and
            // ClipToBounds cuts the lower half.
            var indicatorRect = new Rect(drawPosition.X, drawPosition.Y - halfIndicatorSize, AdornedElement.RenderSize.Width - 4, IndicatorSize);
            if (indicatorRect.Y < -halfIndicatorSize)
            {
                indicatorRect.Y = -halfIndicatorSize;
            } else if (indicatorRect.Bottom > AdornedElement.RenderSize.Height + halfIndicatorSize)
            {
                indicatorRect.Y = AdornedElement.RenderSize.Height - halfIndicatorSize;
            }

            drawPosition = indicatorRect.TopLeft;
            // Each triangle starts at a corner of the rect, runs IndicatorSize inward to the
            // vertical midpoint and back to the same side's bottom corner, so the two point toward
            // each other.
            var leftTriangle = new PathFigure { StartPoint = drawPosition, IsClosed = true };
            leftTriangle.Segments.Add(CreatePolyLineSegment(drawPosition.X + IndicatorSize, drawPosition.Y + indicatorRect.Height / 2, drawPosition.X, indicatorRect.Bottom));

            drawPosition = indicatorRect.TopRight;
            var rightTriangle = new PathFigure { StartPoint = drawPosition, IsClosed = true };
            rightTriangle.Segments.Add(CreatePolyLineSegment(drawPosition.X - IndicatorSize, drawPosition.Y + indicatorRect.Height / 2, drawPosition.X, indicatorRect.Bottom));

            // A 2-high bar centred on the rect's midline: its top is Y + 2.5 and its bottom Y +
            // 4.5.
            var border = new Rect(indicatorRect.Left, indicatorRect.Top - 1 + halfIndicatorSize, indicatorRect.Width, 2);
            var geometry = new PathGeometry(new[] { leftTriangle, rightTriangle });

            drawingContext.DrawRectangle(currentIndicatorBrush, null, border);
            drawingContext.DrawGeometry(currentIndicatorBrush, null, geometry);
        }

        private static PathSegment CreatePolyLineSegment(double x1, double y1, double x2, double y2)
        {
            return new PolyLineSegment(new[] { new Point(x1, y1), new Point(x2, y2) }, true);
        }
    }
}
