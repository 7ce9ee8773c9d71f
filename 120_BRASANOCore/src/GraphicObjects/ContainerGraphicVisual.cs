using System.Collections.Specialized;
using System.Linq;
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
            Children = new GraphicVisualChildren(this);
            Children.CollectionChanged += OnChildrenChanged;
        }

        public System.Guid UniqueId => Id;

        public ElementCollection Children { get; }

        /// <summary>Whether the user can put other objects into the container (its model says so).</summary>
        public bool CanUserAddChildren => Model.CanUserAddChildren;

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
            if (((IContainerGraphicVisualChildren)Children).EnableModelChildrenSync)
            {
                SyncModelChildren(e);
            }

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

        /// <summary>Puts the models of the child visuals among the model's children, in the visuals' order.</summary>
        private void SyncModelChildren(NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var child in Model.Children)
                {
                    child.Parent = null;
                }

                Model.Children.Clear();
            }

            foreach (var child in (e.OldItems ?? new object[0]).OfType<GraphicVisualBase>())
            {
                if (e.Action != NotifyCollectionChangedAction.Move && Model.Children.Remove(child.Model))
                {
                    child.Model.Parent = null;
                }
            }

            foreach (var child in (e.NewItems ?? new object[0]).OfType<GraphicVisualBase>())
            {
                Model.Children.Remove(child.Model);
                child.Model.Parent = Model;
                var index = Children.IndexOf(child);
                Model.Children.Insert(System.Math.Min(System.Math.Max(index, 0), Model.Children.Count), child.Model);
            }
        }

        /// <summary>Resets the theme of the container and of the objects in it.</summary>
        public override void ResetTheme()
        {
            base.ResetTheme();
            foreach (var child in Children.OfType<GraphicVisualBase>())
            {
                child.ResetTheme();
            }
        }
    }
}
