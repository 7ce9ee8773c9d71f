namespace Bellero.DomainLayer.Interface.Models.UserManagement
{
    /// <summary>Interface ISettings: the security settings of the user management (password
    /// management, complexity, auto logout), held as properties of a data model.</summary>
    public interface ISettings : IDataModel
    {
    }
}
