namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// The rectangle of a screen object, by which the moving block and one-line freehand editors
    /// limit sizes and place points.
    /// </summary>
    public interface IRectangle
    {
    }
}
