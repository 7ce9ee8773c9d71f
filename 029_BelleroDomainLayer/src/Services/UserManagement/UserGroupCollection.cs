using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Models;

namespace Bellero.DomainLayer.Services.UserManagement
{
    /// <summary>
    /// Represents a dynamic data collection contains IUserGroup object that provides notifications when items get added, removed, or when the whole list is refreshed.
    /// </summary>
    internal class UserGroupCollection : DataModelObservableCollection<IUserGroup>
    {
    }
}
