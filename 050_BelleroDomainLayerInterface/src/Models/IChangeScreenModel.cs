namespace Bellero.DomainLayer.Interface.Models
{
    /// <summary>
    /// IChangeScreenModel extends from IModel model interface class.
    /// This interface allows to perofrm CRUD operations on a Change Screen model object.
    /// </summary>
    public interface IChangeScreenModel : IModel
    {
        /// <summary>
        /// For ChangeScreenHandler
        /// </summary>
        void UnselectExpandedOption();
    }
}
