using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.ScreenDesign;

namespace BRASANO.Core.GraphicObjects
{
    /// <summary>
    /// The visual of a graphic object that holds others (the screen's root, a group, a panel):
    /// its children are the visuals of the model's children, in z-order.
    /// </summary>
    public class ContainerGraphicVisual : GraphicVisualBase, IContainerElement
    {
        public ContainerGraphicVisual(GraphicObject model)
            : base(model)
        {
            Children = new ElementCollection(this);
            Children.CollectionChanged += OnChildrenChanged;
        }

        public System.Guid UniqueId => Id;

        public ElementCollection Children { get; }

        /// <summary>Whether the model is a group of objects (the user made it and can undo it).</summary>
        public virtual bool IsGroupObject => false;

        /// <summary>True unless the model lays its children out itself (a grid or a stack).</summary>
        public virtual bool IsElementPositioningAbsolute =>
            !(GetValue("LayoutType") is LayoutType layout) || layout == LayoutType.Canvas || layout == LayoutType.ScrollCanvas || layout == LayoutType.ZoomCanvas;

        /// <summary>Only a group turns: the screen's root and the layout containers keep their place.</summary>
        public override bool IsRotatable => IsGroupObject;

        protected override int VisualChildrenCount => Children.Count;

        protected override Visual GetVisualChild(int index) => Children[index].ToVisual();

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (IElement element in e.OldItems ?? new IElement[0])
            {
                RemoveVisualChild(element.ToVisual());
            }
            foreach (IElement element in e.NewItems ?? new IElement[0])
            {
                var visual = element.ToVisual();
                if (visual != null && VisualTreeHelper.GetParent(visual) == null)
                {
                    AddVisualChild(visual);
                }
            }
            InvalidateMeasure();
        }
    }
}
