namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// Common base of the screen object model interfaces.
    /// </summary>
    public interface IModel
    {
    }
}
