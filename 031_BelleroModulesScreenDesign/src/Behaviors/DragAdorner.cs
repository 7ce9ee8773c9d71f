/*
 * Draws a see-through copy of a dragged element in an adorner layer and moves it with the pointer.
 * The constructor builds the single visual child and records the grab point. The child is either a
 * XAML round-trip copy of a FrameworkElement or a rectangle painted with a VisualBrush. Setting
 * LeftOffset and TopOffset then stores an offset, and GetDesiredTransform applies that offset
 * after scaling.
 */
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Markup;
using System.Xml;

namespace Bellero.Modules.ScreenDesign.Behaviors
{
    class DragAdorner : Adorner
    {
        /// <summary>
        /// The only visual child, set by the constructor and returned by GetVisualChild for every
        /// index.
        /// </summary>
        protected UIElement child;
        /// <summary>
        /// Grab point inside the child, in unscaled child units, subtracted from the pointer
        /// position so the same spot stays under the cursor.
        /// </summary>
        protected double XCenter;
        protected double YCenter;
        private double _leftOffset;
        private double _topOffset;

        public DragAdorner(UIElement owner)
            : base(owner)
        {
        }

        public DragAdorner(UIElement owner, UIElement adornElement, double opacity, Point dragPos, double desiredWidth, double desiredHeight)
            : base(owner)
        {
            var fe = adornElement as FrameworkElement;
            Scale = 1;

            if (fe != null)
            {
                // Saving and reloading as XAML yields a separate element tree, so this adorner can
                // parent the copy while the original stays where it is.
                var xamlName = XamlWriter.Save(fe);
                var deepCopy = XamlReader.Load(new XmlTextReader(new StringReader(xamlName)));

                if (deepCopy is FrameworkElement borrowedFe)
                {
                    if (!double.IsNaN(desiredWidth))
                    {
                        borrowedFe.Width = desiredWidth;
                    }
                    if (!double.IsNaN(desiredHeight))
                    {
                        borrowedFe.Height = desiredHeight;
                    }

                    borrowedFe.Opacity = opacity;

                    child = borrowedFe;
                }
                else
                {
                    return;
                }
            }
            else if (adornElement != null)
            {
                // Elements that are not a FrameworkElement are shown as a live painted image of
                // themselves rather than as a copy.
                var brush = new VisualBrush(adornElement) { Opacity = opacity };
                var r = new Rectangle
                {
                    Width = desiredWidth,
                    Height = desiredHeight,
                    Fill = brush
                };
                child = r;
            }
            else
            {
                var replaceR = new Rectangle();
                child = replaceR;
            }

            XCenter = dragPos.X;
            YCenter = dragPos.Y;
        }

        protected override int VisualChildrenCount => 1;

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            // Order matters: the layer's own transform comes first, then the zoom scale around the
            // child's origin, then the pointer offset.
            return new GeneralTransformGroup
            {
                Children =
                {
                    base.GetDesiredTransform(transform),
                    new ScaleTransform(Scale, Scale),
                    new TranslateTransform(_leftOffset, _topOffset)
                }
            };
        }

        public double LeftOffset
        {
            get => _leftOffset;
            set
            {
                // Example: pointer X 300, grab X 20 and Scale 2 give an offset of 260, so the grab
                // point, at 40 after scaling, lands at 300.
                _leftOffset = value - XCenter * Scale;
                UpdatePosition();
            }
        }

        public double Scale { get; set; }

        public double TopOffset
        {
            get => _topOffset;
            set
            {
                _topOffset = value - YCenter * Scale;
                UpdatePosition();
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            child.Arrange(new Rect(child.DesiredSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index) { return child;}

        protected override Size MeasureOverride(Size finalSize)
        {
            child.Measure(finalSize);
            return child.DesiredSize;
        }

        private void UpdatePosition()
        {
            // Redrawing is requested only while the adorner sits in a layer; before that the new
            // offsets are just stored.
            if (Parent is AdornerLayer adornerLayer)
            {
                adornerLayer.Update(AdornedElement);
            }
        }
    }
}
