/*
 * Shows connection bulbs over one block element at a time. PrepareAdorner removes any previous
 * adorner, builds a new one holding a ConnectionBulb for every attachable point of every part, and
 * adds it to the element's adorner layer. A static weak reference remembers the current adorner,
 * so a repeat call for the same element returns early and HideAdorner can remove it. During
 * layout, each bulb is measured against the full constraint and then centred on its point's
 * connection rectangle, mapped into the block's coordinates.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    internal class ConnectionAdorner : Adorner
    {
        /// <summary>
        /// A single static slot: at most one connection adorner is tracked at a time, and it is
        /// held weakly so this field alone does not keep it alive.
        /// </summary>
        private static WeakReference<ConnectionAdorner> _adorner;

        private readonly UIElementCollection _children;

        private BlockElement Element => (BlockElement)AdornedElement;

        private ConnectionAdorner(BlockElement blockElement)
            : base(blockElement)
        {
            // Passing this adorner as both visual and logical parent makes the bulbs real
            // children, which the LogicalChildren, VisualChildrenCount and GetVisualChild
            // overrides expose.
            _children = new UIElementCollection(this, this);
        }

        protected override IEnumerator LogicalChildren => _children.GetEnumerator();

        protected override int VisualChildrenCount => _children.Count;

        protected override Visual GetVisualChild(int index)
        {
            return _children[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var element = Element;
            // Bulbs are positioned only while the block has a data context that is not the
            // disconnected placeholder; otherwise this pass skips arranging them.
            if (element.DataContext != null && !Equals(element.DataContext, BindingOperations.DisconnectedSource))
            {
                foreach (var bulb in _children.OfType<ConnectionBulb>())
                {
                    var attachableElement = element.GetAttachablePart(bulb.PartName);
                    var rect = attachableElement.GetConnectionRect(bulb.PointIndex);

                    rect = attachableElement.TransformToAncestor(element).TransformBounds(rect);

                    var size = bulb.DesiredSize;
                    var point = rect.TopLeft;

                    // Centres the bulb on the point: a 10x10 rect at (20, 30) with a 6x6 bulb
                    // gives the position (22, 32).
                    point.X += (rect.Width - size.Width) / 2;
                    point.Y += (rect.Height - size.Height) / 2;

                    bulb.Arrange(new Rect(point, size));
                }
            }

            return base.ArrangeOverride(finalSize);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            foreach (var child in _children.OfType<UIElement>())
            {
                child.Measure(constraint);
            }
            // Returns the block's rendered size, so the adorner covers exactly the adorned
            // element.
            return AdornedElement.RenderSize;
        }

        public static void PrepareAdorner(BlockElement blockElement)
        {
            if (blockElement == null)
            {
                throw new ArgumentNullException(nameof(blockElement));
            }
            if (IsSameElement(blockElement))
            {
                return;
            }

            HideAdorner();

            var adornerLayer = AdornerLayer.GetAdornerLayer(blockElement);
            if (adornerLayer == null)
            {
                return;
            }

            // This is null when no part has any attachable point, and in that case nothing is
            // added to the layer.
            var adorner = CreateAdorner(blockElement);
            if (adorner == null)
            {
                return;
            }

            adornerLayer.Add(adorner);
            if (_adorner == null)
            {
                _adorner = new WeakReference<ConnectionAdorner>(adorner);
            }
            else
            {
                _adorner.SetTarget(adorner);
            }
        }

        private static bool IsSameElement(BlockElement blockElement)
        {
            return _adorner != null && _adorner.TryGetTarget(out var adorner) && ReferenceEquals(blockElement, adorner.Element);
        }
        
        private static ConnectionAdorner CreateAdorner(BlockElement blockElement)
        {
           var parts = blockElement.GetAttachableParts();

            ConnectionAdorner adorner = null;

            foreach (var part in parts)
            {
                for (int index = 0; index < part.AttachablePoints.Count; index++)
                {
                    // The adorner is created lazily on the first point found, so a block without
                    // points yields no adorner at all.
                    adorner ??= new ConnectionAdorner(blockElement);

                    var bulb = CreateBulb(blockElement, part.PartName, index);

                    adorner._children.Add(bulb);
                }
            }

            return adorner;
        }

        private static ConnectionBulb CreateBulb(BlockElement element, string partName, int pointIndex)
        {
            return new ConnectionBulb(element, partName, pointIndex);
        }

        public static void HideAdorner()
        {
            if (_adorner != null && _adorner.TryGetTarget(out var adorner))
            {
                // Clears the slot before removal so that IsSameElement no longer matches the old
                // element.
                _adorner.SetTarget(null);

                AdornerLayer.GetAdornerLayer(adorner.Element)?.Remove(adorner);
            }
        }
    }
}
