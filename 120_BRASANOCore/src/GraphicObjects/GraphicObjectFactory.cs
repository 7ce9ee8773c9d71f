using System;
using System.Linq;
using Domain.Core.ScreenDesign;

namespace BRASANO.Core.GraphicObjects
{
    /// <summary>Makes the editor's visual of a graphic object by its kind: a group, a layout container, a content display or a plain object.</summary>
    public static class GraphicObjectFactory
    {
        /// <summary>The tool name of a group of objects.</summary>
        public const string GroupObject = "GroupObject";

        /// <summary>The tool name of a content display.</summary>
        public const string ContentDisplay = "ContentDisplay";

        /// <summary>The visual of <paramref name="model"/>; with <paramref name="isCompleteTree"/> a container gets the visuals of all the objects below it.</summary>
        public static GraphicVisualBase CreateVisual(GraphicObject model, bool isCompleteTree = true)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            GraphicVisualBase visual;
            if (model.SubType == GroupObject)
            {
                visual = new GroupGraphicVisual(model);
            }
            else if (model.SubType == ContentDisplay)
            {
                visual = new ContentDisplayGraphicVisual(model);
            }
            else if (Enum.TryParse(model.SubType, out LayoutType _))
            {
                visual = new ContainerGraphicVisual(model);
            }
            else
            {
                visual = new GraphicVisualBase(model);
            }

            if (isCompleteTree && visual is ContainerGraphicVisual container)
            {
                foreach (var child in model.Children.OfType<GraphicObject>().ToList())
                {
                    container.Children.Add(CreateVisual(child));
                }
            }

            return visual;
        }
    }
}
