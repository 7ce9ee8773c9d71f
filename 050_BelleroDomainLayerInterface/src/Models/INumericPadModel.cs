namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// INumericPadModel extends from IModel model interface class.
    /// This interface allows to perofrm CRUD operations on a Change Picture model object.
    /// </summary>
    public interface INumericPadModel : IModel
    {
    }
}
