namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// IMovingBlockModel extends from IModel model interface class.
    /// This interface allows to perofrm CRUD operations on a Moving Block model object.
    /// </summary>
    public interface IMovingBlockModel : IModel
    {
    }
}
