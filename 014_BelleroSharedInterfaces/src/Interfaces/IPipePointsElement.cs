/*
 * A node in a pipe path, linked to a previous node, a next node and an optional branch. It has
 * integer core coordinates, fractional move and offset amounts, and a Clone method.
 */
namespace Bellero.SharedInterfaces.Interfaces
{
    public interface IPipePointsElement
    {
        IPipePointsElement Branch { get; set; }

        int CoreX { get; set; }

        int CoreY { get; set; }

        bool HasBranch { get; }

        bool HasNext { get; }

        bool HasPrevious { get; }

        int Left { get; }

        double MovedX { get; set; }

        double MovedY { get; set; }

        IPipePointsElement Next { get; set; }

        double OffsetX { get; set; }

        double OffsetY { get; set; }

        IPipePointsElement Previous { get; set; }

        int Top { get; }

        IPipePointsElement Clone();
    }
}
