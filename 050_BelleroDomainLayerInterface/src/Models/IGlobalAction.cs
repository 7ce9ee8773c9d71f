namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// A global action that IGlobalActionFacade builds, finds on a screen and copies.
    /// </summary>
    public interface IGlobalAction
    {
    }

    /// <summary>
    /// An object that holds global actions and their settings.
    /// </summary>
    public interface IGlobalActionContainer
    {
    }
}
