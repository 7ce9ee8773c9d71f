namespace Bellero.Infrastructure.Controls
{
    /// <summary>
    /// The edge of a PixelRuler on which its marks are drawn.
    /// </summary>
    public enum MarksLocation
    {
        Up,
        Down,
    }
}
