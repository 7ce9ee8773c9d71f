using BelleRo.ScreenDesigner.Core.Contracts;

namespace BRASANO.Core.GraphicObjects
{
    /// <summary>The children of a container visual whose changes are written into the container's model.</summary>
    public interface IContainerGraphicVisualChildren
    {
        /// <summary>Whether an added or removed visual adds or removes its model among the container model's children (on unless an editor step turns it off while it moves visuals around).</summary>
        bool EnableModelChildrenSync { get; set; }
    }

    /// <summary>The visuals of a container's children, in z-order.</summary>
    public class GraphicVisualChildren : ElementCollection, IContainerGraphicVisualChildren
    {
        public GraphicVisualChildren(IContainerElement owner)
            : base(owner)
        {
        }

        public bool EnableModelChildrenSync { get; set; } = true;
    }
}
