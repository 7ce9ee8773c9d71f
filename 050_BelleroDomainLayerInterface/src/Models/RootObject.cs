namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// A screen object as another object refers to it: the parent of associated points
    /// (IAssociatePointModel), the change picture object and cell of a slide frame (ISlideFrameModel).
    /// </summary>
    public class RootObject
    {
    }
}
