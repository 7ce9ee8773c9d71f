namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// An object on a screen, whose global actions IGlobalActionFacade copies.
    /// </summary>
    public interface IScreenObject
    {
    }
}
