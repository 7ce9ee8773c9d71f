using System;
using System.Windows;
using System.Windows.Media;

namespace BelleRo.ScreenDesigner.Core.Contracts
{
    /// <summary>
    /// One object placed on a screen of the editor: its identity, its place in the parent's
    /// z-ordered collection, its position and size, and its property values by name.
    /// </summary>
    public interface IElement
    {
        Guid Id { get; }

        /// <summary>Position in <see cref="ParentCollection"/>; 0 is the bottom of the z-order.</summary>
        int Index { get; }

        ElementCollection ParentCollection { get; }

        int? Left { get; set; }
        int? Top { get; set; }
        int? Width { get; set; }
        int? Height { get; set; }
        int? MinWidth { get; set; }
        int? MaxWidth { get; set; }

        int ActualWidth { get; }
        int ActualHeight { get; }
        /// <summary>The clockwise rotation in whole degrees (0 to 359).</summary>
        int Angle { get; set; }

        /// <summary>Whether the user can rotate the element.</summary>
        bool IsRotatable { get; }

        /// <summary>Left and Top as one value (the name of the model's property that holds them).</summary>
        Point Location { get; }

        IContainerElement GetParent();

        /// <summary>The value of a property by its (dotted) name, or null when it has none.</summary>
        object GetValue(string propertyName);

        Visual ToVisual();

        /// <summary>The kind of the element (the name of its tool).</summary>
        string Type { get; }

        /// <summary>The left edge in the parent as a number (<see cref="Left"/>, 0 while it is not set).</summary>
        int X { get; }

        /// <summary>The top edge in the parent as a number (<see cref="Top"/>, 0 while it is not set).</summary>
        int Y { get; }

        /// <summary>Whether the system placed the element (the navigation's switches of a master screen).</summary>
        bool IsSystem { get; }

        /// <summary>The element's property by its (dotted) name; setting "ActualWidth" or "ActualHeight" gives the element the size it takes while its own is not set.</summary>
        object this[string propertyName] { get; set; }

        /// <summary>Lays the element out again (after a change that its property notifications do not tell).</summary>
        void InvalidateArrange();
    }
}
