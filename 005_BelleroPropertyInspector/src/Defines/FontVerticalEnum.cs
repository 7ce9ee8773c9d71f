/*
 * Orientation choices for font layout: horizontal or vertical.
 */
namespace Bellero.PropertyInspector.Defines
{
    public enum FontVerticalEnum
    {
        Horizontal,
        Vertical
    }
}
