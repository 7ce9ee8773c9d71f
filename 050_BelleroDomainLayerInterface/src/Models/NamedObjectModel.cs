namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// A named screen, object, recipe or message as IGlobalActionFacade lists them for the selectors.
    /// </summary>
    public class NamedObjectModel
    {
    }
}
