namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// A builder mapper, keyed by name in IGlobalActionFacade.BuildersMapper.
    /// </summary>
    public interface IBuilderMapper
    {
    }
}
