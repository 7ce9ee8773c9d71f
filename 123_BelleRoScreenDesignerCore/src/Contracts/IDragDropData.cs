using System.Collections.Generic;
using System.Windows;
using BelleRo.ScreenDesigner.Core.Editor;

namespace BelleRo.ScreenDesigner.Core.Contracts
{
    /// <summary>What is dragged onto a screen: the kinds of element it makes, and the elements themselves once it is dropped.</summary>
    public interface IDragDropData
    {
        /// <summary>The type names of the elements a drop makes, one per element.</summary>
        IList<string> TypeNames { get; }

        /// <summary>Makes the elements dropped on <paramref name="droppedOn"/> (null: the screen itself) at <paramref name="position"/>.</summary>
        IList<IElement> CreateElements(IContainerElement droppedOn, ScreenCanvas screenCanvas, Point position);
    }

    /// <summary>Makes the element that a drag data stands for, where it was dropped.</summary>
    public interface IDragDropHandler
    {
        IElement CreateElement(IDragDropData dragDropData, IContainerElement droppedOn, ScreenCanvas screenCanvas, Point position);
    }
}
