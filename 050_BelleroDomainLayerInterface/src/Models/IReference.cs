namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// Common base of the references that models hold to other models (source references).
    /// </summary>
    public interface IReference
    {
    }
}
