using System.Collections.Generic;
using System.Windows;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;

namespace BelleRo.ScreenDesigner.Core.Extensions
{
    /// <summary>
    /// The host's maker of elements: the editor asks it whether the dragged tools can be added, for copies of elements
    /// (paste, duplicate) and for the element a tool drops at a position in a container.
    /// </summary>
    public interface IElementFactory : IEditorExtension
    {
        bool CanAdd(EditorContext context, IList<string> typeNames);

        IList<IElement> CreateCopy(EditorContext context, IList<IElement> elements);

        IElement CreateElementFromTool(EditorContext context, string toolName, Point position, IContainerElement container);
    }
}
