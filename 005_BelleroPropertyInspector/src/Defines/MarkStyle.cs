/*
 * Marker shape choices, filled and outlined, plus None for no mark.
 */
namespace Bellero.PropertyInspector.Defines
{
    public enum MarkStyle
    {
        None,
        FilledCircle,
        FilledSpade,
        FilledSquare,
        FilledTriangle,
        Square,
        Circle,
        Triangle,
        Spade,
        Cross
    }
}
